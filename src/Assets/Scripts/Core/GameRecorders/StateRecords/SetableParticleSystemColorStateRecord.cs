/*
 * Holds one color change of a SetableParticleSystemColor, made either on the object alone or on
 * the object and its children, and replays that same call.
 */
using UnityEngine;

namespace GameRecorders
{
    [DontKeepInitialState, RecordTrigger]
    class SetableParticleSystemColorStateRecord : StateRecord
    {
        private Color _color;
        private bool _setAll;

        public override void InternalInitialize(GameObject gameObject, params object[] parameters)
        {
            // Expects a bool for including children first, then a Color. Fewer parameters or wrong
            // types throw.
            _setAll             = (bool)parameters[0];
            _color              = (Color)parameters[1];
        }

        public override void ApplyTo(GameObject gameObject, params object[] parameters)
        {
            SetableParticleSystemColor setableParticleSystemColor = gameObject.GetComponent<SetableParticleSystemColor>();

            if (_setAll)
                setableParticleSystemColor.SetThisColorAndChildren(_color);
            else
                setableParticleSystemColor.SetColor(_color);
        }

        public override bool AreEqual(StateRecord stateRecord, params object[] parameters)
        {
            // No two records ever compare equal, so each color change stays distinct.
            return false;
        }

        public override string InternalToDebugString()
        {
            return $"All: {_setAll}, Color: {_color}";
        }
    }
}
