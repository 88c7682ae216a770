/*
 * On wake-up, sends the enemy toward the GoToNextRoom object inside the level's boss room. It
 * issues the move again whenever the path is down to two corners or fewer, and destroys the enemy
 * five seconds after it is found inside that room's bounds.
 */
using UnityEngine;

public class FleeToBossAI : EnemyAI
{
	private GameObject _targetPosition;
	private MapGenerator.RoomInfo _targetRoom;


	protected override void OnWakeUp()
	{
		base.OnWakeUp();

		BossRoom bossRoom = Globals.Instance.CurrentLevel.BossRoom;
		if (!bossRoom)
		{
			Debug.LogError("No boss room");
			return;
		}

		_targetRoom = bossRoom.GetComponent<MapGenerator.RoomInfo>();

		// The true argument includes inactive children.
		GoToNextRoom goToNextRoom = bossRoom.GetComponentInChildren<GoToNextRoom>(true);
		if (!goToNextRoom)
		{
			Debug.LogError("No go to next room on boss room: " + bossRoom.gameObject.GetFullPath());
			Destroy(gameObject);
			return;
		}

		_targetPosition = goToNextRoom.gameObject;

		_enemy.MoveInDirectionOf(_targetPosition);
	}

	protected override void DoAwakeUpdate()
	{
		base.DoSleepingUpdate();

		if (_enemy.NavMeshAgent.path.corners.Length <= 2)
		{
			_enemy.MoveInDirectionOf(_targetPosition);
		}

		if (_targetRoom.GetBounds().Contains(transform.position))
		{
			Destroy(_enemy.gameObject, 5f);
		}
	}
}
