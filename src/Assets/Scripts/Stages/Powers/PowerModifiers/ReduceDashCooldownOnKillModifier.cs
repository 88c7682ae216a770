/*
 * Advances a dash power's cooldown whenever its hero gets a kill or an assist. Initialize
 * subscribes to the hero's kill-and-assist collector. OnDestroy unsubscribes only when the parent,
 * its Hero and the collector still exist. Each event adds _time seconds to the cooldown progress.
 */
using UnityEngine;

public class ReduceDashCooldownOnKillModifier : PowerModifier
{
    [SerializeField] private float _time = 1;
    protected override System.Type TargetPowerType => typeof(DashPower);

    public override void Initialize(Power power)
    {
        base.Initialize(power);
        power.Parent.GetComponent<Hero>().KillAndAssistCollecter.OnKillOrAssist += OnKillOrAssist;
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Unity null checks guard against the parent or collector being destroyed before this
        // modifier.
        if (_power.Parent && _power.Parent.TryGetComponent<Hero>(out var hero) && hero.KillAndAssistCollecter)
        {
            hero.KillAndAssistCollecter.OnKillOrAssist -= OnKillOrAssist;
        }
    }
    private void OnKillOrAssist(GameObject target)
    {
        _power.ReduceCurrentCooldown(_time);
    }
}
