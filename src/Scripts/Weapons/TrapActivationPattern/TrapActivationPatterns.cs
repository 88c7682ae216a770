/*
 * Cycles trap patterns: after waiting _timeBetweenPaterns with none running, it picks one at
 * random, resets it and advances it every frame until it reports it is over, then starts waiting
 * again.
 */
using NaughtyAttributes;
using UnityEngine;

namespace TrapActivationPattern
{
    public class TrapActivationPatterns : MonoBehaviour
    {
        [SerializeField] private TrapsActivers[] _paterns;
        [SerializeField] private float _timeBetweenPaterns = 5f;
        [SerializeField, ReadOnlyField] private TrapsActivers _selectedPatern;
        float _time;

        void Reset()
        {
            // Starting the timer full makes the first pattern get picked on the first frame with
            // positive delta time rather than after a full wait. Unity also calls Reset when the
            // component is reset in the editor.
            _time = _timeBetweenPaterns;
        }

        private void Awake()
        {
            Reset();
        }

        private void OnEnable()
        {
            Reset();
        }

        void Update()
        {
            if (_selectedPatern == null)
            {
                _time += Time.deltaTime;

                if (_time > _timeBetweenPaterns)
                {
                    Debug.Log("Select new patern");
                    _time = 0;
                    _selectedPatern = _paterns.TakeOneRandom();
                    _selectedPatern.Reset();
                }
            }
            else
            {
                _selectedPatern.Update();

                if (_selectedPatern.IsOver())
                    _selectedPatern = null;
            }
        }
    }
}
