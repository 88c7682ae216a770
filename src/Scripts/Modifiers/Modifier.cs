/*
 * Modifiers change a value of type T inside a ModifierStack<T>, and each one carries a key and an
 * order set by Initialize. The stack calls Apply in ascending order, passing the running value and
 * the stack's initial value, and uses the result as the next running value. Set stores a new
 * parameter and, once the modifier is attached to a stack, notifies that stack so its cached
 * result goes stale and its listeners are told. RemoveFromStack lets holders of the untyped base
 * detach a modifier without knowing T.
 */
namespace Modifiers
{
    public abstract class Modifier
    {
        private string _key;
        private int _order;

        public string Key => _key;
        public int Order => _order;


        /// <summary>
        /// ModifierStack.Add calls this first, before Set and before attaching the stack. The key
        /// may be null. When several modifiers share a non-empty key, the stack keeps only the one
        /// with the lowest order.
        /// </summary>
        public void Initialize(string key, int order)
        {
            _key = key;
            _order = order;
        }

        public abstract void RemoveFromStack();
    }



    public abstract class Modifier<T> : Modifier
    {
        public class Args
        {
        }

        /// <summary>
        /// Stays null until ModifierStack.Add assigns it, so a Set made before attachment raises no
        /// notification.
        /// </summary>
        internal ModifierStack<T> _modifierStack;
        public ModifierStack<T> ModifierStack => _modifierStack;

        /// <summary>
        /// The second argument is the stack's initial value, not the running one, so
        /// percentage-style modifiers can refer to the base.
        /// </summary>
        internal abstract T Apply(T value, T initialValue);
        public abstract void Set(T value);

        public override void RemoveFromStack()
        {
            _modifierStack.Remove(this);
        }
    }

    public class SetModifier<T> : Modifier<T>
    {
        [UnityEngine.SerializeField]
        private T Value;

        /// <summary>
        /// Both inputs are ignored, so the output hides every modifier ordered before this one. For
        /// example, with initial 10, an add of 5 at order 0 and a set of 3 at order 1, the result
        /// is 3.
        /// </summary>
        internal override T Apply(T a, T __)
        {
            return Value;
        }

        public override void Set(T value)
        {
            // Notifies only on a real change, so repeated Set calls with the same value keep the
            // stack's cache and raise no event.
            if (!value.Equals(Value))
            {
                this.Value = value;
                _modifierStack?.NotifyStackChanged(new ModifierStack<T>.ValueChangedAction() {Modifier = this });
            }
        }
    }

    public class MultiplyFloatModifier : Modifier<float>
    {
        [UnityEngine.SerializeField] private float Value;

        internal override float Apply(float value, float __)
        {
            // Scales the running value. For example, a running value of 12 with Value 1.5 gives
            // 18.
            return value * Value;
        }

        public override void Set(float value)
        {
            if (Value == value)
            {
                return;
            }
            this.Value = value;
            _modifierStack?.NotifyStackChanged(new ModifierStack<float>.ValueChangedAction() { Modifier = this });
        }

        public float Get()
        {
            return Value;
        }
    }


    public class SetFloatModifier : SetModifier<float>
    {}

    public class AddFloatModifier : Modifier<float>
    {
        [UnityEngine.SerializeField]
        private float Value;

        internal override float Apply(float value, float __)
        {
            return value + Value;
        }

        public float GetValue() => Value;

        public override void Set(float value)
        {
            // Unlike the multiply modifier, this stores and notifies even when the value is
            // unchanged.
            Value = value;
            _modifierStack?.NotifyStackChanged(new ModifierStack<float>.ValueChangedAction() { Modifier = this});
        }
    }


    public class AddPercentageBaseFloatModifier : Modifier<float>
    {
        [UnityEngine.SerializeField]
        private float Value;

        internal override float Apply(float value, float initialValue)
        {
            // Adds a fraction of the initial value, so multipliers ordered earlier do not scale
            // this bonus. For example, initial 100, running 150 and Value 0.2 give 150 + 20 = 170.
            return value + (initialValue * Value);
        }

        public float GetValue() => Value;

        public override void Set(float value)
        {
            Value = value;
            _modifierStack?.NotifyStackChanged(new ModifierStack<float>.ValueChangedAction() { Modifier = this });
        }
    }











    public class SetIntModifier : Modifier<int>
    {
        [UnityEngine.SerializeField]
        private int Value;

        internal override int Apply(int value, int _)
        {
            // Replaces the running int outright, so anything ordered earlier has no effect.
            return Value;
        }

        public override void Set(int value)
        {
            Value = value;
            _modifierStack?.NotifyStackChanged(new ModifierStack<int>.ValueChangedAction() { Modifier = this});
        }
    }


    public class AddIntModifier : Modifier<int>
    {
        [UnityEngine.SerializeField]
        private int Value;

        internal override int Apply(int value, int _)
        {
            return value + Value;
        }

        public override void Set(int value)
        {
            Value = value;
            _modifierStack?.NotifyStackChanged(new ModifierStack<int>.ValueChangedAction() { Modifier = this});
        }
    }

    public class SetBoolModifier : SetModifier<bool>
    {}
}
