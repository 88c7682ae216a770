/*
 * Colored shield that, while up, makes the parent Health immune and disables the parent's
 * collider, taking its colors from an assigned hero. Its own Health drives it: losing the last
 * life turns it off, reviving turns it back on, and life changes update the shader. When the
 * assigned hero dies it switches to a random living hero. With only one hero in play it stays
 * inactive and dead. ActivateShield before Start only enables the object, leaving setup to Start.
 */
using DG.Tweening;
using Modifiers;
using System;
using System.Linq;
using UnityEngine;
[RequireComponent(typeof(Health))]
public class ColoredShield : MonoBehaviour, IHaveColorInfoData
{
    [Tooltip("If not specified: chosen at random")]
    [SerializeField] private SN<int> _playerIndex;

    [Header("Graphics")]
    [SerializeField] private MeshRenderer _shieldRenderer;
    [SerializeField] private EPOOutline.Outlinable _outlinable;

    [Header("Sounds")]
    [SerializeField] private AudioClip _shieldOnSound;
    [SerializeField] private AudioClip _shieldOffSound;

    public event Action<ColoredShield> AfterShieldActivated;
    public event Action<ColoredShield> AfterShieldDeactivated;

    private Hero _hero;
    private Health _health;
    private Health _parentHealth;
    private Modifier _imuneModifier;
    private bool _initialized;

    public Hero Hero => _hero;

    public Health Health
    {
        get
        {
            if (_health == null)
                _health = GetComponent<Health>();
            return _health;
        }
    }

    /// <summary>
    /// True when exactly one hero exists. Start, SetHero, ActivateShield and OnEnable all check it,
    /// so a lone hero never gets a shield.
    /// </summary>
    public bool IsDisabled => Globals.Instance.GetAllHeroes().Count() == 1;

    private void Start()
    {
        // Set first so ActivateShield knows Start has run, even when the shield then disables
        // itself.
        _initialized = true;
        _health = GetComponent<Health>();
        // Health is refilled to full in case damage arrived before Start subscribed to its events.
        if (!_health.IsFullLife())
        {
            Debug.LogWarning("Lost life between awake and start ?");
            _health.AddLife(1000000, true);
        }
        if (IsDisabled)
        {
            gameObject.SetActive(false);
            _health.SetDead(this);
            return;
        }

        _health.OnRemoveLifeWhileDead += OnRemoveLifeWhileDead;
        _health.OnLifeChanged += OnLifeChanged;
        _health.OnLastLifeRemoved += OnLastLifeRemoved;
        _health.OnRevived += OnRevived;
        _health.AddIsImuneToCallback(IsImuneTo);
        // The search starts from the parent, so this object's own Health is skipped.
        _parentHealth = transform.parent.GetComponentInParent<Health>();
        if (!_parentHealth)
        {
            Debug.LogError($"({gameObject.GetFullPath()}) No health on parent");
        }
        if (_playerIndex.HasValue)
        {
            SetHero(Globals.Instance.GetAllHeroes().At(_playerIndex.Value));
        }
        else
        {
            SetRandomHero();
        }

        UpdateShaderWithCurrentLife();

        OnShieldOn();
    }

    private void OnRemoveLifeWhileDead(Health health, float arg2)
    {
        Debug.LogError("Fail proff: Life removed while already dead. Shouldn't happens");
        OnShieldOff();
    }

    private void OnDestroy()
    {
        if (_health)
        {
            _health.OnRemoveLifeWhileDead -= OnRemoveLifeWhileDead;
            _health.OnLifeChanged -= OnLifeChanged;
            _health.OnLastLifeRemoved -= OnLastLifeRemoved;
            _health.OnRevived -= OnRevived;
            _health.RemoveIsImuneToCallback(IsImuneTo);
        }
        if (_hero && _hero.Health)
        {
            _hero.Health.OnLastLifeRemoved -= OnHeroDie;
        }
        // Reading .material made a per-renderer material copy, which Unity does not free by
        // itself, so it is destroyed here.
        Destroy(_shieldRenderer.material);
        RemoveImunity();
    }

    private void OnLastLifeRemoved(Health health, Component a)
    {
        OnShieldOff();
    }

    private void UpdateShaderWithCurrentLife()
    {
        float ratio = _health.GetRatio();
        // Lerp clamps ratio to 0..1: full life gives 0.2, half life 0.105, no life 0.01.
        float step = Mathf.Lerp(0.01f, 0.2f, ratio);
        _shieldRenderer.material.SetFloat("_Step", step);
    }

