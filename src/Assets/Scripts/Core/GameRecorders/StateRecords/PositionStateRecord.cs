/*
 * Snapshots a GameObject's position in world or local space and restores it in the same space. The
 * space is fixed once in InternalInitialize from the first parameter.
 */
using System.Linq;
using UnityEngine;

namespace GameRecorders
{
    [RecordOnlyIfActive]
    class PositionStateRecord : StateRecord
    {
        private Vector3 _position;
        private bool _isLocal;

        private bool IsLocal(params object[] parameters)
        {
            // Empty parameters mean world space. A first value that is not a bool throws on the
            // cast.
            return parameters.Any() && (bool)parameters[0];
        }

        public override void InternalInitialize(GameObject gameObject, params object[] parameters)
        {
            bool isLocal = IsLocal(parameters);
            _isLocal = isLocal;
            _position = isLocal ? gameObject.transform.localPosition : gameObject.transform.position;
        }

        public override void ApplyTo(GameObject gameObject, params object[] parameters)
        {
            // Uses the stored flag, not the parameters, so the restore uses the space that was
            // recorded.
            if (_isLocal)
                gameObject.transform.localPosition = _position;
            else
                gameObject.transform.position = _position;
        }

        public override bool AreEqual(StateRecord stateRecord, params object[] parameters)
        {
            PositionStateRecord other = (PositionStateRecord)stateRecord;
            float threshold = 0.001f;

            // Positions count as equal within 0.001 units. Positions 0.0005 apart match, and
            // positions 0.002 apart do not.
            return (_position - other._position).magnitude <= threshold;
        }

        public override string InternalToDebugString()
        {
            return $"position: {_position}";
        }
    }
}
