/*
 * An asset that lists gem prefabs with drop weights; GetGemsPrefabToSpawn builds a weighted
 * lottery from them and draws the requested number of prefabs.
 */
using System;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

[CreateAssetMenu(fileName = "Gems", menuName = "ScriptableObjects/Prefabs/Gems")]
public class GemsPrefabs : ScriptableObject
{
    public GemsPrefab[] Prefabs => _prefabs;
    
    [SerializeField]
    GemsPrefab[] _prefabs;

    public GameObject[] GetGemsPrefabToSpawn(int wantedCount, System.Random random = null)
    {
        // Passing a seeded System.Random makes the draws repeatable; without one, a fresh
        // generator is used.
        random = random ?? new System.Random();
        LotteryWeightManager<GemWeightedInput> lwm = new LotteryWeightManager<GemWeightedInput>(
            _prefabs.Select(p =>
                new GemWeightedInput()
                {
                    Prefab = p.Prefab,
                    StayChangeWeightRatio = 1,
                    StayCount = -1,
                    Weight = p.ChanceToDrop
                }));
        
        GameObject[] ret = new GameObject[wantedCount];
        // A wantedCount of zero returns an empty array.
        for (int i = 0; i < wantedCount; i++)
        {
            ret[i] = lwm.ChoseInput(random).Prefab;
        }
        return ret;
    }

    [Serializable]
    public struct GemsPrefab
    {
        public GameObject Prefab;
        public float ChanceToDrop;
    }

    /// <summary>
    /// A lottery entry that carries its prefab; the two overrides let the base class clone entries
    /// as this type with Prefab copied over.
    /// </summary>
    class GemWeightedInput : WeightedInput
    {
        public GameObject Prefab;

        protected override WeightedInput CreateNewInstance()
        {
            return new GemWeightedInput();
        }

        protected override void InitializeClone(WeightedInput other)
        {
            Prefab = ((GemWeightedInput)other).Prefab;
        }
    }
}
