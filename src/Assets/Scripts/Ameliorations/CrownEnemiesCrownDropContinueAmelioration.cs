/*
 * Makes the enemy crown carrier drop a continue. On apply, it adds the continue prefab to the
 * current carrier's drop table. It also subscribes to level changes, so each new level's carrier
 * gets the same drop entry. It reports that it cannot spawn under a NoContinue difficulty.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CrownEnemiesCrownDropContinue", menuName = "ScriptableObjects/Ameliorations/CrownEnemiesCrownDropContinue")]
public class CrownEnemiesCrownDropContinueAmelioration : HeroAmelioration
{
    [SerializeField] GameObject _continuePrefab;
    
    protected override void InternalApplyOn(Hero hero)
    {
        // Without a running game there is no levels manager, so nothing is added or subscribed.
        if (!Globals.Instance.Game)
        {
            Debug.Log("Don't work cause no game");
            return;
        }
        MakeCrownedEnemyDropContinue();
        Globals.Instance.Game.LevelsManager.OnLevelChanged += OnLevelChanged;
    }

    private void MakeCrownedEnemyDropContinue()
    {
        CrownCarrier crownCarrier = Globals.Instance.Game.LevelsManager.InitialEnemyCrownCarrier;
        // Unity's bool conversion is used here, so a destroyed carrier also counts as absent.
        if (!crownCarrier)
        {
            Debug.Log("CrownCarrier is dead so nothing to give crown");
            return;
        }
        DropOnDeath dropOnDeath = crownCarrier.GetComponent<DropOnDeath>();
        if(!dropOnDeath)
        {
            Debug.Log(crownCarrier.name + " don't have a drop on death component.");
            return;
        }
        // A DropChance of 1 with Min and Max both 1 asks for exactly one continue each time.
        dropOnDeath.AddPrefab(new DropOnDeath.CanDropPrefab() {Prefab = _continuePrefab, DropChance = 1f, Min = 1, Max = 1});
    }

    private void OnLevelChanged()
    {
        MakeCrownedEnemyDropContinue();
    }

    protected override bool InternalCantSpawnForGame()
    {
        return GlobalSettings.GameDifficulty.NoContinue;
    }
}
