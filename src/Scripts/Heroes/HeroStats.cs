/*
 * Tracks one hero's combat results and turns them into a score. Each handler (damage, kill, death,
 * revive, coin, gems) bumps its own counter and adds that amount times a static weight to
 * _currentPoints through AddPoints, which raises OnPointsChanged with the new total and the delta.
 * ComputePoints rebuilds the same total from the counters, so both paths agree as long as every
 * weight is applied the same way in each. The crown flag never enters the stored score and is
 * applied only by the crown getters.
 */
using NaughtyAttributes;
using System;
using UnityEngine;

namespace Stats
{
    [RequireComponent(typeof(Hero))]
    [DisallowMultipleComponent]
    public class HeroStats : StatsContainer
    {
        /// <summary>
        /// The crown adds half again on top: 100 points read as 150 through CurrentPointsWithCrown
        /// or GetCurrentPointWithCrownMultiplierIfGotIt.
        /// </summary>
        public const float CrownPercentage = 0.5f;

        /// <summary>
        /// Points per unit of each counter, public static and shared by every hero. The debrief
        /// comparers copy these values once when their static fields are built, so a later change
        /// here does not reach those multipliers.
        /// </summary>
        public static float KillPoints = 1f;
        public static float DamagePoints = 0.1f;
        public static float DamageToBossPoints = 0.2f;
        public static float ResuscitatePoints = 30f;
        public static float DamageTakenPoints = -0.1f;
        public static float DeathPoints = -10;
        public static float CoinTakenPoints = 5;

        /// <summary>
        /// Raw counters behind the score; damage to props is counted but has no weight, so it never
        /// changes points.
        /// </summary>
        private float _damageDealtToProps;
        private float _damageDealtToEnemies;
        private float _damageDealtToBoss;
        private float _damageTaken;
        private int _deathCount;
        /// <summary>
        /// A float because AddResuscitateOtherRatio adds a ratio, so revives can be partial.
        /// </summary>
        private float _reviveOtherCount;
        private int _killCount;
        private int _coinTaken;
        private float _gemsPoints;

        [SerializeField] private bool _haveCrown;

        private float _currentPoints;
        /// <summary>
        /// Game time of the latest death; null until the first OnDeath, and Reset leaves it
        /// unchanged.
        /// </summary>
        public float? LastDeathTime = null;

        public float DamageDealtToProps => _damageDealtToProps;
        public float DamageDealtToEnemies => _damageDealtToEnemies;
        public float DamageDealtToBoss => _damageDealtToBoss;
        public float DamageTaken => _damageTaken;
        public int DeathCount => _deathCount;
        public float ReviveOtherCount => _reviveOtherCount;
        public int KillCount => _killCount;
        public int CoinTaken => _coinTaken;
        public float GemsPoints => _gemsPoints;
        public float GemsPointsMultiplier => GemsPointMultiplierModifiers.Compute(1f);
        public bool HaveCrown => _haveCrown;

        public Modifiers.ModifierStack<float> GemsPointMultiplierModifiers = new();

        public event Action<GameObject> EventKill;
        public event Action<GameObject> EventDamageToProps;
        public event Action<GameObject> EventDamageToBoss;
        public event Action<GameObject> EventDamageToEnemy;
        public event Action EventCoin;
        public event Action<float> EventEarnGemsPoints;

        public float CurrentPoints => _currentPoints;
        public float CurrentPointsWithCrown => HaveCrown ? _currentPoints * (1 + CrownPercentage) : _currentPoints;

        public delegate void OnPointChangeDelegate(float newValue, float delta);
        public event OnPointChangeDelegate OnPointsChanged;

        void Start()
        {
            Reset();
        }

        /// <summary>
        /// Zeros every counter, the crown flag and the score without raising OnPointsChanged, so
        /// listeners keep the last value until the next change.
        /// </summary>
        public void Reset()
        {
            _damageDealtToProps = 0;
            _damageDealtToEnemies = 0;
            _damageDealtToBoss = 0;
            _damageTaken = 0;
            _deathCount = 0;
            _reviveOtherCount = 0;
            _killCount = 0;
            _coinTaken = 0;
            _haveCrown = false;
            _gemsPoints = 0;
            _currentPoints = 0;
        }

        /// <summary>
        /// Rebuilds the score as the weighted sum of the counters plus gem points, which are
        /// already multiplied. For example 4 kills, 50 enemy damage and 1 death give 4 + 5 - 10 =
        /// -1; listeners get the difference from the stored total as the delta.
        /// </summary>
        public void ComputePoints()
        {
            float oldPoints = _currentPoints;
            _currentPoints =
                _damageDealtToEnemies * DamagePoints +
                _damageDealtToBoss * DamageToBossPoints +
                _damageTaken * DamageTakenPoints +
                _deathCount * DeathPoints +
                _reviveOtherCount * ResuscitatePoints +
                _killCount * KillPoints +
                _coinTaken * CoinTakenPoints +
                _gemsPoints;

            OnPointsChanged?.Invoke(_currentPoints, _currentPoints - oldPoints);
        }

        /// <summary>
        /// !!! ONLY TO DEBUG IN EDITOR !!!
        /// </summary>
        public void Admin_AddPoints(int delta)
        {
            // Turns the point delta back into enemy damage so a later ComputePoints keeps it: a
            // delta of 5 becomes 50 damage at the 0.1 weight.
            float damageToAdd = delta / DamagePoints;
            _damageDealtToEnemies += damageToAdd;
            AddPoints(delta);
        }

