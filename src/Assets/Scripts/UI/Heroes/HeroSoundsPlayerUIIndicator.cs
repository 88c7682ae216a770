/*
 * Shows a hero-colored image while the hero's sound clip plays and for half a second after.
 * Subscription waits for the hero to spawn if needed.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeroSoundsPlayerUIIndicator : MonoBehaviour
{
	[SerializeField]
	Image _image;

	[SerializeField]
	Hero _hero;

	void Awake()
	{
		_image.enabled = false;

		// A hero that has already spawned will not raise OnSpawned, so setup runs directly.
		if(_hero.IsSpawned)
		{
			OnHeroSpawned(_hero);
		}
		else
		{
			_hero.OnSpawned += OnHeroSpawned;
		}
	}

	void OnHeroSpawned(Hero hero)
	{
		_image.color = _hero.GetColorInfoData().MainColor;
		_hero.HeroSoundsPlayer.OnClipPlayed += OnClipPlayed;
	}

	void OnDestroy()
	{
		if(_hero)
		{
			_hero.HeroSoundsPlayer.OnClipPlayed -= OnClipPlayed;
		}
	}

	void OnClipPlayed(HeroSoundsPlayer player, AudioClip clip)
	{
		if(!isActiveAndEnabled)
			return;
		_image.enabled = true;
		// Stopping the pending hide coroutine lets a new clip extend the display, rather than
		// being cut off by an earlier timer.
		StopAllCoroutines();
		this.StartCoroutineDoAfterXSec(clip.length + 0.5f, () => _image.enabled = false);
	}
}
