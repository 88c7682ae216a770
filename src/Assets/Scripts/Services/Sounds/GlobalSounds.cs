/*
 * Keeps one GlobalSounds object across scene loads and publishes it as Instance, exposing the
 * shared sound players and the clip volume table.
 */
using UnityEngine;
using UnityEngine.Audio;

public class GlobalSounds : MonoBehaviour
{
    public static GlobalSounds Instance;

    public SoundPlayer UISounds;
    public MusicPlayer MusicPlayer;
    public AudioClipVolumes Volumes;

    public AnnouncerPlayer AnnouncerPlayer;
    private void Awake()
    {
        // A second copy destroys itself before Initialize or the Instance assignment run, so the
        // first copy stays in place.
        if (FindObjectsOfType<GlobalSounds>().Length > 1)
        {
            DestroyImmediate(this.gameObject);
            return;
        }

        Volumes.Initialize();
        DontDestroyOnLoad(this.gameObject);
        Instance = this;
    }
}
