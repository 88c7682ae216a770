// Stand-in for the modules of UnityEngine.ParticleSystem (Unity engine): views whose setters write to the system.
namespace UnityEngine
{
    public sealed partial class ParticleSystem
    {
        public struct MainModule
        {
            private readonly ParticleSystem _system;

            internal MainModule(ParticleSystem system)
            {
                _system = system;
            }

            /// <summary>
            /// Unity will not change the duration of a playing system and logs an error instead;
            /// this stub sets it at any time.
            /// </summary>
            public float duration
            {
                get => _system.m_Duration;
                set => _system.m_Duration = value;
            }

            public bool loop
            {
                get => _system.m_Loop;
                set => _system.m_Loop = value;
            }

            // The constant of the start lifetime (the top of its range).
            public float startLifetimeMultiplier
            {
                get => _system.m_StartLifetime.constantMax;
                set => _system.m_StartLifetime.constantMax = value;
            }

            public MinMaxGradient startColor
            {
                get => _system.m_StartColor;
                set => _system.m_StartColor = value;
            }

            public ParticleSystemStopAction stopAction
            {
                get => _system.m_StopAction;
                set => _system.m_StopAction = value;
            }
        }

        /// <summary>
        /// Unity's emission module also has enabled, rateOverTime and burst count members; this
        /// stub has only SetBurst.
        /// </summary>
        public struct EmissionModule
        {
            private readonly ParticleSystem _system;

            internal EmissionModule(ParticleSystem system)
            {
                _system = system;
            }

            // Sets the burst at the index; the list grows to hold it.
            public void SetBurst(int index, Burst burst)
            {
                while (_system.m_Bursts.Count <= index)
                {
                    _system.m_Bursts.Add(new Burst(0f, 0f));
                }
                _system.m_Bursts[index] = burst;
            }
        }

        public struct Burst
        {
            public Burst(float _time, MinMaxCurve _count)
            {
                time = _time;
                count = _count;
                cycleCount = 1;
                repeatInterval = 0.01f;
            }

            public Burst(float _time, float _count) : this(_time, new MinMaxCurve(_count))
            {
            }

            // Seconds after the start of the cycle.
            public float time { get; set; }

            public MinMaxCurve count { get; set; }

            public int cycleCount { get; set; }

            public float repeatInterval { get; set; }
        }

        public struct EmitParams
        {
            public Vector3 position { get; set; }
        }

        public struct ColorOverLifetimeModule
        {
            private readonly ParticleSystem _system;

            internal ColorOverLifetimeModule(ParticleSystem system)
            {
                _system = system;
            }

            public bool enabled
            {
                get => _system.m_ColorOverLifetimeEnabled;
                set => _system.m_ColorOverLifetimeEnabled = value;
            }

            public MinMaxGradient color
            {
                get => _system.m_ColorOverLifetime;
                set => _system.m_ColorOverLifetime = value;
            }
        }

        public struct TrailModule
        {
            private readonly ParticleSystem _system;

            internal TrailModule(ParticleSystem system)
            {
                _system = system;
            }

            public bool enabled
            {
                get => _system.m_TrailsEnabled;
                set => _system.m_TrailsEnabled = value;
            }

            public MinMaxGradient colorOverTrail
            {
                get => _system.m_ColorOverTrail;
                set => _system.m_ColorOverTrail = value;
            }

            public MinMaxGradient colorOverLifetime
            {
                get => _system.m_TrailColorOverLifetime;
                set => _system.m_TrailColorOverLifetime = value;
            }
        }

        public struct TextureSheetAnimationModule
        {
            private readonly ParticleSystem _system;

            internal TextureSheetAnimationModule(ParticleSystem system)
            {
                _system = system;
            }

            // Sets the sprite at the index; the list grows to hold it.
            public void SetSprite(int index, Sprite sprite)
            {
                while (_system.m_Sprites.Count <= index)
                {
                    _system.m_Sprites.Add(null);
                }
                _system.m_Sprites[index] = sprite;
            }
        }
    }
}
