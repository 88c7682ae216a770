/*
 * Tracks which heroes are inside this object's trigger colliders and raises delayed enter and
 * leave events plus group-state events. Each hero keeps a count of overlapping colliders, so only
 * its first enter and its last exit queue a timestamped HeroAction. Update polls every 0.1 s and
 * fires the queued actions older than _eventDelay. A leave that arrives while an enter is still
 * pending cancels it, and the reverse also holds, so a quick in-and-out produces no events. Each
 * fired event recomputes State against Globals' alive heroes, and hero death or disabling the
 * component forces leave events.
 */
using NaughtyAttributes;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// This governs the information in the map, hero is entering or leaving a specific trigger zone (always one by one)
/// </summary>
public class HeroDetector : MonoBehaviour
{
    /// <summary>
    /// Computed in UpdateState by comparing the heroes inside with all alive heroes.
    /// </summary>
    public enum State
    {
        NoHero,
        SomeHeroes,
        AllHeroes,
    }

    /// <summary>
    /// Holds one entry per hero currently overlapping, with the number of its colliders inside; it
    /// is updated at once on trigger callbacks, not when the delayed events fire.
    /// </summary>
    [SerializeField, ReadOnlyField] List<HeroTriggerCount> _allHeroes;
    [SerializeField] bool _debugLog;
    /// <summary>
    /// Together with the 0.1 s poll, the default of 0.2 means an event fires between 0.2 and about
    /// 0.3 s after the trigger change.
    /// </summary>
    [SerializeField, Range(0, 2), Tooltip("To work well if multiple trigger we want to wait a little to be sure the hero is out. Plus is permit to be more permissif on small mistake if wanted")] private float _eventDelay = 0.2f;
    [SerializeField, ReadOnlyField] State _state;
    float _time;
    /// <summary>
    /// HandleHeroEnter and HandleHeroLeave keep a hero in at most one of these two pending lists.
    /// </summary>
    private List<HeroAction> _leavingHeroes;
    private List<HeroAction> _enteringHeroes;

    public event Action<Hero> OnHeroLeaving;
    public event Action<Hero> OnHeroLeaved;
    public event Action<Hero> OnHeroEntering;
    public event Action<Hero> OnHeroEntered;
    public State HeroesState { get => _state; }
    public event Action OnAllHeroesIn;
    public event Action OnAllHeroesOut;
    public event Action OnOneHeroIn;
    public event Action OnOneHeroOut;

    private void Awake()
    {
        _allHeroes = new List<HeroTriggerCount>();
        _leavingHeroes = new List<HeroAction>();
        _enteringHeroes = new List<HeroAction>();

        // Puts this object on the layer Globals reserves for hero trigger colliders, so its
        // collisions follow that layer's settings.
        gameObject.layer = Globals.HeroTriggerColliderLayer;
        _state = State.NoHero;
    }

    private void OnDestroy()
    {
        // Heroes that already exited were unsubscribed in OnTriggerExit, so only heroes still
        // counted need unsubscribing here.
        foreach(var heroTrigger in _allHeroes)
        {
            UnsubscribeToHero(heroTrigger.Hero);
        }
    }

    private void ParseEnteringHeroes()
    {
        // Entries are removed inside the loop, which would break enumeration of the list itself,
        // so the loop runs over CloneCollection's result. The strict comparison fires an action on
        // the first poll after its age exceeds _eventDelay.
        foreach (var delayedHero in _enteringHeroes.Where(h => Time.time > h.Time + _eventDelay).CloneCollection())
        {
            TriggerEnterEvents(delayedHero.Hero);
            _enteringHeroes.Remove(delayedHero);
        }
    }

    private void ParseLeavingHeroes()
    {
        foreach (var delayedHero in _leavingHeroes.Where(h => Time.time > h.Time + _eventDelay).CloneCollection())
        {
            TriggerLeaveEvents(delayedHero.Hero);
            _leavingHeroes.Remove(delayedHero);
        }
    }

    private void Update()
    {
        _time += Time.deltaTime;
        if (_time >= 0.1f)
        {
            _time = 0;
            // Entering actions are processed before leaving ones within the same tick.
            ParseEnteringHeroes();
            ParseLeavingHeroes();
        }
    }

    private void DebugLog(string str)
    {
        if (!_debugLog)
            return;

        Debug.Log($"({gameObject.name}) - {str}");
    }

