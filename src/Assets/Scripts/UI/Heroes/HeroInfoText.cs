/*
 * Shows short-lived localized hints in the hero's color. One gives the remaining cooldown when a
 * power refuses to activate. Another is sniper shooting help, shown until one shot fires with
 * progression above 0.2. Refusal subscriptions follow power replacements. Update fades the text
 * linearly over the requested time and then clears it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Tables;
using TMPro;

public class HeroInfoText : MonoBehaviour
{
	[SerializeField] Hero _hero;
	[SerializeField] TMP_Text _text;

	/// <summary>
	/// A null _hideTime keeps the text at full alpha with no expiry. The initial 0 makes the first
	/// Update clear the text at once, which then sets the value to null.
	/// </summary>
	float? _hideTime = 0;

	LocalizedString _powerCDInfoLocalizedString;

	void Start()
	{
		_text.color = _hero.GetComponent<ColorInfo>().MainColor;
		if(_hero.GetMainPower())
		{
			_hero.GetMainPower().OnApplyCallRefused += OnPowerRefused;
		}
		_hero.GetDashPower().OnApplyCallRefused += OnPowerRefused;
		_hero.OnPowerReplaced += OnPowerReplaced;

		if(_hero.GetRangeWeapon() is Sniper sniper)
		{
			sniper.OnInstanciatedProjectileSalve += OnProjectileShooted;
		}

		_powerCDInfoLocalizedString = new LocalizedString(new TableReference("Default"), new TableEntryReference("POWER_CD_INFO"));
	}

	float _startHideTime;
	bool _gotOneSniperCorrectShoot = false;
	void OnProjectileShooted(RangeWeapon weapon)
	{
		if(_gotOneSniperCorrectShoot)
		{
			return;
		}
		if(weapon is Sniper sniper)
		{
			// One shot with progression above 0.2 sets the flag for good, so the help text is
			// never shown again.
			if(sniper.GetProgression() > 0.2f)
			{
				_gotOneSniperCorrectShoot = true;
			}
			else
			{
				SetLocalizedString
				(
					new LocalizedString(new TableReference("Default"), new TableEntryReference("SNIPER_SHOOT_CONTROL_HELP_TEXT")),
					new Dictionary<string, object>{["input"] = ControlsCode.GetIconBaliseFor(sniper.GetParent().GetComponent<Hero>().PlayerInputHandler.ShootAction)},
					2
				);
			}
		}
	}

	void OnDestroy()
	{
		if(_hero)
		{
			_hero.OnPowerReplaced -= OnPowerReplaced;
			var mainPower = _hero.GetMainPower();
			if(mainPower)
			{
				mainPower.OnApplyCallRefused -= OnPowerRefused;
			}

			_hero.GetDashPower().OnApplyCallRefused -= OnPowerRefused;

			if(_hero.GetRangeWeapon() is Sniper sniper && sniper)
			{
				sniper.OnInstanciatedProjectileSalve -= OnProjectileShooted;
			}
		}
	}


	/// <summary>
	/// Moves the refusal handler from the replaced power (Item1) to the new one (Item2); either may
	/// be null.
	/// </summary>
	void OnPowerReplaced(object sender, ValueTuple<Power,Power> args)
	{
		if(args.Item1)
		{
			args.Item1.OnApplyCallRefused -= OnPowerRefused;
		}
		if(args.Item2)
		{
			args.Item2.OnApplyCallRefused += OnPowerRefused;
		}
	}

	void SetEmptyText()
	{
		SetLocalizedString(null, null);
	}
	void SetLocalizedString(LocalizedString localizedString, Dictionary<string, object> variables = null,  float? time = null)
	{
		if(localizedString != null)
			localizedString.AddOrSetParameters(variables);
		// When the same LocalizedString instance is already set, refreshing it applies the new
		// parameters without reassigning.
		if(_text.GetLocalizedString() != localizedString)
		{
			_text.SetLocalizedString(localizedString);
		}
		else
		{
			_text.GetLocalizedString().RefreshString();
		}
		_hideTime = time;
		// Every call restarts the fade timer, so a repeated hint shows again at full alpha.
		_startHideTime = Time.time;
	}

	void DisplayPowerInfo(Power power)
	{
		// Shown only when no uses remain and the cooldown is still running; 2.3 s left displays as
		// 3.
		if(power.GetUsageCount() == 0 && power.GetCooldownTimeLeft() > 0)
		{
			float timeReal = Mathf.CeilToInt(power.GetCooldownTimeLeft());
			SetLocalizedString(_powerCDInfoLocalizedString, new Dictionary<string, object>{["time"] = timeReal}, 1);
		}
	}
	void OnPowerRefused(object sender, EventArgs e)
	{
		DisplayPowerInfo((Power)sender);
	}

	void Update()
	{
		if(_hideTime != null && Time.time >= _startHideTime + _hideTime)
		{
			SetEmptyText();
			return;
		}
		// With a 2 s hide time and 1 s elapsed, interpolation is 0.5 and the alpha becomes 0.5.
		float interpolation = _hideTime != null ? ((Time.time - _startHideTime) / _hideTime.Value) : 0;
		_text.color = _text.color.CloneWithAlpha(Mathf.Lerp(1, 0, interpolation));
	}
}
