/*
 * Runs a timed sequence of trap groups: each step waits its own offset, counted from the previous
 * step firing, then triggers every trap in that group.
 */
using System;
using UnityEngine;

namespace TrapActivationPattern
{
    [Serializable]
    class TrapActiver
    {
        [SerializeField] private string _name;
        [SerializeField] private Trap[] _traps;

        [SerializeField] private float _timeOffset;

        public bool ShouldActivate(float time)
        {
            // Strictly greater, so even an offset of 0 waits for one frame of positive delta time.
            return time > _timeOffset;
        }

        public void Activate()
        {
            foreach (Trap t in _traps)
            {
                t.Trigger();
            }
        }
    }

    [Serializable]
    class TrapsActivers
    {
        [SerializeField] private string _name;
        [SerializeField] private TrapActiver[] _trapsActiver;

        float _time;
        int _index;

        public void Reset()
        {
            _time = 0;
            _index = 0;
        }

        public bool IsOver()
        {
            return _index >= _trapsActiver.Length;
        }

        public void Update()
        {
            if (IsOver())
                return;

            // At most one step fires per frame and the timer restarts at each firing, so offsets 1
            // and 0.5 fire at about 1 s and 1.5 s. An empty array is over at once.
            _time += Time.deltaTime;

            if (_trapsActiver[_index].ShouldActivate(_time))
            {
                _trapsActiver[_index].Activate();
                _index++;

                _time = 0;
            }
        }
    }
}
