namespace GameRecorders
{
    /// <summary>
    /// Profiler markers that share a name prefix.
    /// </summary>
    public class ProfilerMarkerDictionary
    {
        private readonly string _name;

        public ProfilerMarkerDictionary(string name)
        {
            _name = name;
        }
    }
}
