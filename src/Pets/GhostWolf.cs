/*
 * A MovingAttackingPet that, on receiving its hero, unlocks the big-wolf achievement when one is
 * assigned and the animals achievement when the hero also has a "Cat" amelioration.
 */
using System.Linq;
using UnityEngine;

public class GhostWolf : MovingAttackingPet
{
    [SerializeField] private Achievements.AchievementInfo _animalsAchievement;
    [SerializeField] private Achievements.AchievementInfo _bigWolfAchievement;

    public override void SetHero(Hero hero)
    {
        base.SetHero(hero);
        if (_bigWolfAchievement)
        {
            _bigWolfAchievement.Unlock();
        }

        if (hero.GetAmeliorationsWithName("Cat").Any())
        {
            _animalsAchievement.Unlock();
        }
    }

}
