using UnityEngine;

/// <summary>
/// Shows an int field as a layer mask in the inspector.
/// </summary>
public class LayersMaskPropertyAttribute : PropertyAttribute
{
}
