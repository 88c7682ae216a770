// Stand-in for UnityEngine.VFX.VisualEffect (Unity Visual Effect Graph): keeps the exposed values that are set, and counts
// the particles that its asset spawns on the frame loop between Play and Stop.
using System;
using System.Collections.Generic;

namespace UnityEngine.VFX
{
    public class VisualEffect : Behaviour
    {
        private static readonly List<VisualEffect> s_Active = new List<VisualEffect>();

        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        // Simulation: the seconds each live particle has left.
        private readonly List<float> _particles = new List<float>();
        private bool _spawning;
        private float _rateRemainder;

        static VisualEffect()
        {
            Engine.Updated += AdvanceAll;
            Engine.ResetDone += s_Active.Clear;
        }

        public VisualEffectAsset visualEffectAsset { get; set; }

        // The event sent when the effect starts or is reinitialized.
        public string initialEventName { get; set; } = "OnPlay";

        public int aliveParticleCount => _particles.Count;

        // Not drawn: nothing draws an effect that is not active.
        public bool culled => !isActiveAndEnabled;

        public void Play()
        {
            _spawning = true;
            _rateRemainder = 0f;
            Spawn(visualEffectAsset != null ? visualEffectAsset.BurstCount : 0);
        }

        public void Stop()
        {
            _spawning = false;
        }

        // Starts over: no particles, then the initial event.
        public void Reinit()
        {
            _particles.Clear();
            _spawning = false;
            if (!string.IsNullOrEmpty(initialEventName))
            {
                Play();
            }
        }

        // Exposed properties: a value is kept only for a property that the asset exposes with that type.
        public void SetFloat(string name, float f) => Set(name, f);

        public void SetInt(string name, int i) => Set(name, i);

        public void SetVector4(string name, Vector4 v) => Set(name, v);

        public void SetSkinnedMeshRenderer(string name, SkinnedMeshRenderer skinnedMeshRenderer) => Set(name, skinnedMeshRenderer);

        public bool HasVector4(string name) => Has(name, typeof(Vector4));

        public Vector4 GetVector4(string name) => Get(name, Vector4.zero);

        private bool Has(string name, Type type)
        {
            return visualEffectAsset != null && visualEffectAsset.m_Properties.TryGetValue(name, out var property) && property.type == type;
        }

        private void Set<T>(string name, T value)
        {
            if (Has(name, typeof(T)))
            {
                _values[name] = value;
            }
        }

        private T Get<T>(string name, T fallback)
        {
            if (!Has(name, typeof(T)))
            {
                return fallback;
            }
            return _values.TryGetValue(name, out object value) ? (T)value : (T)visualEffectAsset.m_Properties[name].value;
        }

        private void Spawn(int count)
        {
            float lifetime = visualEffectAsset != null ? visualEffectAsset.ParticleLifetime : 0f;
            for (int i = 0; i < count; i++)
            {
                _particles.Add(lifetime);
            }
        }

        // Frame loop: an effect reinitializes when it becomes active, as in Unity, and loses its particles when it becomes inactive.
        internal override void OnEngineActivated()
        {
            if (!enabled || s_Active.Contains(this))
            {
                return;
            }
            s_Active.Add(this);
            Reinit();
        }

        internal override void OnEngineDeactivated()
        {
            s_Active.Remove(this);
            _particles.Clear();
            _spawning = false;
        }

        private static void AdvanceAll()
        {
            foreach (VisualEffect effect in s_Active.ToArray())
            {
                if (effect.m_Destroyed)
                {
                    s_Active.Remove(effect);
                    continue;
                }
                effect.Advance(Time.deltaTime);
            }
        }

        private void Advance(float deltaTime)
        {
            for (int i = _particles.Count - 1; i >= 0; i--)
            {
                _particles[i] -= deltaTime;
                if (_particles[i] <= 0f)
                {
                    _particles.RemoveAt(i);
                }
            }
            if (_spawning && visualEffectAsset != null)
            {
                _rateRemainder += visualEffectAsset.SpawnRate * deltaTime;
                int count = (int)_rateRemainder;
                _rateRemainder -= count;
                Spawn(count);
            }
        }
    }
}
