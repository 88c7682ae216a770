/*
 * Floor button that lets the chest's hero cycle through an AmeliorationChest's offers. It stays
 * hidden and disabled until the chest opens, then pops in and pulses. Each entry by the assigned
 * hero shows the next offer until the allowed rerolls run out, and taking an offer disables it.
 */
using System;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class RerollChestButton : MonoBehaviour
{
    [SerializeField]
    private AmeliorationChest _chest;
    [SerializeField]
    private FloorButton _floorButton;
    [SerializeField]
    private AudioClip _rerollSound;

    private Vector3 _initialScale;
    private Tween _loopTween;

    private void Start()
	{
        // Matches the chest, which destroys itself when its index has no hero, so the button goes
        // too.
        if (!_chest || _chest.OnlyForHeroIndex >= Globals.Instance.GetAllHeroes().Count())
		{
            GameObjectFactory.Destroy(gameObject);
            return;
        }

        _floorButton.OnHeroEnter += OnHeroEnter;
        _chest.OnOpened += OnChestOpened;
        _chest.OnAmeliorationTaken += OnAmeliorationTaken;


        Hero hero;
        // The hero is needed only for colors; a fixed index resolves through the global hero list.
        if(_chest.OnlyForHero)
		{
            hero = _chest.OnlyForHero;
        }
        else if(_chest.OnlyForHeroIndex >= 0)
		{
            hero = Globals.Instance.GetAllHeroes().At(_chest.OnlyForHeroIndex);
        }
        else
		{
            Debug.LogError($"Reroll button set on a chest with no hero?");
            return;
        }
        var colorInfo = hero.GetColorInfo().Data;

        _floorButton.SetActivableColor(colorInfo.MainColor);
        _floorButton.SetTextColor(colorInfo.MainColor);
        _floorButton.SetState(FloorButton.State.Disable);
        _floorButton.SetText("");
        _initialScale = transform.localScale;
        // Hidden at zero scale until the chest opens; _initialScale keeps the target size.
        transform.localScale = Vector3.zero;
    }

    private void OnDestroy()
    {
        // Either side may already be destroyed, so each is checked before unsubscribing.
        if(_floorButton)
		{
            _floorButton.OnHeroEnter -= OnHeroEnter;
        }
        if(_chest)
		{
            _chest.OnOpened -= OnChestOpened;
            _chest.OnAmeliorationTaken -= OnAmeliorationTaken;
        }
    }

    private void OnChestOpened(Chest chest, GameObject source)
	{
        // Bounces to full size over 1 s, then after 1 s pulses between 1x and 1.2x forever until
        // DisableButton kills it.
        transform.DOScale(_initialScale, 1).SetEase(Ease.OutBounce);
        _loopTween = transform.DOScale(_initialScale * 1.2f, 1).SetDelay(1).SetLoops(-1, LoopType.Yoyo);
        _floorButton.SetState(FloorButton.State.Activable);
        UpdateRerollCountText();
    }
    private void OnAmeliorationTaken(AmeliorationChest chest, HeroAmelioration amelioration)
    {
        DisableButton();
    }

    private void DisableButton()
	{
		// The scale is restored only when the pulse was running, so a button disabled before
		// opening stays hidden.
		if(_loopTween != null)
		{
            _loopTween.Kill();
            _loopTween = null;
            transform.localScale = _initialScale;
        }
        _floorButton.SetState(FloorButton.State.Disable);
        _floorButton.SetText("");
    }

    private int GetRerollLeft()
	{
        // Rerolls left are the allowed count minus the index of the offer currently shown.
        return GetAllowedRerollCount() - _chest.DisplaidAmeliorationIndex;
    }
    private int GetAllowedRerollCount()
	{
        // One less than the offer count, capped by the assigned hero's ChestRerollCount. Example:
        // 4 offers and a cap of 2 give 2; at index 0 the text reads Reroll then 2 / 2.
        int allowed = _chest.AmeliorationCount - 1;
        if (_chest.OnlyForHero)
		{
            allowed = Math.Min(allowed, _chest.OnlyForHero.ChestRerollCount);
        }

        return allowed;
    }

    private void UpdateRerollCountText()
	{
        int left = GetRerollLeft(); 
        string text = "Reroll";
        // The counter line appears only when more than one reroll is allowed.
        if(GetAllowedRerollCount() > 1)
		{
            text += $"\r\n{left} / {GetAllowedRerollCount()}";
        }
        _floorButton.SetText(text);
    }

    private void OnHeroEnter(Hero hero)
    {
        // Only the chest's assigned hero triggers rerolls.
        if(hero != _chest.OnlyForHero) { return; }

        if (GetRerollLeft() > 0)
        {
            _chest.SetDisplaidAmeliorationIndex(_chest.DisplaidAmeliorationIndex + 1);
        }

        // Example with 2 allowed: the first entry shows index 1 with 1 left; the second shows
        // index 2 and disables the button.
        if(GetRerollLeft() <= 0)
		{
            DisableButton();
        }
        else
		{
            UpdateRerollCountText();
        }

        // Sound and gamepad shake play on every entry by that hero, even when no reroll was left
        // to spend.
        Globals.Instance.CurrentLevel.UISoundPlayer.PlaySound(_rerollSound);
        hero.PlayerInputHandler.GamepadShaker.Shake(0.2f, 0, 0.5f);
    }
}
