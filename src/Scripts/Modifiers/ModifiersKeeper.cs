/*
 * Records modifiers created through ModifierStack.Add with a keeper, so their owner can later
 * detach all of them at once or only those on one stack.
 */
using System.Collections.Generic;
using System.Linq;

namespace Modifiers
{
    public class ModifiersKeeper
    {
        private List<Modifier> _modifiers = new ();

        public void ClearAllInstantiated()
        {
            // Each modifier removes itself from its own stack, raising that stack's removal event,
            // before the list is emptied.
            foreach (var _ in _modifiers)
            {
                _.RemoveFromStack();
            }
            _modifiers.Clear();
        }

        public void RemoveModifierInstanciatedOn<T>(ModifierStack<T> modifierStack)
        {
            // The matches are copied to a list first, so _modifiers can be changed inside the
            // loop.
            List<Modifier<T>> affectedModifiers = _modifiers.OfType<Modifier<T>>().Where(m => m.ModifierStack == modifierStack).ToList();
            foreach (Modifier<T> modifier in affectedModifiers)
            {
                modifierStack.Remove(modifier);
                _modifiers.Remove(modifier);
            }
        }

        internal T AddModifier<T>(T modifier) where T : Modifier
        {
            _modifiers.Add(modifier);
            return modifier;
        }
    }
}
