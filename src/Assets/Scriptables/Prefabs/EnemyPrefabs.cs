/*
 * Turns a level budget into a list of enemy prefabs. GetEnemiesForLevel filters entries with the
 * optional selector, then repeatedly draws a random entry whose level fits the remaining budget.
 * Each draw adds that entry's prefab and subtracts its level, stopping once the budget falls below
 * the cheapest filtered entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "Enemies", menuName = "ScriptableObjects/Prefabs/Enemies")]
public class EnemyPrefabs : ScriptableObject
{
    [SerializeField] private EnemyLevelPrefab[] _enemyPrefabs;

    [Serializable]
    private struct EnemyLevelPrefab
    {
        public int Level;
        public GameObject Prefab;
        public SN<int> Count;
    }

    /// <summary>
    /// Only logs; it never throws or alters the array.
    /// </summary>
    private void CheckValidity()
    {
        if (_enemyPrefabs.Any(e => e.Level <= 0))
        {
            Debug.LogError("You definitely don't want to have a level < 0 enemy.");
        }

        if (_enemyPrefabs.All(e => e.Level != 1))
        {
            Debug.LogWarning("Better if you put a level 1 ?");
        }


        if (_enemyPrefabs.Any(e => !e.Prefab))
        {
            Debug.LogError("A prefab is null");
        }
    }

    /// <summary>
    /// On return, level holds the unspent remainder. Example with entries of level 1 and 3 and a
    /// budget of 5: drawing 3 leaves 2, then drawing 1 twice leaves 0, giving three prefabs.
    /// </summary>
    public List<GameObject> GetEnemiesForLevel(ref int level, System.Random random = null, Func<GameObject, bool> selector = null)
    {
        EnemyLevelPrefab[] enemyPrefabs = _enemyPrefabs;
        if (selector != null)
        {
            enemyPrefabs = enemyPrefabs.Where(e => selector(e.Prefab)).ToArray();
        }

        if (!enemyPrefabs.Any())
        {
            Debug.LogWarning("Empty prefabs");
            return new List<GameObject>();
        }

        CheckValidity();

        int minLevel = enemyPrefabs.Min(e => e.Level);

        List<GameObject> result = new List<GameObject>();

        while (level >= minLevel)
        {
            // A ref parameter cannot be captured by a lambda, so the current budget is copied for
            // the Where filter.
            int levelNotRef = level;
            var enemyPrefab = enemyPrefabs.Where(e => e.Level <= levelNotRef).TakeOneRandom(random);
            if (enemyPrefab.Equals(default(EnemyLevelPrefab)))
            {
                Debug.LogWarning($"No enemy level prefab with level <= {levelNotRef}. Breaking the loop.");
                break;
            }

            // With Count set, one draw adds the prefab Count.Value times but spends its level only
            // once.
            if (enemyPrefab.Count.HasValue)
            {
                for (int i = 0; i < enemyPrefab.Count.Value; ++i)
                {
                    result.Add(enemyPrefab.Prefab);
                }
            }
            else
            {
                result.Add(enemyPrefab.Prefab);
            }

            level -= enemyPrefab.Level;
        }

        return result;
    }
}
