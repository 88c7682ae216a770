/*
 * Grants one global continue through the continues manager, and reports that it cannot spawn when
 * the game difficulty has NoContinue set.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Continue", menuName = "ScriptableObjects/Ameliorations/Continue")]
public class ContinueAmelioration : HeroAmelioration
{
    protected override void InternalApplyOn(Hero hero)
    {
        Globals.Instance.ContinuesManager.AddGlobalContinue();
    }

    protected override bool InternalCantSpawnForGame()
    {
        return GlobalSettings.GameDifficulty.NoContinue;
    }
}
