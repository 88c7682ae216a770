/*
 * Makes the enemy explode when its trigger touches anything with a HaveTeam whose team is not
 * Enemy, unless its Health is immune; if that object is a dashing Hero, the optional achievement
 * is also unlocked.
 */
using ModifierType = Modifiers.Modifier<float>;
using UnityEngine;

public class ExploseOnContactAI : MovementAI
{
    [SerializeField] private Achievements.AchievementInfo _onDashAchievement;


    protected override void Awake()
    {
        base.Awake();
    }

    private void OnTriggerEnter(Collider collider)
    {
        if (GetComponent<Health>().IsImune)
        {
            return;
        }

        if (collider.TryGetComponent<HaveTeam>(out var team) && team.Team != Team.Enemy)
        {
            _enemy.ExplodeIfPossible();

            if (_onDashAchievement && collider.TryGetComponent<Hero>(out var hero) && hero.GetDashPower().IsActive)
            {
                _onDashAchievement.Unlock();
            }
        }
    }
}
