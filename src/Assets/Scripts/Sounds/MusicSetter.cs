/*
 * Pushes its clip onto the global MusicPlayer when enabled; if _automaticUnqueue is set and the
 * push happened, it removes the clip on disable or destroy.
 */
using UnityEngine;

public class MusicSetter : MonoBehaviour
{
    [SerializeField] private AudioClip _audioClip;
    [SerializeField] private bool _automaticUnqueue;

    private bool _pushed;

    private void OnDestroy()
    {
        DequeueIfPushed();
    }

    private void OnEnable()
    {
        PlayMusic();
    }

    private void OnDisable()
    {
        DequeueIfPushed();
    }

    private void PlayMusic()
    {
        // False when the clip was already playing, so this object never removes it.
        _pushed = GlobalSounds.Instance.MusicPlayer.QueuePlayIfDifferent(_audioClip);
        Debug.Log($"{GameObjectUtils.GetFullPath(gameObject)} : Music {_audioClip}: {_pushed}");
    }

    private void DequeueIfPushed()
    {
        if (_pushed && _automaticUnqueue)
        {
            Debug.Log($"{GameObjectUtils.GetFullPath(gameObject)} : Music unpushed");
            GlobalSounds.Instance.MusicPlayer.Dequeue(_audioClip);
            // Reset so the OnDestroy that follows OnDisable does not dequeue a second time.
            _pushed = false;
        }
        else
        {
            Debug.Log($"{GameObjectUtils.GetFullPath(gameObject)} : Music NOT unpushed");
        }
    }
}
