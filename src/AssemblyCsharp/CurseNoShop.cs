/*
 * Offered only for levels whose spawn room prefab contains a ShopRoom, inactive ones included.
 * After generation it finds that shop in the spawned room and calls DestroyAll on it.
 */
using UnityEngine;

public class CurseNoShop : Curse
{
    public override void JustAfterLevelGeneration()
    {
        base.JustAfterLevelGeneration();
        var shop = Globals.Instance.CurrentLevel.Generator2D.SpawnRoomGameObject.GetComponentInChildren<ShopRoom>(true);
        if (!shop)
        {
            Debug.LogError("No shop room to apply curse on. Wasn't filters out ?");
            return;
        }
        shop.DestroyAll();
    }

    public override bool CanBeApplyOnLevel(LevelGeneratorData data)
    {
        if (!base.CanBeApplyOnLevel(data))
        {
            return false;
        }
        if (!data.SpawnRoomPrefab)
            return false;

        // Unity's object-to-bool conversion makes this true only when a ShopRoom is found.
        return data.SpawnRoomPrefab.GetComponentInChildren<ShopRoom>(true);
    }
}
