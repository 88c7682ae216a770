/*
 * Walks the enemy straight along its facing. It turns to a new random horizontal direction at
 * start, on a timer, and optionally on contact, in the awake state, the sleeping state or both,
 * according to two flags. Contact with the wall, default, static-obstacle or destructible-prop
 * layers picks a random direction, while contact on the enemy-only layer follows a
 * ForbidOutDirection if one is present, or else turns the enemy around.
 */
using ModifierType = Modifiers.Modifier<float>;
using ModifierArgType = Modifiers.Modifier<Modifiers.Modifier<float>.Args>;
using ModifierArgCallBackType = Modifiers.ModifiresCalculators.ArgsCallBack<Modifiers.Modifier<float>.Args>;
using UnityEngine;

public class GoForwardAI : MovementAI
{
	[SerializeField] private bool _onSleeping;
	[SerializeField] private bool _onAwake;
    [SerializeField] private bool _changeDirectionOnContact;
    [SerializeField] [Tooltip("Won't change if negative")] private float _changeDirectionTime = 2;
    private float _time;


    protected override void Awake()
    {
        base.Awake();

        ChangeMoveDirection();
    }

    private void ChangeMoveDirection()
    {
        Vector3 randomDirection = new Vector3(Random.Range(-1f, 1f), 0, Random.Range(-1f, 1f));
        _enemy.Rotationable.LookAt(transform.position + randomDirection);
    }

	private void UpdateMoveForward()
    {
		_time += Time.deltaTime;
		// A negative _changeDirectionTime turns the timer off; with 2, a new direction is picked
		// on the first frame after more than 2 s have passed.
		if (_changeDirectionTime >= 0 && _time > _changeDirectionTime)
        {
            _time = 0;
			ChangeMoveDirection();
		}

		_enemy.Movable.Move(transform.forward);
	}

	protected override void DoAwakeUpdate()
	{
		base.DoAwakeUpdate();

        if (!_onAwake)
            return;

		UpdateMoveForward();
	}

	protected override void DoSleepingUpdate()
	{
		base.DoSleepingUpdate();

        if (!_onSleeping)
            return;

		UpdateMoveForward();
	}

    private void HandleCollision(Collider collider, bool enter)
    {
        if (!_changeDirectionOnContact)
            return;

        int layer = collider.gameObject.layer;

        if (layer == Globals.WallLayer || 
            layer == Globals.DefaultLayer || 
            layer == Globals.StaticObstacleLayer ||
            layer == Globals.DestructiblePropsLayer)
        {
            ChangeMoveDirection();
        }
        else if(layer == Globals.OnlyEnemyTeamLayer)
        {
            // we can hit an enemy if we are not on the floor.
            if (collider.TryGetComponent<ForbidOutDirection>(out var forbidOutDirection))
            {
                _enemy.Rotationable.LookAt(transform.position + forbidOutDirection.GetGlobalDirection());
            }
            else if(enter)
            {
                // The turn-around happens only on entry, because repeating it from OnTriggerStay
                // would flip the facing on every physics step while the colliders overlap.
                _enemy.Rotationable.LookAt(transform.position - transform.forward);
            }
        }
    }

    private void OnTriggerEnter(Collider collider)
    {
        HandleCollision(collider, true);
    }

    private void OnTriggerStay(Collider collider)
    {
        HandleCollision(collider, false);
    }
}
