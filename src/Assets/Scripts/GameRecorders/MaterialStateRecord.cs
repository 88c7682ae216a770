/*
 * Keeps a reference to the material of the renderer picked by the RendererType passed first, and
 * assigns that material back on playback. Two records are equal only when they hold the same
 * material object, so two materials with identical settings still count as a change.
 */
using UnityEngine;

namespace GameRecorders
{
    /// <summary>
    /// Keep track of a material
    /// </summary>
    [RecordOnlyIfActive]
    internal class MaterialStateRecord : StateRecord
    {
        Material _material;

        public override void InternalInitialize(GameObject gameObject, params object[] parameters)
        {
            RendererType target = (RendererType)parameters[0];
            _material = target.GetRenderer(gameObject).material;
        }

        public override void ApplyTo(GameObject gameObject, params object[] parameters)
        {
            RendererType target = (RendererType)parameters[0];
            target.GetRenderer(gameObject).material = _material;
        }

        public override bool AreEqual(StateRecord stateRecord, params object[] parameters)
        {
            return _material == ((MaterialStateRecord)stateRecord)._material;
        }

        public override string InternalToDebugString()
        {
            return _material.name;
        }
    }
}
