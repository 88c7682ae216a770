// Stand-in for UnityEngine.Audio.AudioMixer (Unity engine): the game imports the namespace but calls none of its members.
namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
    }
}
