/*
 * Shows the minimap control hint and draws attention to it once no awake enemies remain. After 5
 * seconds without enemies it scales to 1.5 times its start size, and every 10 seconds it shakes.
 * When enemies are awake again, or the awake-enemy parent is missing, both timers reset and the
 * scale tweens back over 1 second.
 */
using DG.Tweening;
using UnityEngine;

public class MinimapControlPanel : MonoBehaviour
{
	[SerializeField]
	private TMPro.TMP_Text _controlText;
	private float _timeWithoutEnemies;
	private float _timeSinceLastShake;
	private Tween _increaseSizeTween;
	private Vector3 _initialScale;

	private void Start()
	{
		_controlText.text = Globals.Instance.GetControlString(PlayerInputHandler.InputActionType.DisplayMinimap);
		_timeWithoutEnemies = 0;
		_timeSinceLastShake = 0;
		_initialScale = transform.localScale;
	}

	private void Update()
	{
		if (!Globals.Instance.CurrentLevel.EnemyAwakeParent || Globals.Instance.CurrentLevel.EnemyAwakeParent.childCount > 0)
		{
			if (_increaseSizeTween != null)
			{
				_increaseSizeTween.Complete();
				transform.DOScale(_initialScale, 1);
				_increaseSizeTween = null;
			}
			_timeWithoutEnemies = 0;
			_timeSinceLastShake = 0;
			return;
		}

		_timeWithoutEnemies += Time.deltaTime;

		if(_timeWithoutEnemies >= 5f && _increaseSizeTween == null)
		{
			_increaseSizeTween = transform.DOScale(_initialScale * 1.5f, 1f);
		}

		_timeSinceLastShake += Time.deltaTime;

		if(_timeSinceLastShake >= 10f)
		{
			_timeSinceLastShake = 0;
			Tweener shakeTween = transform.DOShakePosition(1, 10, 10);
			// Rewinding puts the transform back where it was before the shake.
			shakeTween.OnComplete(() =>
			{	shakeTween.Rewind();
			});
		}
	}
}
