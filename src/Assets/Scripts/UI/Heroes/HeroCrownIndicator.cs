/*
 * Tints an image with the hero's main color, then plays entry or hide animations as the hero's
 * crown carrier takes or loses the crown. SetHero does the subscribing, and OnDestroy undoes it.
 */
using Cinemachine;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HeroCrownIndicator : MonoBehaviour
{
	[SerializeField]
	Image _image;
	[SerializeField]
	TweenEffectsPlayer _tweenEffectPlayer;

	Hero _hero;

	void OnDestroy()
	{
		if(_hero && _hero.CrownCarrier)
		{
			_hero.CrownCarrier.OnTaken -= OnCrownTaken;
			_hero.CrownCarrier.OnLost -= OnCrownLost;
		}
	}

	public void SetHero(Hero hero)
	{
		_hero = hero;
		_hero.CrownCarrier.OnTaken += OnCrownTaken;
		_hero.CrownCarrier.OnLost += OnCrownLost;
		_image.color = hero.GetColorInfoData().MainColor;
		// If the hero already has the crown, no OnTaken event will follow, so the entry animation
		// plays now.
		if(_hero.CrownCarrier.HaveCrown())
		{
			_tweenEffectPlayer.PlayEntryAnimation();
		}
	}

	void OnCrownTaken()
	{
		_tweenEffectPlayer.PlayEntryAnimation();
	}

	void OnCrownLost(bool _)
	{
		_tweenEffectPlayer.PlayHideAnimation();
	}
}
