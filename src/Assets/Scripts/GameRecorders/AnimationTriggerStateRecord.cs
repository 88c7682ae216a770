/*
 * Holds the name of one Animator trigger and fires it again on playback through
 * AnimatorWrapper.SetTrigger.
 */
namespace GameRecorders
{
    /// <summary>
    /// Keep track of the last animation trigger name
    /// </summary>
    [RecordTrigger]
    internal class AnimationTriggerStateRecord : StateRecord
    {
        string _name;

        public override void InternalInitialize(UnityEngine.GameObject gameObject, params object[] parameters)
        {
            // The single extra parameter is the trigger name.
            _name = (string)parameters[0];
        }

        public override void ApplyTo(UnityEngine.GameObject gameObject, params object[] parameters)
        {
            AnimatorWrapper animator = gameObject.GetComponent<AnimatorWrapper>();
            animator.SetTrigger(_name, true);
        }

        public override bool AreEqual(StateRecord stateRecord, params object[] parameters)
        {
            // Always false, so every recorded trigger call stays a separate record, even when the
            // name repeats.
            return false;
        }

        public override string InternalToDebugString()
        {
            return "Trigger: " + _name;
        }
    }
}
