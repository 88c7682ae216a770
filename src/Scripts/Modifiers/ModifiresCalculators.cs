using System;

namespace Modifiers
{
    public static class ModifiresCalculators
    {
        public class ArgsCallBack<TArgs> : Modifier<TArgs>
        {
            private Func<TArgs, TArgs> _callBack;

            internal override TArgs Apply(TArgs value, TArgs _)
            {
                return _callBack != null ? _callBack(value) : value;
            }

            public override void Set(TArgs value)
            {
            }

            public void SetCallBack(Func<TArgs, TArgs> callBack)
            {
                _callBack = callBack;
                _modifierStack?.NotifyStackChanged(new ModifierStack<TArgs>.ValueChangedAction() { Modifier = this });
            }
        }
    }
}
