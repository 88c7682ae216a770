// Stand-in for UnityEngine.Resources (Unity engine): asset memory management; nothing is loaded from disk here.
namespace UnityEngine
{
    public static class Resources
    {
        // No asset memory to free: the operation is done at once.
        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation operation = new AsyncOperation();
            operation.Complete();
            return operation;
        }
    }
}
