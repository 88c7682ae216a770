/*
 * In Awake, plays one clip through the current level's sound player, either as an important sound
 * or as a normal one.
 */
using UnityEngine;

public class PlayAudioClipAtAwake : MonoBehaviour
{
    [SerializeField]
    private AudioClip _audioClip;
    [SerializeField]
    [Tooltip("If null: play on camera")]
    private Transform _positionTransform;
    [SerializeField]
    private bool _isImportant;

    private void Awake()
    {
        // Stays null when no transform is set, which per the tooltip makes the sound play on the
        // camera.
        Vector3? position = null;
        if (_positionTransform)
        {
            position = _positionTransform.position;
        }

        if (_isImportant)
        {
            Globals.Instance.CurrentLevel.SoundPlayer.PlayImportantSound(_audioClip, position);
        }
        else
        {
            Globals.Instance.CurrentLevel.SoundPlayer.PlaySound(_audioClip, position);
        }
    }
}
