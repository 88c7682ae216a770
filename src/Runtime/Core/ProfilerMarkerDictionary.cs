namespace GameRecorders
{
    /// <summary>
    /// Profiler markers that share a name prefix.
    /// </summary>
    public class ProfilerMarkerDictionary
    {
        public ProfilerMarkerDictionary(string name)
        {
        }
    }
}
