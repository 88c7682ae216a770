/*
 * A ScriptableObject asset that names one Animator parameter and builds journals recording it with
 * AnimationParamerStateRecord. Each journal gets InitializeStateJournal as its initialize
 * callback. That callback checks the object, the wrapper and the parameter, then stores the
 * parameter type and name as the journal's additional params.
 */
using UnityEngine;

namespace GameRecorders
{
    /// <summary>
    /// Keep track of an Animation Parameter of an Animator
    /// </summary>
    [CreateAssetMenu(fileName = "AnimationParam", menuName = "ScriptableObjects/TrackInfo/AnimationParam")]
    public class AnimationParameterTrackInfo : StateTrackInfo
    {
        /// <summary>
        /// Name of the Animator parameter to look up on each tracked object.
        /// </summary>
        [SerializeField]
        private string _parameterName;

        private bool InitializeStateJournal(StateJournal<AnimationParamerStateRecord> stateJournal, GameObject gameObject)
        {
            // Inactive objects are rejected before any component lookup.
            if(!gameObject.activeInHierarchy)
                return false;

            AnimatorWrapper animator = gameObject.GetComponent<AnimatorWrapper>();
            if(animator == null)
            {
                GameRecorderLogger.Error($"No animator wrapper on {gameObject}");
                return false;
            }

            AnimatorControllerParameter parameter = animator.GetParameter(_parameterName);
            if(parameter == null)
            {
                GameRecorderLogger.Error("Parameter " + _parameterName + " no found on " + gameObject.name);
                return false;
            }

            // Trigger parameters are refused here, because trigger calls are recorded by
            // AnimationTriggerTrackInfo.
            if(parameter.type == AnimatorControllerParameterType.Trigger)
            {
                GameRecorderLogger.Error("Parameter " + parameter.name + ". Trigger not handled here");
                return false;
            }

            GameRecorderLogger.Log("Will track animation parameter: " + parameter.name + ".", Logger.Level.Info);

            // The order, type then name, matches the casts of parameters[0] and parameters[1] in
            // AnimationParamerStateRecord.
            stateJournal.SetAdditionalParams(parameter.type, parameter.name);

            return true;
        }

        public override IStateJournal InternalGetNewStateJournal(GameObject gameObject)
        {
            StateJournal<AnimationParamerStateRecord> stateJournal = new StateJournal<AnimationParamerStateRecord>(gameObject);

            stateJournal.SetInitializeMethod(InitializeStateJournal);

            return stateJournal;
        }
    }
}