    private void UpdateState()
    {
        State newState;

        // Example: with 3 alive heroes, 2 inside gives SomeHeroes, 3 gives AllHeroes and 0 gives
        // NoHero.
        var heroInCount = GetHeroesIn().Count();
        var heroCount = Globals.Instance.GetAliveHeroes().Count();

        if (heroInCount == 0)
            newState = State.NoHero;
        else if (heroInCount == heroCount)
            newState = State.AllHeroes;
        else
            newState = State.SomeHeroes;

        // Group events fire only on a change, and one change can raise two of them: with a single
        // alive hero, NoHero to AllHeroes raises OnOneHeroIn and then OnAllHeroesIn.
        if (newState != _state)
        {
            // If nobody - one -> we notify people trigger is not empty
            if(_state == State.NoHero)
            {
                DebugLog("Trigger OnOneHeroIn.");
                OnOneHeroIn?.Invoke();
            }

            // If everyone - one -> we notify people trigger is empty
            if(_state == State.AllHeroes)
            {
                DebugLog("Trigger OnOneHeroOut.");
                OnOneHeroOut?.Invoke();
            }

            // If all or some -> nobody now
            if (newState == State.NoHero)
            {
                DebugLog("Trigger OnAllHeroesOut.");
                OnAllHeroesOut?.Invoke();
            }

            // If nobody or some -> all now
            if (newState == State.AllHeroes)
            {
                DebugLog("Trigger OnAllHeroesIn.");
                OnAllHeroesIn?.Invoke();
            }
        }

        // This line is logged on every call, even when the state did not change.
        DebugLog($"Change state: {_state} -> {newState}. (Heroes in: {heroInCount}, heroes count: {heroCount})");
        _state = newState;
    }

    private void TriggerEnterEvents(Hero hero)
    {
        DebugLog($"Trigger OnHeroEnter: {hero.name}");

        // OnHeroEntering listeners still see the old HeroesState, and OnHeroEntered listeners see
        // the updated one.
        OnHeroEntering?.Invoke(hero);
        UpdateState();
        OnHeroEntered?.Invoke(hero);
    }

    private void TriggerLeaveEvents(Hero hero)
    {
        DebugLog($"Trigger OnHeroLeave: {hero.name}.");

        // Same ordering as entering: OnHeroLeaving sees the old state and OnHeroLeaved sees the
        // new one.
        OnHeroLeaving?.Invoke(hero);
        UpdateState();
        OnHeroLeaved?.Invoke(hero);
    }

    private void HandleHeroLeave(Hero hero)
    {
        // If is currently entering -> cancel entering
        var enterData = _enteringHeroes.FirstOrDefault(l => l.Hero == hero);
        // A leave within _eventDelay of an enter drops both actions, so neither event fires;
        // otherwise a leave is queued unless one is already pending.
        if (enterData != null)
        {
            _enteringHeroes.Remove(enterData);
        }
        else if(!_leavingHeroes.Any(h => h.Hero == hero))
        {
            _leavingHeroes.Add(new(hero));
        }
    }

    private void HandleHeroEnter(Hero hero)
    {
        // If is currently leaving -> cancel leaving
        var leaveData = _leavingHeroes.FirstOrDefault(l => l.Hero == hero);
        // The mirror of HandleHeroLeave: a re-entry before the leave fires cancels it.
        if (leaveData != null)
        {
            _leavingHeroes.Remove(leaveData);
        }
        else if (!_enteringHeroes.Any(h => h.Hero == hero))
        {
            _enteringHeroes.Add(new(hero));
        }
    }

    private void SubscribeToHero(Hero hero)
    {
        // Called only when a hero's first collider enters, so each hero is subscribed once.
        hero.Health.OnLastLifeRemoved += OnHeroDie;
        hero.Health.OnRevived += OnHeroRevived;
    }

    private void UnsubscribeToHero(Hero hero)
    {
        hero.Health.OnLastLifeRemoved -= OnHeroDie;
        hero.Health.OnRevived -= OnHeroRevived;
    }

    private void OnHeroDie(Health health, Component _)
    {
        var heroDying = health.GetComponent<Hero>();
        // Death counts as leaving whatever the trigger count is. Once the entry is removed, a
        // later OnTriggerExit for this hero finds no entry and logs the warning.
        HandleHeroLeave(heroDying);
        _allHeroes.RemoveAll(h => h.Hero == heroDying);
    }

