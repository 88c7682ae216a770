/*
 * On Awake, spawns the selected heroes under this transform and places hero i at spawn point i.
 * There must be at least as many points as heroes spawned.
 */
using System.Linq;
using UnityEngine;

public class TutorialHeroSpawn : MonoBehaviour
{
    [SerializeField]
    private Transform[] _spawnPositions;

    void Awake()
    {
        var heroes = HeroSelectionSave.SpawnCharactersAndHandleNoSelection(transform).ToArray();
        Debug.Log($"Spawning {heroes.Length} heroes...");
        for (int i = 0; i < heroes.Length; i++)
        {
            Debug.Log($"Set hero {i} position to {_spawnPositions[i].position}...");
            heroes[i].transform.position = _spawnPositions[i].position;
        }
    }
}
