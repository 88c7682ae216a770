/*
 * Periodically spawns chain-lightning hits from this object toward several nearby targets. Each
 * tick it gathers attackable enemies in range, or destructible props if there are none. It draws
 * up to a maximum number of random distinct targets and starts an ElectricalHit on each with this
 * object's stats, modified damage and color.
 */
using System.Linq;
using NaughtyAttributes;
using Stats;
using UnityEngine;

public class ElectricalHitArroundEnemies : MonoBehaviour, IHaveColorInfoData, IHaveStatsContainer
{
    [SerializeField] private float _rate = 1f;
    [SerializeField] private int _maxTarget = 3;
    [SerializeField] private GameObject _electricalHitPrefab = null;
    [SerializeField] private float _damage = 1f;
    [SerializeField] private float _seekRange = 0.5f;
    [SerializeField] private float _spawnRange = 0.1f;

    private float _time;

    public ColorInfoData ColorInfoData { get; set; }

    public StatsContainer StatsContainer { get; set; }
    /// <summary>
    /// Damage passes through this stack when each hit is spawned, and the stack is disposed in
    /// OnDestroy.
    /// </summary>
    public Modifiers.ModifierStack<float> DamageModifiers = new Modifiers.ModifierStack<float>();

    private void OnDestroy()
    {
        DamageModifiers?.Dispose();
    }

    public void SetSpawnRange(float range)
    {
        _spawnRange = range;
    }
    
    public void SetSeekRange(float range)
    {
        _seekRange = range;
    }

    public void SetDamage(float value)
    {
        _damage = value;
    }

    private void Update()
    {
        _time += Time.deltaTime;
        // The interval is 1 / _rate seconds, so a rate of 2 fires every 0.5 s.
        if (_time >= 1 / _rate) {
            _time = 0;
            var range = _seekRange;
            var targets = Globals.Instance.GetAllAttackableCloseEnemies(transform.position, range).ToList();
            if (!targets.Any()) {
                targets = Physics.OverlapSphere(transform.position, range, Globals.DestructiblePropsMask).Select(c => c.gameObject).ToList();
            }
            var count = 0;
            while (targets.Any() && count < _maxTarget) {
                count++;
                // Each chosen target leaves the list, so no target gets two hits in one tick and
                // the loop stops when candidates run out.
                var target = targets.TakeOneRandomThenRemoveIt();
                var position = transform.position;
                if (_spawnRange > 0) {
                    // This moves the spawn point _spawnRange toward the target along the line
                    // between them.
                    position += (target.transform.position - transform.position).normalized * _spawnRange;
                }
                var electricalHit = GameObjectFactory.Instantiate(_electricalHitPrefab, position, transform.rotation, Globals.Instance.CurrentLevel.NoRoomParent).GetComponent<ElectricalHit>();
                electricalHit.StatsContainer = StatsContainer;
                electricalHit.SetDamage(DamageModifiers.Compute(_damage));
                electricalHit.SetColor(ColorInfoData);
                // Team.Hero makes the chain look on the other team's layer for its next jumps.
                electricalHit.ApplyOn(position, target, Team.Hero);
            }
        }
    }

    public ColorInfoData GetColorInfoData()
    {
        return ColorInfoData;
    }
}
