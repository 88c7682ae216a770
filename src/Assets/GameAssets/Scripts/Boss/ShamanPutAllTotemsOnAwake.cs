/*
 * At Start, puts a random totem prefab on every socle of the ShamanBoss on the same object; Start
 * runs after the boss's Awake has given each socle its boss.
 */
using UnityEngine;

using Random = UnityEngine.Random;

public class ShamanPutAllTotemsOnAwake : MonoBehaviour
{
    private void Start()
    {
        ShamanBoss shamanBoss = GetComponent<ShamanBoss>();
        foreach (TotemSocle t in shamanBoss.TotemSocles)
        {
            t.PutTotem(shamanBoss.TotemPrefabs.TakeOneRandom());
        }
    }
}
