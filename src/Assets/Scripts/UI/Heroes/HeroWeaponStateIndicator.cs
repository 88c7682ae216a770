/*
 * Shows the state of the hero's range weapon: ammo text normally, or a progress bar during a
 * reload. SetHero follows weapon replacement, and SetRangeWeapon moves all weapon subscriptions to
 * the current weapon. A weapon that is not a RangeWeapon becomes null, which hides both. Update
 * fills the bar while reloading.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.UI;

public class HeroWeaponStateIndicator : MonoBehaviour
{
	[SerializeField]
	Hero _hero;
	[SerializeField]
	ProgressBar _reloadProgressBar;
	[SerializeField]
	TMP_Text _text;
	[SerializeField]
	bool _displayAmmoCountAsIcon;
	[SerializeField]
	bool _displayControl;

	RangeWeapon _rangeWeapon;

	void Start()
	{
		SetHero(_hero);
	}

	public void SetHero(Hero hero)
	{
		_hero = hero;
		if(!_hero)
		{
			SetRangeWeapon(null);
			return;
		}
		_hero.OnWeaponReplaced += OnWeaponReplaced;
		SetRangeWeapon(hero.GetRangeWeapon());
	}
	void OnDestroy()
	{
		SetRangeWeapon(null);
	}

	void OnWeaponReplaced(Hero a, Weapon _, Weapon weapon)
	{
		// The 'as' cast turns a non-range weapon into null, which hides both widgets.
		SetRangeWeapon(weapon as RangeWeapon);
	}

	void SetRangeWeapon(RangeWeapon rangeWeapon)
	{
		if(_rangeWeapon)
		{
			_rangeWeapon.OnReloadStarted -= OnReloadStarted;
			// A canceled reload is handled like a completed one, switching back to the ammo text.
			_rangeWeapon.OnReloadCanceled -= OnReloadCompleted;
			_rangeWeapon.OnReloadCompleted -= OnReloadCompleted;
			_rangeWeapon.OnAmmoCountChanged -= OnAmmoCountChanged;
			_rangeWeapon.OnAmmoMaxChanged -= OnAmmoMaxChanged;
		}
		_rangeWeapon = rangeWeapon;
		if(_rangeWeapon)
		{
			_rangeWeapon.OnReloadStarted += OnReloadStarted;
			_rangeWeapon.OnReloadCanceled += OnReloadCompleted;
			_rangeWeapon.OnReloadCompleted += OnReloadCompleted;
			_rangeWeapon.OnAmmoCountChanged += OnAmmoCountChanged;
			_rangeWeapon.OnAmmoMaxChanged += OnAmmoMaxChanged;

		}

		// Events report only changes, so the current reload state is applied here when the weapon
		// is set.
		if(_rangeWeapon)
		{
			if(_rangeWeapon.IsReloading)
			{
				_reloadProgressBar.gameObject.SetActive(true);
				_text.gameObject.SetActive(false);
			}
			else
			{
				UpdateAmmoText();
				_reloadProgressBar.gameObject.SetActive(false);
				_text.gameObject.SetActive(true);
			}
		}
		else
		{
			_reloadProgressBar.gameObject.SetActive(false);
			_text.gameObject.SetActive(false);
		}
	}
	void UpdateAmmoText()
	{
		var message = "";
		var ammoMax = _rangeWeapon.GetMunitionMaxModifiedValue();
		// The reload control icon is prefixed only when the weapon is below its maximum ammo.
		if(_displayControl && _rangeWeapon.CurrentMunition < ammoMax)
		{
			message += ControlsCode.GetIconBaliseFor(_hero.PlayerInputHandler.ReloadAction);
		}
		if(_displayAmmoCountAsIcon)
		{
			// One sprite per ammo slot: with 2 of 5 rounds, two plain sprites and three grey
			// tinted ones.
			for(int i = 0; i < ammoMax; i++)
			{
				if(i < _rangeWeapon.CurrentMunition)
				{
					message += "<sprite index=2>";
				}
				else
				{
					message += "<color=\"grey\"><sprite index=2 tint=1></color>";
				}
			}
		}
		else
		{
			// Numeric form, for example "3/6".
			var message2 = $"{_rangeWeapon.CurrentMunition}/{ammoMax}";
			message += message2; 
		}

		// The first-bullets tint is checked before the last-bullets one, so it wins if both apply.
		if(_rangeWeapon.IsInFirstBulletsAmmo())
		{
			message = ColorUtils.GetThisTextInColor(message, new Color(0.75f, 1, 0.75f));
		}
		else if(_rangeWeapon.IsInLastBulletsAmmo())
		{
			message = ColorUtils.GetThisTextInColor(message, new Color(1, 0.75f, 0.75f));
		}


		_text.text = message;
	}
	void OnAmmoMaxChanged(RangeWeapon _, int __)
	{
		UpdateAmmoText();
	}
	void OnAmmoCountChanged(RangeWeapon _, int __)
	{
		UpdateAmmoText();
	}

	void OnReloadStarted(RangeWeapon _)
	{
		// The bar resets to 0 without animation, so it does not start from the previous reload's
		// fill.
		_reloadProgressBar.SetValue(0, false);
		_reloadProgressBar.gameObject.SetActive(true);
		_text.gameObject.SetActive(false);
	}
	void OnReloadCompleted(RangeWeapon _)
	{
		_reloadProgressBar.gameObject.SetActive(false);
		_text.gameObject.SetActive(true);
	}

	void Update()
	{
		if(!_rangeWeapon)
		{
			return;
		}
		if(_rangeWeapon.IsReloading)
		{
			_reloadProgressBar.SetValue(_rangeWeapon.ReloadProgress, false);
		}
	}
}
