// Part of the Input System stand-in: the "this frame" flags of actions and controls, cleared when the frame ends.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    internal static class InputFrame
    {
        private static readonly List<Action> s_Resets = new List<Action>();

        static InputFrame()
        {
            Engine.FrameEnded += EndFrame;
            Engine.ResetDone += s_Resets.Clear;
        }

        // Runs the reset when the current frame ends (or the next one, between frames).
        public static void ResetAtEndOfFrame(Action reset)
        {
            s_Resets.Add(reset);
        }

        private static void EndFrame()
        {
            Action[] resets = s_Resets.ToArray();
            s_Resets.Clear();
            foreach (Action reset in resets)
            {
                reset();
            }
        }
    }

    // Reads a stored input value as the type asked for, as controls convert their values.
    internal static class InputValue
    {
        public static TValue Read<TValue>(object value, string source)
        {
            if (value == null)
            {
                return default;
            }
            if (value is TValue typed)
            {
                return typed;
            }
            object converted = null;
            if (typeof(TValue) == typeof(float))
            {
                converted = Magnitude(value);
            }
            else if (typeof(TValue) == typeof(bool))
            {
                converted = Magnitude(value) >= InputSystem.DefaultButtonPressPoint;
            }
            else if (typeof(TValue) == typeof(int) && (value is float || value is double))
            {
                converted = (int)Convert.ToDouble(value);
            }
            else if (typeof(TValue) == typeof(double))
            {
                converted = (double)Magnitude(value);
            }
            if (converted == null)
            {
                throw new InvalidOperationException($"Cannot read value of type '{typeof(TValue).Name}' from {source} (value is of type '{value.GetType().Name}')");
            }
            return (TValue)converted;
        }

        public static float Magnitude(object value)
        {
            switch (value)
            {
                case null:
                    return 0f;
                case bool b:
                    return b ? 1f : 0f;
                case float f:
                    return Mathf.Abs(f);
                case double d:
                    return (float)System.Math.Abs(d);
                case int i:
                    return Mathf.Abs(i);
                case Vector2 v2:
                    return v2.magnitude;
                case Vector3 v3:
                    return v3.magnitude;
                default:
                    return 0f;
            }
        }
    }
}
