/*
 * Keeps a single PlatformHandler across scene loads: a duplicate destroys its own GameObject at
 * once, and the first one is marked DontDestroyOnLoad.
 */
using UnityEngine;

public class PlatformHandler : MonoBehaviour
{
    private void Awake()
    {
        if (FindObjectsOfType<PlatformHandler>().Length > 1)
        {
            DestroyImmediate(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);
    }
}