    private void OnHeroRevived(Health health)
    {
    }

    [System.Serializable]
    class HeroTriggerCount
    {
        public Hero Hero;
        public int TriggerCount;

        /// <summary>
        /// Starts at 1 because it is created by the hero's first OnTriggerEnter.
        /// </summary>
        public HeroTriggerCount(Hero hero)
        {
            Hero = hero;
            TriggerCount = 1;
        }
    }

    class HeroAction
    {
        public Hero Hero;
        public float Time;

        public HeroAction(Hero hero)
        {
            Hero = hero;
            // The type is fully qualified because the field named Time hides UnityEngine.Time
            // inside this class.
            Time = UnityEngine.Time.time;
        }
    }

    void OnTriggerEnter(Collider collider)
    {
        // Colliders without a Hero component on the same object are ignored.
        var hero = collider.GetComponent<Hero>();
        if (hero == null)
            return;

        var heroTrigger = _allHeroes.FirstOrDefault(h => h.Hero == hero);

        // Example: a hero overlapping two colliders of this detector goes from count 1 to 2;
        // leaving one of them brings it back to 1 with no event.
        if (heroTrigger != null)
        {
            // If it's already inside just increment the count
            ++heroTrigger.TriggerCount;
        }
        else
        {
            // If its the first time we subscribe to all events
            SubscribeToHero(hero);

            // Add the new trigger to the list and publish the fact that the hero entered
            heroTrigger = new HeroTriggerCount(hero);
            _allHeroes.Add(heroTrigger);

            HandleHeroEnter(hero);
        }
    }

    void OnTriggerExit(Collider collider)
    {
        var hero = collider.GetComponent<Hero>();
        if (hero == null)
            return;

        var heroTrigger = _allHeroes.FirstOrDefault(h => h.Hero == hero);
        if (heroTrigger == null)
        {
            Debug.LogWarning($"({collider.name}) Leaving but never entered ?");
            return;
        }

        --heroTrigger.TriggerCount;

        // Only the exit of the last overlapping collider queues a leave and drops the health
        // subscriptions.
        if (heroTrigger.TriggerCount == 0)
        {
            _allHeroes.Remove(heroTrigger);
            HandleHeroLeave(hero);
            UnsubscribeToHero(hero);
        }
    }

    public IEnumerable<Hero> GetHeroesIn()
    {
        // _allHeroes is null until Awake runs, so callers get an empty sequence instead.
        if (_allHeroes == null)
            return new Hero[0];

        return _allHeroes.Select(h => h.Hero);
    }

    private void OnDrawGizmos()
    {
        // Red, blue and green show NoHero, SomeHeroes and AllHeroes; any other enum value throws.
        Color color = _state switch
        {
            State.NoHero => Color.red,
            State.SomeHeroes => Color.blue,
            State.AllHeroes => Color.green,
            _ => throw new NotImplementedEnumException(_state),
        };

        Gizmos.color = color.CloneWithAlpha(0.75f);

        var boxCollider = GetComponent<Collider>();
        // Draws the marker one collider height above the center of the bounds of the first
        // Collider found.
        Gizmos.DrawSphere(boxCollider.bounds.center + Vector3.up * boxCollider.bounds.size.y, 0.25f);
    }

    private void OnDisable()
    {
        // UpdateState needs Globals.Instance, so nothing is flushed when it no longer exists.
        if (Globals.Instance == null)
            return;

        DebugLog($"Disabled => will trigger leave events for {_allHeroes.Count()} heroes.");
        // Leave events fire here at once, without the _eventDelay wait. Entries whose hero
        // compares as null, such as a destroyed one, are skipped.
        foreach (var heroTrigger in _allHeroes.CloneCollection())
        {
            var hero = heroTrigger.Hero;
            if (hero == null)
                continue;

            _allHeroes.Remove(heroTrigger);
            TriggerLeaveEvents(hero);
            UnsubscribeToHero(hero);
        }

        _allHeroes.Clear();

        // Pending leaves are flushed at once. Pending enters are then dropped without firing.
        foreach (var leavingHero in _leavingHeroes)
        {
            TriggerLeaveEvents(leavingHero.Hero);
        }

        _leavingHeroes.Clear();
        _enteringHeroes.Clear();
    }
}
