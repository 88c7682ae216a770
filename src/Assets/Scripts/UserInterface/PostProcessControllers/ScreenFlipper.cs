/*
 * Mirrors the screen horizontally by switching the ApplyEffect override of the
 * HorizontalSymetryComponent found in the volume profile on the object tagged PostProcessVolume.
 * Start turns the effect off so it matches IsFlipped starting false, and OnDestroy turns it off
 * again. Flip and SetFlipped keep IsFlipped and the override in step.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using NaughtyAttributes;

public class ScreenFlipper : MonoBehaviour
{
    public bool IsFlipped { get; private set; }

    private HorizontalSymetryComponent _horizontalComp;
    
    private void Start()
    {
        GameObject volumeObject = GameObject.FindWithTag("PostProcessVolume");
        if(!volumeObject)
        {
            Debug.LogError("No object with PostProcessVolume tag");
        }
        var volumeProfile = volumeObject.GetComponent<Volume>();
        if (!volumeProfile)
        {
            Debug.LogError("No volume profile");
        }
        if(!volumeProfile.profile.TryGet(out _horizontalComp))
        {
            Debug.LogError("No symetry component");
        }
        _horizontalComp.ApplyEffect.Override(false);
    }

    private void OnDestroy()
    {
        if(_horizontalComp)
        {
            _horizontalComp.ApplyEffect.Override(false);
        }
    }

    /// <summary>
    /// Shown as an inspector button, enabled only in play mode.
    /// </summary>
    [Button(null, EButtonEnableMode.Playmode)]
    public void Flip()
    {
        SetFlipped(!IsFlipped);
    }

    public void SetFlipped(bool flipped)
    {
        Debug.Log($"Set screen flipped {flipped}");
        IsFlipped = flipped;
        _horizontalComp.ApplyEffect.Override(flipped);
    }
}
