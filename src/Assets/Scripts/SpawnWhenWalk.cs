/*
 * Leaves a trail of prefab copies behind this object, one each time it has moved farther than a
 * set distance. Copies are reused through a queue: when the oldest one has been deactivated it is
 * moved here, reactivated and sent to the back. Otherwise a new copy is made. All copies live
 * under one parent, which is created if none is set and destroyed with this object unless that is
 * turned off.
 */
using NaughtyAttributes;
using System.Collections.Generic;
using UnityEngine;

public class SpawnWhenWalk : MonoBehaviour
{
    [SerializeField] GameObject _prefab;
    [SerializeField] Queue<GameObject> _reusableQueue;
    [SerializeField, Tooltip("If set to false you'll need to manage the parent yourself")]
    bool _destroySpawnParentOnDestroy = true;
    [SerializeField, ShowIf(nameof(_destroySpawnParentOnDestroy))]
    float _destroySpawnParentAferXSeconds = -1;
    /// <summary>
    /// A parent made at runtime goes under the level's NoRoomParent and is named after this
    /// object's parent, or after this object.
    /// </summary>
    [SerializeField, Tooltip("If null will be created under NoRoomParent")] Transform _spawnParent;
    [SerializeField] float _spawnIfDistanceBiggerThan = 1f;

    Vector3 _lastPositionSeen;

    private void Awake()
    {
        _lastPositionSeen = transform.position;
        _reusableQueue = new Queue<GameObject>();
        if (!_spawnParent)
        {
            _spawnParent = new GameObject().transform;
            _spawnParent.name = "SpawnWhenWalk Parent For " + (transform.parent ? transform.parent.name : name);
            _spawnParent.transform.SetParent(Globals.Instance.CurrentLevel.NoRoomParent);
        }
    }

    private void OnDestroy()
    {
        if (_destroySpawnParentOnDestroy && _spawnParent)
        {
            // A delay of zero or less destroys the parent at once.
            if (_destroySpawnParentAferXSeconds <= 0)
                GameObjectFactory.Destroy(_spawnParent.gameObject);
            else
            {
                // The timer runs on Globals, so it keeps going after this object is gone. Without
                // Globals the parent is not destroyed.
                if(Globals.Instance)
                    CoroutineUtils.StartCoroutineDoAfterXSec(Globals.Instance, _destroySpawnParentAferXSeconds, () =>
                    {
                        // The parent may already have been destroyed during the delay.
                        if (_spawnParent)
                            GameObjectFactory.Destroy(_spawnParent.gameObject);
                    });
            }
        }
    }

    void Spawn()
    {
        // Only the front of the queue is checked. If it is still active, a new copy is made even
        // when copies further back are inactive.
        if ( _reusableQueue.Count > 0 )
        {
            var gameObject = _reusableQueue.Peek();
            if ( gameObject && !gameObject.activeSelf )
            {
                var gameObjectToReuse = _reusableQueue.Dequeue();
                gameObjectToReuse.transform.position = transform.position;
                gameObjectToReuse.gameObject.SetActive( true );
                // Enqueueing again rotates the queue. For example, [A inactive, B] becomes [B, A].
                _reusableQueue.Enqueue( gameObjectToReuse );
                return;
            }
        }
        var clone = GameObjectFactory.Instantiate( _prefab, transform.position, Quaternion.identity, _spawnParent );
        _reusableQueue.Enqueue( clone );
    }

    void Update()
    {
        // The test is strictly greater than the distance. With 1 and 0.6 per frame, the second
        // frame has moved 1.2, so a copy spawns there and the measure restarts from that point.
        if((transform.position - _lastPositionSeen).magnitude > _spawnIfDistanceBiggerThan)
        {
            _lastPositionSeen = transform.position;
            Spawn();
        }
    }
}
