// Stand-in for UnityEngine.Networking.UnityWebRequestAsyncOperation (Unity engine): the operation a coroutine waits on while a request runs.
namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal void Finish() => Complete();
    }
}
