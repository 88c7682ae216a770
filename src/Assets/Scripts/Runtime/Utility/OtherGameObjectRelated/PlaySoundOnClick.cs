using UnityEngine;

/// <summary>
/// Play a sound when an UI clic event is raised
/// </summary>
[RequireComponent(typeof(UIEventsStates))]
public class PlaySoundOnClick : MonoBehaviour
{
    /// <summary>
    /// The audio clip to play on click from UI event
    /// </summary>
    [SerializeField]
	private AudioClip _audioClip;

	private void Start()
	{
		// The component is required, so GetComponent finds it here.
		GetComponent<UIEventsStates>().OnClick += OnClick;
	}

    private void OnClick(UIEventsStates states)
    {
        GlobalSounds.Instance.UISounds.PlayImportantSound(_audioClip);
    }
}
