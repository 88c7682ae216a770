/*
 * Switches the shaman into a low-life phase once its health ratio falls to _activateAtRatio or
 * below. It shakes the gamepads, multiplies the nav mesh agent speed by _speedRatio, replaces the
 * boss's attack set with _newAttacks and applies the configured object activation. It then
 * finishes within the same call.
 */
using UnityEngine;

public class ShamanLowLifeAI : BossAttackAI<ShamanBoss>
{
    [SerializeField] private BossAttackAI<ShamanBoss>[] _newAttacks;
    [SerializeField] private float _activateAtRatio = 0.25f;
    [SerializeField] private float _speedRatio = 1.5f;
    [SerializeField] private GameObjectsActiver _whenStartAI;

    public override bool NeedToBeStarted()
    {
        return _boss.Health.GetRatio() <= _activateAtRatio;
    }

    public override int? GetStartPriority()
    {
        if (!NeedToBeStarted())
        {
            return null;
        }

        // A fixed priority of -1000, compared with 0 for ShamanPutTotemAI.
        return -1000;
    }

    public override void StartAI()
    {
        base.StartAI();

        _boss.ShakeGamepadSpecialPhase();
        _boss.SetNavMeshAgentSpeed(_boss.GetNavMeshAgentSpeed() * _speedRatio);
        _boss.SetAttacks(_newAttacks);
        _whenStartAI.Apply();

        SetFinished();
    }
}
