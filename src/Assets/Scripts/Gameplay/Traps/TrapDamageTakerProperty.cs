/*
 * Scales trap damage this object takes; zero or below blocks it.
 */
using UnityEngine;
public class TrapDamageTakerProperty : MonoBehaviour
{
    [SerializeField]
    [Tooltip("1f if you don't have this component. <=0: ignore trap damages.")]
    public float _damageRatio = 1f;
}
