/*
 * Sets the local scale every frame to the scale captured in Start, multiplied by SizeModifierStack
 * computed from a base of 1.
 */
using UnityEngine;

public class Resizeable : MonoBehaviour
{
    public Modifiers.ModifierStack<float> SizeModifierStack { get; private set; }

    private Vector3 _initialScale;

    private void Awake()
    {
        // Created in Awake so other components can add modifiers from Start onward.
        SizeModifierStack = new();
    }

    void Start()
    {
        _initialScale = transform.localScale;
    }

    public void Update()
    {
        transform.localScale = _initialScale * SizeModifierStack.Compute(1f, true);
    }
}
