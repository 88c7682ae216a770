/*
 * Plays a one-time sequence that turns the player's total points into crystals. Enable reads the
 * points and current crystal count, computes the target count and starts a state machine. Update
 * then waits, counts points down to zero while the crystal count rises, and waits again before
 * setting IsFinished. Each rise in the shown count spawns or recycles a physical crystal under a
 * parent transform. A skip request from PressToSkip jumps straight to the end of the final pause
 * with the final count shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PointToCrystalsScene : MonoBehaviour
{
    [SerializeField]
    private PointToCrystalsPanel _pointToCrystalsPanel;
    [SerializeField]
    private PressToSkip _pressToSkip;

    [Header("Times")]
    [SerializeField]
    private float _startPauseTime = 2f;
    [SerializeField]
    private float _endPauseTime = 3f;
    [SerializeField]
    private float _animationMaxTime = 5f;
    [SerializeField]
    private float _animationTimePerCrystals = 0.5f;

    [Header("Crystal spawn")]
    [SerializeField]
    private Transform _crystalParent;
    [SerializeField]
    private GameObject _crystalPrefab;

    [Header("Sounds")]
    [SerializeField]
    private AudioClip _soundOnOneCrystal;
    [SerializeField]
    private AudioClip _finishSound;

    /// <summary>
    /// Spawned crystals in spawn order; once the queue holds more than 100, the oldest one is moved
    /// to the new spot instead of creating another.
    /// </summary>
    private Queue<GameObject> _crystals;

    private float _animationTime;
    private float _time;
    private float _timeSinceLastSound;
    private State _state;

    private float _startTotalPointsCount;
    private int _startCrystalsCount;

    private int _wantedCrystalsCount;
    /// <summary>
    /// Last crystal count shown during the animation, used to detect each step of the interpolated
    /// count.
    /// </summary>
    private int _lastCrystalValueSeen;

    public bool IsFinished { get; private set; }

    private void Awake()
    {
        _crystals = new Queue<GameObject>();

        _pressToSkip.OnSkipAsked += OnSkipAsked;
    }

    private void OnNewCrystalEarned()
    {
        _pointToCrystalsPanel.OnNewCrystal();
        Vector3 position = _crystalParent.transform.position + Random.onUnitSphere * 0.1f;
        Quaternion rotation = Quaternion.Euler(Random.Range(0f, 360f), Random.Range(0f, 360f), Random.Range(0f, 360f));

        // The oldest crystal is deactivated, moved, reactivated and put back at the queue's tail,
        // so the queue size stops growing.
        if (_crystals.Count > 100)
        {
            var crystal = _crystals.Dequeue();
            crystal.gameObject.SetActive(false);
            crystal.transform.position = position;
            crystal.transform.rotation = rotation;
            crystal.gameObject.SetActive(true);

            _crystals.Enqueue(crystal);
        }
        else
        {
            var crystal = GameObjectFactory.Instantiate(_crystalPrefab, position, rotation, _crystalParent);

            _crystals.Enqueue(crystal);
        }
    }

    /// <summary>
    /// Resets timing, counts and state, so it starts a fresh run each time it is called.
    /// </summary>
    public void Enable()
    {
        float totalPoints = Globals.Instance.GetTotalPoints(true);
        _startTotalPointsCount = totalPoints;
        _startCrystalsCount = SavedInfo.Instance.Crystals;

        int newCrystalsCount = Globals.Instance.PointsToCrystals(totalPoints);
        _wantedCrystalsCount = _startCrystalsCount + newCrystalsCount;
        _lastCrystalValueSeen = _startCrystalsCount;
        _time = 0;

        // With no new crystals the animation is skipped and only the end pause runs; this also
        // avoids dividing by the zero animation time computed below.
        _state = newCrystalsCount == 0 ? State.EndPause : State.StartPause;

        IsFinished = false;

        // Length grows with the crystals gained but is capped; with the defaults, 4 crystals give
        // 2 s, while 20 would give 10 s and are capped at 5 s.
        _animationTime = Mathf.Min(_animationTimePerCrystals * newCrystalsCount, _animationMaxTime);
        _pointToCrystalsPanel.SetCrystalAmount(_startCrystalsCount);
        _pointToCrystalsPanel.SetPointsAmount(totalPoints);
        gameObject.SetActive(true);

        AutomaticShopOpenForFirstTime.DoAutomaticShopOpenIfCanBuy = true;
    }

    public void Disable()
    {
        gameObject.SetActive(false);
    }

    private void OnSkipAsked()
    {
        _state = State.EndPause;
        // Putting _time at the full end pause makes the next Update find it exceeded and set
        // IsFinished.
        _time = _endPauseTime;
        _pointToCrystalsPanel.SetCrystalAmount(_wantedCrystalsCount);
    }

    private enum State
    {
        StartPause,
        Animation,
        EndPause
    }

    public void Update()
    {
        _time += Time.deltaTime;
        _timeSinceLastSound += Time.deltaTime;

        switch (_state)
        {
            case State.StartPause:
                if (_time > _startPauseTime)
                {
                    _state = State.Animation;
                    _time = 0f;
                }
                break;
            case State.Animation:
                // Square-root easing makes progress fast at first and slow at the end; halfway
                // through the time, t is about 0.71.
                float t = _time / _animationTime;
                t = Mathf.Pow(t, 0.5f);

                // Past the end, t is forced to 1 so the last frame shows 0 points and exactly the
                // wanted crystal count.
                if (_time > _animationTime)
                {
                    _state = State.EndPause;
                    _time = 0f;
                    GlobalSounds.Instance.UISounds.PlaySound(_finishSound, pitch: 3f);

                    t = 1f;
                }

                _pointToCrystalsPanel.SetPointsAmount(Mathf.Lerp(_startTotalPointsCount, 0, t));

                // CeilToInt moves the count to the next whole crystal as soon as progress starts;
                // e.g. from 10 to 14 at t = 0.1, Lerp gives 10.4 and the shown count is 11.
                int actualCrystalsCount = Mathf.CeilToInt(Mathf.Lerp(_startCrystalsCount, _wantedCrystalsCount, t));
                if (actualCrystalsCount != _lastCrystalValueSeen)
                {
                    _lastCrystalValueSeen = actualCrystalsCount;
                    _pointToCrystalsPanel.SetCrystalAmount(actualCrystalsCount);

                    // Sounds are limited to one per 0.1 s, while the count and the spawned crystal
                    // still update on every change.
                    if (_timeSinceLastSound > 0.1f)
                    {
                        _timeSinceLastSound = 0;
                        GlobalSounds.Instance.UISounds.PlaySound(_soundOnOneCrystal, null, 3f, Random.Range(0.95f, 1.05f));
                    }

                    OnNewCrystalEarned();
                }
                break;

            case State.EndPause:
                if (_time > _endPauseTime)
                {
                    IsFinished = true;
                }
                break;
        }
    }
}
