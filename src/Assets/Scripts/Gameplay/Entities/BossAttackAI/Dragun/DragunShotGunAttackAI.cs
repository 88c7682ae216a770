/*
 * Fires repeated radial volleys from a ring of gun models around the boss. Awake builds
 * _bulletPerShot gun models under _gunModelParent with random yaw and hides the parent. StartAI
 * resets the volley counter, picks new target angles and shows the guns. RunningUpdate accumulates
 * time: between volleys it turns each gun from its current yaw toward its target yaw. When
 * _timeBetweenShot elapses, it fires one projectile along every target angle, then either finishes
 * after _attackCount volleys or picks new angles. The three lists are read in parallel by index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DragunShotGunAttackAI : BossAttackAI<DragunBoss>
{
    private const string AnimationBooleanParameterName = "Shotgun";

    [SerializeField] private RangeWeapon _weapon;
    [SerializeField] private int _attackCount = 10;
    [SerializeField] private int _bulletPerShot = 25;
    [SerializeField] private float _timeBetweenShot = 1f;
    [SerializeField] private GameObject _gunModelPrefab;
    [SerializeField] private Transform _gunModelParent;
    [SerializeField] private AudioClip _shootSound;

    private List<GameObject> _guns;
    private List<Quaternion> _startAngles;
    private List<Quaternion> _angles;
    private float _time;
    private int _currentAttackCount;

    /// <summary>
    /// Length of the still period at both the start and the end of each interval between volleys.
    /// </summary>
    private const float GunFreezeTime = 0.1f;

    protected override void Awake()
    {
        base.Awake();

        _weapon.Initialize(this.gameObject);

        // _guns, _startAngles and _angles share index i, and all loops run to _bulletPerShot, so
        // it must not change after Awake.
        _guns = new List<GameObject>(_bulletPerShot);
        _angles = new List<Quaternion>(_bulletPerShot);
        _startAngles = new List<Quaternion>(_bulletPerShot);

        for (int i = 0; i < _bulletPerShot; i++)
        {
            GameObject gun = GameObjectFactory.Instantiate(_gunModelPrefab, _gunModelParent, GameObjectFactory.PositionType.Parent);
            gun.transform.rotation =  Quaternion.Euler(0, UnityEngine.Random.Range(0f, 360f), 0f);
            gun.gameObject.SetActive(true);

            _guns.Add(gun);
            _startAngles.Add(gun.transform.rotation);
            _angles.Add(gun.transform.rotation);
        }

        // Only the parent is hidden; the guns themselves stay active and appear when StartAI shows
        // the parent.
        _gunModelParent.gameObject.SetActive(false);
    }

    private void ChoseNewAngles()
    {
        for (int i = 0; i < _bulletPerShot; i++)
        {
            // The lerp starts from the gun's present rotation, so each new swing continues where
            // the last one stopped, with no jump.
            _startAngles[i] = _guns[i].transform.rotation;
            _angles[i] = Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f);
        }
    }
    public override void StartAI()
    {
        base.StartAI();

        _currentAttackCount = _attackCount;
        _boss.ActivateAttackZones();

        ChoseNewAngles();
        _time = 0f;
        _gunModelParent.gameObject.SetActive(true);

        _boss.AnimatorWrapper.SetBool(AnimationBooleanParameterName, true);
    }
    protected override void SetFinished()
    {
        base.SetFinished();

        _boss.DeactivateAttackZones();
        _boss.AnimatorWrapper.SetBool(AnimationBooleanParameterName, false);
        _gunModelParent.gameObject.SetActive(false);
    }
    public override bool CanBeInterrupted()
    {
        return true;
    }
    public override int? GetStartPriority()
    {
        // Returns 1 when this was the boss's last weapon attack, 0 otherwise.
        return _boss.LastWeaponAttack != this ? 0 : 1;
    }
    protected override void RunningUpdate()
    {
        base.RunningUpdate();

        _time += Time.deltaTime;

        if (_time >= _timeBetweenShot)
        {
            // Reset to zero rather than reduced by the interval, so any frame overshoot is
            // dropped.
            _time = 0f;
            --_currentAttackCount;

            ShootBullets();

            // With _attackCount 10, the tenth volley brings the counter to 0 and ends the attack.
            if (_currentAttackCount <= 0)
                SetFinished();
            else
            {
                ChoseNewAngles();
            }

        }
        else if (_time <= _timeBetweenShot - GunFreezeTime && _time >= GunFreezeTime)
        {
            for (int i = 0; i < _bulletPerShot; i++)
            {
                // With _timeBetweenShot 1 and a 0.1 freeze, guns turn while _time is between 0.1
                // and 0.9, and the factor (t−0.1)/0.9 reaches only about 0.89. Guns therefore stop
                // short of the target, while ShootBullets fires along _angles itself.
                _guns[i].transform.rotation = Quaternion.Lerp(_startAngles[i], _angles[i], (_time - GunFreezeTime) / (_timeBetweenShot - GunFreezeTime));
            }
        }

        // Every frame the boss turns toward the point one unit along world −Z from this object,
        // passing a 90 turn parameter.
        _boss.Rotationable.IncrementallyLookAt(this.transform.position + Vector3.back, 90f, Time.deltaTime);
    }
    private void ShootBullets()
    {
        for (int i = 0; i < _bulletPerShot; i++)
        {
            // The spawn point is RawOffsetPosition rotated by the bullet's angle, so each
            // projectile starts offset along its own direction.
            _weapon.InstantiateProjectile(this.transform.position + _angles[i] * _weapon.RawOffsetPosition, _angles[i], true, null, null);
        }

        Globals.Instance.CurrentLevel.SoundPlayer.PlayImportantSound(_shootSound, null, 1f);
    }
}
