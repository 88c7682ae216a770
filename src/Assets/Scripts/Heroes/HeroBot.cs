/*
 * Keeps a bot-driven hero near _followingHero and makes it shoot at the nearest reachable enemy.
 * Once per second, if it is farther than _distanceMax from that hero, it asks NavMeshUtils for a
 * random navmesh point around the followed hero and sends the NavMeshAgent there. Every frame
 * while the level has awake enemies, it takes the first enemy from a distance-ordered Globals
 * query within the weapon's range and turns towards it. It then holds a continuous gun with
 * StartAttack or fires any other weapon with FastShoot, and releases a continuous gun when no
 * target remains.
 */
using NaughtyAttributes;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;

[RequireComponent(typeof(Hero))]
[RequireComponent(typeof(NavMeshAgent))]
public class HeroBot : MonoBehaviour
{
    [SerializeField] private float _distanceMin = 0.5f;
    [SerializeField] private float _distanceMax = 2f;
    [SerializeField] private Hero _followingHero;
    private Hero _thisHero;
    private NavMeshAgent _navMeshAgent;
    private float _time;

    private void Awake()
    {
        _navMeshAgent = GetComponent<NavMeshAgent>();
        _thisHero = GetComponent<Hero>();
    }

    // Update is called once per frame
    void Update()
    {
        // The follow check runs at most once per second; _time is only reset inside the branch, so
        // with no followed hero it keeps growing.
        _time += Time.deltaTime;
        if(_time >= 1 && _followingHero != null)
        {
            _time = 0f;

            var distance = (transform.position - _followingHero.transform.position).magnitude;
            // With the defaults, a bot 1.5 units away stays put and one 3 units away picks a new
            // destination.
            if (distance > _distanceMax)
            {
                var possiblePosition = NavMeshUtils.TryRandomPositionArroundUntilFoundOne(_followingHero.transform.position, _distanceMin, 1f, 10);
                // If no point is found, the agent keeps its previous destination.
                if (possiblePosition.HasValue)
                    _navMeshAgent.SetDestination(possiblePosition.Value);
            }
        }

        if(Globals.Instance.CurrentLevel.EnemyAwakeParent.childCount > 0)
        {
            var options = new Globals.GetAttackableEnemiesOption
            {
                OnlyAwake = true,
                OrderBy = Globals.GetAttackableEnemiesOption.OrderByKind.Distance,
                NoWall = true,
                NoImune = true,
            };
            // The results are ordered by distance, so FirstOrDefault gives the nearest matching
            // enemy, or null if none is within the weapon's modified range.
            var closestEnemy = Globals.Instance.GetAttackableCloseEnemies(transform.position, transform.position, transform.forward, _thisHero.GetRangeWeapon().GetRangeModifiedValue(), options).FirstOrDefault();

            var rangeWeapon = _thisHero.GetRangeWeapon();

            if (closestEnemy != null)
            {
                _thisHero.SetLookAtDirection(closestEnemy.transform.position - transform.position);

                if(rangeWeapon is ContinuousGun)
                {
                    rangeWeapon.StartAttack();
                }
                else
                {
                    rangeWeapon.FastShoot();
                }
            }
            else
            {
                // Only continuous guns are released, because only they were started with
                // StartAttack above.
                if (rangeWeapon is ContinuousGun)
                {
                    rangeWeapon.ReleaseAttack();
                }
            }
        }
    }
}
