/*
 * Abstract per-GameObject receiver for gameplay stat events such as damage, kills, deaths, coins
 * and crown changes; DisallowMultipleComponent limits each GameObject to one.
 */
using Stats;
using UnityEngine;

namespace Stats
{
    [DisallowMultipleComponent]
    public abstract class StatsContainer : MonoBehaviour
    {
        public abstract void OnDamageDealt(Component source, GameObject target, float damage);
        public abstract void OnDamageTaken(float damage);
        public abstract void OnKill(GameObject target);
        public abstract void OnDeath();
        public abstract void AddResuscitateOtherRatio(GameObject target, float ratio);
        public abstract void OnTakeCoin();
        public abstract void OnCrownTaken();
        public abstract void OnCrownLost();
        /// <summary>
        /// The only hook that returns a value.
        /// </summary>
        public abstract float OnGemPoints(float amount);
    }
}
