// Stand-in for UnityEngine.AddressableAssets.AssetReference and its typed forms (Addressables): an asset by GUID, loaded through Addressables.
using System;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.SceneManagement;

namespace UnityEngine.AddressableAssets
{
    [Serializable]
    public class AssetReference
    {
        [SerializeField] private string m_AssetGUID = "";
        [NonSerialized] private AsyncOperationHandle _operation;

        public AssetReference()
        {
        }

        public AssetReference(string guid)
        {
            m_AssetGUID = guid;
        }

        /// <summary>
        /// This is just the GUID: the stub has no sub-object name, which Addressables appends to
        /// the key in brackets.
        /// </summary>
        public virtual object RuntimeKey => m_AssetGUID;

        public virtual AsyncOperationHandle<TObject> LoadAssetAsync<TObject>()
        {
            if (_operation.IsValid())
            {
                Debug.LogError($"Attempting to load AssetReference that has already been loaded. Handle is exposed through getter OperationHandle");
                return _operation.Convert<TObject>();
            }
            AsyncOperationHandle<TObject> handle = Addressables.LoadAssetAsync<TObject>(RuntimeKey);
            _operation = handle;
            return handle;
        }

        public virtual AsyncOperationHandle<SceneInstance> LoadSceneAsync(LoadSceneMode loadMode = LoadSceneMode.Single, bool activateOnLoad = true, int priority = 100)
        {
            AsyncOperationHandle<SceneInstance> handle = Addressables.LoadSceneAsync(RuntimeKey, loadMode, activateOnLoad, priority);
            _operation = handle;
            return handle;
        }

        public virtual void ReleaseAsset()
        {
            if (!_operation.IsValid())
            {
                Debug.LogWarning("Cannot release a null or unloaded asset.");
                return;
            }
            Addressables.Release(_operation);
            _operation = default;
        }

        public override string ToString() => "[" + m_AssetGUID + "]";
    }

    [Serializable]
    public class AssetReferenceT<TObject> : AssetReference where TObject : Object
    {
        public AssetReferenceT(string guid)
            : base(guid)
        {
        }

        public virtual AsyncOperationHandle<TObject> LoadAssetAsync() => LoadAssetAsync<TObject>();
    }
}
