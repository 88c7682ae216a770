// Stand-in for Coffee.UIEffects.EffectPlayer (UIEffect): the playback settings of an effect; holds what is set.
using System;

namespace Coffee.UIEffects
{
    [Serializable]
    public class EffectPlayer
    {
        public float duration = 1f;
    }
}
