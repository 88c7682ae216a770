/*
 * Base for enemy behaviour components: it finds the sibling Enemy, sends each frame to
 * DoAwakeUpdate or DoSleepingUpdate according to IsAwake, and calls OnWakeUp once the enemy is or
 * becomes awake. Losing the last life destroys this component, which ends its updates.
 */
using ModifierArgType = Modifiers.Modifier<Modifiers.Modifier<float>.Args>;
using ModifierArgCallBackType = Modifiers.ModifiresCalculators.ArgsCallBack<Modifiers.Modifier<float>.Args>;
using ModifierType = Modifiers.Modifier<float>;
using UnityEngine;



[RequireComponent(typeof(Enemy))]
public class EnemyAI : MonoBehaviour
{
    protected Enemy _enemy;

    protected virtual void Awake()
    {
        _enemy = GetComponent<Enemy>();

        _enemy.GetComponent<Health>().OnLastLifeRemoved += OnLastLifeRemoved;

        // If the enemy is already awake, OnWakeUp runs here inside base.Awake, so a subclass's own
        // Awake code after its base.Awake() call has not run yet when its OnWakeUp executes.
        if (_enemy.IsAwake)
        {
            OnWakeUp();
        }
        else
        {
            _enemy.OnWakeUp += OnWakeUp;
        }
    }

    private void OnLastLifeRemoved(Health a, Component __)
    {
        GameObjectFactory.Destroy(this);
    }

    protected virtual void Start()
    {
    }

    protected virtual void OnDestroy()
    {
        _enemy.OnWakeUp -= OnWakeUp;

        Health health = _enemy.GetComponent<Health>();
        if (health)
        {
            health.OnLastLifeRemoved -= OnLastLifeRemoved;
        }
    }

    protected virtual void OnWakeUp()
    {
    }

    protected virtual void DoAwakeUpdate()
    {
    }

    protected virtual void DoSleepingUpdate()
    {
    }

    private void Update()
    {
        if (_enemy.IsAwake)
        {
            DoAwakeUpdate();
        }
        else
        {
            DoSleepingUpdate();
        }
    }
}
