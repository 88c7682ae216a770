/*
 * Each frame, forces this transform's position, rotation and scale to stored values, in local or
 * world space, or leaves them alone. The mode for each comes from a modifier stack computed over
 * the serialized default. The Modifiers namespace block defines a set-modifier type for that mode
 * enum, which other code can push onto these stacks. The stacks are created in Awake, so the
 * computed properties work only after Awake.
 */
using Modifiers;
using System;
using UnityEngine;
namespace Modifiers
{
    public class SetOverwriteKindModifier : SetModifier<PositionStaysAt.OverwriteKind> { }
}
public class PositionStaysAt : MonoBehaviour
{
    /// <summary>
    /// None leaves that property untouched; Local and Global pick the space it is written in.
    /// </summary>
    public enum OverwriteKind { None, Global, Local}
    [SerializeField] private OverwriteKind _ovewritePosition;
    [SerializeField] private OverwriteKind _ovewriteRotation;
    [SerializeField] private OverwriteKind _ovewriteScale;
    [SerializeField] private Vector3 _position = Vector3.zero;
    [SerializeField] private Quaternion _rotation = Quaternion.identity;
    [SerializeField] private Vector3 _scale = Vector3.one;
    public ModifierStack<OverwriteKind> OverwritePositionModifiers;
    public ModifierStack<OverwriteKind> OverwriteRotationModifiers;
    public ModifierStack<OverwriteKind> OverwriteScaleModifiers;
    public OverwriteKind ComputedOverwritePositionKind { get => OverwritePositionModifiers.Compute(_ovewritePosition, true); }
    public OverwriteKind ComputedOverwriteRotationKind { get => OverwriteRotationModifiers.Compute(_ovewriteRotation, true); }
    public OverwriteKind ComputedOverwriteScaleKind { get => OverwriteScaleModifiers.Compute(_ovewriteScale, true); }
    private void Awake()
    {
        OverwritePositionModifiers = new ModifierStack<OverwriteKind>();
        OverwriteRotationModifiers = new ModifierStack<OverwriteKind>();
        OverwriteScaleModifiers = new ModifierStack<OverwriteKind>();
    }

    private void UpdateTransform()
    {
        OverwriteKind overwitePosition = ComputedOverwritePositionKind;
        // The same _position value is read as local or world coordinates, depending on the
        // computed mode.
        if (overwitePosition == OverwriteKind.Local) transform.localPosition = _position;
        else if (overwitePosition == OverwriteKind.Global) transform.position = _position;

        OverwriteKind overwriteRotation = ComputedOverwriteRotationKind;
        if (overwriteRotation == OverwriteKind.Local) transform.localRotation = _rotation;
        else if (overwriteRotation == OverwriteKind.Global) transform.rotation = _rotation;

        OverwriteKind overwriteScale = ComputedOverwriteScaleKind;
        if (overwriteScale == OverwriteKind.Local) transform.localScale = _scale;
        else if (overwriteScale == OverwriteKind.Global) throw new InvalidOperationException("Doesn't support global scale");
    }

    private void Update()
    {
        UpdateTransform();
    }
    /// <summary>
    /// Changes only the base modes; modifiers already on the stacks still take precedence when
    /// computed.
    /// </summary>
    public void __SetKinds__(OverwriteKind position, OverwriteKind rotation, OverwriteKind scale) { _ovewritePosition = position; _ovewriteRotation = rotation; _ovewriteScale = scale; }
}
