// Stand-in for UnityEngine.AudioSource (Unity engine): plays its clip for the clip's length on the frame loop, then stops.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only the playing state and the time are tracked, and no sound is made, unlike Unity's
    /// AudioSource.
    /// </summary>
    public sealed class AudioSource : Behaviour
    {
        private static readonly List<AudioSource> s_Active = new List<AudioSource>();

        private float _volume = 1f;
        private bool _playing;
        private bool _paused;

        static AudioSource()
        {
            Engine.Updated += AdvanceAll;
            Engine.ResetDone += s_Active.Clear;
        }

        public AudioClip clip { get; set; }

        public float volume
        {
            get => _volume;
            set => _volume = Mathf.Clamp01(value);
        }

        public float pitch { get; set; } = 1f;

        public bool loop { get; set; }

        public int priority { get; set; } = 128;

        public bool playOnAwake { get; set; } = true;

        // Seconds played into the clip.
        public float time { get; set; }

        public bool isPlaying => _playing && !_paused;

        // Starts the clip from its beginning; a paused source goes on from where it was.
        public void Play()
        {
            if (clip == null)
            {
                return;
            }
            if (_playing && _paused)
            {
                _paused = false;
                return;
            }
            _playing = true;
            time = 0f;
        }

        public void Stop()
        {
            _playing = false;
            _paused = false;
            time = 0f;
        }

        public void Pause()
        {
            if (_playing)
            {
                _paused = true;
            }
        }

        // Enabled: an audio source set to play on awake starts, as in Unity.
        internal override void OnEngineActivated()
        {
            if (!enabled || s_Active.Contains(this))
            {
                return;
            }
            s_Active.Add(this);
            if (playOnAwake)
            {
                Play();
            }
        }

        // Disabled: the sound stops.
        internal override void OnEngineDeactivated()
        {
            s_Active.Remove(this);
            Stop();
        }

        private static void AdvanceAll()
        {
            foreach (AudioSource source in s_Active.ToArray())
            {
                if (source.m_Destroyed)
                {
                    s_Active.Remove(source);
                    continue;
                }
                source.Advance(Time.unscaledDeltaTime);
            }
        }

        private void Advance(float deltaTime)
        {
            if (!isPlaying)
            {
                return;
            }
            if (clip == null)
            {
                Stop();
                return;
            }
            // A negative pitch moves time forward here by its size, whereas Unity plays the clip
            // backward.
            time += deltaTime * Mathf.Abs(pitch);
            if (time < clip.length)
            {
                return;
            }
            if (loop && clip.length > 0f)
            {
                time %= clip.length;
            }
            else
            {
                Stop();
            }
        }
    }
}
