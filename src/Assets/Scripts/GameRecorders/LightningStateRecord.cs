/*
 * Captures the start and end positions of a Lightning component and overwrites them on playback.
 * Two records are equal when both of their points lie within 0.001 units of the other record's
 * points.
 */
using UnityEngine;

namespace GameRecorders
{
    /// <summary>
    /// Keep track of a lightning component
    /// </summary>
    [RecordOnlyIfActive]
    internal class LightningStateRecord : StateRecord
    {
        private Vector3 _start;
        private Vector3 _end;


        /// <summary>
        /// The object is expected to carry a Lightning component.
        /// </summary>
        public override void InternalInitialize(GameObject gameObject, params object[] parameters)
        {
            Lightning lightning = gameObject.GetComponent<Lightning>();
            _start = lightning.GetStartPosition();
            _end = lightning.GetEndPosition();
        }

        public override void ApplyTo(GameObject gameObject, params object[] parameters)
        {
            Lightning lightning = gameObject.GetComponent<Lightning>();
            lightning.OverwriteStartPosition(_start);
            lightning.OverwriteEndPosition(_end);
        }

        public override bool AreEqual(StateRecord stateRecord, params object[] parameters)
        {
            var other = (LightningStateRecord)stateRecord;

            // Distance is the magnitude of the difference, so start points 0.0005 apart on one
            // axis still compare as equal.
            const float precision = 0.001f;
            if((_start - other._start).magnitude > precision)
                return false;
            if((_end - other._end).magnitude > precision)
                return false;

            return true;
        }

        public override string InternalToDebugString()
        {
            return string.Format("start: {0}, end: {1}", _start, _end);
        }
    }

}
