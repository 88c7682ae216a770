/*
 * Typed shortcuts over ModifierStack<T>.Add<M> that pick the concrete modifier class for float,
 * int and bool stacks. The priority argument becomes the modifier's order, so lower priorities are
 * applied earlier and win ties between equal keys. Each shortcut returns the created modifier so
 * the caller can Set it later or remove it.
 */
using Modifiers;

public static class ModfierStackExtension
{
    public static MultiplyFloatModifier AddMultiply(this ModifierStack<float> modifierStack, float value, string key = null, int priority = 0, ModifiersKeeper modifiersKeeper = null)
        => modifierStack.Add<MultiplyFloatModifier>(value, key, priority, modifiersKeeper);
    public static AddPercentageBaseFloatModifier AddPercentageBase(this ModifierStack<float> modifierStack, float value, string key = null, int priority = 0, ModifiersKeeper modifiersKeeper = null)
       => modifierStack.Add<AddPercentageBaseFloatModifier>(value, key, priority, modifiersKeeper);
    /// <summary>
    /// The declared return type is SetModifier&lt;float&gt;, but the instance created is a
    /// SetFloatModifier.
    /// </summary>
    public static SetModifier<float> AddSet(this ModifierStack<float> modifierStack, float value, string key = null, int priority = 0, ModifiersKeeper modifiersKeeper = null)
        => modifierStack.Add<SetFloatModifier>(value, key, priority, modifiersKeeper);
    public static AddFloatModifier AddAdd(this ModifierStack<float> modifierStack, float value, string key = null, int priority = 0, ModifiersKeeper modifiersKeeper = null)
        => modifierStack.Add<AddFloatModifier>(value, key, priority, modifiersKeeper);



    public static AddIntModifier AddAdd(this ModifierStack<int> modifierStack, int value, string key = null, int priority = 0, ModifiersKeeper modifiersKeeper = null)
        => modifierStack.Add<AddIntModifier>(value, key, priority, modifiersKeeper);
    public static SetIntModifier AddSet(this ModifierStack<int> modifierStack, int value, string key = null, int priority = 0, ModifiersKeeper modifiersKeeper = null)
        => modifierStack.Add<SetIntModifier>(value, key, priority, modifiersKeeper);

    public static SetModifier<bool> AddSet(this ModifierStack<bool> modifierStack, bool value, string key = null, int priority = 0, ModifiersKeeper modifiersKeeper = null)
        => modifierStack.Add<SetBoolModifier>(value, key, priority, modifiersKeeper);
    /// <summary>
    /// Lets bool callers pass a keeper without naming a key or order; it uses a null key and order
    /// 0.
    /// </summary>
    public static SetModifier<bool> AddSet(this ModifierStack<bool> modifierStack, bool value, ModifiersKeeper modifiersKeeper)
        => modifierStack.Add<SetBoolModifier>(value, null, 0, modifiersKeeper);
}