        /// <summary>
        /// Moves only the running score; callers update their counter first so ComputePoints would
        /// reach the same total.
        /// </summary>
        private void AddPoints(float delta)
        {
            _currentPoints += delta;
            OnPointsChanged?.Invoke(_currentPoints, delta);
        }

        public override void OnDamageDealt(Component source, GameObject target, float damage)
        {
            // The boss check comes first, so a boss on the enemy layer counts only as boss damage.
            // An enemy carrying a ColoredShield skips the enemy branch and only the props layer
            // check is left for it. Example: 20 damage gives 4 points against a boss and 2 against
            // a plain enemy.
            Boss boss;
            if (target.TryGetComponent(out boss))
            {
                _damageDealtToBoss += damage;
                AddPoints(damage * DamageToBossPoints);

                EventDamageToBoss?.Invoke(target);
            }
            else if (target.layer == Globals.EnemyLayer && target.GetComponent<ColoredShield>() == null)
            {
                _damageDealtToEnemies += damage;
                AddPoints(damage * DamagePoints);

                EventDamageToEnemy?.Invoke(target);
            }
            else if (target.layer == Globals.DestructiblePropsLayer)
            {
                _damageDealtToProps += damage;
                EventDamageToProps?.Invoke(target);
            }
        }

        public override void OnDamageTaken(float damage)
        {
            _damageTaken += damage;
            // DamageTakenPoints is negative, so taking 30 damage removes 3 points.
            AddPoints(DamageTakenPoints * damage);
        }

        public override void OnDeath()
        {
            _deathCount += 1;
            AddPoints(DeathPoints);
            LastDeathTime = Time.time;
        }

        public override void AddResuscitateOtherRatio(GameObject target, float ratio)
        {
            _reviveOtherCount += ratio;
            // A ratio of 0.5 adds half a revive to the count and 15 points.
            AddPoints(ResuscitatePoints * ratio);
        }

        public override void OnKill(GameObject target)
        {
            _killCount += 1;
            AddPoints(KillPoints);
            EventKill?.Invoke(target);
        }

        public override void OnTakeCoin()
        {
            _coinTaken += 1;
            AddPoints(CoinTakenPoints);
            EventCoin?.Invoke();
        }

        public override float OnGemPoints(float amount)
        {
            // Scales the raw amount by the multiplier stack: at a multiplier of 2, 10 gem points
            // add 20 to the counter and the score, and 20 is returned.
            float trueAmount = amount * GemsPointMultiplierModifiers.Compute(1f);
            _gemsPoints += trueAmount;
            AddPoints(trueAmount);

            EventEarnGemsPoints?.Invoke(trueAmount);
            return trueAmount;
        }

        public override void OnCrownTaken()
        {
            _haveCrown = true;
        }

        public override void OnCrownLost()
        {
            _haveCrown = false;
        }

        /// <summary>
        /// Same result as CurrentPointsWithCrown, written as a sum: the points plus half of them
        /// while the crown is held.
        /// </summary>
        public float GetCurrentPointWithCrownMultiplierIfGotIt()
        {
            float result = _currentPoints;
            if (_haveCrown)
                result += _currentPoints * CrownPercentage;

            return result;
        }


        // ----- Debugs -----

        [Button(enabledMode: EButtonEnableMode.Playmode)]
        void GiveHundredDamagePoints()
        {
            // Inspector button enabled only in play mode; goes through AddPoints like a real hit,
            // so 100 damage adds 10 points and ComputePoints still agrees.
            int hundred = 100;
            _damageDealtToEnemies += hundred;
            AddPoints(hundred * DamagePoints);
        }

        [Button(enabledMode: EButtonEnableMode.Playmode)]
        void GiveThousandDamagePoints()
        {
            int thousand = 1000;
            _damageDealtToEnemies += thousand;
            AddPoints(thousand * DamagePoints);
        }

        [Button(enabledMode: EButtonEnableMode.Playmode)]
        void GiveTooManyPoints()
        {
            // 10,000,000 damage at the 0.1 weight adds 1,000,000 points.
            int tooMany = 10000000;
            _damageDealtToEnemies += tooMany;
            AddPoints(tooMany * DamagePoints);
        }

        [Button(enabledMode: EButtonEnableMode.Playmode)]
        void RandomStats()
        {
            // The int overload of Random.Range excludes its upper bound, so counters get whole
            // numbers from 0 to 999; the crown is a coin flip. These assignments bypass AddPoints,
            // so ComputePoints must rebuild the score afterwards.
            UnityEngine.Debug.LogError("!!! Using random stats !!!");
            _damageDealtToProps = UnityEngine.Random.Range(0, 1000);
            _damageDealtToEnemies = UnityEngine.Random.Range(0, 1000);
            _damageDealtToBoss = UnityEngine.Random.Range(0, 1000);
            _damageTaken = UnityEngine.Random.Range(0, 1000);
            _deathCount = UnityEngine.Random.Range(0, 1000);
            _reviveOtherCount = UnityEngine.Random.Range(0, 1000);
            _killCount = UnityEngine.Random.Range(0, 1000);
            _coinTaken = UnityEngine.Random.Range(0, 1000);
            _haveCrown = UnityEngine.Random.value >= 0.5f;
            _gemsPoints = UnityEngine.Random.Range(0, 1000);
            ComputePoints();
        }
    }
}
