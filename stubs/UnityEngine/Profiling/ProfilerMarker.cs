// Stand-in for Unity.Profiling.ProfilerMarker (Unity engine): names a piece of code for the profiler; no profiler runs here, so a scope costs nothing.
using System;

namespace Unity.Profiling
{
    public struct ProfilerMarker
    {
        public ProfilerMarker(string name)
        {
        }

        public AutoScope Auto() => new AutoScope();

        public struct AutoScope : IDisposable
        {
            public void Dispose()
            {
            }
        }
    }
}
