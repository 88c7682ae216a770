/*
 * Mirrors a Health component on a progress bar and an optional text. SetHealth moves the life and
 * immunity subscriptions from the old health to the new one, picks a main color, then refreshes
 * the color, text and bar. Later events refresh only the parts they affect. Awake must run first:
 * it zeroes the bar and caches its color. A ColoredShield under the health hides the bar through
 * an alpha modifier while the shield is active.
 */
using System;
using System.Linq;
using NaughtyAttributes;
using TMPro;
using UnityEngine;

public class HealthIndicator : MonoBehaviour
{
	[SerializeField] ProgressBar _progressBar;
	public ProgressBar ProgressBar => _progressBar;

	[SerializeField] TMP_Text _lifeAmountText;
	[SerializeField] Health _health;

	[Tooltip("Go from 0 to 100% at when appears. (looks good on boss)")]
	[SerializeField] bool _progressiveInit = false;

	[Header("Text")]
	[SerializeField] bool _displayLifeAmountText;
	[SerializeField] bool _displayImuneText = true;
	[SerializeField, ShowIf("_displayLifeAmountText")] bool _displayLifeAmountInPc;
	[SerializeField] TweenEffectInfo _effectOnLifeChange;

	Color _color;
	Modifiers.Modifier _coloredShieldHider;

	public static event Action<HealthIndicator,Health> AllOnSetHealth;

	void Awake()
	{
		_progressBar.SetValue(0, false);
		// The bar's own color is the fallback main color, kept when SetHealth finds no
		// ColorInfoData.
		_color = _progressBar.GetColor();

		if(_health == null)
		{
			Debug.LogError("No health component for health indicator : " + gameObject.GetFullPath());
			return;
		}
		var coloredShield = _health.GetComponentInChildren<ColoredShield>();
		if(coloredShield)
		{
			coloredShield.AfterShieldActivated += OnShieldActivated;
			coloredShield.AfterShieldDeactivated += OnShieldDeactivated;
			if(coloredShield.isActiveAndEnabled)
			{
				// A shield that is already active raises no activation event, so its hiding is
				// applied here.
				OnShieldActivated(coloredShield);
			}
		}
	}

	void Start()
	{
		// forceChange is needed because _health already holds the inspector value, so the equality
		// check would return before subscribing.
		SetHealth(_health, true);
	}

	void OnDestroy()
	{
		// Passing null drops the event subscriptions and raises AllOnSetHealth with null.
		SetHealth(null, false);
		_coloredShieldHider?.RemoveFromStack();
		if(_health)
		{
			var coloredShield = _health.GetComponentInChildren<ColoredShield>();
			if(coloredShield)
			{
				coloredShield.AfterShieldActivated -= OnShieldActivated;
				coloredShield.AfterShieldDeactivated -= OnShieldDeactivated;
			}
		}
	}
	void OnLifeChanged(Health a, float _)
	{
		if(_effectOnLifeChange)
			_effectOnLifeChange.Animate();
		UpdateText();
		UpdateScrollBar(true);
	}

	void OnImuneChange(Health a)
	{
		UpdateText();
		UpdateColor();
	}

	void OnShieldActivated(ColoredShield a)
	{
		_coloredShieldHider?.RemoveFromStack();
		// Any earlier modifier is removed first, so the indicator holds at most one alpha-zero
		// entry on the stack.
		_coloredShieldHider = ProgressBar.AlphaModifier.AddSet(0);
	}

	void OnShieldDeactivated(ColoredShield a)
	{
		_coloredShieldHider?.RemoveFromStack();
	}

	void UpdateColor()
	{
		if(_health.IsImune)
		{
			_progressBar.SetColor(Color.white);
		}
		else
		{
			_progressBar.SetColor(_color);
		}
	}

	void UpdateScrollBar(bool progressive)
	{
		_progressBar.SetValue(_health.GetRatio(), progressive);
	}

	public void UpdateText()
	{
		if(!_lifeAmountText)
		{
			return;
		}
		var imune = _health.IsImune;
		var message = "";
		// Immunity text wins over the amount text; when neither applies, the empty message clears
		// the label.
		if(imune && _displayImuneText)
		{
			message = "IMUNE";
		}
		else if(_displayLifeAmountText)
		{
			if(_displayLifeAmountInPc)
			{
				// Ceil rounds any partial percent up, so 0.5 of 3 health (16.67%) shows "17%".
				message = (Mathf.Ceil(_health.CurrentHealth / _health.MaxHealth * 100f) + "%");
			}
			else
			{
				// Both values are shown to one decimal, so 12.34 of 50 reads "12.3 / 50".
				message = (Math.Round(_health.CurrentHealth, 1) + " / " + Math.Round(_health.MaxHealth, 1));
			}
		}
		_lifeAmountText.text = message;
	}

	public void SetHealth(Health health, bool forceChange = false)
	{
		if(!forceChange && _health == health)
		{
			return;
		}
		// Listeners are notified before the old subscriptions are dropped, and they receive the
		// new health, which may be null.
		AllOnSetHealth?.Invoke(this, health);

		if(_health)
		{
			_health.OnLifeChanged -= OnLifeChanged;
			_health.OnImmuneChange -= OnImuneChange;
		}
		
		_health = health;

		if(_health)
		{
			_health.OnLifeChanged += OnLifeChanged;
			_health.OnImmuneChange += OnImuneChange;
		}
		if(_health)
		{
			// The color is searched in this order: the interface on the health object, then a
			// ColorInfo on the health or its parents, then one on this indicator or its parents.
			// If none is found, _color keeps its previous value.
			ColorInfoData colorInfoData = null;
			if(_health.TryGetComponent(out IHaveColorInfoData interfaceIHaveColorInfoData))
			{
				colorInfoData = interfaceIHaveColorInfoData.GetColorInfoData();
			}

			if(!colorInfoData)
			{
				var colorInfo = _health.GetComponentInParent<ColorInfo>();
				if(colorInfo)
				{
					colorInfoData = colorInfo.Data;
				}
			}
			if(!colorInfoData)
			{
				var colorInfo = GetComponentInParent<ColorInfo>();
				if(colorInfo)
				{
					colorInfoData = colorInfo.Data;
				}
			}

			if(!colorInfoData)
			{
				Debug.Log("(" + gameObject.GetFullPath() + ") No color found on: " + _health.gameObject.GetFullPath() + ".");
			}
			else
			{
				_color = colorInfoData.MainColor;
			}
		}

		if(_health)
		{
			UpdateColor();
			UpdateText();
			// With _progressiveInit the bar animates from its current value (0 after Awake) up to
			// the ratio; otherwise it jumps to it.
			UpdateScrollBar(_progressiveInit);
		}
	}

	public void DisplayLifeAmountText(bool displayLifeAmountText)
	{
		_displayLifeAmountText = displayLifeAmountText;
		if(_health)
		{
			UpdateText();
		}
	}

	public void SetDisplayIfFullLife(bool displayIfFullLife)
	{
		// Passes alpha 0 to hide the bar when life is full, or null when it should stay displayed.
		_progressBar.SetAlphaIfFull(displayIfFullLife ? null : 0);
	}

}
