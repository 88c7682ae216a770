/*
 * Holds per-object auto-aim settings behind getters: a distance modifier, plus flags for auto-shot
 * and auto-aim that are both on by default.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class AutoAimTargetInfo : MonoBehaviour
{
    [SerializeField]
    private float _distanceModifier;
    [SerializeField]
    private bool _autoShot = true;
    [SerializeField]
    private bool _autoAim = true;

    public float DistanceModifier { get => _distanceModifier; }
    public bool AutoShot { get => _autoShot; }
    public bool AutoAim { get => _autoAim; }
}
