// Stand-in for UnityEngine.Playables.PlayableDirector (Unity engine): plays its asset on the frame loop; at the end it holds,
// loops or stops (raising stopped) as its wrap mode says.
using System;
using System.Collections.Generic;

namespace UnityEngine.Playables
{
    public class PlayableDirector : Behaviour
    {
        private static readonly List<PlayableDirector> s_Active = new List<PlayableDirector>();

        private readonly Dictionary<Object, Object> _bindings = new Dictionary<Object, Object>();

        static PlayableDirector()
        {
            Engine.Updated += AdvanceAll;
            Engine.ResetDone += s_Active.Clear;
        }

        public event Action<PlayableDirector> played;

        public event Action<PlayableDirector> paused;

        public event Action<PlayableDirector> stopped;

        public PlayableAsset playableAsset { get; set; }

        public bool playOnAwake { get; set; } = true;

        public DirectorWrapMode extrapolationMode { get; set; } = DirectorWrapMode.Hold;

        public PlayState state { get; private set; }

        // Seconds into the asset.
        public double time { get; set; }

        public double duration => playableAsset != null ? playableAsset.duration : 0d;

        public void Play()
        {
            if (playableAsset == null)
            {
                return;
            }
            state = PlayState.Playing;
            played?.Invoke(this);
        }

        public void Pause()
        {
            state = PlayState.Paused;
            paused?.Invoke(this);
        }

        public void Stop()
        {
            state = PlayState.Paused;
            time = 0d;
            stopped?.Invoke(this);
        }

        public void SetGenericBinding(Object key, Object value)
        {
            // Bindings are only stored and nothing here reads them, while Unity connects the bound
            // object to the track's output.
            _bindings[key] = value;
        }

        // Frame loop: a director set to play on awake starts when it becomes active.
        internal override void OnEngineActivated()
        {
            if (!enabled || s_Active.Contains(this))
            {
                return;
            }
            s_Active.Add(this);
            if (playOnAwake && state != PlayState.Playing)
            {
                Play();
            }
        }

        internal override void OnEngineDeactivated()
        {
            s_Active.Remove(this);
        }

        private static void AdvanceAll()
        {
            foreach (PlayableDirector director in s_Active.ToArray())
            {
                if (director.m_Destroyed)
                {
                    s_Active.Remove(director);
                    continue;
                }
                director.Advance(Time.deltaTime);
            }
        }

        private void Advance(float deltaTime)
        {
            if (state != PlayState.Playing)
            {
                return;
            }
            time += deltaTime;
            if (time < duration)
            {
                return;
            }
            switch (extrapolationMode)
            {
                case DirectorWrapMode.Hold:
                    time = duration;
                    break;
                case DirectorWrapMode.Loop:
                    time = duration > 0d ? time % duration : 0d;
                    break;
                default:
                    Stop();
                    break;
            }
        }
    }
}
