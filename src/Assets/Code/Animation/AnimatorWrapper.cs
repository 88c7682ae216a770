/*
 * Wraps the sibling Animator and caches its parameters by name and by hash in Awake, so any
 * parameter can be set or read by either key. The bool, int and float setters skip the write when
 * the value is unchanged. Otherwise they write it and raise a typed event plus a generic object
 * event carrying the parameter's name; triggers raise their own event with the name. The lookup
 * maps exist only after Awake. Before that, name-based calls fail, except IsParameterDefined and
 * GetParameter(string), which scan Animator.parameters instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class AnimatorWrapper : MonoBehaviour
{
    /// <summary>
    /// Copied to Animator.keepAnimatorStateOnDisable in Awake; when true, the Animator keeps its
    /// state and parameter values while the object is disabled.
    /// </summary>
    [SerializeField]
    private bool _keepAnimatorStateOnDisable = true;

    /// <summary>
    /// Fetches the Animator lazily, so the property works even before Awake or when the serialized
    /// field is empty.
    /// </summary>
    public Animator Animator
    {
        get
        {
            if (_animator == null)
            {
                _animator = GetComponent<Animator>();
            }
            return _animator;
        }
    }

    [SerializeField]
    [ReadOnlyField]
    private Animator _animator;
    /// <summary>
    /// Built in Awake; Dictionary.Add throws if the controller holds two parameters with the same
    /// name or hash.
    /// </summary>
    private Dictionary<string, AnimatorControllerParameter> _animatorParameters;
    private Dictionary<int, AnimatorControllerParameter> _animatorParametersHashKey;

    
    public event EventHandler<OnSetParameterEventArgs<float>> OnSetFloatParameter;
    public event EventHandler<OnSetParameterEventArgs<bool>> OnSetBoolParameter;
    public event EventHandler<OnSetParameterEventArgs<int>> OnSetIntergerParameter;
    public event EventHandler<OnSetParameterEventArgs<object>> OnSetParameter;
    public event EventHandler<string> OnSetTriggerParameter;

    private void Awake()
    {
        _animatorParameters = new();
        _animatorParametersHashKey = new();
        foreach (var parameter in Animator.parameters)
        {
            _animatorParameters.Add(parameter.name, parameter);
            _animatorParametersHashKey.Add(parameter.nameHash, parameter);
        }
        Animator.keepAnimatorStateOnDisable = _keepAnimatorStateOnDisable;
    }

    public void ResetTrigger(string name)
    {
         // An unknown name throws KeyNotFoundException, and before Awake the null map throws; the
         // hash overloads skip this lookup.
         ResetTrigger(_animatorParameters[name].nameHash); 
    }

    public void ResetTrigger(int hash)
    {
        Animator.ResetTrigger(hash);
    }

    public void SetTrigger(string name,bool resetBeforeSet = true)
    {
         SetTrigger(_animatorParameters[name].nameHash,resetBeforeSet);
    }

    public void SetTrigger(int hash,bool resetBeforeSet = true) 
    {
        // Resetting first clears a trigger left pending from an earlier set that the Animator has
        // not consumed yet.
        if (resetBeforeSet)
        { 
            Animator.ResetTrigger(hash); 
        }

        Animator.SetTrigger(hash);
        // GetParameter(hash) throws for a hash missing from the cached map, and by then the
        // Animator has already been changed.
        string name = GetParameter(hash).name;
        OnSetTriggerParameter?.Invoke(null, name);
    }

    public void SetBool(string name, bool value)
    {
        SetBool(_animatorParameters[name].nameHash, value);
    }
    public void SetBool(int hash, bool value)
    {
        // Unchanged values return early, so redundant writes raise no events.
        if (Animator.GetBool(hash) == value) { return; }
        Animator.SetBool(hash, value);
        string name = GetParameter(hash).name;
        // Both events pass null as sender; listeners get the parameter only through the args.
        OnSetBoolParameter?.Invoke(null,new OnSetParameterEventArgs<bool>(AnimatorControllerParameterType.Bool, name, value));
        OnSetParameter?.Invoke(null, new OnSetParameterEventArgs<object>(AnimatorControllerParameterType.Bool, name, value));
    }

    public void SetInteger(string name, int value)
    {
        SetInteger(_animatorParameters[name].nameHash, value);
    }
    public void SetInteger(int hash, int value)
    {

        if (Animator.GetInteger(hash) == value) { return; }
        Animator.SetInteger(hash, value);
        string name = GetParameter(hash).name;
        OnSetIntergerParameter?.Invoke(null, new OnSetParameterEventArgs<int>(AnimatorControllerParameterType.Int, name, value));
        OnSetParameter?.Invoke(null, new OnSetParameterEventArgs<object>(AnimatorControllerParameterType.Int, name, value));
    }

    public void SetFloat(string name, float value)
    {
        SetFloat(_animatorParameters[name].nameHash, value);
    }
    public void SetFloat(int hash, float value)
    {
        // Floats use a 0.001 tolerance. With 0.5 stored, setting 0.5005 is ignored, while 0.502 is
        // written and raises both events.
        if (Mathf.Abs(Animator.GetFloat(hash) - value) < 0.001f) { return; };
        Animator.SetFloat(hash, value);
        string name = GetParameter(hash).name;
        OnSetFloatParameter?.Invoke(null, new OnSetParameterEventArgs<float>(AnimatorControllerParameterType.Float, name, value));
        OnSetParameter?.Invoke(null, new OnSetParameterEventArgs<object>(AnimatorControllerParameterType.Float, name, value));
    }



    public void SetParameterValue(string name, object value)
    {
        AnimatorControllerParameter parameter = GetParameter(name);
        SetParameterValue(parameter.nameHash, value);
    }

    /// <summary>
    /// Dispatches on the parameter's declared type and unboxes value to match. A boxed value of
    /// another type, such as an int for a float parameter, throws InvalidCastException. Trigger
    /// parameters fall to the default branch and throw.
    /// </summary>
    public void SetParameterValue(int hash, object value)
    {
        AnimatorControllerParameter parameter = GetParameter(hash);
        
        switch (parameter.type)
        {
            case AnimatorControllerParameterType.Bool:
                SetBool(hash, (bool)value);
                break;
            case AnimatorControllerParameterType.Int:
                SetInteger(hash, (int)value);
                break;
            case AnimatorControllerParameterType.Float:
                SetFloat(hash, (float)value);
                break;
            default:
                throw new NotImplementedEnumException(parameter.type);
        }
    }

    /// <summary>
    /// Payload of the set events: the parameter type, its name and the new value.
    /// </summary>
    public class OnSetParameterEventArgs<T>
    {
        public AnimatorControllerParameterType AnimatorControllerParameterType;
        public string Name;
        public T Value;

        public OnSetParameterEventArgs(AnimatorControllerParameterType type, string name, T value)
        {
            AnimatorControllerParameterType = type;
            Name = name;
            Value = value;
        }
    }

    public int GetInteger(string name) { return Animator.GetInteger(_animatorParameters[name].nameHash); }
    public int GetInteger(int hash) { return Animator.GetInteger(hash); }
    public float GetFloat(string name) { return Animator.GetFloat(_animatorParameters[name].nameHash); }
    public float GetFloat (int hash) { return Animator.GetFloat(hash); }
    public bool GetBool(string name) { return Animator.GetBool(_animatorParameters[name].nameHash); }
    public bool GetBool(int hash) { return Animator.GetBool(hash); }
    public object GetParameterValue(AnimatorControllerParameter parameter) { return GetParameterValue(parameter.nameHash,parameter.type); }
    public object GetParameterValue(string name) { return GetParameterValue(GetParameter(name)); }
    /// <summary>
    /// Returns the current value boxed as object; trigger and any other type throw.
    /// </summary>
    public object GetParameterValue(int hash,AnimatorControllerParameterType parameterType)
    {
        switch (parameterType)
        {
            case AnimatorControllerParameterType.Bool:
                return GetBool(hash);
            case AnimatorControllerParameterType.Int:
                return GetInteger(hash);
            case AnimatorControllerParameterType.Float:
                return GetFloat(hash);
            default:
                throw new NotImplementedEnumException(parameterType);
        }
    }

    /// <summary>
    /// Before Awake the map is null, so this scans the controller's parameters directly.
    /// </summary>
    public bool IsParameterDefined(string name)
    {
        if (_animatorParameters != null) { return _animatorParameters.ContainsKey(name); }
        return Animator.parameters.Any(p => p.name == name);
    }

    public AnimatorControllerParameter GetParameter(int hash)
    {
        return _animatorParametersHashKey[hash];
    }

    public AnimatorControllerParameter GetParameter(string name)
    {
        // Before Awake, logs a warning and falls back to a linear scan, which returns null for an
        // unknown name instead of throwing.
        if (_animatorParameters == null)
        {
            Debug.LogWarning($"({this.gameObject.GetFullPath()}) null _animatorParameters?");
            return Animator.parameters.FirstOrDefault(p => p.name == name);
        }

        // After Awake, an unknown name throws NullReferenceException with the object's path and
        // the name.
        if(!_animatorParameters.TryGetValue(name,out AnimatorControllerParameter parameter))
        { 
            throw new NullReferenceException($"({this.gameObject.GetFullPath()}) No parameter named {name}"); 
        }

        return parameter;
    }

    /// <summary>
    /// Returns the length in seconds of the first controller clip with that exact name. When no
    /// clip matches, it logs the available names and returns 0.
    /// </summary>
    public float GetAnimationTime(string animationName)
    {
        AnimationClip[] clips = Animator.runtimeAnimatorController.animationClips;
        var matchingClip = clips.FirstOrDefault(a => a.name == animationName);
        if (matchingClip == null)
        {
            Debug.LogWarning($"Clip with name: {animationName} not found. Possible names: {string.Join(',', clips.Select(c => c.name))}");
            return 0;
        }
        return matchingClip.length;
    }
}
