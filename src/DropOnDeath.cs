/*
 * Spawns loot prefabs when the object dies or when asked to. For each prefab entry it rolls
 * against a drop chance, which the prefab itself may scale. It then picks a count, places each
 * copy on the nav mesh near a point and parents it to a room or to this object's parent. Dropping
 * happens at most once, and afterwards it can remove this component.
 */
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class DropOnDeath : MonoBehaviour
{
    /// <summary>
    /// One loot entry. DropChance is compared with a roll in [0, 1], and Min and Max are both
    /// inclusive counts.
    /// </summary>
    [System.Serializable]
    public class CanDropPrefab {
        public GameObject Prefab;
        public float DropChance = 1f;
        public int Min = 1;
        public int Max = 1;
    }

    public enum ParentKind
    {
        SearchRoom,
        DirectParent
    }
    
    public enum TriggerKind {
        OnDeath,
        Manual,
    }
    
    [SerializeField] private List<CanDropPrefab> _canDropPrefabs = null;
    [SerializeField] private TriggerKind _triggerKind = TriggerKind.OnDeath;
    [SerializeField][Tooltip("If null will drop arround this transform. If doesn't want to drop arround this transform: specify something here.")]
    private Transform _toDropArround = null;
    [SerializeField] private ParentKind _parentKind = ParentKind.SearchRoom;
    [SerializeField] private float _radius = 0.1f;
    [SerializeField] private bool _destroyWhenDrop = true;
    
    private bool _dropDone;

    public TriggerKind GetTriggerKind()
    {
        return _triggerKind;
    }
    
    /// <summary>
    /// On-death mode needs a Health component here, and Awake subscribes to its last-life event.
    /// </summary>
    private void Awake()
    {
        if (_triggerKind == TriggerKind.OnDeath) {
            GetComponent<Health>().OnLastLifeRemoved += OnLastLifeRemoved;
        }

        if (!_toDropArround)
        {
            _toDropArround = transform;
        }
    }

    private void OnDestroy()
    {
        if (_triggerKind == TriggerKind.OnDeath) {
            var health = GetComponent<Health>();
            if (health) {
                health.OnLastLifeRemoved -= OnLastLifeRemoved;
            }
        }
    }

    private void OnLastLifeRemoved(Health health, Component __)
    {
        InternalDoDrop();
    }

    public void DoDrop()
    {
        InternalDoDrop();
    }

    private void InternalDoDrop()
    {
        // This flag makes a second trigger, such as death after a manual drop, only log a warning.
        if (_dropDone) {
            Debug.LogWarning($"({name}) Already drop.");
            return;
        }
        _dropDone = true;
        foreach (var canDropPrefab in _canDropPrefabs) {
            var proba = Random.value;
            var dropChance = canDropPrefab.DropChance;
            IDropableChangeDropChangeRatio changeChance = canDropPrefab.Prefab.GetComponent<IDropableChangeDropChangeRatio>();
            if(changeChance != null) {
                // For example, a DropChance of 0.5 with a ratio of 2 gives 1, so the entry always
                // drops.
                dropChance *= changeChance.GetChangeDropChangeRatio();
            }
            if (proba <= dropChance )
            {
                // The integer Random.Range excludes its maximum, so the +1 makes Max reachable.
                // For example, Min 1 and Max 3 yields 1, 2 or 3.
                var count = Random.Range(canDropPrefab.Min, canDropPrefab.Max + 1);
                for (int i = 0; i < count; i++)
                {
                    var prefab = canDropPrefab.Prefab;
                    // The search runs at ground height. If no nav mesh point is found within the
                    // given tries, it falls back to the point itself, and the prefab's own Y is
                    // restored afterwards.
                    var position = _toDropArround.transform.position.WithY(0f);
                    var newPosition = NavMeshUtils.TryRandomPositionArroundUntilFoundOne(position, _radius, 0.1f, 10).GetValueOrDefault(position);
                    newPosition = newPosition.WithY(prefab.transform.position.y);
                    Transform parent;
                    switch (_parentKind)
                    {
                        case ParentKind.SearchRoom:
                            // SearchRoom parents each drop to the room at its final position, so
                            // drops near a border can land in different rooms.
                            parent = Globals.Instance.GetRoomTransformAtPosition(newPosition);
                            break;
                        case ParentKind.DirectParent:
                            parent = transform.parent;
                            break;
                        default:
                            throw new NotImplementedEnumException(_parentKind);
                    }
                    GameObjectFactory.Instantiate(prefab, newPosition, Quaternion.identity, parent);
                }
            }
        }

        if (_destroyWhenDrop) {
            // Only this component is destroyed, not the GameObject.
            GameObjectFactory.Destroy(this);
        }
    }

    public void AddPrefab(CanDropPrefab canDropPrefab)
    {
        _canDropPrefabs.Add(canDropPrefab);
    }
}
