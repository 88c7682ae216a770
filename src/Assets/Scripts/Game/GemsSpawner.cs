/*
 * Drops a random handful of gems around its position onto the nav mesh, then removes itself if
 * _destroyAfterSpawn is set. Start spawns only in Start mode; other modes rely on a caller
 * invoking DoSpawn, and callers can read the mode through GetSpawnAt. Each call does nothing at
 * all with probability _chanceToDoNothing.
 */
using System;
using DG.Tweening;
using NaughtyAttributes;
using UnityEngine;
using Random = UnityEngine.Random;

public class GemsSpawner : MonoBehaviour
{
    [SerializeField]
    int _minCount = 1;
    
    [SerializeField]
    int _maxCount = 3;
    
    [Tooltip("Can be null")]
    [SerializeField]
    GemsPrefabs _prefabsOverride;
    
    [SerializeField]
    float _chanceToDoNothing = 0.33f;
    
    [SerializeField]
    float _radius;

    [SerializeField]
    bool _destroyAfterSpawn = true;
    
    [SerializeField]
    SpawnAt _spawnAt = SpawnAt.Generate;

    public SpawnAt GetSpawnAt() => _spawnAt;

    void Start()
    {
        if (_spawnAt == SpawnAt.Start)
        {
            DoSpawn(_prefabsOverride);
        }
    }

    [Button(null, EButtonEnableMode.Playmode)]
    public void DoSpawn()
    {
        DoSpawn(_prefabsOverride);
    }
    
    public void DoSpawn(GemsPrefabs prefabs, System.Random random=null)
    {
        random = random ?? new System.Random();
        
        // This roll uses the passed System.Random, while the count, offsets and angles below use
        // UnityEngine.Random.
        if (random.NextDouble() <= _chanceToDoNothing)
            return;
        
        // Whenever the override is set, it wins over the prefabs argument.
        if (_prefabsOverride)
            prefabs = _prefabsOverride;

        if (!prefabs)
        {
            Debug.LogWarning($"Empty prefabs. Specify one on DoSpawn or on _prefabsOverride");
            return;
        }

        var t = transform.parent;
        
        // Integer Random.Range excludes the max: with 1 and 3, the count is 1 or 2.
        int count = Random.Range(_minCount, _maxCount);
        foreach (var g in prefabs.GetGemsPrefabToSpawn(count, random))
        {
            var circlePos = Random.insideUnitCircle * _radius;
            var res = NavMeshUtils.GetValidClosestPosition(transform.position.WithY(0) + circlePos.ToVector3WithY0(), 1);

            // A spot with no valid nav mesh point nearby gets no gem, so fewer gems than count can
            // appear.
            if (res != null)
            {
                var angle = Random.Range(0, 360);
                        
                GameObjectFactory.Instantiate(g, res.Value, Quaternion.Euler(0, angle, 0), t);
            }
        }
        
        if (_destroyAfterSpawn)
            Destroy(gameObject);
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow.CloneWithAlpha(0.25f);
        Gizmos.DrawSphere(transform.position, _radius);
    }

    public enum SpawnAt
    {
        Manual,
        Start,
        Generate,
    }
}
