/*
 * Holds an ordered set of modifiers and folds them over an initial value to produce a final value.
 * The result is cached until a change notification marks it stale or a different initial value is
 * requested. Other stacks can be linked in: their modifiers join the computation, and their change
 * events are forwarded through this stack's own OnStackChanged. Listeners receive the kind of
 * change and the value that was cached before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Modifiers
{
    public class ModifierStack<T> : IDisposable
    {
        public abstract class StackChangedAction { }

        public class ModifierAddedAction : StackChangedAction
        {
            public IEnumerable<Modifier<T>> AddedModifier { get; internal set; }
        }
        public class ModifierRemovedAction : StackChangedAction
        {
            public IEnumerable<Modifier<T>> RemovedModifier { get; internal set; }
        }
        public class ValueChangedAction : StackChangedAction
        {
            public Modifier<T> Modifier;
        }

        public class LinkChangedAction : StackChangedAction { }

        public class OnStackChangedEventArgs
        {
            public T PreviousStackChangeComputedValue { get; private set; }
            public StackChangedAction Action { get; private set; }

            public OnStackChangedEventArgs(T computedValue, StackChangedAction action)
            {
                this.PreviousStackChangeComputedValue = computedValue;
                this.Action = action;
            }
        }



        /// <summary>
        /// Holds only this stack's own modifiers, in insertion order. Remove and RemoveAll act on
        /// this list alone, never on linked stacks.
        /// </summary>
        private List<Modifier<T>> _stack;
        private List<ModifierStack<T>> _linkedWith;


        private T _lastGivenInitialValue;
        private T _computedValue;
        /// <summary>
        /// Starts true so the first cached Compute always calculates, whatever the initial value
        /// is.
        /// </summary>
        private bool _corrupted;


        public event Action<ModifierStack<T>, OnStackChangedEventArgs> OnStackChanged;

        public ModifierStack()
        {
            _stack = new();
            _corrupted = true;

            _linkedWith = new();
        }

        public void Dispose()
        {
            RemoveAllLinkedWith(false);
        }


        /// <summary>
        /// The cache is marked stale before the event fires, so a handler that calls Compute gets a
        /// fresh result. The event args carry the value cached before this change, which is
        /// default(T) if nothing was computed yet.
        /// </summary>
        internal void NotifyStackChanged(StackChangedAction action)
        {
            _corrupted = true;
            OnStackChanged?.Invoke(this, new (_computedValue, action));
        }

        private T Compute(IEnumerable<Modifier<T>> modifiers, T initialValue)
        {
            // OrderBy is stable, so modifiers with equal order keep enumeration order: own
            // modifiers in insertion order first, then each linked stack's.
            modifiers = modifiers.OrderBy(m => m.Order);

            List<Modifier<T>> keep = new List<Modifier<T>>();

            foreach (var modifier in modifiers)
            {
                // Keeps the first modifier per non-empty key in sorted order, so the lowest order
                // wins; null or empty keys are never merged. For example, [a@2, a@0, none@1]
                // becomes a@0 then none@1.
                if (string.IsNullOrEmpty(modifier.Key) || !keep.Any(m => m.Key == modifier.Key))
                {
                    keep.Add(modifier);
                }
            }

            T value = initialValue;
            foreach (var m in keep)
            {
                value = m.Apply(value, initialValue);
            }

            return value;
        }

        /// <summary>
        /// Enumerates lazily: own modifiers first, then each linked stack's, recursively through
        /// that stack's own links.
        /// </summary>
        private IEnumerable<Modifier<T>> GetModifiers()
        {
            foreach (var m in _stack)
            {
                yield return m;
            }
            foreach(var l in _linkedWith)
            {
                foreach (var m in l.GetModifiers())
                {
                    yield return m;
                }
            }
        }

        public T Compute(T initialValue, bool keepInCache = true)
        {
            // Bypasses the cache completely, neither reading nor updating it.
            if (!keepInCache)
            {
                return Compute(GetModifiers(), initialValue);
            }

            // A new initial value also forces a recompute, because the cached result depends on
            // it.
            if(_corrupted || !_lastGivenInitialValue.Equals(initialValue))
            {
                _lastGivenInitialValue = initialValue;
                
                _computedValue = Compute(GetModifiers(), initialValue);
                _corrupted = false;
            }
            return _computedValue;
        }

        private void Add(Modifier<T> modifier)
        {
            _stack.Add(modifier);
            NotifyStackChanged(new ModifierAddedAction() { AddedModifier = modifier.Yield() });
        }

        /// <summary>
        /// Builds M through its parameterless constructor. Set runs before the stack is attached,
        /// so it raises no event and the only notification is the ModifierAddedAction. The keeper,
        /// if given, records the modifier for later bulk removal.
        /// </summary>
        public M Add<M>(T value= default, string key = null, int order = 0, ModifiersKeeper modifiersKeeper = null) where M : Modifier<T>
        {
            M modifier = Activator.CreateInstance<M>();
            modifier.Initialize(key, order);
            modifier.Set(value);
            modifier._modifierStack = this;
            Add(modifier);
            if(modifiersKeeper != null)
            {
                modifiersKeeper.AddModifier(modifier);
            }
            return modifier;
        }

        private bool NoCallbackRemove(Modifier<T> modifier)
        {
            return _stack.Remove(modifier);
        }

        public void Remove(Modifier<T> modifier)
        {
            // Raises an event only when the modifier was actually in this stack's own list.
            if (NoCallbackRemove(modifier))
            {
                NotifyStackChanged(new ModifierRemovedAction() { RemovedModifier = modifier.Yield() });
            }
        }

        /// <summary>
        /// Matches keys against own modifiers only. The matches are copied to a list before removal
        /// so _stack is not changed while being enumerated. All removals share one event, and the
        /// method returns whether anything was removed.
        /// </summary>
        public bool RemoveAll(string key)
        {
            bool removed = false;
            List<Modifier<T>> list = _stack.Where(s => s.Key == key).CloneCollection().ToList();
            foreach (var modifier in list)
            {
                removed = true;
                NoCallbackRemove(modifier);
            }
            if(removed)
            {
                NotifyStackChanged(new ModifierRemovedAction() { RemovedModifier = list });
            }
            return removed;
        }

        /// <summary>
        /// Re-raises a linked stack's change as this stack's own. This marks the cache stale and
        /// passes the change on to stacks linked to this one.
        /// </summary>
        private void OnLinkStackChanged(ModifierStack<T> stack, OnStackChangedEventArgs args)
        {
            NotifyStackChanged(args.Action);
        }

        public void AddLink(ModifierStack<T> other)
        {
            _linkedWith.Add(other);
            other.OnStackChanged += OnLinkStackChanged;
            // An empty linked stack cannot change the result, so no event is raised for it.
            if(other.GetModifiers().Any())
            {
                NotifyStackChanged(new LinkChangedAction());
            }
        }

        public void RemoveLink(ModifierStack<T> other)
        {
            other.OnStackChanged -= OnLinkStackChanged;
            _linkedWith.Remove(other);
            if (other.GetModifiers().Any())
            {
                NotifyStackChanged(new LinkChangedAction());
            }
        }

        /// <summary>
        /// Dispose passes false, so disposal unsubscribes from every link without notifying
        /// listeners.
        /// </summary>
        private void RemoveAllLinkedWith(bool triggerEvent = true)
        {
            foreach (var other in _linkedWith)
            {
                other.OnStackChanged -= OnLinkStackChanged;
            }

            _linkedWith.Clear();
            if(triggerEvent)
            {
                NotifyStackChanged(new LinkChangedAction());
            }
        }

        /// <summary>
        /// Searches linked stacks too, unlike RemoveAll.
        /// </summary>
        public IEnumerable<Modifier<T>> GetModifiersWithKey(string key)
        {
            return GetModifiers().Where(m => m.Key == key);
        }
    }
}
