/*
 * Holds one positioning type chosen in the inspector.
 */
using UnityEngine;

public class InactiveWeaponPositioning : MonoBehaviour
{
    [SerializeField]
    public InactiveWeaponPositioningType WeaponPositioningType;
}
