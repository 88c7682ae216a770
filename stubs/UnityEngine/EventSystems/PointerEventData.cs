// Stand-in for UnityEngine.EventSystems.PointerEventData (Unity UI): the pointer's state sent with pointer events.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1,
            Middle = 2
        }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public int pointerId { get; set; }

        public Vector2 position { get; set; }

        public Vector2 delta { get; set; }

        public Vector2 pressPosition { get; set; }

        public Vector2 scrollDelta { get; set; }

        public InputButton button { get; set; } = InputButton.Left;

        public int clickCount { get; set; }

        public float clickTime { get; set; }

        public bool eligibleForClick { get; set; }

        public GameObject pointerEnter { get; set; }

        public GameObject pointerPress { get; set; }

        public List<GameObject> hovered { get; } = new List<GameObject>();
    }
}
