/*
 * Aims up to four sniper models and ray indicators at heroes, then fires at every living hero a
 * fixed number of times with shrinking delays. Each frame, RunningUpdate shows and orients the
 * pair in slot i while hero i exists and lives, and hides the pair otherwise. It also counts _time
 * down; at zero it fires one projectile per alive hero. After _wantedAttackCount shots it
 * schedules SetFinished 0.25 s later, which stops coroutines and hides every indicator and sniper.
 */
using System.Linq;
using UnityEngine;

public class DragunSniperAttackAI : BossAttackAI<DragunBoss>
{
    private const string AnimationBooleanParameterName = "Sniper";

    [SerializeField] private RangeWeapon _weapon;
    [SerializeField] private int _wantedAttackCount = 3;
    [SerializeField] private float _maxTimeBeforeAttack = 3f;
    [SerializeField] private float _minTimeBeforeAttack = 0.25f;
    [SerializeField] private GameObject[] _rayIndicators;
    [SerializeField] private GameObject[] _snipers;
    [SerializeField] private AudioClip _shootSound;

    private float _time;
    private int _currentAttackCount;

    protected override void Awake()
    {
        base.Awake();

        _weapon.Initialize(this.gameObject);
    }
    public override void StartAI()
    {
        base.StartAI();
        // The first shot waits the full maximum delay.
        _time = _maxTimeBeforeAttack;
        _currentAttackCount = 0;
        _boss.ActivateAttackZones();
        _boss.AnimatorWrapper.SetBool(AnimationBooleanParameterName, true);
    }
    protected override void SetFinished()
    {
        base.SetFinished();

        StopAllCoroutines();
        _boss.DeactivateAttackZones();

        _boss.AnimatorWrapper.SetBool(AnimationBooleanParameterName, false);

        foreach (var rayIndicator in _rayIndicators)
        {
            rayIndicator.gameObject.SetActive(false);
        }
        foreach (var sniper in _snipers)
        {
            sniper.gameObject.SetActive(false);
        }
    }
    public override bool CanBeInterrupted()
    {
        return true;
    }
    public override int? GetStartPriority()
    {
        return _boss.LastWeaponAttack != this ? 0 : 1;
    }
    protected override void RunningUpdate()
    {
        base.RunningUpdate();

        // After the last shot this stops aiming and firing during the 0.25 s before finishing.
        if (_currentAttackCount >= _wantedAttackCount)
            return;

        var heroes = Globals.Instance.GetHeroes().ToArray();

        // Slot i pairs with index i of the GetHeroes array, and four slots of each model array are
        // read.
        for (int i = 0; i < 4; ++i)
        {
            var rayIndicator = _rayIndicators[i];
            var sniper = _snipers[i];

            if (i >= heroes.Length || heroes[i].IsDead())
            {
                rayIndicator.SetActive(false);
                sniper.SetActive(false);
            }
            else
            {
                sniper.SetActive(true);
                rayIndicator.SetActive(true);
                Vector3 heroPosition = heroes[i].transform.position;
                rayIndicator.transform.LookAtWithSameY(heroPosition);
                sniper.transform.LookAtWithSameY(heroPosition);
            }
        }

        _time -= Time.deltaTime;

        if (_time <= 0f)
        {
            Debug.Log("Sniper Shoot");
            foreach (var hero in Globals.Instance.GetAliveHeroes())
            {
                // Adds the signed yaw between the weapon's forward and the hero to the boss's
                // world yaw, giving a world yaw that points toward the hero.
                float angle = _weapon.transform.GetForwardDeltaYSignedAngleWith(hero.transform.position) + _boss.transform.rotation.eulerAngles.y;
                Quaternion angleQuat = Quaternion.Euler(0, angle, 0f);
                _weapon.InstantiateProjectile(_weapon.transform.position, angleQuat, true, null, null);

                Globals.Instance.CurrentLevel.SoundPlayer.PlayImportantSound(_shootSound, null, 1f);
            }

            ++_currentAttackCount;
            // Otherwise the next delay shrinks from max toward min. With max 3, min 0.25 and 3
            // wanted shots, it is Lerp at 2/3, about 1.17 s, after the first shot and exactly 0.25
            // s after the second.
            if (_currentAttackCount >= _wantedAttackCount)
            {
                CoroutineUtils.StartCoroutineDoAfterXSec(this, 0.25f, () =>
                {
                    this.SetFinished();
                });
            }
            else
                _time = Mathf.Lerp(_maxTimeBeforeAttack, _minTimeBeforeAttack, (_currentAttackCount + 1f) / _wantedAttackCount);
        }

    }
}
