/*
 * Marks whether a projectile may pass through this object and how much a pass costs, as set out in
 * the tooltips.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class ProjectileGoThroughProperty : MonoBehaviour
{
    [Tooltip("If you don't put that component it will go through per default.")]
    public bool ShouldGoThrough = true;

    [Tooltip("1 per default. 0 will cost nothing to go through. If negative: act like if ShouldGoThrough is put to false.")]
    public float GoThroughValue = 1f;
}
