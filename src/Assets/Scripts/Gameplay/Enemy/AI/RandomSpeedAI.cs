/*
 * While awake, shifts the enemy's max speed by a random amount of up to _speedMaxVariation either
 * way, clamped between _minSpeed and _maxSpeed, at intervals of 0.75 to 1.25 times 1/_rateChange;
 * with the defaults, 1.9 plus 0.2 becomes 2.
 */
using UnityEngine;

public class RandomSpeedAI : EnemyAI
{
	[SerializeField] private float _minSpeed = 1; 
	[SerializeField] private float _maxSpeed = 2;
	[SerializeField] private float _speedMaxVariation = 0.25f;
	[SerializeField] private float _rateChange = 1;
	private float _time;
	private float _nextTime;


    protected override void DoAwakeUpdate()
    {
        base.DoAwakeUpdate();

		_time += Time.deltaTime;

		if(_time >= _nextTime)
		{
			_time = 0;
			_nextTime = (1f / _rateChange) * Random.Range(0.75f, 1.25f);

			float current = _enemy.MaxSpeed;
			float changeValue = Random.Range(-_speedMaxVariation, _speedMaxVariation);
			float changedValue = Mathf.Clamp(current + changeValue, _minSpeed, _maxSpeed);
			_enemy.SetMaxSpeed(changedValue);
		}
	}
}
