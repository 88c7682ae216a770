/*
 * Boss attack that aims for a set time, showing one ray indicator per target, and then shoots
 * books along the rays. While aiming, each update turns the boss toward the first target and
 * points the indicators at enemy targets that want aggro or, if there are none, at all living
 * heroes. After _aimTime it fires one salvo. When _shootAllHeroes is set, handlers on the weapon's
 * salvo event fire extra salvos along indicators 1 to 3. The salvo event ends the attack once the
 * shot has been triggered.
 */
using System.Linq;
using UnityEngine;

public class PlagueDoctorBookShootAI : BossAttackAI<PlagueDoctor>
{
    [SerializeField]
    private float _aimTime = 1f;
    [SerializeField]
    [Tooltip("Ray indicator will go red X seconds before shoot.")]
    private float _indicatorChangeColorShootOffsetTime = 0.3f;
    [SerializeField]
    private string _startTriggerName = "Aim";
    [SerializeField]
    private RangeWeapon _bookWeapon;
    [SerializeField]
    [Tooltip("Will show indicator but will only shoot once")]
    private bool _shootAllHeroes = true;
    [SerializeField]
    private RayIndicator[] _rayIndicators;

    /// <summary>
    /// Prevents more than one shot per run and lets the salvo handler tell a triggered shot from
    /// any other.
    /// </summary>
    private bool _attackTriggered;
    private float _startTime;

    public override void SetParent(PlagueDoctor plagueDoctor)
    {
        base.SetParent(plagueDoctor);

        _bookWeapon.Initialize(gameObject);

        _bookWeapon.SetInactive();

        if (_shootAllHeroes)
        {
            // Handlers added with += run in subscription order, so the extra rays fire before
            // OnSalveShooted ends the attack.
            _bookWeapon.OnInstanciatedProjectileSalve += ShootSecond;
            _bookWeapon.OnInstanciatedProjectileSalve += ShootThird;
            _bookWeapon.OnInstanciatedProjectileSalve += ShootFour;
        }
        _bookWeapon.OnInstanciatedProjectileSalve += OnSalveShooted;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (_bookWeapon)
        {
            _bookWeapon.OnInstanciatedProjectileSalve -= OnSalveShooted;
            _bookWeapon.OnInstanciatedProjectileSalve -= ShootSecond;
            _bookWeapon.OnInstanciatedProjectileSalve -= ShootThird;
            _bookWeapon.OnInstanciatedProjectileSalve -= ShootFour;
        }
    }

    public override void StartAI()
    {
        base.StartAI();

        _bookWeapon.SetActive();

        _boss.AnimatorWrapper.SetTrigger(_startTriggerName, true);

        _startTime = Time.time;
        _attackTriggered = false;
    }

    protected override void SetFinished()
    {
        base.SetFinished();

        _bookWeapon.SetInactive();

        // Hides every indicator and restores its material, so the next aim starts from the default
        // look.
        for (int i = 0; i < _rayIndicators.Length; i++)
        {
            _rayIndicators[i].gameObject.SetActive(false);
            _rayIndicators[i].ResetMaterial();
        }
    }

    private void MakeRayLookAt(Transform[] targets)
    {
        var firstTarget = targets.First();

        _boss.Rotationable.LookAt(firstTarget.position);

        var timeElapsed = Time.time - _startTime;

        // Without _shootAllHeroes only the first indicator is aimed; the others keep the hidden
        // state SetFinished left them in.
        int loopCount = _shootAllHeroes ? _rayIndicators.Length : 1;

        for (int i = 0; i < loopCount; i++)
        {
            var rayIndicator = _rayIndicators[i];
            if (i < targets.Length)
            {
                rayIndicator.gameObject.SetActive(true);

                rayIndicator.transform.LookAtWithSameY(targets[i].transform);
                // With the defaults (1 s aim, 0.3 s offset), the indicators switch to the
                // lightened material from 0.7 s after the start, and the shot fires after 1 s.
                if (timeElapsed > _aimTime - _indicatorChangeColorShootOffsetTime)
                    rayIndicator.SetMaterial(_boss.GetColorInfoData().LightenMaterial);
            }
            else
                rayIndicator.gameObject.SetActive(false);
        }
    }

    protected override void RunningUpdate()
    {
        base.RunningUpdate();

        if (!_attackTriggered)
        {
            var enemyTargetsThatWantAggro = Globals.Instance.GetEnemyTeamTargetsThatWantAggro().ToArray();

            if (enemyTargetsThatWantAggro.Length > 0)
                MakeRayLookAt(enemyTargetsThatWantAggro.Select(h => h.transform).ToArray());
            else
                MakeRayLookAt(Globals.Instance.GetAliveHeroes().Select(h => h.transform).ToArray());

            if (Time.time - _startTime > _aimTime)
            {
                _bookWeapon.FastShoot();
                _attackTriggered = true;
            }
        }
    }

    private void OnSalveShooted(RangeWeapon a)
    {
        if (_attackTriggered)
            SetFinished();
    }

    private void ShootRay(RangeWeapon weapon, int index)
    {
        // An inactive indicator had no target this run, so no salvo is fired along it.
        if (_rayIndicators[index].gameObject.activeSelf)
            weapon.PublicInstantiateProjectilesSalve(_rayIndicators[index].transform.rotation);
    }
    /// <summary>
    /// Each fixed index needs a matching entry in _rayIndicators, so shooting all heroes expects at
    /// least four indicators.
    /// </summary>
    private void ShootSecond(RangeWeapon weapon) => ShootRay(weapon, 1);
    private void ShootThird(RangeWeapon weapon) => ShootRay(weapon, 2);
    private void ShootFour(RangeWeapon weapon) => ShootRay(weapon, 3);
}
