/*
 * Teleporter that a hero unlocks by walking into its detector and then "takes" to open the
 * minimap. Hero enter and leave events from HeroDetector drive unlocking, registration as a
 * takeable on the hero, and the visual refresh. Usability combines the lock, whether any enemies
 * are awake (polled every second), objective rooms, and an ongoing following-heroes wave.
 * PutInRightVisualState drives the animator, the tint, the outline and the tooltip from that
 * state. An arrival effect requested while the object is inactive is stored and played in
 * OnEnable.
 */
using DG.Tweening;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;
using UnityEngine.Localization.Components;
using UnityEngine.UI;

public class Teleporter : MonoBehaviour, ITakeable
{
    [SerializeField]
    private bool _isLock = true;

    [SerializeField]
    private HeroDetector _heroDetector;
    [SerializeField]
    private AnimatorWrapper _animator;
    [SerializeField]
    private ParticleSystem _toPlayWhenTeleport;
    [SerializeField]
    private GameObject _chains;
    [SerializeField]
    private EPOOutline.Outlinable _outlinable;
    [SerializeField]
    private TMPro.TMP_Text _tooltipText;

    [Header("Sounds")]
    [SerializeField]
    private AudioClip _unlockSound;
    [SerializeField]
    private AudioClip _teleportSound;

    public bool IsLock => _isLock;

    private void Awake()
    {
        _heroDetector.OnHeroEntered += OnHeroEnter;
        _heroDetector.OnHeroLeaved += OnHeroLeave;

        _outlinable.enabled = false;
        _checkTime = 0;

        PutInRightVisualState();

        // A teleporter that starts unlocked has no use for its chains, so they are removed at
        // once; locked ones keep them until the first hero splits them.
        if (_isLock == false)
        {
            GameObjectFactory.Destroy(_chains);
            _chains = null;
        }
    }

    private void OnDestroy()
    {
        if (_heroDetector)
        {
            _heroDetector.OnHeroEntered -= OnHeroEnter;
            _heroDetector.OnHeroLeaved -= OnHeroLeave;
        }
        
        // Reading renderer.material creates per-renderer material copies, which the tint code
        // does; they are destroyed here along with the object.
        foreach (MeshRenderer renderer in GetComponentsInChildren<MeshRenderer>())
        {
            Destroy(renderer.material);
        }
    }

    private void PutInRightVisualState()
    {
        // The open animation plays only while the teleporter is usable and at least one hero is
        // inside the detector.
        _animator.SetBool("open", CanBeUse && _heroDetector.GetHeroesIn().Any());
        if (_isLock == false)
        {
            foreach (MeshRenderer renderer in GetComponentsInChildren<MeshRenderer>())
            {
                renderer.material.color = CanBeUse ? Color.white : Color.gray;
            }
            _outlinable.enabled = CanBeUse;
        }
        UpdateTooltipText();
    }

    private void OnHeroEnter(Hero hero)
    {
        // Unlocking happens once, on the first hero entry; the chains are split and cleared so a
        // later entry cannot split them again.
        if (_isLock)
        {
            if (_unlockSound)
            {
                Globals.Instance.CurrentLevel.SoundPlayer.PlayImportantSound(_unlockSound, transform.position);
            }
            if (_chains)
            {
                _chains.GetComponent<MeshSplitter>().Split();
                _chains = null;
            }
            _isLock = false;
        }

        if (CanBeUse)
        {
            hero.AddTakeable(this);
        }
        PutInRightVisualState();
    }
    private void OnHeroLeave(Hero hero)
    {
        // The hero loses the takeable whatever the state; the full visual refresh runs only when
        // usable, otherwise just the tooltip is cleared.
        hero.SetNotTakeable(this);
        if (CanBeUse)
        {
            PutInRightVisualState();
        }
        else
        {
            UpdateTooltipText();
        }
    }

