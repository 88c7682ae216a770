using System;
using UnityEngine.Rendering;

/// <summary>
/// Post-process volume component that flips the screen horizontally when applied
/// </summary>
[Serializable]
public class HorizontalSymetryComponent : VolumeComponent
{
    public BoolParameter ApplyEffect = new BoolParameter(false);
}
