/*
 * Slows the game by busy-waiting WaitTime seconds in every Update on the main thread. With 0.1,
 * each frame takes at least 100 ms, so about 10 frames per second at most.
 */
using System;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class GameSlower : MonoBehaviour
{
    [SerializeField] private float WaitTime = 0.1f; 
    
    private void Awake()
    {
        // Outside the editor the component destroys itself. The errors below are logged either
        // way, because Awake continues after the Destroy call.
        if (!Application.isEditor) 
            Destroy(this);
        Debug.LogError("GameSlower is active !!!");
        Debug.LogError("GameSlower is active !!!");
        Debug.LogError("GameSlower is active !!!");
    }

    private void Update()
    {
        var stopwatch = new Stopwatch();
        stopwatch.Start();

        TimeSpan ts;
        do
        {
            ts = stopwatch.Elapsed;
        } while (ts.TotalSeconds < WaitTime);
    }
}
