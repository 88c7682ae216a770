// Stand-in for UnityEngine.ParticleSystem (Unity engine): counts its particles on the frame loop (emission rate, bursts,
// lifetimes), stops when its duration is over and its particles are gone, then does its stop action.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed partial class ParticleSystem : Component
    {
        private static readonly List<ParticleSystem> s_Active = new List<ParticleSystem>();

        // Settings, read and written through the modules.
        internal float m_Duration = 5f;
        internal bool m_Loop = true;
        internal bool m_PlayOnAwake = true;
        internal MinMaxCurve m_StartLifetime = new MinMaxCurve(5f);
        internal MinMaxGradient m_StartColor = new MinMaxGradient(Color.white);
        internal float m_SimulationSpeed = 1f;
        internal int m_MaxParticles = 1000;
        internal ParticleSystemStopAction m_StopAction;
        internal bool m_EmissionEnabled = true;
        internal MinMaxCurve m_RateOverTime = new MinMaxCurve(10f);
        internal List<Burst> m_Bursts = new List<Burst>();
        internal bool m_ColorOverLifetimeEnabled;
        internal MinMaxGradient m_ColorOverLifetime = new MinMaxGradient(new Gradient());
        internal bool m_TrailsEnabled;
        internal MinMaxGradient m_ColorOverTrail = new MinMaxGradient(Color.white);
        internal MinMaxGradient m_TrailColorOverLifetime = new MinMaxGradient(Color.white);
        internal List<Sprite> m_Sprites = new List<Sprite>();

        // Simulation: the seconds each live particle has left.
        private readonly List<float> _particles = new List<float>();
        private bool _playing;
        private bool _emitting;
        private float _time;
        private float _rateRemainder;
        private readonly List<int> _burstCyclesDone = new List<int>();

        static ParticleSystem()
        {
            Engine.Updated += AdvanceAll;
            Engine.ResetDone += s_Active.Clear;
        }

        public MainModule main => new MainModule(this);

        public EmissionModule emission => new EmissionModule(this);

        public ColorOverLifetimeModule colorOverLifetime => new ColorOverLifetimeModule(this);

        public TrailModule trails => new TrailModule(this);

        public TextureSheetAnimationModule textureSheetAnimation => new TextureSheetAnimationModule(this);

        public bool isPlaying => _playing;

        public void Play() => Play(true);

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                system.PlayThis();
            }
        }

        public void Stop() => Stop(true);

        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                system.StopThis(stopBehavior);
            }
        }

        public void Clear() => Clear(true);

        public void Clear(bool withChildren)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                system._particles.Clear();
            }
        }

        public void Emit(EmitParams emitParams, int count)
        {
            // This stub ignores the emit parameters, unlike Unity, which uses them, for example to
            // place each particle at the given position; here each particle gets only a start
            // lifetime.
            Spawn(count);
        }

        // This system, and with children the systems under it.
        private IEnumerable<ParticleSystem> Systems(bool withChildren)
        {
            if (!withChildren || m_GameObject == null)
            {
                return new[] { this };
            }
            return new[] { this }.Concat(GetComponentsInChildren<ParticleSystem>(true).Where(s => s != this));
        }

        private void PlayThis()
        {
            if (_playing && _emitting)
            {
                return;
            }
            _playing = true;
            _emitting = true;
            _time = 0f;
            _rateRemainder = 0f;
            _burstCyclesDone.Clear();
        }

        private void StopThis(ParticleSystemStopBehavior stopBehavior)
        {
            _emitting = false;
            if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear)
            {
                _particles.Clear();
            }
            if (_playing && _particles.Count == 0)
            {
                Finish();
            }
        }

        private void Spawn(int count)
        {
            for (int i = 0; i < count && _particles.Count < m_MaxParticles; i++)
            {
                _particles.Add(m_StartLifetime.Pick());
            }
        }

        // Frame loop: a system plays on awake when it becomes active, and stops and clears when it becomes inactive.
        internal override void OnEngineActivated()
        {
            if (s_Active.Contains(this))
            {
                return;
            }
            s_Active.Add(this);
            if (m_PlayOnAwake)
            {
                PlayThis();
            }
        }

        internal override void OnEngineDeactivated()
        {
            s_Active.Remove(this);
            _particles.Clear();
            _playing = false;
            _emitting = false;
        }

        private static void AdvanceAll()
        {
            foreach (ParticleSystem system in s_Active.ToArray())
            {
                if (system.m_Destroyed)
                {
                    s_Active.Remove(system);
                    continue;
                }
                system.Advance(Time.deltaTime * system.m_SimulationSpeed);
            }
        }

        /// <summary>
        /// Unlike Unity, this stub steps only lifetimes: particles have no position, velocity, size
        /// or color, so nothing moves or fades.
        /// </summary>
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
            if (!_playing)
            {
                return;
            }
            if (_emitting)
            {
                EmitFor(deltaTime);
            }
            if (!_emitting && _particles.Count == 0)
            {
                Finish();
            }
        }

        // Emits what the rate and the bursts give for this step of time; at the end of the duration, loops or stops emitting.
        private void EmitFor(float deltaTime)
        {
            float start = _time;
            _time += deltaTime;
            if (m_EmissionEnabled)
            {
                _rateRemainder += m_RateOverTime.Pick() * deltaTime;
                int count = (int)_rateRemainder;
                _rateRemainder -= count;
                Spawn(count);
                for (int b = 0; b < m_Bursts.Count; b++)
                {
                    while (_burstCyclesDone.Count <= b)
                    {
                        _burstCyclesDone.Add(0);
                    }
                    Burst burst = m_Bursts[b];
                    // Unity plays a burst with a cycle count of 0 without end; this stub raises
                    // that count to 1 and plays it once per cycle of the duration.
                    while (_burstCyclesDone[b] < Mathf.Max(1, burst.cycleCount)
                        && burst.time + _burstCyclesDone[b] * burst.repeatInterval <= Mathf.Min(_time, m_Duration))
                    {
                        _burstCyclesDone[b]++;
                        Spawn(Mathf.RoundToInt(burst.count.Pick()));
                    }
                }
            }
            if (_time < m_Duration)
            {
                return;
            }
            if (m_Loop && m_Duration > 0f)
            {
                _time -= m_Duration;
                _burstCyclesDone.Clear();
            }
            else
            {
                _time = m_Duration;
                _emitting = false;
            }
        }

        private void Finish()
        {
            _playing = false;
            _emitting = false;
            switch (m_StopAction)
            {
                case ParticleSystemStopAction.Disable:
                    gameObject.SetActive(false);
                    break;
                case ParticleSystemStopAction.Destroy:
                    Destroy(gameObject);
                    break;
                case ParticleSystemStopAction.Callback:
                    foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>())
                    {
                        Engine.SendMessage(behaviour, "OnParticleSystemStopped", null);
                    }
                    break;
            }
        }
    }
}
