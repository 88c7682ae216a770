/*
 * Splits this object's mesh through the sibling MeshSplitter once its Health loses its last life,
 * after destroying the listed components and game objects. If Health is already dead at Start, the
 * split runs at once; otherwise OnDeath is subscribed and then unsubscribed in OnDestroy.
 */
using UnityEngine;

[DisallowMultipleComponent]
[RequireComponent(typeof(MeshSplitter))]
public class SplitMeshOnDeath : MonoBehaviour
{
    [SerializeField, ReadOnlyField] Health _health;
    [SerializeField] Component[] _toDestroyBeforeStartSlice;
    [SerializeField] GameObject[] _gameObjectToDestroyBeforeStartSlice;

    private void Start()
    {
        _health = GetComponent<Health>();

        if (!_health)
            Debug.LogError("No health component for SplitMeshOnDeath");

        // OnDeath ignores both arguments, so passing nulls here is enough.
        if ( _health.IsDead)
            OnDeath(null, null);
        else
            _health.OnAfterLastLifeRemoved += OnDeath;

        if(_health.AutomaticDeath)
        {
            Debug.LogWarning($"({gameObject.name}]) Automatic death doesn't work well with SplitMeshOnDeatch since it alread handle the death and need Update to be called after the mesh generation is done.");
        }
    }

    private void OnDestroy()
    {
        // Unity's bool check skips unsubscribing when Health was never found or is already
        // destroyed.
        if(_health)
            _health.OnAfterLastLifeRemoved -= OnDeath;
    }

    void OnDeath(Health health, Component _)
    {
        // Both lists are cleared out before Split is called, so none of these objects are present
        // when the split starts.
        foreach (var componentToDestroy in _toDestroyBeforeStartSlice)
            GameObjectFactory.Destroy(componentToDestroy);

        foreach (var componentToDestroy in _gameObjectToDestroyBeforeStartSlice)
            GameObjectFactory.Destroy(componentToDestroy);

        GetComponent<MeshSplitter>().Split();
    }
}
