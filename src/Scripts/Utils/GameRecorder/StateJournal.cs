using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GameRecorders
{
    /// <summary>
    /// Once an initial state exists, unforced records are skipped while the object is inactive in
    /// the hierarchy.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    class RecordOnlyIfActiveAttribute : Attribute
    {
    }
    /// <summary>
    /// States come only from RecordTrigger; RecordState records nothing for such journals.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    class RecordTriggerAttribute : Attribute
    {

    }
    /// <summary>
    /// Without this attribute the journal keeps an initial state apart from the queue.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    class DontKeepInitialStateAttribute : Attribute
    {

    }
    public interface IStateJournal
    {
        void Dispose();
        void RecordState(float time, bool force = false);

        void SetFrameCountToRecord(int value);

        /// <summary>
        /// Firt remove the state with record time less than time, then store the remaining state as initial state.
        /// </summary>
        /// <param name="time"></param>
        void RemoveStatesBefore(float time);
        void ApplyInitialStateTo(GameObject gameObject, float initialTime);

        void DequeueAndApplyAllRecordUntilTimeReachToGameObject(GameObject gameObject, float time);

        string ToDebugString();

        int Count();

        IStateJournal Clone();

        string GetGenericArgumentName();

        bool KeepInitialState { get; }

        bool WantToStopUpdate { get; }

        void SetAdditionalParams(params object[] parameters);

        void AddDisposeMethod(Action<GameObject> method);

        void RemoveDisposeMethod(Action<GameObject> method);
    }

    /// <summary>
    /// Records are consumed from the front while older than a given time, so they must be enqueued
    /// in nondecreasing time order.
    /// </summary>
    public class StateJournal<TStateRecord> : IStateJournal, IDisposable where TStateRecord : StateRecord, new()
    {
        #region Properties
        public bool OnlyIfActive { get; protected set; }

        /// <summary>
        /// Field that can't be changed after construction.
        /// Automatically from the Attribute of the <see cref="TStateRecord"/>
        /// </summary>
        public bool DoesRecordTriggers { get; protected set; }

        /// <summary>
        /// Field that can't be changed after construction.
        /// Automatically from the Attribute of the <see cref="TStateRecord"/>
        /// </summary>
        public bool KeepInitialState { get; protected set; }

        #endregion

        public bool WantToStopUpdate => _wantToStopUpdate;

        #region Private fields
        GameObject _gameObject; // Only used to close it after

        Queue<TStateRecord> _records;

        StateRecord _initialState; // Always keep a state to keep the initial state of the gameobject

        object[] _additionalsParams;

        List<Action<GameObject>> _onDisposeMethods;

        Func<StateJournal<TStateRecord>, GameObject, bool> _initializeMethod;

        bool _wantToStopUpdate;
        #endregion


        #region Constructors

        // Counter to stop recording this StateJournal
        int _frameCountToRecord = -1;
        /// <summary>
        /// The three flags are read once from TStateRecord's attributes and fixed for this journal.
        /// </summary>
        public StateJournal(GameObject gameObject, params object[] additionalsParams)
        {
            OnlyIfActive = typeof(TStateRecord).GetCustomAttribute<RecordOnlyIfActiveAttribute>() != null;
            DoesRecordTriggers = typeof(TStateRecord).GetCustomAttribute<RecordTriggerAttribute>() != null;
            KeepInitialState = typeof(TStateRecord).GetCustomAttribute<DontKeepInitialStateAttribute>() == null;

            _gameObject = gameObject;
            _records = new Queue<TStateRecord>();
            _initialState = null;
            _additionalsParams = additionalsParams;
            _onDisposeMethods = new List<Action<GameObject>>();

            _wantToStopUpdate = false;
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        public StateJournal(StateJournal<TStateRecord> other)
        {
            OnlyIfActive = other.OnlyIfActive;
            DoesRecordTriggers = other.DoesRecordTriggers;
            KeepInitialState = other.KeepInitialState;
            _gameObject = other._gameObject;
            _records = new Queue<TStateRecord>(other._records);
            _initialState = other._initialState;
            _additionalsParams = other._additionalsParams;
            _onDisposeMethods = other._onDisposeMethods;
            _wantToStopUpdate = other._wantToStopUpdate;
        }

        #endregion

        /// <summary>
        /// Each dispose action gets the journal's game object; null entries are skipped.
        /// </summary>
        public virtual void Dispose()
        {
            foreach (var action in _onDisposeMethods)
            {
                action?.Invoke(_gameObject);
            }

            /*
             Should be called instead of "StopRecord" if the player wish to destroy this recorder or if record it finished
             * Currently I used this feature in the PlayerTailRecord to remove some bind I made there
             * I'm not sure the feature is mandatory to have the code well run
             * IMOO it the correct way, but it is tedious and is only used for that. Maybe later it would be mandatory
            */

        }

        /// <summary>
        /// Parameters given here replace the default additional parameters only when non-empty. The
        /// first trigger is both the initial state and queued.
        /// </summary>
        public void RecordTrigger(float time, params object[] parameters)
        {
            if (!DoesRecordTriggers)
            {
                GameRecorderLogger.Log($"Not made to record trigger ({GetGenericArgumentName()})", Logger.Level.Warning);
                return;
            }

            var newState = new TStateRecord();
            newState.Initialize(time, _gameObject, (parameters != null && parameters.Length > 0) ? parameters : _additionalsParams); // Set initial gameObject. Maybe wrong but is not supposed to change 

            if (KeepInitialState && _initialState == null)
            {
                _initialState = newState;
            }

            _records.Enqueue(newState);
        }

        /// <summary>
        /// (NOTE!!!) 
        /// in case of foce = true, if the parameter are diffrent (no new object created), the record might be erase
        /// this might be wanted? We might sometime only want one record by frame
        /// </summary>
        public void RecordState(float time, bool force = false)
        {

            // Countdown: SetFrameCountToRecord(3) sets WantToStopUpdate on the third call, after
            // which unforced calls record nothing once an initial state exists. A value of 0 sets
            // it on the first call.
            if (_frameCountToRecord >= 0)
            {
                --_frameCountToRecord;
                if (_frameCountToRecord <= 0)
                    _wantToStopUpdate = true;
            }

            if (DoesRecordTriggers)
                return;

            if (_initializeMethod is not null)
            {
                // The initialize method is polled on each call until it returns true; until then
                // nothing is recorded, even when forced.
                if (_initializeMethod.Invoke(this, _gameObject))
                {
                    // We've finish the initilisation
                    _initializeMethod = null;
                }
                else
                {
                    // We are not ready
                    return;
                }
            }

            if (!force)
            {
                // If the initial state is set, no need to add a new one
                if (!KeepInitialState || (KeepInitialState && _initialState != null))
                {
                    if (_wantToStopUpdate) // I put it here because it is the only case where we might not want to record anything
                        return;

                    if (OnlyIfActive && !_gameObject.activeInHierarchy)
                        return;
                }
            }

            var newState = new TStateRecord();
            newState.Initialize(time, _gameObject, _additionalsParams); // Set initial gameObject. Maybe wrong but is not supposed to change 

            if (KeepInitialState && _initialState == null)
            {
                _initialState = newState;
            }

            // A new state is compared with the last queued one, or with the initial state when the
            // queue is empty.
            StateRecord shouldEqual;
            if (!_records.Any())
            {
                shouldEqual = _initialState;
            }
            else
            {
                shouldEqual = (StateRecord)_records.Last();
            }

            // On the first call of a KeepInitialState journal shouldEqual is newState itself, so
            // that state usually lives only as the initial state. A journal without one compares
            // with null and always enqueues its first state.
            if (shouldEqual is null || !newState.AreEqual(shouldEqual, _additionalsParams))
                _records.Enqueue(newState);
        }

        /// <summary>
        /// The last removed record becomes the initial state, so it holds the state in effect at
        /// time. E.g. records at 1, 2 and 3 with time 2.5 leave 3 queued and the record at 2 as
        /// initial.
        /// </summary>
        public void RemoveStatesBefore(float time)
        {
            while (_records.Any() && _records.Peek().CreationTime < time)
            {
                var skippedState = _records.Dequeue();

                if (KeepInitialState)
                {
                    // This state is skipped, so it is not eligible to be an initial state
                    // BUT this state can be our initial state.
                    // Example with 2 states:
                    // - These two states are _records, and we want to keep the initial time at the state 2
                    // - State 1 is skipped
                    // - So State 1 can't be the initial state because it is wherem at time, we are at state 1 (and we want to be at state begin time, which will be at state 2)
                    // - BUt State 1 can still be used as initial state, because we want to give that initial state to those _records that starts before state 2, but after state 1.
                    // So we set the initialState to the State 1.
                    _initialState = skippedState;
                }
            }
        }

        public void ApplyInitialStateTo(GameObject gameObject, float initialTime)
        {
            if (_initialState == null)
            {
                GameRecorderLogger.Log($"({typeof(TStateRecord)}) No initial state to apply on {gameObject.name}.", Logger.Level.Verbose);
                return;
            }
            GameRecorderLogger.Log($"({typeof(TStateRecord)}) Apply initial state to {gameObject.name}.", Logger.Level.VeryVerbose);
            _initialState.InitialApplyTo(gameObject, initialTime, _additionalsParams);
        }

        /// <summary>
        /// Applies in order every record strictly older than time; one stamped exactly at time
        /// waits for the next call.
        /// </summary>
        public void DequeueAndApplyAllRecordUntilTimeReachToGameObject(GameObject gameObject, float time)
        {
            while (_records.Any() && _records.Peek().CreationTime < time)
            {
                _records.Dequeue()
                    .ApplyTo(gameObject, _additionalsParams);
            }
        }

        /// <summary>
        /// The initial state counts as one record.
        /// </summary>
        public int Count() => _records.Count() + (_initialState == null ? 0 : 1);

        public string ToDebugString()
        {
            var initialStateStr = "";
            if (_initialState != null)
            {
                initialStateStr = $"Initial : {_initialState.ToDebugString()}";
            }

            if (_additionalsParams != null && _additionalsParams.Any())
            {
                initialStateStr += $"{Environment.NewLine}Additionals parameters ({_additionalsParams.Length}):";
                foreach (var param in _additionalsParams)
                {
                    var paramstr = param.ToString();
                    switch (param)
                    {
                        case bool b:
                            paramstr = b ? "TRUE" : "FALSE";
                            break;
                        case float f:
                            paramstr = f.ToString();
                            break;
                    }

                    initialStateStr += Environment.NewLine + paramstr;
                }
            }

            initialStateStr += $"{Environment.NewLine}Records:";
            foreach (StateRecord stateRecord in _records)
            {
                initialStateStr += Environment.NewLine + stateRecord.ToDebugString();
            }
            return initialStateStr;
        }

        public IStateJournal Clone() => new StateJournal<TStateRecord>(this);


        public string GetGenericArgumentName() => typeof(TStateRecord).Name;


        #region Helper / Accessor
        /// <summary>
        /// The method returns true once the journal is ready to record.
        /// </summary>
        public void SetInitializeMethod(Func<StateJournal<TStateRecord>, GameObject, bool> method) => _initializeMethod = method;

        public void AddDisposeMethod(Action<GameObject> method) => _onDisposeMethods.Add(method);

        public void RemoveDisposeMethod(Action<GameObject> method) => _onDisposeMethods.Remove(method);

        public void SetFrameCountToRecord(int value) => _frameCountToRecord = value;

        public void SetAdditionalParams(params object[] parameters) => _additionalsParams = parameters;
        #endregion


    }
}
