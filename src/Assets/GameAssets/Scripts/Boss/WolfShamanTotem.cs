/*
 * Totem that enables its invocator while its power is on. It gives the invocator the boss's shared
 * wolf balancer, so every wolf totem of one boss uses the same balancer.
 */
using UnityEngine;

public class WolfShamanTotem : ShamanTotem
{
    [SerializeField] private Invocator _invocator;

    public override void Initalize(ShamanBoss boss)
    {
        base.Initalize(boss);

        _invocator.EnemyLevelBalancer = boss.WolfTotemEnemyBalancer;
    }

    public override void StartPower()
    {
        base.StartPower();
        _invocator.enabled = true;
    }

    public override void EndPower()
    {
        base.EndPower();

        _invocator.enabled = false;
    }
}
