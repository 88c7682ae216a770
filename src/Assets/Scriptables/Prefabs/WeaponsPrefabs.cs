/*
 * Asset listing weapon prefabs; the array starts empty rather than null.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Weapons", menuName = "ScriptableObjects/Prefabs/Weapons")]
public class WeaponsPrefabs : ScriptableObject
{
    [SerializeField] public GameObject[] AllPrefabs = new GameObject[0];
}
