/*
 * Captures the outline color of an Outlinable component and sets it back on playback. When the
 * object is active, the component is switched off after the color is set and switched on again
 * through StartCoroutineDoAtTheEndOfFrame. Colors are compared exactly with Color.Equals.
 */
using EPOOutline;
using UnityEngine;

namespace GameRecorders
{
    /// <summary>
    /// Keep track of an Outlinable Color
    /// </summary>
    [RecordOnlyIfActive]
    internal class OutlinableColorStateRecord : StateRecord
    {
        Color _color;

        public override void InternalInitialize(GameObject gameObject, params object[] parameters)
        {
            Outlinable outlinable = gameObject.GetComponent<Outlinable>();
            // Without Outlinable, a warning is logged and _color keeps its default value.
            if(outlinable == null)
            {
                Debug.LogWarning(gameObject.GetFullPath() + " doesn't have outlinable");
                return;
            }

            _color = outlinable.OutlineParameters.Color;
        }

        public override void ApplyTo(GameObject gameObject, params object[] parameters)
        {
            var outlinabble = gameObject.GetComponent<Outlinable>();
            outlinabble.OutlineParameters.Color = _color;
            // For objects inactive in the hierarchy, the off-and-on toggle is skipped and only the
            // color is assigned.
            if(gameObject.activeInHierarchy)
            {
                outlinabble.enabled = false;
                outlinabble.StartCoroutineDoAtTheEndOfFrame(()=>outlinabble.enabled = true);
            }
        }

        public override bool AreEqual(StateRecord stateRecord, params object[] parameters)
        {
            OutlinableColorStateRecord other = (OutlinableColorStateRecord)stateRecord;

            return _color.Equals(other._color);
        }

        public override string InternalToDebugString()
        {
            return string.Format("{0}", _color);
        }
    }
}
