/*
 * Registers this object with Globals as something enemies can target and unregisters it when
 * destroyed. It carries a distance modifier computed through a modifier stack and a flag for
 * taking aggro.
 */
using UnityEngine;

public class EnemyTeamTarget : MonoBehaviour
{
    [SerializeField]
    private float _distanceModifier;
    [SerializeField]
    [Tooltip("In case enemy is not seeking his target by distance and we want it to attack that first.")]
    private bool _takeAggro;
    public float DistanceModifier => DistanceModifierStack.Compute(_distanceModifier);
    public Modifiers.ModifierStack<float> DistanceModifierStack = new Modifiers.ModifierStack<float>();
    public bool TakeAggro => _takeAggro;

    [SerializeField] public bool Enabled = true;

    public void Awake()
    {
        Globals.Instance.AddToEnemiesTargets(this);
    }

    public void OnDestroy()
    {
        // Removal is skipped when Globals.Instance is null or already destroyed.
        if (Globals.Instance)
        {
            Globals.Instance.RemoveFromEnemiesTarget(this);
        }
    }
}
