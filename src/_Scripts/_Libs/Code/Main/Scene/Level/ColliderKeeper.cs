/*
 * Tracks which objects touch this object's collider, whether trigger or solid, along with when
 * each entered. Callers can ask for everything in contact or only what has stayed longer than a
 * given time. Entries are pruned on each query, dropping destroyed, inactive or collider-disabled
 * objects. The list is emptied when tracking is switched off or the component is disabled.
 */
using NaughtyAttributes;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ColliderKeeper : MonoBehaviour
{
    [SerializeField, ReadOnlyField] private List<GameObjectWithTime> _inCollision = new();
    [SerializeField] private bool _enabled = true;
    private void Awake()
    {
        SetEnabled(_enabled);
    }

    public void SetEnabled(bool enabled)
    {
        _enabled = enabled;
        // Requires a Collider on this object; a disabled collider receives no further enter or
        // exit messages.
        GetComponent<Collider>().enabled = enabled;
        if (!_enabled)
            _inCollision.Clear();
    }

    [System.Serializable]
    class GameObjectWithTime
    {
        public GameObject GameObject;
        public float Time;
    }

    private void HandleEnter(GameObject gameObject)
    {
        // An object that enters twice is listed twice with separate times, and one exit removes
        // every entry for it.
        _inCollision.Add(new() { GameObject = gameObject, Time = Time.time });
    }

    private bool ShouldBeCleanedUp(GameObjectWithTime gameObjectWithTime)
    {
        GameObject gameObject = gameObjectWithTime.GameObject;
        if (!gameObject)
            return true;
        if (!gameObject.activeInHierarchy)
            return true;
        // Only the first Collider found on the object is checked.
        if(gameObject.TryGetComponent<Collider>(out var collider) && !collider.enabled)
            return true;
        return false;
    }
    private void CleanupDeadAndInactive()
    {
        _inCollision.RemoveAll(g => ShouldBeCleanedUp(g));
    }

    public IEnumerable<GameObject> GetGameObjectsInCollisionForMoreThan(float seconds)
    {
        CleanupDeadAndInactive();
        // The test is strictly longer: an object that entered at time 3 and is queried at 5.5 with
        // seconds 2 gives 2.5 > 2, so it is included. Results are evaluated lazily when
        // enumerated.
        return _inCollision.Where(g => Time.time - g.Time > seconds).Select(g => g.GameObject);
    }

    public IEnumerable<GameObject> GetGameObjectsInCollision()
    {
        CleanupDeadAndInactive();
        return _inCollision.Select(g => g.GameObject);
    }

    private void OnTriggerEnter(Collider collider)
    {
        HandleEnter(collider.gameObject);
    }
    private void OnCollisionEnter(Collision collision)
    {
        HandleEnter(collision.collider.gameObject);
    }

    private void HandleExit(GameObject gameObject)
    {
        _inCollision.RemoveAll(g => g.GameObject == gameObject);
    }

    private void OnTriggerExit(Collider collider)
    {
        HandleExit(collider.gameObject);
    }
    private void OnCollisionExit(Collision collision)
    {
        HandleExit(collision.collider.gameObject);
    }

    private void OnDisable()
    {
        _inCollision.Clear();
    }
}
