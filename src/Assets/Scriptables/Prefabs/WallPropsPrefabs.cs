/*
 * Maps each WallPropsKind to a prefab. The extension method builds an asset path named after the
 * enum value, and the ScriptableObject returns the GameObject assigned to a kind. None gives null,
 * and any value without a case throws.
 */
using UnityEngine;

public static class WallPropsKindExtension
{
    public static string PropKindToPath(this WallPropsKind kind)
    {
        // The prefab file must be named exactly like the enum member; for example, Torch gives
        // Assets/Prefabs/Rooms/Walls/Props/Torch.prefab.
        return $"Assets/Prefabs/Rooms/Walls/Props/{kind.ToString()}.prefab";
    }
}

[CreateAssetMenu(fileName = "WallProps", menuName = "ScriptableObjects/Prefabs/WallProps")]
public class WallPropsPrefabs : ScriptableObject
{
    public GameObject TorchPrefab;
    public GameObject TorchFloor2Prefab;
    public GameObject AxePrefab;
    public GameObject BannerPrefab;
    public GameObject DwarfTorchPrefab;
    public GameObject DwarfTorchRichPrefab;

    public GameObject GetWallPropsPrefab(WallPropsKind wallPropsKind)
    {
        switch (wallPropsKind)
        {
            case WallPropsKind.None: return null;
            case WallPropsKind.Torch: return TorchPrefab;
            case WallPropsKind.TorchFloor2: return TorchFloor2Prefab;
            case WallPropsKind.Banner: return BannerPrefab;
            case WallPropsKind.Axe: return AxePrefab;
            case WallPropsKind.DwarfTorch: return DwarfTorchPrefab;
            case WallPropsKind.DwarfTorchRich: return DwarfTorchRichPrefab;
            default:
                // An enum member added without a case here throws at run time instead of returning
                // null.
                throw new NotImplementedEnumException(wallPropsKind);
        }
    }
}
