/*
 * Drives the game-over sequence. Enable records the result in the save, unlocks victory
 * achievements, applies the win or lose objects, fills the recap and shows the XP panel. Closing
 * the XP panel opens the shop, and closing the shop plays the win or lose timeline. A skip request
 * jumps that timeline to its end and finishes the recap animation.
 */
using System;
using System.Linq;
using Achievements;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;

public class GameOverScene : MonoBehaviour
{
    [Header("Xp")]
    [SerializeField]
    HeroGlobalLevels.HeroesLevelsPanels _heroesLevels;
    
    [Header("Shop")]
    [SerializeField]
    ShopPanelsUI _shopPanelsUI;
    [SerializeField]
    Button _closeShopButton;
    [SerializeField]
    GameObjectsActiver _onShopClosed;

    [Header("Timeline")]
    [SerializeField]
    PlayableDirector _winTimeline;
    [SerializeField]
    PlayableDirector _loseTimeline;

    [Header("Others")]
    [SerializeField]
    GameObjectsActiver _onWin;
    [SerializeField]
    GameObjectsActiver _onLose;
    [SerializeField]
    GameOverRecapPanel _recapPanel;

    [Header("Achievements")]
    [SerializeField]
    AchievementInfo[] _difficultyAchievements;
    [SerializeField]
    AchievementInfo _onePlayerAchievement;
    
    [SerializeField]
    AchievementInfo _multiplayerAchievement;

    [SerializeField]
    PressToSkip _pressToSkip;

    bool _isVictory;
    public bool IsFirstVictoryForDifficulty { get; private set; }
    
    void Awake()
    {
        _closeShopButton.onClick.AddListener(OnShopCloseButtonClicked);
        _pressToSkip.OnSkipAsked += OnSkipAsked;
        // Closing the XP panel is what leads to the shop, through OnXpClosed.
        _heroesLevels.OnAllClosed += OnXpClosed;
    }

  

    void OnShopCloseButtonClicked()
    {
        // sinon ça n'est pas déclenché...
        _shopPanelsUI.gameObject.SetActive(false);
        _onShopClosed.Apply();
        if (_isVictory)
            _winTimeline.Play();
        else
            _loseTimeline.Play();
    }
    
    public void Enable(bool victory)
    {
        _isVictory = victory;
        
        var difficulty = GlobalSettings.GameDifficulty;
        var currentBestTime = SavedInfo.Instance.GetBestTimeForDifficulty(difficulty);
        // This is read before _recapPanel.Initialize, which can store this game's time as the new
        // best, so it reflects the state before this game.
        IsFirstVictoryForDifficulty = currentBestTime == null;

        // The save changes below are made inside this lock, which is disposed at the end of the
        // block.
        using (var v = SavedInfo.Instance.GetSaveLock())
        {
            gameObject.SetActive(true);
            if (victory)
            {
                UnlockVictoryAchievements();
                foreach (Hero h in Globals.Instance.GetAllHeroes())
                    SavedInfo.Instance.SetHeroFinishedTheGame(h.HeroInfo.Index);
            }
            else
                SavedInfo.Instance.SetHasLost();
        }

        if (_isVictory)
            _onWin.Apply();
        else
            _onLose.Apply();
        
        _recapPanel.Initialize(_isVictory);
        _heroesLevels.gameObject.SetActive(true);
    }

    void OnXpClosed()
    {
        _heroesLevels.gameObject.SetActive(false);
        
        _shopPanelsUI.gameObject.SetActive(true);
    }

    void OnSkipAsked()
    {
        var timeline = _isVictory ? _winTimeline : _loseTimeline;
        // Setting time to duration jumps the timeline to its final frame.
        timeline.time = timeline.duration;

        _recapPanel.SkipAnimation();

        _pressToSkip.gameObject.SetActive(false);

    }
    
    void UnlockVictoryAchievements() {
        int diffIndex = GlobalSettings.GameDifficulty.Index;
        // The difficulty index selects the achievement: index 3 with only three entries logs a
        // warning and unlocks nothing.
        if (diffIndex >= _difficultyAchievements.Length)
            Debug.LogWarning("No achievement for that difficulty");
        else
            _difficultyAchievements[diffIndex].Unlock();

        // Exactly one hero counts as solo; any other count unlocks the multiplayer achievement.
        if (Globals.Instance.GetAllHeroes().Count() == 1)
            _onePlayerAchievement.Unlock();
        else
            _multiplayerAchievement.Unlock();
    }

    [Button]
    public void EnableVictory()
    {
        Enable(true);
    }
    [Button]
    public void EnableDefeat()
    {
        Enable(false);
    }
    
}
