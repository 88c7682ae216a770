/*
 * Stops minimap updates from just before level generation until the curse is destroyed, when
 * updates are turned back on.
 */
using UnityEngine;

public class CurseNoMap : Curse
{
    public override void BeforeLevelGeneration()
    {
        base.BeforeLevelGeneration();
        Globals.Instance.CurrentLevel.MinimapData.DisableMinimapUpdate();
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        Globals.Instance.CurrentLevel.MinimapData.EnableMinimapUpdate();
    }
}
