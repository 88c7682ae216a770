/*
 * Runs an action once on a MonoBehaviour's coroutine after a scaled-time delay, a real-time delay,
 * or the end of the frame. All three entry points share one iterator that yields the wait object
 * and then calls the action.
 */
using System;
using System.Collections;
using UnityEngine;

public static class CoroutineUtils
{
    public static Coroutine StartCoroutineDoAfterXSec(this MonoBehaviour monoBehaviour, float seconds, Action action)
    {
        // The returned Coroutine can be passed to StopCoroutine to cancel it; if the object is
        // deactivated or destroyed first, the action never runs.
        return monoBehaviour.StartCoroutine(DoAfter(new WaitForSeconds(seconds), action));
    }

    public static Coroutine StartCoroutineDoAfterXSecUnscale(this MonoBehaviour monoBehaviour, float seconds, Action action)
    {
        // WaitForSecondsRealtime ignores Time.timeScale, so this still fires while the game is
        // paused with a time scale of 0.
        return monoBehaviour.StartCoroutine(DoAfter(new WaitForSecondsRealtime(seconds), action));
    }

    public static Coroutine StartCoroutineDoAtTheEndOfFrame(this MonoBehaviour monoBehaviour, Action action)
    {
        return monoBehaviour.StartCoroutine(DoAfter(new WaitForEndOfFrame(), action));
    }

    private static IEnumerator DoAfter(object wait, Action action)
    {
        yield return wait;
        // Runs once after the single yield; an exception from the action ends the coroutine there.
        action();
    }
}
