/*
 * Keeps addressable references to level data assets and holds at most one of them loaded through
 * GetData. Asking again for the same index returns the stored handle while it is valid, and asking
 * for another index releases the previous asset first. For example, GetData(1), GetData(1),
 * GetData(2) loads 1 once, reuses it, then releases 1 and loads 2.
 */
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

[CreateAssetMenu(fileName = "Levels", menuName = "ScriptableObjects/Levels")]
public class LevelsAdressablesHandler : ScriptableObject
{
    [SerializeField] private AssetReferenceT<LevelGeneratorData>[] _levelGeneratorDataReferences;
    public int Count => _levelGeneratorDataReferences.Length;

    AsyncOperationHandle<LevelGeneratorData> _lastLevelOperationHandle;

    public AsyncOperationHandle<LevelGeneratorData> GetData(int index)
    {
        if (_lastLoadedLevelIndex == index && _lastLevelOperationHandle.IsValid())
        {
            Debug.Log($"Return in hand operation handle (index: {_lastLevelOperationHandle})");
            return _lastLevelOperationHandle;
        }

        if (_lastLoadedLevelIndex >= 0 && _lastLoadedLevelIndex < _levelGeneratorDataReferences.Length)
        {
            Debug.Log($"Release old data (index: {_lastLoadedLevelIndex}).");
            _levelGeneratorDataReferences[_lastLoadedLevelIndex].ReleaseAsset();
        }

        Debug.Log($"Start loading index {index}");
        _lastLoadedLevelIndex = index;
        _lastLevelOperationHandle = _levelGeneratorDataReferences[index].LoadAssetAsync();
        return _lastLevelOperationHandle;
    }

    /// <summary>
    /// Starts at -1, so the first call finds nothing to release.
    /// </summary>
    private int _lastLoadedLevelIndex = -1;
}
