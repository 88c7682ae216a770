/*
 * Asset-creatable pet amelioration adding nothing of its own to `PetAmelioration`.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Wolf", menuName = "ScriptableObjects/Ameliorations/Wolf")]
public class WolfAmelioration : PetAmelioration
{
}
