/*
 * Captures the computed overwrite kinds of a PositionStaysAt component for position, rotation and
 * scale, and sets all three back together on playback. Two records are equal only when every kind
 * matches, so a change in any one of them makes a new record.
 */
using UnityEngine;

namespace GameRecorders
{
    /// <summary>
    /// Keep track of the PositionStaysAt component
    /// </summary>
    [RecordOnlyIfActive]
    internal class PositionStaysAtStateRecord : StateRecord
    {
        PositionStaysAt.OverwriteKind _position;
        PositionStaysAt.OverwriteKind _rotation;
        PositionStaysAt.OverwriteKind _scale;

        public override void InternalInitialize(GameObject gameObject, params object[] parameters)
        {
            PositionStaysAt positionStayAt = gameObject.GetComponent<PositionStaysAt>();
            _position = positionStayAt.ComputedOverwritePositionKind;
            _rotation = positionStayAt.ComputedOverwriteRotationKind;
            _scale = positionStayAt.ComputedOverwriteScaleKind;
        }

        public override void ApplyTo(GameObject gameObject, params object[] parameters)
        {
            PositionStaysAt positionStayAt = gameObject.GetComponent<PositionStaysAt>();
            // All three kinds are applied in one __SetKinds__ call, in position, rotation, scale
            // order.
            positionStayAt.__SetKinds__(_position, _rotation, _scale);
        }

        public override bool AreEqual(StateRecord stateRecord, params object[] _additionalsParams)
        {
            var other = (PositionStaysAtStateRecord)stateRecord;
            return _position == other._position && _rotation == other._rotation && _scale == other._scale;
        }

        public override string InternalToDebugString()
        {
            // Example output: the three kinds joined by semicolons, position first.
            return string.Format("{0}; {1}; {2}", _position, _rotation, _scale);
        }
    }
}
