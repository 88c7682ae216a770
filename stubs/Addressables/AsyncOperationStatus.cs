// Stand-in for UnityEngine.ResourceManagement.AsyncOperations.AsyncOperationStatus (Addressables).
namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public enum AsyncOperationStatus
    {
        None,
        Succeeded,
        Failed
    }
}
