/*
 * While an objective room runs, fires one projectile per living hero from the room's position on
 * the ground plane at fixed intervals.
 */
using UnityEngine;

public class BossAttackObjectiveRoomPlagueDoctor : BossAttackObjectiveRoom
{
    [SerializeField] private GameObject _projectilePrefab;
    [SerializeField] private float _shootRate = 1f / 4f;
    [SerializeField] private float _timeToHit = 1f;

    private float _time;

    protected override void InternalOnStart(ObjectiveRooms.ObjectiveRoom objectiveRoom)
    {
        _time = 0f;
    }

    protected override void RunningUpdate()
    {
        _time += Time.deltaTime;

        // _shootRate counts volleys per second, so the default 1/4 gives a volley every 4 seconds;
        // resetting to 0 drops the last frame's overshoot.
        if (_time >= 1f / _shootRate)
        {
            _time = 0;
            Vector3 groundPosition = RunningObjectiveRoom.transform.position.WithY(0);
            foreach (Hero target in Globals.Instance.GetAliveHeroes())
            {
                GameObject instanciated = GameObjectFactory.Instantiate(_projectilePrefab, groundPosition, Quaternion.identity, RunningObjectiveRoom.transform);
                ParabolicProjectile projectile = instanciated.GetComponent<ParabolicProjectile>();
                // Aims at where the hero stands now, landing _timeToHit seconds later.
                projectile.Initialize(target.transform.position, _timeToHit);
            }
        }
    }
}
