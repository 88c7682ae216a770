// Stand-in for NaughtyAttributes.ButtonAttribute (NaughtyAttributes): an inspector button for a method; changes nothing at run time.
using System;

namespace NaughtyAttributes
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public class ButtonAttribute : Attribute
    {
        public ButtonAttribute(string text = null, EButtonEnableMode enabledMode = EButtonEnableMode.Always)
        {
            Text = text;
            SelectedEnableMode = enabledMode;
        }

        public string Text { get; }

        public EButtonEnableMode SelectedEnableMode { get; }
    }
}
