/*
 * Binds one slot of the in-game HUD to the hero at a configured index and hands that hero to the
 * slot's child widgets. Start picks the hero from Globals. If the index is out of range, every
 * child widget is hidden; if the hero is already spawned, the widgets are set up at once;
 * otherwise setup waits for the hero's OnSpawned event. HeroTooltip exposes this slot's tooltip
 * widget so other code can queue tooltips on it.
 */
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.UI;

public class InGameHeroPanel : MonoBehaviour
{
    /// <summary>
    /// Zero-based position in Globals.Instance.GetAllHeroes(); with two heroes, indexes 0 and 1 get
    /// a hero and index 2 hides the whole slot.
    /// </summary>
    [SerializeField] private int _index = 0;

    [SerializeField] PowerIconBig _powerIconBig;
    [SerializeField] HeroPointsUI _heroPointsUI;
    [SerializeField] InGameHeroTooltip _heroTooltip;
    [SerializeField] InGameHeroName _heroName;
    [SerializeField] InGameHeroPortrait _heroPortrait;
    [SerializeField] Image _heroIndicator;

    Hero _hero;

    public InGameHeroTooltip HeroTooltip => _heroTooltip;

    void Start()
    {

        if (Globals.Instance.GetAllHeroes().ToArray().Length <= _index)
        {
            Debug.Log($"({name}) No hero with index {_index}.");
            _hero = null;

            _powerIconBig.gameObject.SetActive(false);
            _heroPointsUI.gameObject.SetActive(false);
            _heroTooltip.gameObject.SetActive(false);
            _heroName.gameObject.SetActive(false);
            _heroPortrait.gameObject.SetActive(false);
            _heroIndicator.gameObject.SetActive(false);
            return;
        }

        Debug.Log($"({name}) Initialize canvas for hero: {_index}.");
        _hero = Globals.Instance.GetAllHeroes().At(_index);

        // If hero is already spawned, we setup imedietly
        if (_hero.IsSpawned)
        {
            Debug.Log($"Hero spawned so initialize now.");
            InitializeWithHero(_hero);
            return;
        }

        // Othewise wait for hero to be spawned
        Debug.Log($"Hero not spawned yet, so wait for him to be before initialize.");
        _hero.OnSpawned += OnSpawned;
    }
    
    /// <summary>
    /// Covers a panel destroyed before its hero spawned, when the OnSpawned handler is still
    /// attached.
    /// </summary>
    private void OnDestroy()
    {
        if (_hero)
        {
            _hero.OnSpawned -= OnSpawned;
        }
    }

    /// <summary>
    /// One-shot handler: it detaches itself before initializing, so a later OnSpawned from the same
    /// hero does not run setup again.
    /// </summary>
    private void OnSpawned(Hero a)
    {
        _hero.OnSpawned -= OnSpawned;
        InitializeWithHero(_hero);
    }

    void InitializeWithHero(Hero hero)
    {
        _hero = hero;

        // Check if components are active before trying to initialize them
        // If they are not active, an error will be thrown as they try to register/unregister to events that were not registered initially.

        if (_powerIconBig.gameObject.activeSelf)
        {
            _powerIconBig.SetHero(_hero);
        }

        if (_heroPointsUI.gameObject.activeSelf)
        {
            _heroPointsUI.SetHero(_hero);
        }

        if (_heroTooltip.gameObject.activeSelf)
        {
            _heroTooltip.SetHero(_hero);
        }

        if (_heroName)
        {
            _heroName.SetHero(_hero);
        }

        if (_heroPortrait)
        {
            _heroPortrait.SetHero(hero);
        }

        if (_heroIndicator)
        {
            // Only the hue comes from the hero's dark UI color; the indicator keeps its own alpha,
            // so a half-transparent indicator stays half-transparent.
            _heroIndicator.sprite = _hero.Indicator.GetSprite();
            _heroIndicator.color = hero.GetColorInfo().UIDarkColor.CloneWithAlpha(_heroIndicator.color.a);
        }
    }
}
