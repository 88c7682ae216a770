/*
 * Adds a modifier that sets the heal drop chance to zero for as long as the curse exists, and
 * removes that same modifier on destroy.
 */
using UnityEngine;

public class CurseNoHealDrop : Curse
{
    private Modifiers.Modifier _modifier;

    private void Awake()
    {
        _modifier = HealDrop.DropChanceModifier.AddSet(0f, null, 0);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        _modifier.RemoveFromStack();
    }
}
