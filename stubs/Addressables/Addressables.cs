// Stand-in for UnityEngine.AddressableAssets.Addressables (Addressables): loads from a registry of assets by key and label that a test or the start fills.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.SceneManagement;

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        public enum MergeMode
        {
            UseFirst = 0,
            Union,
            Intersection
        }

        private sealed class Entry
        {
            public object Key;
            public object Asset;
            public string[] Labels;
        }

        private sealed class SceneName
        {
            public string Name;
        }

        private static readonly List<Entry> s_Entries = new List<Entry>();

        static Addressables()
        {
            Engine.ResetDone += () => s_Entries.Clear();
        }

        // Makes an asset loadable by its key (an address or an AssetReference's GUID) and its labels.
        public static void Register(object key, object asset, params string[] labels)
        {
            s_Entries.Add(new Entry { Key = key, Asset = asset, Labels = labels ?? new string[0] });
        }

        // Makes a scene loadable by its key; loading it loads the engine's scene of that name.
        public static void RegisterScene(object key, string sceneName, params string[] labels)
        {
            Register(key, new SceneName { Name = sceneName }, labels);
        }

        /// <summary>
        /// The load finishes before this returns, so the handle is already done. In Addressables
        /// the load normally completes later, after the call returns.
        /// </summary>
        public static AsyncOperationHandle<TObject> LoadAssetAsync<TObject>(object key)
        {
            object runtimeKey = RuntimeKeyOf(key);
            ResourceOperation operation = new ResourceOperation($"Load {runtimeKey}");
            Entry entry = Find(runtimeKey).FirstOrDefault(e => e.Asset is TObject);
            if (entry == null)
            {
                operation.Fail(new InvalidKeyException(runtimeKey, typeof(TObject)));
            }
            else
            {
                operation.Succeed(entry.Asset);
            }
            return new AsyncOperationHandle<TObject>(operation);
        }

        public static AsyncOperationHandle<IList<TObject>> LoadAssetsAsync<TObject>(object key, Action<TObject> callback)
        {
            return LoadAssetsAsync(new[] { key }, callback, MergeMode.UseFirst, true);
        }

        /// <summary>
        /// releaseDependenciesOnFailure is ignored here. A failure in this stub has loaded nothing,
        /// so there is nothing to release.
        /// </summary>
        public static AsyncOperationHandle<IList<TObject>> LoadAssetsAsync<TObject>(IEnumerable keys, Action<TObject> callback, MergeMode mode, bool releaseDependenciesOnFailure = true)
        {
            object[] runtimeKeys = keys.Cast<object>().Select(RuntimeKeyOf).ToArray();
            ResourceOperation operation = new ResourceOperation($"Load all {string.Join(", ", runtimeKeys)}");
            List<Entry>[] found = runtimeKeys.Select(k => Find(k).Where(e => e.Asset is TObject).ToList()).ToArray();
            IEnumerable<Entry> entries;
            switch (mode)
            {
                case MergeMode.Union:
                    entries = found.SelectMany(f => f).Distinct();
                    break;
                case MergeMode.Intersection:
                    entries = found.Skip(1).Aggregate((IEnumerable<Entry>)found.FirstOrDefault() ?? new Entry[0], (all, f) => all.Intersect(f));
                    break;
                default:
                    entries = found.FirstOrDefault(f => f.Count > 0) ?? new List<Entry>();
                    break;
            }
            List<TObject> assets = entries.Select(e => (TObject)e.Asset).ToList();
            if (assets.Count == 0)
            {
                operation.Fail(new InvalidKeyException(runtimeKeys.Length == 1 ? runtimeKeys[0] : string.Join(", ", runtimeKeys), typeof(TObject)));
                return new AsyncOperationHandle<IList<TObject>>(operation);
            }
            foreach (TObject asset in assets)
            {
                callback?.Invoke(asset);
            }
            operation.Succeed(assets);
            return new AsyncOperationHandle<IList<TObject>>(operation);
        }

        /// <summary>
        /// The priority argument is ignored here, while Addressables passes it on to the scene
        /// load.
        /// </summary>
        public static AsyncOperationHandle<SceneInstance> LoadSceneAsync(object key, LoadSceneMode loadMode = LoadSceneMode.Single, bool activateOnLoad = true, int priority = 100)
        {
            object runtimeKey = RuntimeKeyOf(key);
            ResourceOperation operation = new ResourceOperation($"Load scene {runtimeKey}");
            Entry entry = Find(runtimeKey).FirstOrDefault(e => e.Asset is SceneName);
            if (entry == null)
            {
                operation.Fail(new InvalidKeyException(runtimeKey, typeof(SceneInstance)));
                return new AsyncOperationHandle<SceneInstance>(operation);
            }
            AsyncOperation sceneOperation = SceneManager.LoadSceneAsync(((SceneName)entry.Asset).Name, loadMode);
            sceneOperation.allowSceneActivation = activateOnLoad;
            SceneLoad load = new SceneLoad(sceneOperation);
            if (activateOnLoad)
            {
                // Done once the engine has loaded and activated the scene.
                operation.SetProgress(() => sceneOperation.progress);
                operation.SetCompleteNow(SceneManager.ProcessPendingLoads);
                sceneOperation.completed += _ => operation.Succeed(new SceneInstance(load));
            }
            else
            {
                // Scenes are not written, so there is nothing to load before the activation is asked.
                operation.Succeed(new SceneInstance(load));
            }
            return new AsyncOperationHandle<SceneInstance>(operation);
        }

        /// <summary>
        /// This only marks the operation released, so its handles become invalid. Addressables also
        /// counts references and unloads the asset when the count reaches zero.
        /// </summary>
        public static void Release(AsyncOperationHandle handle)
        {
            if (handle.m_Operation != null)
            {
                handle.m_Operation.Released = true;
            }
        }

        private static object RuntimeKeyOf(object key) => key is AssetReference reference ? reference.RuntimeKey : key;

        private static IEnumerable<Entry> Find(object key)
        {
            return s_Entries.Where(e => Equals(e.Key, key) || (key is string label && e.Labels.Contains(label)));
        }
    }
}
