/*
 * Captures one named parameter of the material on a chosen renderer and writes it back on
 * playback. Extra parameters are the RendererType at index 0, the MaterialParameterType at index 1
 * and the parameter name at index 2. MaterialUtils reads and writes the value for that type.
 */
using System;
using UnityEngine;

namespace GameRecorders
{
    /// <summary>
    /// Keep track of a material's parameter
    /// </summary>
    [RecordOnlyIfActive]
    internal class MaterialParameterStateRecord : StateRecord
    {
        private object _value;

        public override void InternalInitialize(GameObject gameObject, params object[] parameters)
        {
            RendererType target = (RendererType)parameters[0];
            // Renderer.material gives the renderer's own material instance, so the change stays on
            // this renderer.
            Material material = target.GetRenderer(gameObject).material;
            MaterialParameterType type = (MaterialParameterType)parameters[1];
            string name = (string)parameters[2];

            _value = MaterialUtils.GetParameterValueFor(material, type, name);
        }

        public override void ApplyTo(GameObject gameObject, params object[] parameters)
        {
            RendererType target = (RendererType)parameters[0];
            Material material = target.GetRenderer(gameObject).material;
            MaterialParameterType type = (MaterialParameterType)parameters[1];
            string name = (string)parameters[2];

            MaterialUtils.SetParameterValueFor(material, type, name, _value);
        }

        public override bool AreEqual(StateRecord stateRecord, params object[] parameters)
        {
            // Object.Equals on the boxed values gives an exact match, with no tolerance.
            return _value.Equals(((MaterialParameterStateRecord)stateRecord)._value);
        }

        public override string InternalToDebugString()
        {
            return string.Format("{0}", _value);
        }
    }
}
