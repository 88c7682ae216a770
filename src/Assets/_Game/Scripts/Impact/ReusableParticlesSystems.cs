/*
 * Pools effect instances per prefab, with one queue each, under this transform. Below
 * _particleCount it instantiates a new instance. At the limit it reuses the oldest, cycling
 * through them in order. Cleanup destroys every instance and forgets all queues.
 */
using System.Collections.Generic;
using UnityEngine;

public class ReusableParticlesSystems : MonoBehaviour
{
    [SerializeField] private int _particleCount = 10;
    private Dictionary<GameObject, Queue<GameObject>> _alreadyInstanciateds;

    private void Awake()
    {
        _alreadyInstanciateds = new Dictionary<GameObject, Queue<GameObject>>();
    }

    private void ReplayEffect(GameObject effectGameObject)
    {
        var reusable = effectGameObject.GetComponent<IReusable>();
        if (reusable != null)
        {
            reusable.ResetForReuse();
        }
        else
        {
            Debug.LogWarning("No reusable on " + effectGameObject.name);
        }
    }

    public GameObject PlayEffect(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        if (_alreadyInstanciateds.ContainsKey(prefab) == false)
        {
            _alreadyInstanciateds[prefab] = new Queue<GameObject>();
        }

        var queue = _alreadyInstanciateds[prefab];

        GameObject gameObject;

        // With a limit of 10, the eleventh call dequeues the first instance and moves it to the
        // back again.
        if (queue.Count >= _particleCount)
        {
            gameObject = queue.Dequeue();
            if (!gameObject)
            {
                Debug.LogError($"Error: gameobject with effect got destroyed.");
                // The destroyed instance has already left the queue. The retry therefore falls
                // below the limit and instantiates a replacement.
                return PlayEffect(prefab, position, rotation);
            }
        }
        else
        {
            gameObject = GameObjectFactory.Instantiate(prefab, transform, GameObjectFactory.PositionType.Original);

            IReusable reusable = gameObject.GetComponent<IReusable>();

            if (reusable != null)
            {
                reusable.SetAsReusableInstance();
            }
            else
            {
                Debug.LogWarning("No reusable on " + gameObject.name);
            }

            // The suffix is the queue size before enqueuing, so instances are numbered #0, #1 and
            // so on.
            gameObject.name += $" #{queue.Count}";
        }

        gameObject.transform.position = position;
        gameObject.transform.rotation = rotation;

        // A still-active instance is restarted through IReusable. An inactive one is simply
        // activated.
        if (gameObject.activeSelf)
        {
            ReplayEffect(gameObject);
        }
        else
        {
            gameObject.SetActive(true);
        }

        queue.Enqueue(gameObject);
        return gameObject;
    }

    public void Cleanup()
    {
        foreach (var queue in _alreadyInstanciateds.Values)
        {
            foreach (var item in queue)
            {
                Destroy(item);
            }
        }

        _alreadyInstanciateds.Clear();
    }
}
