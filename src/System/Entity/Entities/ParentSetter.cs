/*
 * An extension that reparents a Transform and then broadcasts the old and new parent through a
 * static event, so listeners can record hierarchy changes.
 */
using System;
using UnityEngine;

public static class ParentSetter
{
    public static event EventHandler<ChangeParentEventArgs> OnParentChanged;

    public static void SetParentTriggerRecordEvent(this Transform target, Transform newParent, bool worldPositionStays = true)
    {
        Transform oldParent = target.parent;
        target.SetParent(newParent, worldPositionStays);
        // Raised after SetParent, with a null sender because the method is static.
        OnParentChanged?.Invoke(
            null,
            new ChangeParentEventArgs()
            {
                OldParent = oldParent,
                Target = target,
                NewParent = newParent,
                WorldPositionStays = worldPositionStays
            }
        );
    }

    public class ChangeParentEventArgs
    {
        public Transform OldParent;
        public Transform Target;
        public Transform NewParent;
        public bool WorldPositionStays;
    }
}
