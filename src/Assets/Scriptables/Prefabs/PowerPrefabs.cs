/*
 * Asset holding a plain list of power prefabs, editable in the inspector.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Powers", menuName = "ScriptableObjects/Prefabs/Powers")]
public class PowerPrefabs : ScriptableObject
{
    [SerializeField] public GameObject[] AllPrefabs;
}
