/*
 * Registry of callbacks keyed by animation key for four phases: start, end, update and key time.
 * The `OnAnimation*` methods dispatch to them and are called by the state-machine behaviour. Each
 * phase has its own dictionary. The generic helpers hold the shared register, unregister and
 * dispatch logic, so the public wrappers differ only in which dictionary they pass.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AnimationStateEventManager : MonoBehaviour
{
    private Dictionary<string, List<Action>> _startEvents = new();
    private Dictionary<string, List<Action>> _endEvents = new();
    private Dictionary<string, List<Action>> _updateEvents = new();
    private Dictionary<string, List<Action<string>>> _keyTimesEvents = new();

    /// <summary>
    /// Creates the list on the first registration for a key. Registering the same action twice adds
    /// it twice, so it is then called twice.
    /// </summary>
    public void RegisterEvent<T>(Dictionary<string, List<T>> eventDict, string animationKey, T action)
    {
        if (!eventDict.ContainsKey(animationKey))
        {
            eventDict.Add(animationKey, new List<T>());
        }
        eventDict[animationKey].Add(action);
    }

    /// <summary>
    /// `List.Remove` drops only the first matching occurrence; an unknown key or action is ignored.
    /// </summary>
    public void UnregisterEvent<T>(Dictionary<string, List<T>> eventDict, string animationKey, T action)
    {
        if (eventDict.ContainsKey(animationKey))
        {
            eventDict[animationKey].Remove(action);
        }
    }

    /// <summary>
    /// A key with no registrations returns without calling anything; otherwise
    /// `actionToCallOnAction` invokes each registered item in registration order.
    /// </summary>
    public void CallAll<T>(Dictionary<string, List<T>> eventDict, string animationKey, Action<T> actionToCallOnAction)
    {
        if (!eventDict.ContainsKey(animationKey))
        {
            return;
        }

        // Iterates the result of `CloneCollection` rather than the live list.
        foreach (var action in eventDict[animationKey].CloneCollection())
        {
            actionToCallOnAction(action);
        }
    }

    public void CallAll(Dictionary<string, List<Action>> eventDict, string animationKey)
    {
        CallAll(eventDict, animationKey, (a) => a());
    }
    
    public void RegisterStart(string animationKey, Action action) => RegisterEvent(_startEvents, animationKey, action);
    public void UnregisterStart(string animationKey, Action action) => UnregisterEvent(_startEvents, animationKey, action);
    public void RegisterEnd(string animationKey, Action action) => RegisterEvent(_endEvents, animationKey, action);
    public void UnregisterEnd(string animationKey, Action action) => UnregisterEvent(_endEvents, animationKey, action);
    public void RegisterUpdate(string animationKey, Action action) => RegisterEvent(_updateEvents, animationKey, action);
    public void UnregisterUpdate(string animationKey, Action action) => UnregisterEvent(_updateEvents, animationKey, action);
    public void RegisterKeyTime(string animationKey, Action<string> action) => RegisterEvent(_keyTimesEvents, animationKey, action);
    public void UnregisterKeyTime(string animationKey, Action<string> action) => UnregisterEvent(_keyTimesEvents, animationKey, action);
    
    public void OnAnimationStart(string animationKey) => CallAll(_startEvents, animationKey);
    public void OnAnimationEnd(string animationKey) => CallAll(_endEvents, animationKey);
    public void OnAnimationUpdate(string animationKey, float normalizedTime, float realTime) => CallAll(_updateEvents, animationKey);
    /// <summary>
    /// Each key-time listener receives the name of the key time that was reached.
    /// </summary>
    public void OnAnimationKeyTime(string animationKey, string keyTimeKey) => CallAll(_keyTimesEvents, animationKey, (action) => action(keyTimeKey));
}
