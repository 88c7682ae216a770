/*
 * Drone upgrade asset that behaves exactly as PetAmelioration with its configured pet prefab.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Drone", menuName = "ScriptableObjects/Ameliorations/Drone")]
public class DroneAmelioration : PetAmelioration
{
}
