/*
 * A ShamanBoss attack behaviour whose only override makes it interruptible.
 */
using UnityEngine;

public class DoNothingAI : BossAttackAI<ShamanBoss>
{
    /// <summary>
    /// Reports true unconditionally, without checking any boss state.
    /// </summary>
    public override bool CanBeInterrupted() => true;
}
