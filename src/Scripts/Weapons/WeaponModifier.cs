/*
 * Base for components that change a weapon; Initialize stores the weapon, and Awake calls it when
 * one was assigned in the inspector.
 */
using NaughtyAttributes;
using UnityEngine;

public class WeaponModifier : MonoBehaviour
{
    [SerializeField] private string _uniqueName = null;
    public string UniqueName => _uniqueName;

    [SerializeField, ReadOnlyField]
    protected Weapon _weapon;

    protected virtual void Awake()
    {   
        if(_weapon)
            Initialize(_weapon);
    }

    protected virtual void OnDestroy()
    {}
    public virtual void Initialize(Weapon weapon)
    {
        _weapon = weapon;
    }
}
