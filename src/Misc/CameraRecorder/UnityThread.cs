/*
 * Stores the managed id of the thread that runs Unity's startup before the first scene loads, so
 * InMainThread can later tell whether the calling thread is that one.
 */
using System.Threading;
using UnityEngine;

public static class UnityThread
{
    private static int _mainThreadId;

    public static bool InMainThread => Thread.CurrentThread.ManagedThreadId == _mainThreadId;

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    private static void InitializeMainThread()
    {
        _mainThreadId = Thread.CurrentThread.ManagedThreadId;
    }
}
