/*
 * Indexes the transforms of child ActiveWeaponPositioning and InactiveWeaponPositioning components
 * by their positioning type, and computes a shooting origin from a scaled local offset. Awake must
 * run before any Have or Get call, because it creates and fills both dictionaries; later lookups
 * only read them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Return weapon positioning parents
/// </summary>
public class WeaponParent : MonoBehaviour
{
    #region Fields
    [SerializeField] private Vector3 _offset = Vector3.zero;
    /// <summary>
    /// When set, Awake warns about every enum value other than None that has no matching child.
    /// </summary>
    [SerializeField] private bool _checkAllPositioningsAreSet;
    #endregion

    #region Properties
    private Dictionary<ActiveWeaponPositioningType, Transform> _activeWeaponPositionings;
    private Dictionary<InactiveWeaponPositioningType, Transform> _inactiveWeaponPositionings;
    #endregion

    private void FillPositioningDictionary<CompType, TypeType>(Dictionary<TypeType, Transform> positionings, Func<CompType, TypeType> getTypeFunc)
        where CompType : MonoBehaviour
        where TypeType : Enum
    {
        // GetComponentsInChildren also includes this object. The first component found for a type
        // wins, and later duplicates are skipped with a warning.
        foreach (CompType positioning in GetComponentsInChildren<CompType>())
        {
            TypeType type = getTypeFunc(positioning);

            if (positionings.ContainsKey(type))
            {
                Debug.LogWarning($"{type} already registered");
                continue;
            }

            positionings.Add(type, positioning.transform);
        }

        if (_checkAllPositioningsAreSet)
        {
            foreach (TypeType value in EnumUtils.GetValues<TypeType>())
            {
                if (value.ToString() == "None") continue;
                if (!positionings.ContainsKey(value)) Debug.LogWarning($"{value} positioning not specified.");
            }
        }
    }

    private void Awake()
    {
        _activeWeaponPositionings = new Dictionary<ActiveWeaponPositioningType, Transform>();
        _inactiveWeaponPositionings = new Dictionary<InactiveWeaponPositioningType, Transform>();
        FillPositioningDictionary<ActiveWeaponPositioning, ActiveWeaponPositioningType>(_activeWeaponPositionings, (a) => a.WeaponPositioningType);
        FillPositioningDictionary<InactiveWeaponPositioning, InactiveWeaponPositioningType>(_inactiveWeaponPositionings, (a) => a.WeaponPositioningType);
    }

    /// <summary>
    /// The offset is scaled per axis by the world scale, then rotated: offset (0,0,1), scale
    /// (2,2,2) and no rotation at the origin give (0,0,2).
    /// </summary>
    public Vector3 GetShootStartPosition()
    {
        return transform.position + transform.rotation * Vector3Utils.MultiplyVectors(_offset, transform.lossyScale);
    }
    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red.CloneWithAlpha(0.5f);
        Vector3 pos = GetShootStartPosition();
        Gizmos.DrawSphere(pos, 0.01f);
        Gizmos.DrawSphere(pos, 0.1f);
    }

    /// <summary>
    /// Returns the raw offset, before world scale and rotation are applied.
    /// </summary>
    public Vector3 GetLocalOffset() => _offset;

    public bool HaveActiveParentFor(ActiveWeaponPositioningType weaponPositioningType) => _activeWeaponPositionings.ContainsKey(weaponPositioningType);
    /// <summary>
    /// Throws KeyNotFoundException for a type with no child, so check HaveActiveParentFor first.
    /// The same holds for GetInactiveParent.
    /// </summary>
    public Transform GetActiveParent(ActiveWeaponPositioningType weaponPositioningType) => _activeWeaponPositionings[weaponPositioningType];
    public bool HaveInactiveParentFor(InactiveWeaponPositioningType weaponPositioningType) => _inactiveWeaponPositionings.ContainsKey(weaponPositioningType);
    public Transform GetInactiveParent(InactiveWeaponPositioningType weaponPositioningType) => _inactiveWeaponPositionings[weaponPositioningType];
}
