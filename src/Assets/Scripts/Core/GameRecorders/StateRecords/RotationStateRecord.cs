/*
 * Snapshots a GameObject's rotation in world or local space and restores it in the space chosen
 * when it was recorded.
 */
using System.Linq;
using UnityEngine;

namespace GameRecorders
{
    [RecordOnlyIfActive]
    class RotationStateRecord : StateRecord
    {
        private Quaternion _rotation;
        private bool _isLocal;

        private bool IsLocal(params object[] parameters)
        {
            // Empty parameters mean world space. A first value that is not a bool throws on the
            // cast.
            return parameters.Any() && (bool)parameters[0];
        }

        public override void ApplyTo(GameObject gameObject, params object[] parameters)
        {
            // Uses the stored flag, not the parameters.
            if (_isLocal)
                gameObject.transform.localRotation = _rotation;
            else
                gameObject.transform.rotation = _rotation;
        }

        public override bool AreEqual(StateRecord stateRecord, params object[] parameters)
        {
            float threshold = 0.001f;
            RotationStateRecord other = (RotationStateRecord)stateRecord;

            // Quaternion.Angle is in degrees, so rotations count as equal within 0.001 degrees.
            // Rotations 0.0005 degrees apart match, and rotations 0.01 degrees apart do not.
            return Quaternion.Angle(_rotation, other._rotation) <= threshold;
        }

        public override void InternalInitialize(GameObject gameObject, params object[] parameters)
        {
            _isLocal = IsLocal(parameters);
            _rotation = _isLocal ? gameObject.transform.localRotation : gameObject.transform.rotation;
        }

        public override string InternalToDebugString()
        {
            return $"rotation: {_rotation}";
        }
    }
}
