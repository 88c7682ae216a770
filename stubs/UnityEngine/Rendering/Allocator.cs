// Stand-in for Unity.Collections.Allocator (Unity engine): the kinds of native memory an array can live in.
namespace Unity.Collections
{
    public enum Allocator
    {
        None = 1
    }
}
