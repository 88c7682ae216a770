/*
 * Slides a panel from its first-seen anchored position to the anchor origin each time it is
 * enabled, after a short delay. A sound is timed around the slide's end. The start position is
 * captured on the first enable and restored on later ones, so re-enabling replays the same slide.
 */
using DG.Tweening;
using UnityEngine;

public class PanelInEffect : MonoBehaviour
{
    [SerializeField] float _duration = 0.75f;
    [SerializeField] float _delay = 0.25f;
    [SerializeField] AudioClip _soundAtEnd;

    Vector2? _initalPos = null;

    void OnEnable()
    {
        float soundLength = _soundAtEnd.length;

        // The sound starts soundLength before _duration, ignoring _delay. For example, a 0.75 s
        // duration and a 0.5 s clip start it at 0.25 s. Clips at least as long as the duration
        // play at once.
        if (_duration - soundLength > 0)
            CoroutineUtils.StartCoroutineDoAfterXSec(this, _duration - soundLength, PlaySound);
        else
            PlaySound();

        if (!_initalPos.HasValue)
        {
            _initalPos = transform.ToRectTransform().anchoredPosition;
        }
        else
        {
            transform.ToRectTransform().anchoredPosition = _initalPos.Value;
        }

        transform.ToRectTransform().DOAnchorPos(Vector3.zero, _duration)
            .SetDelay(_delay)
            .SetEase(Ease.OutQuad);
    }

    void PlaySound()
    {
        GlobalSounds.Instance.UISounds.PlaySound(_soundAtEnd);
    }
}
