/*
 * The end-of-game recap. Initialize sets the win or lose title, fills the hero cards in medal
 * order and writes a localized recap with the time and record. It then reports the game end to the
 * global stats. When the panel is enabled, it animates the title, the recap, the cards one second
 * apart, then the buttons. Every tween is kept so SkipAnimation can complete them. Initialize has
 * to run before the panel is enabled, because the animation reads the sorted heroes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Localization;

public class GameOverRecapPanel : MonoBehaviour
{
    [SerializeField]
    TMPro.TMP_Text _title;
    [SerializeField]
    GameObject _recapTextPanel;
    [SerializeField]
    TMPro.TMP_Text _recapText;
    [SerializeField]
    GameOverRecapHeroCard[] _cards;
    [SerializeField]
    GameObject _buttonsPanel;
    
    bool _skipAnimation;

    List<Hero> _heroesSortedByFinalRank;
    List<Tween> _tweens;
    
    public void Initialize(bool isVictory)
    {
        _title.SetLocalizedString(new LocalizedString("Default", isVictory ? "GAMEOVER_TITLE_WIN" : "GAMEOVER_TITLE_LOSE"));
        _title.color = isVictory ? ColorPalette.OK : ColorPalette.NotOK;

        _heroesSortedByFinalRank = Globals.Instance.GetHeroesSortedByMedals().ToList();
        
        for (int i = 0; i < _cards.Length; i++)
        {
            // Cards beyond the number of heroes are left uninitialized and stay transparent during
            // the animation.
            if (i < _heroesSortedByFinalRank.Count)
                _cards[i].InitializeWith(_heroesSortedByFinalRank[i], i);
        }

        GameDifficulty difficulty = GlobalSettings.GameDifficulty;
        
        float timeTaken = Globals.Instance.GameTime.GetGameElapsedTime();

        if (isVictory)
        {
            // The old record is read before SetBestTimeForDifficulty runs, so the text can still
            // show it; the returned flag picks the old-record or current-record wording.
            var currentRecord = SavedInfo.Instance.GetBestTimeForDifficulty(difficulty);
            bool beatRecord = SavedInfo.Instance.SetBestTimeForDifficulty(difficulty, timeTaken);

            LocalizedString oldRecordLoc = null;
            if (currentRecord != null)
            {
                oldRecordLoc = new LocalizedString("Default", beatRecord ? "GAMEOVER_OLD_RECORD" : "GAMEOVER_CURRENT_RECORD");
                oldRecordLoc.AddOrReplaceParameter("value", currentRecord);
            }
            
            var recapLoc = new LocalizedString("Default", "GAMEOVER_VICTORY_RECAP");
            // new_record is an empty string when no record was beaten, and old_record_value stays
            // null when there was no previous record.
            recapLoc.AddOrSetParameters(new Dictionary<string, object>
            {
                {"difficulty", GlobalSettings.GameDifficulty.LocalizedName},
                {"time", timeTaken},
                {"new_record", beatRecord ? (object)new LocalizedString("Default", "GAMEOVER_NEW_RECORD") : ""},
                {"old_record_value", oldRecordLoc},
            });
            _recapText.SetLocalizedString(recapLoc);
        }
        else
        {
            var recapLoc = new LocalizedString("Default", "GAMEOVER_DEFEAT_RECAP");
            recapLoc.AddOrSetParameters(new Dictionary<string, object>
            {
                {"difficulty", difficulty.LocalizedName},
                {"level", Globals.Instance.CurrentLevel.Generator2D.Data.Title},
            });
            _recapText.SetLocalizedString(recapLoc);
        }
            

        
        // If the stats instance is absent, nothing is reported.
        GlobalGameStats.GlobalGameStatsInstancier.Instance?.RegisterGameEnd(timeTaken, isVictory, _heroesSortedByFinalRank[0]);
    }

    void OnEnable()
    {
        PlayAnimation();
    }

    void PlayAnimation()
    {
        _tweens = new List<Tween>();

        float startTweensDuration = 1f;
        
        _title.rectTransform.anchoredPosition = new Vector2(0, -500);
        // The title rises from 500 units below over 1 s while fading in over 0.5 s.
        _tweens.Add(_title.rectTransform.DOAnchorPos(new Vector2(0, 0), startTweensDuration).SetEase(Ease.OutBounce));

        _title.alpha = 0;
        _tweens.Add(_title.DOFade(1, startTweensDuration*0.5f));

        float recapDelay = 1f;
        
        var recap = _recapTextPanel.GetComponent<CanvasGroup>();
        recap.alpha = 0;
        _tweens.Add(recap.DOFade(1, 1f).SetDelay(startTweensDuration));

        float heroesCardsInterval = 1f;
        float cardsAnimationlenght = 0;
        
        for (int i = 0; i < _cards.Length; i++)
        {
            _cards[i].PanelCanvasGroup.alpha = 0;
            if (i < _heroesSortedByFinalRank.Count)
            {
                // With a 1 s title and a 1 s recap delay, card i starts fading at 2 + i seconds:
                // three heroes give 2, 3 and 4 s.
                float delayTo = startTweensDuration + recapDelay + i * heroesCardsInterval;
                
                _tweens.Add(_cards[i].PanelCanvasGroup.DOFade(1, 1).SetDelay(delayTo));
                cardsAnimationlenght = delayTo;
            }

            if (i == 0)
            {
                var player = _cards[i].Hero.HeroSoundsPlayer;
                // The top-ranked hero's card plays one of its best-ranked voice lines.
                player.PlayVoiceOnGlobalsSounds(player.CurrentData.BestRankedPlayer.TakeOneRandom());

            }
        }

        // The buttons appear one interval after the last card starts: 5 s with three heroes.
        cardsAnimationlenght += heroesCardsInterval;
        
        var buttons = _buttonsPanel.GetComponent<CanvasGroup>();
        // The buttons panel stays inactive until DisplayButtons runs, so it cannot be clicked
        // while its fade is still pending.
        _buttonsPanel.gameObject.SetActive(false);
        
        CoroutineUtils.StartCoroutineDoAfterXSec(this, cardsAnimationlenght, DisplayButtons);
        buttons.alpha = 0;
        _tweens.Add(_buttonsPanel.GetComponent<CanvasGroup>().DOFade(1, 0.5f).SetDelay(cardsAnimationlenght));
        
        // A skip requested while the panel was inactive is applied as soon as the animation is
        // built.
        if (_skipAnimation)
            SkipAnimation();
    }

    void DisplayButtons()
    {
        _buttonsPanel.gameObject.SetActive(true);
    }
    
    public void SkipAnimation()
    {
        // While the panel is inactive there are no tweens to complete, so the request is
        // remembered for OnEnable.
        if (!isActiveAndEnabled)
        {
            _skipAnimation = true;
            return;
        }
        
        foreach (Tween tween in _tweens)
        {
            tween.Complete();
        }
        
        // Stops the pending button coroutine and shows the buttons right away.
        StopAllCoroutines();
        DisplayButtons();
    }
}
