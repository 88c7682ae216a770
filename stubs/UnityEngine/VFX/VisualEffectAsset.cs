// Stand-in for UnityEngine.VFX.VisualEffectAsset (Unity Visual Effect Graph): the graph's exposed properties and, as no graph runs here,
// a plain description of what it spawns: a burst when played, a rate while playing, and how long a particle lives.
using System;
using System.Collections.Generic;

namespace UnityEngine.VFX
{
    public class VisualEffectAsset : Object
    {
        internal readonly Dictionary<string, (Type type, object value)> m_Properties = new Dictionary<string, (Type, object)>();

        public int BurstCount { get; set; }

        public float SpawnRate { get; set; }

        public float ParticleLifetime { get; set; } = 1f;
    }
}
