/*
 * Holds one named visual effect parameter value and replays it through VisualEffectWrapper,
 * choosing the setter from the value's runtime type.
 */
using UnityEngine;

namespace GameRecorders
{
    [RecordTrigger]
    class VisualEffectParametersStateRecord : StateRecord
    {
        private string _name;
        private object _value;

        public override void InternalInitialize(GameObject gameObject, params object[] parameters)
        {
            // Parameters arrive with the name first, then the value boxed as object.
            _name = (string)parameters[0];
            _value = parameters[1];
        }

        public override void ApplyTo(GameObject gameObject, params object[] parameters)
        {
            VisualEffectWrapper vfx = gameObject.GetComponent<VisualEffectWrapper>();

            // Only float, int and Vector4 values are applied. Any other type is logged as an error
            // and leaves the effect unchanged. A boxed int matches the int case, not the float
            // case.
            switch (_value)
            {
                case float floatVal:
                    vfx.SetFloat(_name, floatVal);
                    break;

                case int intVal:
                    vfx.SetInt(_name, intVal);
                    break;

                case Vector4 vector4Val:
                    vfx.SetVector4(_name, vector4Val);
                    break;

                default:
                    GameRecorderLogger.Error($"Not handled type: {_value.GetType()} for parameter {_name}. (vfx: {vfx.name})");
                    break;
            }
        }

        public override bool AreEqual(StateRecord stateRecord, params object[] parameters)
        {
            // No record compares equal, so every set call is kept as its own record.
            return false;
        }

        public override string InternalToDebugString()
        {
            return $"{_name} : {_value}";
        }
    }
}
