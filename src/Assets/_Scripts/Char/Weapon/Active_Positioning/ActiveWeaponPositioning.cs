/*
 * Holds a weapon positioning type on a game object, set in the Inspector.
 */
using UnityEngine;

public class ActiveWeaponPositioning : MonoBehaviour
{
    [SerializeField]
    public ActiveWeaponPositioningType WeaponPositioningType;
}
