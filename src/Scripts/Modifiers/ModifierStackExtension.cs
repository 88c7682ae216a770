namespace Modifiers
{
    public static class ModfierStackExtension
    {
        public static MultiplyFloatModifier AddMultiply(this ModifierStack<float> modifierStack, float value, string key = null, int order =0, ModifiersKeeper modifiersKeeper = null)
            => modifierStack.Add<MultiplyFloatModifier>(value, key, order, modifiersKeeper);
        public static AddPercentageBaseFloatModifier AddPercentageBase(this ModifierStack<float> modifierStack, float value, string key = null, int order = 0, ModifiersKeeper modifiersKeeper = null)
           => modifierStack.Add<AddPercentageBaseFloatModifier>(value, key, order, modifiersKeeper);
        public static SetModifier<float> AddSet(this ModifierStack<float> modifierStack, float value, string key = null, int order = 0, ModifiersKeeper modifiersKeeper = null)
            => modifierStack.Add<SetFloatModifier>(value, key, order, modifiersKeeper);
        public static AddFloatModifier AddAdd(this ModifierStack<float> modifierStack, float value, string key = null, int order = 0, ModifiersKeeper modifiersKeeper = null)
            => modifierStack.Add<AddFloatModifier>(value, key, order, modifiersKeeper);



        public static AddIntModifier AddAdd(this ModifierStack<int> modifierStack, int value, string key = null, int order = 0, ModifiersKeeper modifiersKeeper = null)
            => modifierStack.Add<AddIntModifier>(value, key, order, modifiersKeeper);
        public static SetIntModifier AddSet(this ModifierStack<int> modifierStack, int value, string key = null, int order = 0, ModifiersKeeper modifiersKeeper = null)
            => modifierStack.Add<SetIntModifier>(value, key, order, modifiersKeeper);

        public static SetModifier<bool> AddSet(this ModifierStack<bool> modifierStack, bool value, string key = null, int order = 0, ModifiersKeeper modifiersKeeper = null)
            => modifierStack.Add<SetBoolModifier>(value, key, order, modifiersKeeper);
    }
}
