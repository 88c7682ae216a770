/*
 * Shows a robot's dialogue line through a progressive text effect and plays a voice blip every few
 * display updates. It signals OnDialogueFinished a fixed pause after the text is fully shown.
 * SetText raises OnNewDialogue and cancels a pending finish signal, so only the latest line
 * reports completion. Null or empty text clears and hides the panel.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Localization;

public class TutorialMikeDialogue : MonoBehaviour
{
    [SerializeField]
    private GameObject _talkingPanel;
    [SerializeField]
    private TMP_Text _text;
    [SerializeField]
    private TextProgressiveDisplayEffect _textDisplayEffect;
    [SerializeField]
    private float _pauseTime = 2f;
    [Header("Sounds")]
    [SerializeField]
    private AudioClip _voiceSound;
    [SerializeField]
    private Vector2 _pichMinMax = new Vector2(1f, 1.2f);
    [SerializeField]
    private Vector2Int _periodMinMax = new Vector2Int(2, 3);
    [SerializeField]
    private float _volume = 1f;
    /// <summary>
    /// Display updates left before the next blip.
    /// </summary>
    private int _toDisplayedCount;

    public System.Action<TutorialMikeDialogue> OnDialogueFinished;
    public System.Action<TutorialMikeDialogue> OnNewDialogue;

    void Awake()
    {
        _textDisplayEffect.OnDisplayFinished += OnDisplayFinished;
        _textDisplayEffect.OnDisplayNew += OnDisplayNew;
    }

    private void OnDisplayNew()
    {
        _toDisplayedCount--;
        if (_toDisplayedCount <= 0)
        {
            // Random.Range with ints excludes the max, hence the +1. The default (2, 3) gives a
            // gap of 2 or 3 updates.
            _toDisplayedCount = Random.Range(_periodMinMax.x, _periodMinMax.y + 1);
            GlobalSounds.Instance.UISounds.PlaySound(_voiceSound, volume: _volume, pitch: Random.Range(_pichMinMax.x, _pichMinMax.y));
        }
    }

    private void OnDestroy()
    {
        if (_textDisplayEffect)
        {
            _textDisplayEffect.OnDisplayFinished -= OnDisplayFinished;
        }
    }

    private void OnDisplayFinished()
    {
        // Restarting drops any earlier pending signal, so the pause runs from the latest finish.
        StopAllCoroutines();
        this.StartCoroutineDoAfterXSec(_pauseTime, () => 
        {
            OnDialogueFinished?.Invoke(this);
        });
    }

    public void SetText(LocalizedString localizedString)
    {
        StopAllCoroutines();
        OnNewDialogue?.Invoke(this);
        if (localizedString == null || localizedString.IsEmpty)
        {
            _textDisplayEffect.SetText("");
            _talkingPanel.gameObject.SetActive(false);
            return;
        }
        _textDisplayEffect.SetText(localizedString.GetLocalizedString());
        _talkingPanel.gameObject.SetActive(true);
    }
}
