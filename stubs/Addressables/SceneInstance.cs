// Stand-in for UnityEngine.ResourceManagement.ResourceProviders.SceneInstance (Addressables): a scene loaded by Addressables, activated on demand.
using UnityEngine.SceneManagement;

namespace UnityEngine.ResourceManagement.ResourceProviders
{
    public struct SceneInstance
    {
        private readonly SceneLoad _load;

        internal SceneInstance(SceneLoad load)
        {
            _load = load;
        }

        public AsyncOperation ActivateAsync()
        {
            _load.Operation.allowSceneActivation = true;
            return _load.Operation;
        }
    }

    // The engine's load of a scene, and the scene once the engine has loaded it.
    internal sealed class SceneLoad
    {
        public SceneLoad(AsyncOperation operation)
        {
            Operation = operation;
            operation.completed += _ => Scene = SceneManager.GetActiveScene();
        }

        public AsyncOperation Operation { get; }

        public Scene Scene { get; private set; }
    }
}
