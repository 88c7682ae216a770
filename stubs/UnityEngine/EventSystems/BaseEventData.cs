// Stand-in for UnityEngine.EventSystems.AbstractEventData and BaseEventData (Unity UI): the data sent with an event.
namespace UnityEngine.EventSystems
{
    public abstract class AbstractEventData
    {
    }

    public class BaseEventData : AbstractEventData
    {
        private readonly EventSystem _eventSystem;

        public BaseEventData(EventSystem eventSystem)
        {
            _eventSystem = eventSystem;
        }
    }
}
