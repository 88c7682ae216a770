/*
 * Colors an indicator image with the hero's color and optional sprite, then pulses its scale on
 * each projectile that the hero's range weapon fires.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HeroGroundIndicator : MonoBehaviour
{
	[SerializeField]
	Image _indicator;

	[SerializeField]
	float _scaleRatio = 1.25f;
	[SerializeField]
	float _duration = 0.25f;

	Tween _tween;

	public void Initialize(Hero hero, IndicatorImage indicator)
	{
		_indicator.color = hero.GetColorInfo().MainColor;
		if(indicator)
		{
			_indicator.sprite = indicator.Image;
		}
		hero.GetRangeWeapon().OnProjectileShooted += OnProjectileShooted;
	}

	void OnProjectileShooted(RangeWeapon weapon, Projectile projectile)
	{
		// Each shot restarts the pulse: the running tween is killed and the scale reset, so rapid
		// shots never stack scale.
		if(_tween != null && _tween.IsActive())
		{
			_tween.Kill();
		}
		_indicator.transform.localScale = Vector3.one;
		// The image grows to _scaleRatio over _duration, then shrinks back over three times as
		// long (0.25 s up and 0.75 s down by default).
		_tween = DOTween.Sequence()
			.Append(_indicator.transform.DOScale(_scaleRatio, _duration).SetEase(Ease.OutQuint))
			.Append(_indicator.transform.DOScale(1, _duration * 3).SetEase(Ease.Linear));
	}

	public Sprite GetSprite()
	{
		return _indicator.sprite;
	}
}
