// Stand-in for UnityEngine.AudioClip (Unity engine): a sound asset that knows its name and length; no sample data.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public int samples { get; private set; }

        public int channels { get; private set; }

        public int frequency { get; private set; }

        // Seconds the clip lasts: its samples at its frequency.
        public float length => frequency > 0 ? (float)samples / frequency : 0f;

        // Made by AudioClip.Create, as in Unity (tests make clips this way).
        private AudioClip()
        {
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip
            {
                name = name,
                samples = lengthSamples,
                channels = channels,
                frequency = frequency
            };
        }

        // The stand-in holds no sample data, so there is nothing to free.
        public bool UnloadAudioData() => true;
    }
}
