/*
 * Boss attack that throws a set number of potions at random enemy targets, driven by animation key
 * times. StartAI resets the count, registers the key-time handler, shows the potion in hand and
 * starts the throw animation. Each "sound" key plays a throw sound, and each "throw end" key
 * launches a parabolic projectile. SetFinished undoes the registration, the hand potion and the
 * animation flag.
 */
using UnityEngine;

public class PlagueDoctorPotionShootAI : BossAttackAI<PlagueDoctor>
{
    [SerializeField]
    private GameObject _potionInHand;
    [SerializeField]
    private GameObject _projectilePrefab;
    [SerializeField]
    private int _shootCount = 3;
    [SerializeField]
    private float _shootAnimationSpeed = 1;
    [SerializeField]
    private float _timeToHitTarget = 1;
    [SerializeField]
    private float _randomRadius = 1;
    [SerializeField]
    private string _animationParameterName = "ThrowPotions";
    [SerializeField]
    private AudioClip[] _throwSounds;
    
    private int _shootDone;

    public override void SetParent(PlagueDoctor boss)
    {
        base.SetParent(boss);
    }

    private void OnAnimationKeyTime(string key)
    {
        if (key == "sound")
            Globals.Instance.CurrentLevel.SoundPlayer.PlaySound(_throwSounds.TakeOneRandom(), transform.position);
        else if (key == "throw end")
        {
            var target = Globals.Instance.GetRandomEnemyTeamTarget();
            // With no target left, the attack ends early instead of throwing.
            if (!target)
            {
                SetFinished();
                return;
            }

            // Adds a random horizontal offset of up to _randomRadius around the target, so the
            // throws scatter.
            var targetPos = target.transform.position + Random.insideUnitCircle.ToVector3WithY0() * _randomRadius;
            _boss.Rotationable.LookAt(targetPos);
            var projectile = GameObjectFactory.Instantiate(_projectilePrefab, transform.position, 
                transform.rotation, _boss.transform.parent);
            projectile.GetComponent<ParabolicProjectile>().Initialize(targetPos, _timeToHitTarget);
                
            _shootDone++;

            // With the default _shootCount of 3, the third "throw end" key ends the attack.
            if (_shootDone >= _shootCount)
                SetFinished();
        }
    }

    public override void StartAI()
    {
        base.StartAI();

        _shootDone = 0;

        _boss.AnimationEvents.RegisterKeyTime(_animationParameterName, OnAnimationKeyTime);

        _potionInHand.SetActive(true);

        _boss.AnimatorWrapper.SetBool(_animationParameterName, true);
        // The speed parameter name is the bool name plus "Speed", for example "ThrowPotionsSpeed"
        // with the default name.
        _boss.AnimatorWrapper.SetFloat(_animationParameterName + "Speed", _shootAnimationSpeed);
    }

    protected override void SetFinished()
    {
        base.SetFinished();

        _boss.AnimationEvents.UnregisterKeyTime(_animationParameterName, OnAnimationKeyTime);

        _potionInHand.SetActive(false);

        _boss.AnimatorWrapper.SetBool(_animationParameterName, false);
    }

    public override bool CanBeInterrupted()
    {
        return true;
    }
}
