// Stand-in for UnityEngine.Rendering.BoolParameter (Unity SRP core): a boolean post-process value.
using System;

namespace UnityEngine.Rendering
{
    [Serializable]
    public class BoolParameter : VolumeParameter<bool>
    {
        public BoolParameter(bool value, bool overrideState = false) : base(value, overrideState)
        {
        }
    }
}
