// Stand-in for UnityEngine.AudioListener (Unity engine): the component that hears; it marks where sound is heard.
namespace UnityEngine
{
    public sealed class AudioListener : Behaviour
    {
    }
}
