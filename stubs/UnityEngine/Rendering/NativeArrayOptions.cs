// Stand-in for Unity.Collections.NativeArrayOptions (Unity engine): whether a new native array is cleared.
namespace Unity.Collections
{
    public enum NativeArrayOptions
    {
        UninitializedMemory = 0,
        ClearMemory = 1
    }
}
