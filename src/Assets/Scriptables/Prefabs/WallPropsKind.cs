/// <summary>
/// The props that can hang on a wall. The names are also the names of their prefabs (see WallPropsKindExtension.PropKindToPath).
/// </summary>
public enum WallPropsKind
{
    None,
    Torch,
    TorchFloor2,
    Banner,
    Axe,
    DwarfTorch,
    DwarfTorchRich
}
