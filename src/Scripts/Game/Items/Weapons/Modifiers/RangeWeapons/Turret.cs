/*
 * Drives an automatic turret each frame. It reloads when the weapon needs it, keeps its target or
 * searches for a new one, turns the weapon toward it, and holds the attack while aimed within 5,
 * releasing it otherwise. Setting a hero as PowerParent links the turret weapon's damage and
 * attack-speed stacks to the hero's range weapon, so the hero's bonuses reach the turret. Team
 * layer and tag are set at Start, and color goes to the ColorInfo component and the outline.
 */
using EPOOutline;
using System.Linq;
using Stats;
using UnityEngine;


public class Turret : MonoBehaviour, IHaveColor, IHaveColorInfoData, IHaveStatsContainer, IPowerInstance
{
    [SerializeField] private RangeWeapon _rangeWeapon;
    [SerializeField] private Outlinable _outlinable;
    [SerializeField, ReadOnlyField] private GameObject _target;
    private GameObject _powerParent;

    public RangeWeapon RangeWeapon => _rangeWeapon;

    public StatsContainer StatsContainer { get; set; }

    public GameObject PowerParent 
    { 
        get => _powerParent;
        set
        {
            _powerParent = value;
            // Each assignment of a hero adds the two links; a non-hero parent is stored without
            // links.
            if(_powerParent.TryGetComponent<Hero>(out var hero))
            {
                _rangeWeapon.DamageModifier.AddLink(hero.GetRangeWeapon().DamageModifier);
                _rangeWeapon.AttackSpeedModifier.AddLink(hero.GetRangeWeapon().AttackSpeedModifier);
            }
        }
    }

    private void Awake()
    {
        // Only logs when the Rigidbody is missing; the turret still runs.
        if(!GetComponent<Rigidbody>())
        {
            Debug.LogError("Need a rigid body to receive damage.");
        }
    }


    private void Start()
    {
        _rangeWeapon.Initialize(gameObject);

        var team = GetComponent<HaveTeam>().Team;
        gameObject.layer = team.GetTeamLayer();

        gameObject.tag = team.GetTeamTag();
    }

    private void Update()
    {
        //reloading
        if (_rangeWeapon.NeedReload())
        {
            // The held attack is released before reloading, and the target is cleared so a new one
            // is searched for below.
            _rangeWeapon.ReleaseAttack();
            _rangeWeapon.StartReload();
            _target = null;
        }

        //getting the target
        var maxRange = _rangeWeapon.GetRangeModifiedValue();
        // One filter both validates the current target and drives the search; it is not limited to
        // awake enemies and excludes those immune to this turret.
        var getAttackableEnemiesFilter = new Globals.GetAttackableEnemiesOption()
        {
            OnlyAwake = false,
            NoWall = true,
            IsNotImuneTo = gameObject,
        };
        // A new search happens only when there is no target, when the target is farther than the
        // weapon's range from the turret, or when it fails the filter. The search starts from the
        // shoot position and takes the first result, or null.
        if (!_target 
            || (transform.position - _target.transform.position).magnitude > maxRange
            || !Globals.Instance.IsAttackableEnemyValidWithOptions(_target, transform.position, transform.forward, getAttackableEnemiesFilter))
        {
            _target = Globals.Instance.GetAttackableCloseEnemies(
                _rangeWeapon.GetShootStartPosition(), 
                transform.forward, 
                maxRange,
                getAttackableEnemiesFilter)
                .FirstOrDefault();
        }

        var rotationable = _rangeWeapon.GetRotationable();
        if (_target)
        {
            rotationable.LookAt(_target.transform.position);
        }

        // Shoot only with a target whose signed yaw difference is at most 5 either way: 4 fires,
        // -6 does not.
        bool shoot;
        if (!_target)
        {
            shoot = false;
        }
        else if (Mathf.Abs(rotationable.GetYSignedDifferenceAngleTo(_target.transform.position)) <= 5)
        {
            shoot = true;
        }
        else
        {
            shoot = false;
        }

        //shooting
        if (shoot)
        {
            // Starts the attack once per hold and only when the weapon can attack; a started
            // attack is kept while the aim holds.
            if (!_rangeWeapon.ShootStarted && _rangeWeapon.CanAttack())
            {
                _rangeWeapon.StartAttack();
            }
        }
        else
        {
            if (_rangeWeapon.ShootStarted)
            {
                _rangeWeapon.ReleaseAttack();
            }
        }
    }


    /// <summary>
    /// Writes the color data to this object's ColorInfo and tints the outline with its main color.
    /// </summary>
    public void SetColor(ColorInfoData colorInfo)
    {
        GetComponent<ColorInfo>().Data = colorInfo;
        _outlinable.OutlineParameters.Color = colorInfo.MainColor;
    }


    public Color GetColor()
    {
        return GetColorInfo().MainColor;
    }

    public ColorInfo GetColorInfo()
    {
        return GetComponent<ColorInfo>();
    }


    public ColorInfoData GetColorInfoData()
    {
        return GetColorInfo().Data;
    }

    /// <summary>
    /// Goes through PowerParent so hero links are made, then plays the hero's turret sound.
    /// </summary>
    public void SetPowerParent(GameObject parent)
    {
        PowerParent = parent;
        if(parent.TryGetComponent<Hero>(out var hero))
        {
            hero.HeroSoundsPlayer.PlayPowerTurret();
        }
    }
}
