/*
 * Turns a life loss into a delayed explosion. The first life removed starts a countdown of
 * _explodeTime seconds and shows the radius UI. While it runs, the renderer blinks between its
 * initial material and _materialOnStarted, and _sound plays on each blink. When the countdown ends
 * it calls Explosable.Explode, optionally kills the object, and removes this component.
 */
using UnityEngine;

public class ExplodeOnLifeLost : MonoBehaviour {

	[SerializeField]
	private float _explodeTime = 2f;
	[SerializeField]
	private bool _killOnAutomaticExplosion = true;
	[SerializeField]
	private AudioClip _sound;

	[SerializeField]
	private ExplosableRadiusUI _radiusUI;

	[SerializeField]
	private Material _materialOnStarted;
	[SerializeField]
	private Renderer _rendererToChange;

	private float _time;
	private bool _countdownStarted;

	private Material _initialMaterial;
	private bool _setStartedMaterial = true;
	private float _materialChangeTime;

	void Awake() {
		Health health = GetComponent<Health>();
		if (!health) {
			Debug.LogError($"{GetType()} but no health?");
			return;
		}

		health.OnLifeRemoved += OnLifeRemoved;
		health.OnLastLifeRemoved += OnLastLifeRemoved;
	}

	void OnDestroy() {
		Health health = GetComponent<Health>();
		if (!health) {
			return;
		}

		health.OnLifeRemoved -= OnLifeRemoved;
		health.OnLastLifeRemoved -= OnLastLifeRemoved;
	}

	private void OnLifeRemoved(Health health, Health.TakeDamageEventArgs args) {
		// Later hits neither restart nor shorten the countdown.
		if (_countdownStarted) { return; }

		_countdownStarted = true;
		_time = _explodeTime;

		if (_materialOnStarted) {
			_initialMaterial = _rendererToChange.sharedMaterial;
			_setStartedMaterial = true;
		}

		if (_radiusUI) {
			_radiusUI.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Puts the initial material back when the last life is removed, so the object is not left on
	/// the blink material.
	/// </summary>
	private void OnLastLifeRemoved(Health obj, Component a) {
		if (_materialOnStarted) {
			_rendererToChange.sharedMaterial = _initialMaterial;
		}
	}

	void Update() {
		if (!_countdownStarted) {
			return;
		}
		
		_time -= Time.deltaTime;
		if (_time <= 0) {
			// EXPLODE!
			Explosable explosable = GetComponent<Explosable>();
			explosable.Explode();

			if (_radiusUI) {
				_radiusUI.gameObject.SetActive(false);
			}

			if (_killOnAutomaticExplosion) {
				explosable.SetExploseOnDeath(false);
				// Explode-on-death is switched off first so this lethal damage does not trigger a
				// second explosion.
				GetComponent<Health>().RemoveLife(999999);
			}
			
			// Only this component is destroyed; the object itself dies through the damage above
			// when that option is on.
			GameObjectFactory.Destroy(this);
			return;
		}

		_materialChangeTime -= Time.deltaTime;
		if (_materialChangeTime <= 0) {
			// The blink interval shrinks from 0.75 s at the start to 0.1 s at zero, e.g. with 2 s
			// total and 1 s left it is 0.425 s; _materialChangeTime starts at 0, so the first
			// blink happens on the first frame.
			_materialChangeTime = Mathf.Lerp(0.1f, 0.75f, _time / _explodeTime);
			if (_materialOnStarted) {
				Material materialToSet = _setStartedMaterial ? _materialOnStarted : _initialMaterial;
				_rendererToChange.sharedMaterial = materialToSet;

				_setStartedMaterial = !_setStartedMaterial;
			}

			if (_sound) {
				Globals.Instance.CurrentLevel.SoundPlayer.PlaySound(_sound);
			}
		}
	}
}
