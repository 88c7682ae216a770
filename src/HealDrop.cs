/*
 * A heal pickup that restores life to a hero who is not at full health. It may expire after a set
 * time, shrinking just before it disappears. It also exposes a difficulty-based drop-chance ratio
 * that loot droppers read from the prefab.
 */
using System;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;
using Modifiers;

public class HealDrop : MonoBehaviour, IDropableChangeDropChangeRatio
{
    [SerializeField] private float _healAmount = 20;
    [SerializeField] private SN<float> _aliveTime = 10f;
    
    private bool _isDead;
    public static ModifierStack<float> DropChanceModifier = new ModifierStack<float>();

    private void Awake()
    {
        if (_aliveTime.HasValue) {
            float effectTime = 0.5f;
            // The shrink starts half a second early. For example, with an alive time of 10, it
            // shrinks at 9.5 s and is destroyed at 10 s.
            CoroutineUtils.StartCoroutineDoAfterXSec(this, _aliveTime.Value - effectTime, () => {
                transform.DOScale(0.25f, effectTime).SetEase(Ease.OutBounce);
            });
            GameObjectFactory.Destroy(gameObject, _aliveTime.Value);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (_isDead) {
            return;
        }

        if (other.TryGetComponent(out Hero hero)) {
            var health = hero.GetComponent<Health>();
            if (!health.IsFullLife()) {
                // This flag blocks a second heal from another contact before the deferred destroy
                // takes effect.
                _isDead = true;
                health.AddLife(_healAmount);
                GameObjectFactory.Destroy(gameObject);
            }
        }
    }

    private void OnTriggerStay(Collider other)
    {
        // Repeating the check each physics step lets a hero who was full on entry pick the heal up
        // later, after taking damage.
        OnTriggerEnter(other);
    }

    public float GetChangeDropChangeRatio()
    {
        // This needs GlobalSettings.GameDifficulty to be set. The static modifier stack is shared
        // by every HealDrop.
        return DropChanceModifier.Compute(GlobalSettings.GameDifficulty.HealDropRatio);
    }
}
