// Stand-in for NaughtyAttributes.EButtonEnableMode (NaughtyAttributes): when an inspector button can be pressed.
namespace NaughtyAttributes
{
    public enum EButtonEnableMode
    {
        Always,
        Editor,
        Playmode
    }
}
