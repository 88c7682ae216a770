/*
 * Displays a hero's points and colors them by rank among all heroes. SetHero shows the value at
 * once. Each points change afterward flags an incremental update, and Update then counts the
 * displayed number toward the real value at a speed that grows with the gap. A drop in points also
 * shakes the label.
 */
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;

public class HeroPointsUI : MonoBehaviour
{
    [SerializeField] TMP_Text _points;
	[SerializeField] Gradient _rankColorCradient;
	[SerializeField] float _speedMin = 0.1f;
	[SerializeField] float _speedMax = 5;
	[SerializeField] float _deltaForSpeedMin = 2;
	[SerializeField] float _deltaForSpeedMax = 50;

	Tween _shakeTween;
	Hero _hero;

	void OnDestroy()
	{
		if(_hero)
		{
			_hero.HeroStats.OnPointsChanged -= OnPointsChanged;
		}
		if(Globals.Instance)
		{
			foreach(var item in Globals.Instance.GetAllHeroes())
			{
				item.HeroStats.OnPointsChanged -= OnAnyHeroPointsChanged;
			}
		}
		_shakeTween?.Kill();
	}

	public void SetHero(Hero thisHero)
	{
		_hero = thisHero;
		_points.color = Color.white;
		SetDisplayedPoint(_hero.HeroStats.CurrentPoints);
		_incrementalUpdate = false;
		thisHero.HeroStats.OnPointsChanged += OnPointsChanged;

		foreach(var item in Globals.Instance.GetAllHeroes())
		{
			item.HeroStats.OnPointsChanged += OnAnyHeroPointsChanged;
		}
	}

	void UpdateColorWithRank()
	{
		var rank = _hero.HeroRank.Rank;
		var heroCount = Globals.Instance.GetAllHeroes().Count();
		Color color;
		// Rank 0 or -1 takes the top of the gradient and the last rank the bottom. Other ranks are
		// placed by points between min and max: with max 100, min 20 and 60 points, the result is
		// 0.5. Equal scores give white.
		if(rank == 0 || rank == -1)
		{
			color = _rankColorCradient.Evaluate(1);
		}
		else if(rank == heroCount - 1)
		{
			color = _rankColorCradient.Evaluate(0);
		}
		else
		{
			var pointsOrdered = Globals.Instance.GetAllHeroes().Select(h => h.HeroStats.CurrentPoints).OrderByDescending(p => p).ToArray();
			var max = pointsOrdered.First();
			var min = pointsOrdered.Last();
			var points = _hero.HeroStats.CurrentPoints;
			var scoreToColor = max - min;
			if(scoreToColor == 0)
			{
				color = Color.white;
			}
			else
			{
				color =_rankColorCradient.Evaluate((points - min) / scoreToColor);
			}		}
		
		_points.color = color;
	}

	private void OnAnyHeroPointsChanged(float newValue, float delta)
	{
		UpdateColorWithRank();
	}

	float _currentDisplayedPoint;
	bool _incrementalUpdate;
	void OnPointsChanged(float newValue, float delta)
	{
		// The previous shake is completed first, so its position offset is settled before a new
		// shake starts.
		_shakeTween?.Complete();
		if(delta < 0)
		{
			_shakeTween = transform.DOShakePosition(1.5f, 10, 10, 90);
		}
		_incrementalUpdate = true;
	}
	void SetDisplayedPoint(float value)
	{
		var locString = _points.GetLocalizedString();
		var str = TMPTextUtils.GetSmallNumberAfterCommaString(value, _points.fontSize * 0.5f);
		// The formatted value goes into the "count" parameter of the label's localized string, not
		// into its text directly.
		locString.AddOrSetParameter("count", str);
		_currentDisplayedPoint = value;
	}

	void Update()
	{
		if(!_hero)
		{
			return;
		}
		if(_incrementalUpdate == false)
		{
			return;
		}

		var newValue = _hero.HeroStats.CurrentPoints;

		// The flag is cleared, but this frame still runs: a delta of 0 snaps toward to newValue.
		if(newValue == _currentDisplayedPoint)
		{
			_incrementalUpdate = false;
		}
		var delta = newValue - _currentDisplayedPoint;
		float toward;
		var abs = Mathf.Abs(delta);
		// Gaps of 0.1 or less snap straight to the real value, so the counter can finish without
		// creeping on tiny steps.
		if(abs <= 0.1f)
		{
			toward = newValue;
		}
		else
		{
			var sign = Mathf.Sign(delta);
			float proportion;
			if(abs <= _deltaForSpeedMin)
			{
				proportion = 0;
			}
			else if(abs >= _deltaForSpeedMax)
			{
				proportion = 1;
			}
			else
			{
				// With the defaults, a gap of 26 gives (26 - 2) / 48 = 0.5, for a speed of
				// Lerp(0.1, 5, 0.5) = 2.55 points per second.
				proportion = (abs - _deltaForSpeedMin) / (_deltaForSpeedMax - _deltaForSpeedMin);
			}
			var speed = Mathf.Lerp(_speedMin, _speedMax, proportion);
			toward = _currentDisplayedPoint + (speed * Time.deltaTime * sign);
		}

		SetDisplayedPoint(toward);
	}
}
