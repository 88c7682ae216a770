/*
 * Boss attack that walks the boss to a chosen ground position and strikes with its contact weapon
 * on arrival, showing an indicator image at that spot along the way. The weapon's finish event
 * ends the attack, which stops navigation, unhooks the event and hides the indicator.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ShamanAttack : BossAttackAI<ShamanBoss>
{
    [SerializeField]
    private ContactWeapon _contactWeapon;
    [SerializeField]
    private Image _attackIndicatorImage;

    private Vector3 _positionTarget;

    protected override void Awake()
    {
        base.Awake();

        _contactWeapon.Initialize(gameObject);
    }

    public override bool CanBeInterrupted()
    {
        return false;
    }

    public override int? GetStartPriority()
    {
        return 50;
    }

    /// <summary>
    /// Picks a target in order of preference: a random enemy target that wants aggro, then the
    /// living hero who most recently damaged a totem, then the enemy target closest to the boss,
    /// and finally the boss's own position.
    /// </summary>
    private Vector3 FindTargetPosition()
    {
        var randomEnemy = Globals.Instance.GetEnemyTeamTargetsThatWantAggro().TakeOneRandom();
        if (randomEnemy)
            return randomEnemy.transform.position;

        var totem = _boss.TotemSocles.Where(t => t.Totem).Where(t => t.Totem.LastHeroThatDamagedMe && !t.Totem.LastHeroThatDamagedMe.IsDead())
                                     .MaxByOrDefault(t => t.Totem.TimeLastHeroDamagedMe);
        if (totem)
            return totem.Totem.LastHeroThatDamagedMe.transform.position;

        var target = Globals.Instance.GetCloserEnemiesTarget(transform.position);
        if (target)
            return target.transform.position;

        Debug.LogWarning("Shaman: No target?");
        return transform.position;
    }

    public override void StartAI()
    {
        base.StartAI();

        // Subscribed on each start and removed in SetFinished, so the handler stays attached only
        // while this attack runs.
        _contactWeapon.OnAttackFinished += OnAttackFinished;

        _positionTarget = FindTargetPosition().WithY(0);
        _boss.SetNavMeshAgentDestination(_positionTarget);
        _attackIndicatorImage.transform.position = _positionTarget.WithY(_attackIndicatorImage.transform.position.y);
        _attackIndicatorImage.gameObject.SetActive(true);
    }

    private void OnAttackFinished()
    {
        SetFinished();
    }

    protected override void SetFinished()
    {
        base.SetFinished();

        _boss.DeactivateNavMeshAgent();

        _contactWeapon.OnAttackFinished -= OnAttackFinished;

        _attackIndicatorImage.gameObject.SetActive(false);
    }

    protected override void RunningUpdate()
    {
        base.RunningUpdate();

        float distanceToReach;
        // The arrival distance depends on the path: 1 for a complete path, 3 for a partial one and
        // 9999 otherwise. Without a usable path, the boss therefore strikes at once.
        if (_boss.NavMeshAgent.pathStatus == UnityEngine.AI.NavMeshPathStatus.PathComplete)
            distanceToReach = 1;
        else if (_boss.NavMeshAgent.pathStatus == UnityEngine.AI.NavMeshPathStatus.PathPartial)
            distanceToReach = 3;
        else
            distanceToReach = 9999f;

        if (transform.GetDistanceWithSameY(_positionTarget) <= distanceToReach)
        {
            _boss.DeactivateNavMeshAgent();
            _contactWeapon.FastAttack();
        }
        else
        {
            _boss.transform.LookAtWithSameY(_positionTarget);
            _boss.Movable.UpdateAnimatorVariables(_boss.GetNavMeshAgentVelocity());
        }
    }
}
