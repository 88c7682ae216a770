// Stand-in for EPOOutline.RenderersAddingMode (EPO Outline): which child renderers an Outlinable takes.
using System;

namespace EPOOutline
{
    [Flags]
    public enum RenderersAddingMode
    {
        All = -1,
        MeshRenderer = 1,
        SkinnedMeshRenderer = 2,
        SpriteRenderer = 4,
        Others = 4096
    }
}
