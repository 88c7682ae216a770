using System;
using UnityEngine;

/// <summary>
/// Makes the loadings faster while a handler from StartFastLoad is alive: the background loading gets a high priority.
/// The previous priority comes back when the last handler is disposed.
/// </summary>
public static class PerformanceBooster
{
    private static int _fastLoadCount;
    private static ThreadPriority _priorityBeforeFastLoad;

    public static FastLoadHandler StartFastLoad()
    {
        if (_fastLoadCount == 0)
        {
            _priorityBeforeFastLoad = Application.backgroundLoadingPriority;
            Application.backgroundLoadingPriority = ThreadPriority.High;
        }
        _fastLoadCount++;
        return new FastLoadHandler();
    }

    private static void StopFastLoad()
    {
        _fastLoadCount--;
        if (_fastLoadCount == 0)
        {
            Application.backgroundLoadingPriority = _priorityBeforeFastLoad;
        }
    }

    public class FastLoadHandler : IDisposable
    {
        private bool _disposed;

        public void Dispose()
        {
            if (_disposed)
                return;
            _disposed = true;
            StopFastLoad();
        }
    }
}
