/*
 * Holds a modifier whose Apply returns its first argument unchanged and ignores the second, and
 * whose Set does nothing.
 */
namespace Modifiers
{
    public static class ModifiresCalculators
    {
        public class ArgsCallBack<TArgs> : Modifier<TArgs>
        {
            internal override TArgs Apply(TArgs value, TArgs _)
            {
                return value;
            }

            public override void Set(TArgs value)
            {
            }
        }
    }
}
