// Stand-in for UnityEngine.EventSystems.PointerEventData (Unity UI): the pointer's state sent with pointer events.
namespace UnityEngine.EventSystems
{
    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left = 0
        }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public InputButton button { get; set; } = InputButton.Left;
    }
}
