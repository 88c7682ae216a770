/*
 * Shows the end-of-game screen for victory or defeat. Enable activates the object; sets colors,
 * localized title, music, an announcer line and a delayed hero voice line; animates the title with
 * DOTween; shakes gamepads; and aims a Cinemachine camera. IsFinished turns true once Update has
 * counted _stayTime down from _maxStayTime in scaled time. Disable hides the screen and dequeues
 * both music clips. Awake stores the title's starting position so each Enable can restart the
 * animation from it.
 */
using System.Linq;
using Cinemachine;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.UI;
using TMPro;

public class GameDoneStateScreen : MonoBehaviour
{
    [SerializeField]
    private float _maxStayTime = 3f;
    [SerializeField]
    private Image _backgroundImage;
    [SerializeField]
    private TMP_Text _text;
    [SerializeField]
    private AudioClip _victoryMusic;
    [SerializeField]
    private AudioClip _defeatMusic;
    [SerializeField]
    private CinemachineVirtualCamera _gameDoneCamera;

    /// <summary>
    /// False until the countdown set by Enable goes below zero.
    /// </summary>
    public bool IsFinished => _stayTime < 0f;
    private float _stayTime;
    private Vector3 _initialTextPosition;
    private Vector3 _initialTextScale;

    private void Awake()
    {
        this._initialTextPosition = this._text.transform.position;
        // The scale baseline is fixed to one rather than read from the text.
        this._initialTextScale = Vector3.one;
    }

    private void SetBackgroundColor(Color color)
    {
        // Uses a darker shade of the state color but keeps the background image's own alpha.
        this._backgroundImage.color = ColorUtils.Darken(color, 0.33f).CloneWithAlpha(this._backgroundImage.color.a);
    }

    private void SetTextColor(Color color)
    {
        this._text.color = color;
    }

    private void PlayHeroSound(float delay, HeroSoundsPlayer heroSoundsPlayer, System.Func<HeroSoundsData, AudioClip[]> selectSound)
    {
        // Stops the hero's current voice and picks the clip now, but plays it only after the
        // delay. Callers pass the announcer clip's duration, so the hero line follows the
        // announcer.
        heroSoundsPlayer.StopCurrent();
        var sound = selectSound(heroSoundsPlayer.CurrentData).TakeOneRandom();
        this.StartCoroutineDoAfterXSec(delay, () =>
        {
            heroSoundsPlayer.PlayVoiceOnGlobalsSounds(sound);
        });
    }

    private void DisplayVictory()
    {
        this.SetBackgroundColor(ColorPalette.OK);
        this.SetTextColor(ColorPalette.OK);
        _text.SetLocalizedString(new LocalizedString("Default", "VICTORY"));
        GlobalSounds.Instance.MusicPlayer.ReplacePlayIfDifferent(_victoryMusic, false);
        GlobalSounds.Instance.AnnouncerPlayer.PlayVictory();
        PlayHeroSound(GlobalSounds.Instance.AnnouncerPlayer.GetVictoryDuration(), Globals.Instance.GetOldestsPlayedSoundPlayer(), (h) => h.Win);
    }

    private void DisplayDefeat(GameDoneStateStateKind stateKind)
    {
        this.SetBackgroundColor(ColorPalette.NotOK);
        this.SetTextColor(ColorPalette.NotOK);
        // Any defeat kind other than these two leaves the title text unchanged.
        if (stateKind == GameDoneStateStateKind.Defeat)
        {
            _text.SetLocalizedString(new LocalizedString("Default", "DEFEAT"));
        }
        else if (stateKind == GameDoneStateStateKind.DefeatTimesUp)
        {
            _text.SetLocalizedString(new LocalizedString("Default", "DEFEAT_TIMESUP"));
        }
        GlobalSounds.Instance.MusicPlayer.ReplacePlayIfDifferent(_defeatMusic, false);
        GlobalSounds.Instance.AnnouncerPlayer.PlayDefeat();
        PlayHeroSound(GlobalSounds.Instance.AnnouncerPlayer.GetDefeatDuration(), Globals.Instance.GetOldestsPlayedSoundPlayer(), (h) => h.Lose);
    }

    public void Enable(GameDoneStateStateKind stateKind)
    {
        Debug.Log($"Display state screen: {stateKind}");
        this.gameObject.SetActive(true);
        _stayTime = _maxStayTime;
        if (stateKind == GameDoneStateStateKind.Victory)
        {
            this.DisplayVictory();
        } else
        {
            this.DisplayDefeat(stateKind);
        }

        // Restores position and scale because a previous Enable left the title moved and shrunk by
        // its tweens.
        _text.transform.position = _initialTextPosition;
        _text.transform.localScale = _initialTextScale;
        // Starts transparent and fades in over 2.5 s while the 3 s move and scale run.
        _text.color = _text.color.CloneWithAlpha(0f);

        float duration = 3f;
        this._text.DOFade(1f, duration - 0.5f);
        this._text.rectTransform.DOAnchorPos(new Vector2(0, 100f), duration).SetEase(Ease.OutExpo);
        // From() makes the title grow from half size to its current scale.
        this._text.rectTransform.DOScale(0.5f * Vector2.one, duration).From().SetEase(Ease.OutExpo);

        GamepadShakersManager.Instance.ShakeAll(1, 1, 1);

        this.SetCameraTarget(stateKind);
    }

    private void SetCameraTarget(GameDoneStateStateKind stateKind)
    {
        // A times-up defeat shows no close-up camera at all.
        if (stateKind ==  GameDoneStateStateKind.DefeatTimesUp)
        {
            _gameDoneCamera.enabled = false;
            return;
        }
        Transform targetTransfo;
        if (stateKind == GameDoneStateStateKind.Victory)
        {
            var boss = Globals.Instance.CurrentLevel.BossRoom.Boss;
            if (boss)
            {
                targetTransfo = boss.transform;
            } else
            {
                _gameDoneCamera.enabled = false;
                return;
            }
        } else
        {
            // Targets the hero whose recorded death is most recent. If none is found, it falls
            // back to the first hero, and with no heroes the camera is disabled.
            Hero lastDeadHero = Globals.Instance.GetAllHeroes().Where(h => h.HeroStats.LastDeathTime.HasValue).MaxBy(h => h.HeroStats.LastDeathTime.Value);
            if (!lastDeadHero)
            {
                lastDeadHero = Globals.Instance.GetAllHeroes().FirstOrDefault();
            }
            if (!lastDeadHero)
            {
                Debug.LogWarning($"No hero ?");
                _gameDoneCamera.enabled = false;
                return;
            }
            targetTransfo = lastDeadHero.transform;
        }
        Debug.Log($"Camera to look at {targetTransfo}");

        _gameDoneCamera.enabled = true;
        _gameDoneCamera.Follow = targetTransfo;
        // A smaller orthographic size frames more tightly, so a defeat shows the hero closer than
        // a victory shows the boss.
        _gameDoneCamera.m_Lens.OrthographicSize = stateKind.isVictory() ? 1f : 0.5f; 
    }

    public void Disable()
    {
        this.gameObject.SetActive(false);
        GlobalSounds.Instance.MusicPlayer.Dequeue(_victoryMusic);
        GlobalSounds.Instance.MusicPlayer.Dequeue(_defeatMusic);
    }

    private void Update()
    {
        // Uses scaled time, so a time scale of 0 freezes the countdown.
        _stayTime -= Time.deltaTime;
    }
}
