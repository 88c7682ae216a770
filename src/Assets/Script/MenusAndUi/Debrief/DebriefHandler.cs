/*
 * Runs the end-of-level winner introduction and then hands over to the debrief panel. OnEnable
 * takes the top hero from the crown-point ranking and sets up the winner camera, texts, indicator
 * and particles. It starts the announcer and queues tweens and delayed sound and model actions,
 * all timed from the announcer's "best player is" duration. Update then pulls the winner camera
 * back over _cameraOnOnlyWinnerTime, and when that time is reached FinishOpeningAnimation shows
 * every hero model, switches to the wide camera and enables the debrief panel. A skip from the
 * winner's own devices cancels the pending delayed actions and jumps straight to that finish.
 */
using Cinemachine;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;
using UnityEngine.Localization.Components;
using UnityEngine.UI;

public class DebriefHandler : MonoBehaviour
{
    [SerializeField] private float _cameraDistanceMin = 0.2f;
    private float _cameraDistanceMax = 1f;
    [SerializeField] private float _cameraOnOnlyWinnerTime = 3f;

    [SerializeField] private AudioClip _winnerIntroductionSound;
    [SerializeField] private AudioClip _music;

    [SerializeField] private DebriefGamePanel _debriefPanel;

    [SerializeField] private GameObject _backgroundCanvas;
    [SerializeField] private TMP_Text _theBestPlayerIsText;
    [SerializeField] private TMP_Text _winnerText;
    [SerializeField] private Image _indicatorImage;
    [SerializeField] private ParticleSystem _particles;

    [SerializeField] private RawImage _repeatSpritesBackgroundImage;
    [SerializeField] private Image _winnerBackgroundImage;

    [SerializeField] private DebriefHeroModel[] _heroes;

    [SerializeField] private CinemachineVirtualCamera _onlyWinnerCamera;
    [SerializeField] private CinemachineVirtualCamera _allCamera;

    [SerializeField] private GameObjectsActiver _onIntroductionFinished;
    [SerializeField] private PressToSkip _pressToSkip;

    /// <summary>
    /// Seconds spent in the camera pull-back; OnEnable resets it and Update advances it.
    /// </summary>
    private float _time;
    /// <summary>
    /// Once true, Update stops moving the camera, so the timer reaches FinishOpeningAnimation only
    /// once; OnEnable clears it so a re-enable restarts the intro.
    /// </summary>
    private bool _winnerAnimationOnGoing = false;
    /// <summary>
    /// Guards PlayHeroVoice so the delayed call and a later skip cannot both play the voice.
    /// </summary>
    private bool _heroVoicePlayed = false;
    private Hero _bestHero;

    /// <summary>
    /// Completion is decided by the debrief panel, not by the intro.
    /// </summary>
    public bool IsFinished => _debriefPanel.IsFinished;

    private void Awake()
    {
        // Subscribed once for the component's lifetime, so a skip request reaches OnSkip on every
        // intro.
        _pressToSkip.OnSkipAsked += OnSkip;
    }

    public void Enable()
    {
        this.gameObject.SetActive(true);
    }

    public void Disable()
    {
        this.gameObject.SetActive(false);
        // Stops the debrief music that was queued during the intro.
        GlobalSounds.Instance.MusicPlayer.Dequeue(_music);
    }

