/*
 * Calls GameObjectFactory.Destroy with 0, passing true as the last argument only inside the
 * editor.
 */
using UnityEngine;

public static class GameObjectExtension
{
    public static void DestroyEditorSafe(this GameObject gameObject)
    {
        if (Application.isEditor)
            GameObjectFactory.Destroy(gameObject, 0, true);
        else
            GameObjectFactory.Destroy(gameObject, 0, false);
    }
}
