// Stand-in for Unity.Collections.Allocator (Unity engine): the kinds of native memory an array can live in.
namespace Unity.Collections
{
    public enum Allocator
    {
        Invalid = 0,
        None = 1,
        Temp = 2,
        TempJob = 3,
        Persistent = 4
    }
}
