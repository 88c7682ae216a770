/*
 * Adds _rerolls, 2 by default, to the hero's chest reroll count.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "MoreRerolls", menuName = "ScriptableObjects/Ameliorations/MoreRerolls")]
public class MoreRerollsAmelioration : HeroAmelioration
{
    [SerializeField] private int _rerolls = 2;
    public int Rerolls => _rerolls;

    protected override void InternalApplyOn(Hero hero)
    {
        hero.ChestRerollCount += _rerolls;
    }

    protected override bool InternalCantSpawnForGame()
    {
        // Reports that it cannot spawn only when none of the three chest reroll buttons is
        // unlocked in the saved info.
        return !SavedInfo.Instance.DungeonChestRommRerollButtonUnlocked && !SavedInfo.Instance.BossChestRerollButtonUnlocked && !SavedInfo.Instance.ObjectiveRoomChestRerollButtonUnlocked;
    }
}
