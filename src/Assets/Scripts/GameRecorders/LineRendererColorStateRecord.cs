/*
 * Captures the start and end colors of a LineRenderer and writes them back on playback. Equality
 * uses ColorUtils.EqualsWithPrecision with a precision of 0.1 on both colors, so small color
 * drifts do not create a new record.
 */
using UnityEngine;

namespace GameRecorders
{
    /// <summary>
    /// Keep track of the Begin and End colors of a LineRenderer
    /// </summary>
    [RecordOnlyIfActive]
    internal class LineRendererColorStateRecord : StateRecord
    {
        Color _startColor;
        Color _endColor;

        public override void InternalInitialize(GameObject gameObject, params object[] parameters)
        {
            LineRenderer lineRenderer = gameObject.GetComponent<LineRenderer>();
            _startColor = lineRenderer.startColor;
            _endColor = lineRenderer.endColor;
        }

        public override void ApplyTo(GameObject gameObject, params object[] parameters)
        {
            LineRenderer lineRenderer = gameObject.GetComponent<LineRenderer>();
            // Unity's bool conversion is false for a missing or destroyed component, so the record
            // is logged and skipped.
            if(!lineRenderer)
            {
                GameRecorderLogger.Error($"No line renderer to apply that record on for {gameObject}");
                return;
            }

            lineRenderer.startColor = _startColor;
            lineRenderer.endColor = _endColor;
        }

        public override bool AreEqual(StateRecord stateRecord, params object[] parameters)
        {
            LineRendererColorStateRecord other = (LineRendererColorStateRecord)stateRecord;
            // Both colors must pass, so a change in either one makes the records differ.
            return
                ColorUtils.EqualsWithPrecision(_startColor, other._startColor, true, 0.1f) &&
                ColorUtils.EqualsWithPrecision(_endColor, other._endColor, true, 0.1f);
        }

        public override string InternalToDebugString()
        {
            return string.Format("start: {0}, end: {1}", _startColor, _endColor);
        }
    }
}
