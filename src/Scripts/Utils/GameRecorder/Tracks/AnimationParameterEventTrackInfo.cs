/*
 * A track that records animator parameter changes as events rather than polling them each frame.
 * Creating the journal subscribes a handler to the GameObject's AnimatorWrapper. The handler
 * filters parameters by name and pushes every match into the journal as a trigger. The journal's
 * dispose hook unsubscribes that same handler. On replay, each record sets its parameter back on
 * the wrapper.
 */
using System;
using System.Linq;
using UnityEngine;

namespace GameRecorders
{
    [CreateAssetMenu(fileName = "AnimationParameterEvent", menuName = "ScriptableObjects/TrackInfo/AnimationParameterEvent")]
    public class AnimationParameterEventTrackInfo : StateTrackInfo
    {
        /// <summary>
        /// When set, only this parameter is recorded.
        /// </summary>
        [SerializeField, Tooltip("If null/empty, will record all parameters")]
        private string _parameterName;

        /// <summary>
        /// Parameters named here are skipped even if they pass the name filter.
        /// </summary>
        [SerializeField, Tooltip("If empty, no exception")]
        private string[] _exceptParameterNames;
        public override IStateJournal InternalGetNewStateJournal(GameObject gameObject)
        {
            var journal = new StateJournal<AnimationParameterEventStateRecord>(gameObject);
            // Get animation component
            var animatorWrapper = gameObject.GetComponent<AnimatorWrapper>();
            if (animatorWrapper == null)
            {
                GameRecorderLogger.Error($"({nameof(AnimationTriggerTrackInfo)}) No animator wrapper on {gameObject}");
                // Without a wrapper the journal is returned with no handler attached, so it never
                // records anything.
                return journal;
            }

            // The handler is kept in a local so the dispose hook can remove exactly the same
            // delegate.
            EventHandler<AnimatorWrapper.OnSetParameterEventArgs<object>> onSetParameter = (_, eventArgs) =>
            {
                var name = eventArgs.Name;
                // if not contained ignore
                if (!string.IsNullOrEmpty(_parameterName) && _parameterName != name)
                    return;

                // if in exception, ignore
                if (_exceptParameterNames.Contains(name))
                    return;

                // Otherwise, record
                journal.RecordTrigger(Time.time, eventArgs);
            };

            animatorWrapper.OnSetParameter += onSetParameter;

            // The hook looks up the wrapper again on the GameObject the journal hands it at
            // dispose time.
            journal.AddDisposeMethod(h =>
            {
                if (h.TryGetComponent<AnimatorWrapper>(out var wrapper))
                    wrapper.OnSetParameter -= onSetParameter;
            });

            return journal;
        }
    }

    /// <summary>
    /// This attribute makes the journal's RecordState return early, so records come only from
    /// RecordTrigger calls made by the handler.
    /// </summary>
    [RecordTrigger]
    class AnimationParameterEventStateRecord : StateRecord
    {
        string _name;
        object _value;

        public override void InternalInitialize(GameObject gameObject, params object[] parameters)
        {
            var param = (AnimatorWrapper.OnSetParameterEventArgs<object>)parameters[0];
            this._name = param.Name;
            _value = param.Value;
        }


        public override void ApplyTo(GameObject gameObject, params object[] parameters)
        {
            gameObject.GetComponent<AnimatorWrapper>().SetParameterValue(_name, _value);
        }

        /// <summary>
        /// Always false, so no two parameter events are ever treated as duplicates.
        /// </summary>
        public override bool AreEqual(StateRecord stateRecord, params object[] parameters)
        {
            return false;
        }

        public override string InternalToDebugString()
        {
            return $"Parameter: {_name}:{_value}";
        }
    }
}
