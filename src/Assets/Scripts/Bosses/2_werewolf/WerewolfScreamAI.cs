/*
 * Boss attack that makes the werewolf scream and opens one door each time its health falls to a
 * configured ratio. The attack selector polls NeedToBeStarted against the remaining doors. StartAI
 * plays the scream, consumes the first door and turns trails on. The Scream animation end event,
 * registered in SetParent, finishes the attack and turns the trails off.
 */
using NaughtyAttributes;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class WerewolfScreamAI : BossAttackAI<WerewolfBoss>
{
    [Serializable]
    class DoorWithLifeRatio
    {
        public float LifeRatio;
        public GameObjectsActiver GameObjectsActiver;
    }

    [SerializeField] private List<DoorWithLifeRatio> _doorsToOpen = new();

    public override void SetParent(WerewolfBoss boss)
    {
        base.SetParent(boss);
        _boss.AnimationEvents.RegisterEnd("Scream", OnScreamEnd);
    }

    public override void StartAI()
    {
        base.StartAI();

        _boss.StartScreamAnimation();

        // Takes the first entry in list order, not the one whose ratio matched, so the list order
        // decides which door opens.
        DoorWithLifeRatio doorWithLifeRatio = _doorsToOpen.FirstOrDefault();
        if (doorWithLifeRatio == null)
        {
            Debug.LogWarning("No door ???");
            return;
        }

        _doorsToOpen.Remove(doorWithLifeRatio);
        doorWithLifeRatio.GameObjectsActiver.Apply();

        _boss.SetTrailsEnabled(true);

        _boss.ShakeGamepadSpecialPhase();

        Globals.Instance.CameraShaker?.ShakeSmallTransition(3f, 1f);
    }

    private void OnScreamEnd()
    {
        if (_running)
            SetFinished();
    }

    protected override void SetFinished()
    {
        base.SetFinished();

        _boss.SetTrailsEnabled(false);
    }

    public override int? GetStartPriority()
    {
        return null;
    }

    public override bool NeedToBeStarted()
    {
        // Example: with doors at 0.66 and 0.33 and a health ratio of 0.6 this returns true; each
        // start removes one door, so it stops firing once the list is empty.
        return (_doorsToOpen.Any(d => d.LifeRatio >= _boss.Health.GetRatio()));
    }

    public override bool CanBeInterrupted()
    {
        return false;
    }
}
