/*
 * Shows a hero's portrait on a background in the hero's main color and reacts to the hero's Health
 * events. Each life change flashes the portrait red or green and shakes it, death darkens it, and
 * revival restores it to white. SetHero subscribes to the events and OnDestroy removes them and
 * finishes any shake.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class InGameHeroPortrait : MonoBehaviour
{
    [SerializeField] private Image _backgroundImage;
    [SerializeField] private Image _mainImage;

    Hero _hero;

    private Tween _shakeTween;

    void OnDestroy()
    {
        if (_hero)
        {
        _hero.Health.OnLifeChanged -= OnLifeChanged;
        _hero.Health.OnRevived -= OnRevived;
        _hero.Health.OnAfterLastLifeRemoved -= OnDeath;
        }

        if (_shakeTween != null)
        {
            _shakeTween.Complete();
            _shakeTween.Kill();
        }
    }

    public void SetHero(Hero hero)
    {
        _hero = hero;

        _hero.Health.OnLifeChanged += OnLifeChanged;
        _hero.Health.OnRevived += OnRevived;
        _hero.Health.OnAfterLastLifeRemoved += OnDeath;

        _mainImage.sprite = _hero.HeroInfo.PortraitImage;
        _backgroundImage.color = _hero.GetColorInfo().MainColor;
    }

    void OnRevived(Health health)
    {
        StopAllCoroutines();

        _mainImage.color = Color.white;
    }

    void OnDeath(Health health, Component component)
    {
        // Stops a pending flash reset so it cannot turn the darkened portrait back to white.
        StopAllCoroutines();
        
        _mainImage.color = Color.red.Darken(0.66f);
    }

    void OnLifeChanged(Health health, float amount)
    {
        // Only works if the component is actually active in game (we don't care in unity editor) and with delayed call animations
        if(!gameObject.activeInHierarchy || !isActiveAndEnabled)
        {
            return;
        }

        if(_shakeTween != null && _shakeTween.IsActive())
        {
            _shakeTween.Complete();
        }

        // A negative amount (damage) flashes red; zero or a positive amount flashes green.
        _mainImage.color = amount < 0 ? Color.red : Color.green;

        _shakeTween = _mainImage.transform.DOShakePosition(1, 10, 25);

        // Cancels any earlier pending reset, so the latest flash lasts its full 0.5 seconds before
        // turning white.
        StopAllCoroutines();
        this.StartCoroutineDoAfterXSec(0.5f, () => {
            _mainImage.color = Color.white;
        });
    }
}
