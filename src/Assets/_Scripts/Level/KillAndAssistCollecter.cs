/*
 * Turns a hero's damage events into kill and assist events. Each target that is hit but still
 * alive is remembered and its Health watched, so its later death, by anyone, raises
 * OnKillOrAssist. A hit that leaves the target dead raises OnKill at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Stats;
using UnityEngine;

public class KillAndAssistCollecter : MonoBehaviour
{
    [SerializeField]
    private HeroStats _heroStats;

    [SerializeField]
    private bool _debugLog;

    /// <summary>
    /// Targets damaged by this hero whose death is being watched.
    /// </summary>
    private List<GameObject> _damaged;

    public Action<GameObject> OnKill;
    public Action<GameObject> OnKillOrAssist;

    void DebugLog(string str)
    {
        if (!_debugLog)
        {
            return;
        }

        Debug.Log($"({name}) [KillAndAssistCollecter_DEBUG] {str}");
    }

    private void Awake()
    {
        _heroStats.EventDamageToBoss += OnEventDamage;
        _heroStats.EventDamageToEnemy += OnEventDamage;
        _damaged = new List<GameObject>();

        // Prunes every 10 seconds, starting 10 seconds after Awake.
        InvokeRepeating(nameof(Cleanup), 10, 10);
    }

    private void OnDestroy()
    {
        if (_heroStats)
        {
            _heroStats.EventDamageToBoss -= OnEventDamage;
            _heroStats.EventDamageToEnemy -= OnEventDamage;
        }

        foreach (var d in _damaged)
        {
            if (d)
            {
                d.GetComponent<Health>().OnLastLifeRemoved -= HandleAssist;
            }
        }
    }

    private void Cleanup()
    {
        // Unity's bool test is false for destroyed objects.
        int removedCount = _damaged.RemoveAll(d => !d);
        DebugLog($"CLEANUP: {removedCount} objects removed.");
    }

    private void OnEventDamage(GameObject target)
    {
        DebugLog("On Damage: " + target.name);

        var targetHealth = target.GetComponent<Health>();
        if (targetHealth.IsDead)
        {
            DebugLog("On Kill " + target.name + ". Trigger kill event.");
            OnKill?.Invoke(target);

            // A watched target already raises OnKillOrAssist through HandleAssist, so only the
            // entry is dropped here to avoid a second event.
            if (_damaged.Contains(target))
            {
                DebugLog("Was in _damaged, just need to remove the entry.");
                _damaged.Remove(target);
            }
            else
            {
                // A target killed by its first hit was never watched, so it also counts here as a
                // kill-or-assist.
                DebugLog($"{target} was not in _damage. Trigger KillOrAssist event.");
                OnKillOrAssist?.Invoke(target);
            }
        }
        else
        {
            // The Contains check keeps one subscription per target, so HandleAssist fires once per
            // death.
            if (!_damaged.Contains(target))
            {
                DebugLog("Not Kill " + target.name + ". Subscribe to damage events...");
                _damaged.Add(target);
                targetHealth.OnLastLifeRemoved += HandleAssist;
            }
            else
            {
                DebugLog("Not Kill " + target.name + ". Already subscribed to damage events.");
            }
        }
    }

    /// <summary>
    /// Fires for any death of a watched target, whoever dealt the final blow.
    /// </summary>
    private void HandleAssist(Health health, Component a)
    {
        DebugLog($"{health.gameObject} died (by us or someone else). Trigger KillOrAssist event.");
        OnKillOrAssist?.Invoke(health.gameObject);
    }
}