    private void OnLifeChanged(Health arg1, float _)
    {
        UpdateShaderWithCurrentLife();
    }

    private void OnShieldOn()
    {
        gameObject.SetActive(true);
        // A leftover modifier is removed before adding a new one, so this shield keeps a single
        // immunity entry on the parent's stack.
        if (_imuneModifier != null)
        {
            Debug.LogWarning($"({gameObject.GetFullPath()}) Previous imune modifier isn't removed.");
            _imuneModifier?.RemoveFromStack();
        }
        _imuneModifier = _parentHealth.ImuneModifier.AddSet(true);
        if (_parentHealth.gameObject.TryGetComponent<Collider>(out var collider))
        {
            collider.enabled = false;
        }
        else
        {
            Debug.Log($"({gameObject.GetFullPath()}) No collider to coloredShield parent ?");
        }
        AfterShieldActivated?.Invoke(this);
    }

    private void RemoveImunity()
    {
        // The parent's collider is re-enabled only when this shield had added immunity, so a
        // second call, as OnShieldOff then OnDestroy can make, does nothing.
        if (_imuneModifier != null)
        {
            _imuneModifier.RemoveFromStack();
            _imuneModifier = null;
            if (_parentHealth.gameObject.TryGetComponent<Collider>(out var collider))
            {
                collider.enabled = true;
            }
        }
    }

    private void OnShieldOff()
    {
        gameObject.SetActive(false);
        RemoveImunity();
        Globals.Instance.CurrentLevel.SoundPlayer.PlaySound(_shieldOffSound, transform.position);
        AfterShieldDeactivated?.Invoke(this);
    }

    private void OnRevived(Health health)
    {
        OnShieldOn();
    }

    public void SetRandomHero()
    {
        // Living heroes are preferred. When none live, a hero is drawn from all heroes only if
        // none is assigned yet; otherwise the current one is kept.
        if (Globals.Instance.GetAliveHeroes().Any())
        {
            SetHero(Globals.Instance.GetAliveHeroes().TakeOneRandom());
        }
        else if (!_hero)
        {
            SetHero(Globals.Instance.GetAllHeroes().TakeOneRandom());
        }
    }

    private void SetHero(Hero hero)
    {
        if (IsDisabled)
            return;
        Debug.Log($"Set shield to hero {hero.name}.");
        // The old hero's death handler is removed so the shield follows only one hero's death
        // event.
        if (_hero)
        {
            _hero.Health.OnLastLifeRemoved -= OnHeroDie;
        }
        _playerIndex = hero.PlayerIndex;
        _hero = hero;
        var colorInfo = _hero.GetColorInfoData();
        _shieldRenderer.material.SetColor("_Color", colorInfo.MainColor);
        _shieldRenderer.material.SetColor("_EmitiveColor", colorInfo.EmitiveColor);
        _outlinable.OutlineParameters.Color = colorInfo.EmitiveColor;
        _hero.Health.OnLastLifeRemoved += OnHeroDie;
    }

    private void OnHeroDie(Health health, Component a)
    {
        SetRandomHero();
    }

    public void ActivateShield(bool withSound = true)
    {
        if (IsDisabled)
            return;
        if (withSound)
        {
            Globals.Instance.CurrentLevel.SoundPlayer.PlaySound(_shieldOnSound, transform.position);
        }
        // Before Start has run, only the object is enabled; Start then does the subscriptions and
        // calls OnShieldOn.
        if (!_initialized)
        {
            gameObject.SetActive(true);
            return;
        }

        // A dead shield gets its life refilled instead of a direct OnShieldOn call, while a live
        // but inactive one is raised directly.
        if (_health.IsDead)
        {
            _health.AddLife(999999, true);
        }
        else if (!gameObject.activeSelf)
        {
            OnShieldOn();
        }
        else
        {
            Debug.Log($"{gameObject.GetFullPath()} Shield already active ?");
        }
    }

    public ColorInfoData GetColorInfoData()
    {
        if (!_hero)
        {
            return null;
        }
        return _hero.GetColorInfoData();
    }

    private bool IsImuneTo(GameObject other)
    {
        // The shield is immune to everything except objects whose stats container is the assigned
        // hero's.
        if (other.TryGetComponent<Stats.IGetableStatsContainer>(out var getableStatsContainer)
            && _hero.StatsContainer == getableStatsContainer.StatsContainer)
        {
            return false;//This allow to all other projectile to protect the player.
        }
        return true;
    }

    private void OnEnable()
    {
        // Undoes any SetActive(true) while only one hero exists.
        if (IsDisabled)
            gameObject.SetActive(false);
    }
}
