/*
 * A pet that chases and melee-attacks nearby enemies with its ContactWeapon and otherwise trails
 * its hero. SetHero places it under the hero's parent, copies colour data to the outline and the
 * transparent material, and links the weapon damage to the hero's range weapon. Each Update asks
 * Globals for attackable enemies within _detectionRadius. If there is one, the pet moves toward
 * the first until _toEnemyStopDistance and attacks within weapon range. If there is none, it
 * follows the hero, slowing as it gets close, and snaps to the hero when farther than 10 units.
 */
using UnityEngine;
using System.Linq;

[RequireComponent(typeof(Movable))]
public class MovingAttackingPet : MonoBehaviour, IPet, IHaveColorInfo, IHaveColorInfoData, Stats.IGetableStatsContainer
{
    [SerializeField] private Hero _hero;
    [SerializeField] private Renderer _renderer;
    [SerializeField] private ColorInfo _colorInfo;
    [SerializeField] private EPOOutline.Outlinable _outlinable;
    [SerializeField] private float _toEnemyStopDistance = 0.05f;
    [SerializeField] private float _detectionRadius = 3f;
    /// <summary>
    /// Base speed read from Movable in Awake; the follow branch scales from this value.
    /// </summary>
    [SerializeField, ReadOnlyField] private float _speed;
    [SerializeField] private ContactWeapon _contactWeapon;

    public Stats.StatsContainer StatsContainer => _hero.StatsContainer;

    private Movable _movable;

    private void Awake()
    {
        if (_hero)
        {
            SetHero(_hero);
        }

        _movable = GetComponent<Movable>();
        _speed = _movable.Speed;
    }

    public virtual void SetHero(Hero hero)
    {
        _hero = hero;
        transform.SetParent(hero.transform.parent);
        _colorInfo.Data = _hero.GetComponent<ColorInfo>().Data;
        _outlinable.OutlineParameters.Color = _colorInfo.MainColor;
        _renderer.sharedMaterial = _colorInfo.TransparentMaterial;
        _contactWeapon.Initialize(gameObject);
        // Only logs: the pet would stop outside weapon range and never hit.
        if (_contactWeapon.Range < _toEnemyStopDistance)
        {
            Debug.Log("Stop distance bigger than weapon's range. So could never attack.");
        }

        _contactWeapon.DamageModifier.AddLink(_hero.GetRangeWeapon().DamageModifier);
    }

    private void Update()
    {
        var option = new Globals.GetAttackableEnemiesOption
        {
            OnlyAwake = true,
            NoWall = false,
            IsNotImuneTo = gameObject
        };

        Vector3 origin = _hero.transform.position;
        Vector3 direction = _hero.transform.position;
        var closeEnemies = Globals.Instance.GetAttackableCloseEnemies(origin, direction, transform.forward, _detectionRadius, option);

        if (closeEnemies.Any())
        {
            // Restores full speed, which the follow branch may have lowered.
            _movable.Speed = _speed;
            // Flattened to the horizontal plane so height differences don't affect the stop and
            // range checks.
            var enemyDirection = (closeEnemies.First().transform.position - transform.position).WithY(0);

            if (enemyDirection.magnitude > _toEnemyStopDistance)
            {
                _movable.Move(enemyDirection);
            }

            if (enemyDirection.magnitude <= _contactWeapon.Range)
            {
                _contactWeapon.FastAttack();
            }
        }
        else
        {
            Vector3 heroDirection = _hero.transform.position - transform.position;
            float distanceFromHero = heroDirection.magnitude;
            var isMoving = _movable.GetVelocity().magnitude > 0;
            float tooCloseDistance = 0.7f;
            float justCloseDistance = 0.3f;
            // A moving pet keeps going until it is 0.3 units away, while a standing one only
            // starts once it is farther than 0.7.
            float actualDistance = isMoving ? justCloseDistance : tooCloseDistance;

            const float maxDistance = 10f;
            if (distanceFromHero > maxDistance)
            {
                transform.position = _hero.transform.position;
                return;
            }

            if (distanceFromHero > actualDistance)
            {
                // Example: at 0.8 units, Lerp(0.25, 1, 0.5) gives 0.625 of base speed; at 1.3
                // units or more it is full speed.
                _movable.Speed = Mathf.Lerp(0.25f, 1, distanceFromHero - justCloseDistance) * _speed;
                _movable.Move(heroDirection);
            }
        }
    }

    public Hero GetHero() => _hero;
    public ColorInfo GetColorInfo() => _colorInfo;
    public ColorInfoData GetColorInfoData() => _colorInfo.Data;
}
