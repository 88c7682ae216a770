/*
 * Plays the success sound, unlocks the finishing achievement and records the tutorial as completed
 * as soon as it is created. Once more than _timeToStay seconds have passed, Update tells the scene
 * loader to activate its scene.
 */
using UnityEngine;

public class TutorialCompletedCanvas : MonoBehaviour
{
	[SerializeField]
	private float _timeToStay;
	[SerializeField]
	private SceneLoader _sceneLoader;

	[SerializeField]
	private AudioClip _succesSound;

	[Header("Achievement")]
	[SerializeField]
	private Achievements.AchievementInfo _achievementFinished;

	private float _time;

	private void Awake()
	{
		_time = 0;

		GlobalSounds.Instance.UISounds.PlayImportantSound(_succesSound);
		_achievementFinished.Unlock();

		SavedInfo.Instance.SetTutorialCompleted();
	}

	private void Update()
	{
		_time += Time.deltaTime;
		if(_time > _timeToStay)
        {
			_sceneLoader.ActivateScene();
		}
	}
}
