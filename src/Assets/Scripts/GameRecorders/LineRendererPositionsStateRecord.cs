/*
 * Captures every point of a LineRenderer and restores the whole line on playback. Two records are
 * equal only when they have the same point count and every pair of matching points lies within
 * 0.01 units.
 */
using UnityEngine;

namespace GameRecorders
{
    /// <summary>
    /// Keep track of the positions of a LineRenderer
    /// </summary>
    [RecordOnlyIfActive]
    internal class LineRendererPositionsStateRecord : StateRecord
    {
        Vector3[] _positions;

        public override void InternalInitialize(GameObject gameObject, params object[] parameters)
        {
            LineRenderer lineRenderer = gameObject.GetComponent<LineRenderer>();
            // The buffer is sized to positionCount because GetPositions fills the array it is
            // given.
            _positions = new Vector3[lineRenderer.positionCount];
            lineRenderer.GetPositions(_positions);
        }

        public override void ApplyTo(GameObject gameObject, params object[] parameters)
        {
            LineRenderer lineRenderer = gameObject.GetComponent<LineRenderer>();
            if(!lineRenderer)
            {
                GameRecorderLogger.Error($"No line renderer to apply that record on for {gameObject}");
                return;
            }

            // The count is set first so the renderer drops or adds points to match the stored
            // length before they are written.
            lineRenderer.positionCount = _positions.Length;
            lineRenderer.SetPositions(_positions);
        }

        public override bool AreEqual(StateRecord stateRecord, params object[] parameters)
        {
            var other = (LineRendererPositionsStateRecord)stateRecord;

            if(_positions.Length != other._positions.Length)
                return false;

            const float precision = 0.01f;
            for(int i = 0; i < _positions.Length; i++)
            {
                // Example: (0,0,0) and (0.006,0.008,0) are exactly 0.01 apart, which is not above
                // the precision, so they match.
                if((_positions[i] - other._positions[i]).magnitude > precision)
                    return false;
            }

            return true;
        }

        public override string InternalToDebugString()
        {
            // The count is followed directly by each point, with a semicolon after each one.
            string s = $"{_positions.Length} positions";
            foreach(var pos in _positions)
                s += $"{pos};";

            return s;
        }
    }
}