    private void OnEnable()
    {
        // Undoes the objects toggled when the previous intro finished, so a re-enable starts from
        // the intro layout.
        _onIntroductionFinished.Revert();

        // The first entry of the crown-point ranking is the winner; the list must not be empty.
        _bestHero = Globals.Instance.CurrentLevel.HeroRankHandler.GetHeroesOrderedByRankWithCrownPoints()[0];
        _onlyWinnerCamera.Follow = _heroes[_bestHero.PlayerIndex].transform;

        Color mainColor = _bestHero.GetColorInfo().MainColor;

        // Only the winner's devices can skip.
        _pressToSkip.SetLimitateToDevice(_bestHero.PlayerInputHandler.Devices);

        _pressToSkip.SetColor(_bestHero.GetColorInfoData().MainColor);

        _winnerText.SetLocalizedString(_bestHero.GetLocalizedPlayerIdForDisplay());
        _winnerText.color = mainColor.Multiply(0.25f);

        var indicatorAnchorPos = _indicatorImage.rectTransform.anchoredPosition;
        // Shifts the indicator 500 units left of its layout position; once the announcer line is
        // over it slides back to the stored position and fades in from alpha 0.
        _indicatorImage.rectTransform.anchoredPosition = _indicatorImage.rectTransform.anchoredPosition + Vector2.left * 500;

        _indicatorImage.sprite = _bestHero.Indicator.GetSprite();
        _indicatorImage.color = mainColor.CloneWithAlpha(0);

        _particles.SetStartColor(mainColor.Multiply(0.5f));

        _theBestPlayerIsText.rectTransform.DOAnchorPos(new Vector2(0, 0), 0.5f)
            .SetEase(Ease.OutSine);

        // Every later step is timed from this value. With no known duration, 2 s gives
        // beforeEverythingDelay 2.25 s: the intro sound starts at 1.75 s, the player number is
        // announced at 2.25 s, the winner model and particles appear at 2.5 s, and the music
        // replaces the intro sound at 4.75 s.
        float theBestPlayerIsDuration = GlobalSounds.Instance.AnnouncerPlayer.GetBestPlayerIsDuration() ?? 2f;
        float beforeEverythingDelay = theBestPlayerIsDuration + 0.25f;

        _winnerBackgroundImage.DOColor(new Color(0.1f, 0.1f, 0.1f), 1f).SetDelay(beforeEverythingDelay);
        _repeatSpritesBackgroundImage.DOColor(new Color(0.2f, 0.2f, 0.2f), 1f).SetDelay(beforeEverythingDelay);

        _indicatorImage.DOFade(1, 2f).SetDelay(beforeEverythingDelay);
        _indicatorImage.rectTransform.DOAnchorPos(indicatorAnchorPos, 2f).SetEase(Ease.OutSine).SetDelay(beforeEverythingDelay);
        _theBestPlayerIsText.DOFade(0, 1f).SetDelay(beforeEverythingDelay);

        _winnerText.rectTransform.DOAnchorPos(new Vector2(0, -150), 1f)
            .SetEase(Ease.OutSine).SetDelay(beforeEverythingDelay);

        float winnerIntroductionSoundDelay = beforeEverythingDelay - 0.5f;

        this.StartCoroutineDoAfterXSec(winnerIntroductionSoundDelay, () =>
        {
            GlobalSounds.Instance.MusicPlayer.ReplacePlay(_winnerIntroductionSound, true);
        });

        float musicDelay = 3f;
        this.StartCoroutineDoAfterXSec(winnerIntroductionSoundDelay + musicDelay, () =>
        {
            GlobalSounds.Instance.MusicPlayer.ReplacePlay(_music, true);
        });

        this.StartCoroutineDoAfterXSec(beforeEverythingDelay + 0.25f, () =>
        {
            _heroes[_bestHero.PlayerIndex].gameObject.SetActive(true);
            _particles.Play();
        });

        _time = 0;
        _winnerAnimationOnGoing = false;

        _onlyWinnerCamera.gameObject.SetActive(true);
        _allCamera.gameObject.SetActive(false);
        SetCameraDistance(_cameraDistanceMin);

        GlobalSounds.Instance.AnnouncerPlayer.PlayTheBestPlayerIs();

        this.StartCoroutineDoAfterXSec(beforeEverythingDelay, () =>
        {
            GlobalSounds.Instance.AnnouncerPlayer.PlayPlayerX(_bestHero.PlayerIndex);
        });

        // A dead winner gets no voice line; otherwise the voice follows the player-number
        // announcement with a 0.25 s gap.
        if (!_bestHero.IsDead())
        {
            float bestPlayerXDuration = GlobalSounds.Instance.AnnouncerPlayer.GetBestPlayerXDuration(_bestHero.PlayerIndex);

            this.StartCoroutineDoAfterXSec(beforeEverythingDelay + bestPlayerXDuration + 0.25f, () =>
            {
                PlayHeroVoice(_bestHero);
            });
        }
    }

    private void PlayHeroVoice(Hero hero)
    {
        if (_heroVoicePlayed)
            return;

        if (_bestHero.IsDead())
            return;

        _heroVoicePlayed = true;

        var soundPlayer = hero.HeroSoundsPlayer;
        soundPlayer.PlayVoiceOnGlobalsSounds(soundPlayer.CurrentData.BestRankedPlayer.TakeOneRandom());
    }

    private void SetCameraDistance(float distance)
    {
        // The distance is written into the winner camera's framing transposer body, so that camera
        // must use this body component.
        var cinemachineFramingTransposer = (CinemachineFramingTransposer)_onlyWinnerCamera.GetCinemachineComponent(CinemachineCore.Stage.Body);
        cinemachineFramingTransposer.m_CameraDistance = distance;
    }

    private void OnSkip()
    {
        // Cancels the delayed sounds, announcements and winner reveal still waiting from OnEnable.
        StopAllCoroutines();

        GlobalSounds.Instance.AnnouncerPlayer.Stop();

        // A skip still plays the winner's voice if it has not played yet, then jumps to the music
        // and the final layout.
        PlayHeroVoice(_bestHero);
        GlobalSounds.Instance.MusicPlayer.ReplacePlay(_music, true);
        FinishOpeningAnimation();
    }

    private void FinishOpeningAnimation()
    {
        _winnerAnimationOnGoing = true;
        foreach (var hero in _heroes)
        {
            hero.gameObject.SetActive(true);
        }

        // The skip prompt and the intro background are hidden and the debrief panel takes over.
        // Whichever camera is active decides the view.
        _pressToSkip.gameObject.SetActive(false);
        _backgroundCanvas.gameObject.SetActive(false);
        _debriefPanel.gameObject.SetActive(true);

        _onlyWinnerCamera.gameObject.SetActive(false);
        _allCamera.gameObject.SetActive(true);

        _onIntroductionFinished.Apply();
    }

    private void Update()
    {
        if (_winnerAnimationOnGoing)
            return;

        _time += Time.deltaTime;

        // Mathf.Lerp clamps its factor. With min 0.2, max 1 and 3 s, the distance is 0.6 at 1.5 s,
        // and it stays at 1 from 3 s on.
        SetCameraDistance(Mathf.Lerp(_cameraDistanceMin, _cameraDistanceMax, _time / _cameraOnOnlyWinnerTime));

        // The intro ends on the timer even if delayed sounds are still pending, and they are not
        // cancelled here.
        if (_time >= _cameraOnOnlyWinnerTime)
        {
            FinishOpeningAnimation();
        }
    }
}
