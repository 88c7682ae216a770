/*
 * A drone pet that orbits its hero and fires its own RangeWeapon at the first attackable enemy in
 * range. SetHero parents it to the hero, copies the hero's colour data into its outline, places it
 * at the hero's shooting height and links its damage and attack-speed modifiers to the hero's
 * range weapon. Each Update takes the first enemy from Globals and faces it, then either stops and
 * attacks when the enemy lies within 20 degrees of the drone's bearing around the hero, or keeps
 * orbiting toward it while releasing the attack.
 */
using System.Linq;
using UnityEngine;

public class Drone : MonoBehaviour, IPet, IHaveColorInfo, IHaveColorInfoData, Stats.IGetableStatsContainer
{
    [SerializeField] private Hero _hero;
    [SerializeField] private ColorInfo _colorInfo;
    [SerializeField] private RangeWeapon _rangeWeapon;
    [SerializeField] private EPOOutline.Outlinable _outlinable;

    /// <summary>
    /// Layer bitmask of the opposing team, derived in SetHero from this object's HaveTeam.
    /// </summary>
    [SerializeField, ReadOnlyField] private int _enemyMask;

    public Stats.StatsContainer StatsContainer => _hero.StatsContainer;

    private void Awake()
    {
        if (_hero)
        {
            SetHero(_hero);
        }
    }

    public void SetHero(Hero hero)
    {
        _hero = hero;
        // Example: if the other team's layer is 9, the mask is 1 << 9 = 512.
        _enemyMask = 1 << base.GetComponent<HaveTeam>().Team.GetOtherTeamLayer();
        _colorInfo.Data = hero.GetComponent<ColorInfo>().Data;
        _outlinable.OutlineParameters.Color = _colorInfo.MainColor;
        transform.SetParent(hero.transform);
        transform.position = hero.transform.position;
        transform.localRotation = Quaternion.identity;
        // Offset 0.15 units along the hero's local right; the next line then replaces the world Y
        // with the height of the hero's shot origin.
        transform.localPosition = Vector3.right * 0.15f;
        transform.position = transform.position.WithY(_hero.GetRangeWeapon().GetShootStartPosition().y);
        _rangeWeapon.Initialize(gameObject);
        // AddLink ties the drone's modifiers to the hero's weapon modifiers.
        _rangeWeapon.DamageModifier.AddLink(hero.GetRangeWeapon().DamageModifier);
        _rangeWeapon.AttackSpeedModifier.AddLink(hero.GetRangeWeapon().AttackSpeedModifier);
    }

    private void Update()
    {
        // Orbit speed in degrees per second: 0 when aligned with the enemy, doubled and signed
        // toward it when not aligned.
        float rotationSpeed = 180;
        Globals.GetAttackableEnemiesOption option = new()
        {
            OnlyAwake = true,
            NoWall = true,
            IsNotImuneTo = gameObject
        };
        float range = _rangeWeapon.GetRangeModifiedValue();
        GameObject enemyInRange = Globals.Instance.GetAttackableCloseEnemies(
            _hero.transform.position,
            transform.position,
            transform.forward,
            range,
            option)
            .FirstOrDefault();
        if (enemyInRange)
        {
            float y = _hero.transform.position.y;
            // Angle around the hero in the horizontal plane, from the drone's bearing to the
            // enemy's; e.g. drone due east and enemy due north of the hero gives -90, so the orbit
            // speed becomes -360.
            float angle = Vector3.SignedAngle(
                transform.position.WithY(y) - _hero.transform.position,
                enemyInRange.transform.position.WithY(y) - _hero.transform.position,
            Vector3.up);
            if(Mathf.Abs(angle) <= 20)
            {
                rotationSpeed = 0;
                _rangeWeapon.StartAttack();
            }
            else
            {
                rotationSpeed = Mathf.Sign(angle) * rotationSpeed * 2f;
                _rangeWeapon.ReleaseAttack();
            }
            // Faces the enemy on the horizontal plane whether or not it is aligned.
            transform.LookAt(enemyInRange.transform.position.WithY(transform.position.y), Vector3.up);
        }
        else
        {
            _rangeWeapon.ReleaseAttack();
        }
        // Runs every frame: with speed 0 the drone holds its place, and with no enemy it orbits at
        // 180 degrees per second.
        transform.RotateAround(_hero.transform.position, Vector3.up, rotationSpeed * Time.deltaTime);
    }

    public Hero GetHero() => _hero;
    public ColorInfo GetColorInfo() => _colorInfo;
    public ColorInfoData GetColorInfoData() => _colorInfo.Data;
}
