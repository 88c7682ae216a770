/*
 * An objective room with no task: it shows the miniboss intro text and reports success as soon as
 * the heroes start it.
 */
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Tables;

namespace ObjectiveRooms
{
    public class EmptyObjectiveRoom : ObjectiveRoom
    {
        public override LocalizedString GetIntroLocalizedString()
        {
            return new LocalizedString(
                "Objective Room",
                "INTRO_MINIBOSS");
        }

        protected override void InternalEndRoom() { }
        protected override void InternalStartedUpdate() { }

        protected override void InternalStartRoom()
        {
            // Success is declared during start, so OnSucceed and OnFinished fire before the base
            // class raises OnStarted.
            OnSuccess();
        }
    }
}
