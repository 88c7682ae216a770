/*
 * Captures the value of one named Animator parameter through AnimatorWrapper and writes it back on
 * playback. Each method gets the parameter type at index 0 and the name at index 1 of its extra
 * parameters. If the object has no AnimatorWrapper, the record holds null. ApplyTo skips such a
 * record, and AreEqual treats it as equal to any other. Float values are compared with a
 * tolerance, and other types with Equals.
 */
using System;
using UnityEngine;

namespace GameRecorders
{
    /// <summary>
    /// Keep track of an Animation Parameter of an Animator
    /// </summary>
    [RecordOnlyIfActive]
    internal class AnimationParamerStateRecord : StateRecord
    {
        /// <summary>
        /// Boxed parameter value as returned by GetParameterValue, or null when no wrapper was
        /// found at capture.
        /// </summary>
        object _value;

        public override void InternalInitialize(GameObject gameObject, params object[] parameters)
        {
            AnimatorControllerParameterType type = (AnimatorControllerParameterType)parameters[0];
            string name = (string)parameters[1];

            if(gameObject.TryGetComponent<AnimatorWrapper>(out var animator))
            {
                _value = animator.GetParameterValue(name);
            }
            else
            {
                _value = null;
            }
        }

        public override void ApplyTo(GameObject gameObject, params object[] parameters)
        {
            // Nothing was captured, so there is no value to restore.
            if(_value == null)
                return;

            AnimatorControllerParameterType type = (AnimatorControllerParameterType)parameters[0];
            string name = (string)parameters[1];

            AnimatorWrapper animator = gameObject.GetComponent<AnimatorWrapper>();
            if(!animator)
            {
                GameRecorderLogger.Error($"No animator to apply that record on for {gameObject}");
                return;
            }

            // An inactive or disabled wrapper is left untouched, and only a verbose message is
            // written.
            if(!animator.isActiveAndEnabled)
            {
                GameRecorderLogger.Verbose("Animator not enabled.");
                return;
            }

            animator.SetParameterValue(name, _value);
        }

        public override bool AreEqual(StateRecord stateRecord, params object[] parameters)
        {
            if(_value == null)
                return true;

            AnimatorControllerParameterType type = (AnimatorControllerParameterType)parameters[0];

            AnimationParamerStateRecord other = (AnimationParamerStateRecord)stateRecord;

            // Example: 0.50003 and 0.5 differ by 0.00003, which is under 0.0001, so they count as
            // equal.
            if(type == AnimatorControllerParameterType.Float)
                return Mathf.Abs((float)_value - (float)other._value) < 0.0001f;
            else
                return _value.Equals(other._value);
        }

        public override string InternalToDebugString()
        {
            return string.Format("{0}", _value == null? "NULL" : _value);
        }
    }
}
