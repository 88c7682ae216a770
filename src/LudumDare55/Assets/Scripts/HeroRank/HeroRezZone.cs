/*
 * Runs a downed hero's revive zone: it appears when the hero loses its last life, and hides on
 * revival or on game defeat. While heroes stand in the detector, a progress bar fills, faster with
 * more helpers and slower while enemies or an awake boss remain, and each helper is credited with
 * its share. At full progress the hero gets back 75% of max health, sounds play, and the hero is
 * moved to a helper if it is off camera. SetHero must run first, since it colors the UI and hooks
 * the health events that toggle the zone.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG;
using UnityEngine.Serialization;

public class HeroRezZone : MonoBehaviour
{
    [SerializeField] private HeroDetector _heroDetector;
    [SerializeField] private GameObjectsActiver ActivaterWhenDie;

    [Header("UI")]
    [SerializeField] private Image[] _backgroundImages;
    [SerializeField] private Image _progressImage;
    [SerializeField] private Image _symbolImage;
    [SerializeField] private TMP_Text[] _textsToChangeColor;
    [SerializeField] private float _timeToResIfNoEnemy = 3f;
    [SerializeField] private float _timeToResIfEnemy = 10f;
    [SerializeField] private float _alphaIfNoHero = 0.25f;
    [SerializeField] private float _alphaIfHeroIn = 1f;

    private Hero _hero;
    private float _progression;
    private Vector3 _symbolInitialScaling;
    private Tween _symbolScalerTween;

    private void Awake()
    {
        // The original scale is stored so the pulse tween can restore the symbol to it.
        _symbolInitialScaling = _symbolImage.transform.localScale;
    }

    public void SetHero(Hero hero)
    {
        _hero = hero;
        
        Color heroColor = hero.GetColorInfo().MainColor;
        foreach (var background in _backgroundImages)
        {
            background.color = heroColor;
        }
        _progressImage.color = heroColor;
        _symbolImage.color = heroColor;
        foreach (var text in _textsToChangeColor)
        {
            text.color = heroColor;
        }

        // Through these handlers, death shows the zone and revival hides it.
        _hero.Health.OnLastLifeRemoved += OnDie;
        _hero.Health.OnRevived += OnRevived;

        _heroDetector.OnHeroEntered += OnStartRevived;
    }

    private void OnStartRevived(Hero hero)
    {
        hero.HeroSoundsPlayer.PlayStartResuscitate();
    }

    private void OnDie(Health health, Component component)
    {
        gameObject.SetActive(true);
    }

    private void OnRevived(Health health)
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Each appearance restarts the bar from zero and applies the death activator. The defeat
    /// handler is hooked only while the zone is visible.
    /// </summary>
    private void OnEnable()
    {
        _progression = 0;
        _progressImage.fillAmount = 0;
        ActivaterWhenDie.Apply();
        
        if (Globals.Instance.Game)
        {
            Globals.Instance.Game.OnDefeat += OnDefeat;
        }
    }

    private void OnDisable()
    {
        SetActiveSymbolScaler(false);
        ActivaterWhenDie.Revert();
        
        if (Globals.Instance && Globals.Instance.Game)
        {
            Globals.Instance.Game.OnDefeat -= OnDefeat;
        }
    }

    private void OnDefeat()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Calling it with active true starts one endless yoyo to twice the scale (0.5 s, out-quart).
    /// Calling it with false kills the tween and restores the scale. Repeated calls with the same
    /// value change nothing.
    /// </summary>
    private void SetActiveSymbolScaler(bool active)
    {
        if (_symbolScalerTween != null && !active)
        {
            _symbolScalerTween.Kill(false);
            _symbolScalerTween = null;
            _symbolImage.transform.localScale = _symbolInitialScaling;
        }
        if (_symbolScalerTween == null && active)
        {
            _symbolScalerTween = _symbolImage.transform
                                             .DOScale(_symbolInitialScaling * 2, 0.5f)
                                             .SetEase(Ease.OutQuart)
                                             .SetLoops(-1, LoopType.Yoyo);
        }
    }

    private void Update()
    {
        if (!Globals.Instance ||!Globals.Instance.CurrentLevel)
        {
            return;
        }
        
        Level level = Globals.Instance.CurrentLevel;
        Hero[] heroesIn = _heroDetector.GetHeroesIn().ToArray();
        bool anyHeroIn = heroesIn.Any();
        
        SetActiveSymbolScaler(!anyHeroIn);

        // The background and bar dim to the low alpha while nobody is inside.
        float alpha = anyHeroIn ? _alphaIfHeroIn : _alphaIfNoHero;
        foreach (var background in _backgroundImages)
        {
            background.color = background.color.CloneWithAlpha(alpha);
        }
        _progressImage.color = _progressImage.color.CloneWithAlpha(alpha);

        if (!anyHeroIn)
        {
            return;
        }
        
        bool enemyInLevel = level.EnemyAwakeParent && level.EnemyAwakeParent.childCount > 0;
        bool bossIsAwake = level.BossRoom && level.BossRoom.Boss && level.BossRoom.Boss.IsAwake;

        // This is the base time before the helper-count speedup: 3 s with no enemies, 10 s
        // otherwise, by default.
        float timeToRess = enemyInLevel || bossIsAwake? _timeToResIfEnemy : _timeToResIfNoEnemy;

        // The array is indexed by helper count: one helper runs at 1.5×, two at 1.75×, three at
        // 2×. Entry 0 is never read because an empty zone has already returned. For example, no
        // enemies and one helper fill 1.5/3 = 0.5 per second, so the revive takes 2 seconds.
        float[] timeMultiplierForHelperCount = new[] {1f, 1.5f, 1.75f, 2f};
        float ratioSpeed = timeMultiplierForHelperCount[heroesIn.Length];
        float progressionDelta = Time.deltaTime * ratioSpeed / timeToRess;

        float lastProgression = _progression;
        _progression += progressionDelta;
        bool bringToLife = _progression >= 1f;
        if (bringToLife)
        {
            _progression = 1;
        }
        // Helpers are credited with the clamped step, not the raw delta: from 0.98 with a 0.05
        // step, only 0.02 is added.
        float heroDeltaBar = _progression - lastProgression;
        foreach (var helper in heroesIn)
        {
            helper.HeroStats.AddResuscitateOtherRatio(_hero.gameObject, heroDeltaBar);
        }

        // On completion the bar is left as it is and the revive runs; otherwise the fill follows
        // the progress.
        if (bringToLife)
        {
            OnHeroRezBy(_hero, heroesIn);
        }
        else
        {
            _progressImage.fillAmount = _progression;
        }
    }

    /// <summary>
    /// Helpers must be non-empty, since a random one is picked for the sound and the position.
    /// </summary>
    public static void OnHeroRezBy(Hero beingResHero, Hero[] helpers)
    {
        // Revives with 75% of the computed max health, so a max of 100 gives 75.
        beingResHero.Health.AddLife(beingResHero.Health.GetComputedMaxHealth() * 0.75f, true, "");
        AudioClip beingResHeroBackLifeClip = beingResHero.HeroSoundsPlayer.PlayBackToLife();
        if (beingResHeroBackLifeClip)
        {
            float currentAudioLength = beingResHeroBackLifeClip?.length ?? 0;
            HeroSoundsPlayer otherHeroSounds = helpers.TakeOneRandom().HeroSoundsPlayer;
            // A random helper's end-of-resuscitation sound starts 0.25 s after the back-to-life
            // clip ends, and only when a clip was returned.
            Globals.Instance.StartCoroutineDoAfterXSec(currentAudioLength + 0.25f, () =>
                                                                                               {
                                                                                                   otherHeroSounds.PlayEndResuscitate();
                                                                                               });
        }

        // If StayOnCamera finds the current spot invalid, the hero is moved onto a random helper.
        if (!beingResHero.GetComponent<StayOnCamera>().CurrentPositionIsValid())
        {
            beingResHero.transform.position = helpers.TakeOneRandom().transform.position;
        }
    }
}