    private void UpdateTooltipText()
    {
        if (CanBeUse && IsLock == false && _heroDetector.HeroesState != HeroDetector.State.NoHero)
        {
            (string controlText, Color color) = Globals.Instance.GetControlStringAndColor(_heroDetector.GetHeroesIn(), PlayerInputHandler.InputActionType.Take);

            _tooltipText.color = color;

            LocalizedString localizedString = new LocalizedString("Default", "TELEPORTER_TAKE");
            localizedString.AddOrSetParameter("input", controlText);
            _tooltipText.SetLocalizedString(localizedString);

            // Each refresh restarts a 0.25 s scale-up from zero with an overshoot ease.
            _tooltipText.transform.localScale = Vector3.zero;
            _tooltipText.transform.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutBack);
        }
        else
        {
            _tooltipText.SetLocalizedString(null);
        }
    }

    public void HeroTake(Hero hero)
    {
        // The polled enemy state can be up to a second stale, so it is rechecked before opening
        // the minimap.
        UpdateCanBeUse();
        if(CanBeUse == false)
        {
            return;
        }

        GlobalGameUIs globalGameUIs = Globals.Instance.CurrentLevel.GlobalGameUIs;
        globalGameUIs.DisplayMinimap(true, hero);
    }

    private void SetEnemiesAwake(bool enemiesAwake)
    {
        bool tmp = _enemiesAwake;
        _enemiesAwake = enemiesAwake;
        // Work is done only when the awake state actually flips, so the once-a-second poll does
        // not touch heroes or visuals when nothing changed.
        if (tmp != _enemiesAwake)
        {
            if (gameObject.activeInHierarchy)
            {
                foreach (Hero hero in _heroDetector.GetHeroesIn())
                {
                    if (_enemiesAwake)
                    {
                        hero.SetNotTakeable(this);
                    }
                    else
                    {
                        hero.AddTakeable(this);
                    }
                }
            }
            PutInRightVisualState();
        }
    }
    public void UpdateCanBeUse()
    {
        bool enemiesAwake = Globals.Instance.CurrentLevel.EnemyAwakeParent && Globals.Instance.CurrentLevel.EnemyAwakeParent.childCount > 0;
        SetEnemiesAwake(enemiesAwake);
    }

    /// <summary>
    /// Missing Globals, current level or wave spawner each count as no wave in progress.
    /// </summary>
    public bool CanBeUse => (!_isLock && !_enemiesAwake && !ObjectiveRooms.ObjectiveRoom.AllObjectiveRoomStarted
        && (!Globals.Instance || !Globals.Instance.CurrentLevel || !Globals.Instance.CurrentLevel.FollowingHeroesWaveSpawner || !Globals.Instance.CurrentLevel.FollowingHeroesWaveSpawner.WaveOnGoing));

    private bool _enemiesAwake;
    //we don't want to listen to every eventuallity of child count modification, we'll just check every "x" second
    private float _checkTime;

    private void Update()
    {
        _checkTime += Time.deltaTime;
        // Roughly once per second, on the first frame past one second; the counter resets to zero,
        // dropping the overshoot.
        if (_checkTime > 1f)
        {
            _checkTime = 0;
            UpdateCanBeUse();
        }
    }

    private bool _playTeleportedToMeEffectWhenEnable;
    private void OnEnable()
    {
        // The state may have changed while disabled, so it is recomputed before refreshing the
        // visuals.
        UpdateCanBeUse();
        PutInRightVisualState();
        if (_playTeleportedToMeEffectWhenEnable)
        {
            HeroesTeleportedToMe();
            _playTeleportedToMeEffectWhenEnable = false;
        }
    }
    public void HeroesTeleportedToMe()
    {
        if (gameObject.activeInHierarchy)
        {
            _toPlayWhenTeleport.Play();
            if (_teleportSound)
            {
                Globals.Instance.CurrentLevel.UISoundPlayer.PlaySound(_teleportSound);
            }
        }
        else
        {
            // The particles and sound are deferred until the object is active again, where
            // OnEnable plays them and clears the flag.
            _playTeleportedToMeEffectWhenEnable = true;
        }
    }
}
