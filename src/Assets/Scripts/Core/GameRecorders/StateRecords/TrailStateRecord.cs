/*
 * Snapshots a TrailRenderer's start and end colors and restores both. The GameObject must carry a
 * TrailRenderer both when recording and when applying.
 */
using UnityEngine;

namespace GameRecorders
{
    class TrailStateRecord : StateRecord
    {
        private Color _startColor;
        private Color _endColor;

        public override void InternalInitialize(GameObject gameObject, params object[] parameters)
        {
            var trailRenderer = gameObject.GetComponent<TrailRenderer>();
            _startColor = trailRenderer.startColor;
            _endColor = trailRenderer.endColor;

        }

        public override void ApplyTo(GameObject gameObject, params object[] parameters)
        {
            // The renderer is looked up again on each call, so the record holds no component
            // reference.
            var trailRenderer = gameObject.GetComponent<TrailRenderer>();
            
            trailRenderer.startColor = _startColor;
            trailRenderer.endColor = _endColor;
        }


        public override bool AreEqual(StateRecord stateRecord, params object[] parameters)
        {
            TrailStateRecord oTrailStateRecord = (TrailStateRecord)stateRecord;

            // Two records match only when the start colors and the end colors both pass
            // ColorUtils.EqualsWithPrecision with a 0.1 tolerance.
            return 
                ColorUtils.EqualsWithPrecision(_startColor, oTrailStateRecord._startColor, true, 0.1f) &&
                ColorUtils.EqualsWithPrecision(_endColor, oTrailStateRecord._endColor, true, 0.1f);
        }

        public override string InternalToDebugString()
        {
            return $"colors: start:{_startColor.ToString()}, end:{_endColor}";
        }
    }
}
