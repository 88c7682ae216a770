/*
 * Keeps, per hero HUD slot, a stack of tooltips in which the most recently queued one is shown;
 * removing it reveals the previous one, and an empty stack shows the crown indicator instead.
 * Entries are small info objects that compare by content through IsEqualTo, so a new object for
 * the same text or amelioration replaces an earlier one instead of piling up.
 * InGameHeroTooltipKeeper holds one entry per player index and, while active, mirrors those
 * entries onto each player's tooltip panel, applying all of them when switched on and withdrawing
 * them when switched off.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;

public abstract class InGameHeroTooltipInfo
{
    /// <summary>
    /// Default equality is identity; subclasses compare their payload so that separately created
    /// infos can match.
    /// </summary>
    public virtual bool IsEqualTo(InGameHeroTooltipInfo other)
    {
        return ReferenceEquals(this, other);
    }
}
public class InGameHeroTooltipTextInfo : InGameHeroTooltipInfo
{
    public LocalizedString LocalizedString;

    public override bool IsEqualTo(InGameHeroTooltipInfo other)
    {
        if (other is InGameHeroTooltipTextInfo textInfo == false)
        {
            return false;
        }
        // Matches only on the same LocalizedString instance.
        return ReferenceEquals(LocalizedString, textInfo.LocalizedString);
    }
}
public class InGameHeroTooltipAmeliorationInfo : InGameHeroTooltipInfo
{
    public HeroAmelioration HeroAmelioration;
    public bool Taken;

    public override bool IsEqualTo(InGameHeroTooltipInfo other)
    {
        if (other is InGameHeroTooltipAmeliorationInfo ameliorationInfo == false)
        {
            return false;
        }
        // Taken is ignored, so a taken and an untaken entry for the same amelioration count as
        // equal and replace each other.
        return HeroAmelioration == ameliorationInfo.HeroAmelioration;
    }
}
public class InGameHeroTooltip : MonoBehaviour
{
    [SerializeField] private HeroCrownIndicator _crownIndicator;
    [SerializeField] private TMP_Text _text;
    [SerializeField] private HeroAmeliorationUIOnSelect _heroAmeliorationUIOnSelect;
    Hero _hero;

    private void Awake()
    {
        SetNothing();
    }

    public void SetHero(Hero hero)
    {
        _hero = hero;
        _crownIndicator.SetHero(hero);
    }

    private void HideAmeliorationTooltip()
    {
        if(_heroAmeliorationUIOnSelect.isActiveAndEnabled)
        {
            _heroAmeliorationUIOnSelect.GetComponent<TweenEffectsPlayer>().PlayHideAnimation();
        }
    }

    void SetText(LocalizedString text)
    {
        _crownIndicator.gameObject.SetActive(false);
        HideAmeliorationTooltip();
        _text.SetLocalizedString(text);
        _text.gameObject.SetActive(true);
    }

    void SetAmelioration(HeroAmelioration heroAmelioration, bool taken = true)
    {
        Debug.Log($"Hero tooltip - SetAmelioration");
        _crownIndicator.gameObject.SetActive(false);
        _text.gameObject.SetActive(false);
        _heroAmeliorationUIOnSelect.SetAmelioration(_hero, heroAmelioration);
        // Untaken ameliorations are drawn dimmed at 0.75 alpha, taken ones at full opacity.
        _heroAmeliorationUIOnSelect.GetComponent<CanvasGroup>().alpha = taken ? 1 : 0.75f;
        _heroAmeliorationUIOnSelect.GetComponent<TweenEffectsPlayer>().PlayEntryAnimation();
    }

    public void PlayAmeliorationTaken()
    {
        if (_heroAmeliorationUIOnSelect.isActiveAndEnabled)
        {
            _heroAmeliorationUIOnSelect.GetComponent<TweenEffectsPlayer>().DoAnimation("Selected");
        }
    }

    void SetNothing()
    {
        Debug.Log($"Hero tooltip - SetNothing");
        _text.gameObject.SetActive(false);
        HideAmeliorationTooltip();
        _crownIndicator.gameObject.SetActive(true);
    }

    /// <summary>
    /// Tooltip stack; its last element is the one displayed, and the list holds no two entries that
    /// are IsEqualTo each other.
    /// </summary>
    List<InGameHeroTooltipInfo> _tooltips = new List<InGameHeroTooltipInfo>();

    public InGameHeroTooltipInfo QueueTooltip(InGameHeroTooltipInfo tooltipInfo)
    {
        if (tooltipInfo == null)
        {
            Debug.LogWarning($"Null is not handled");
            return tooltipInfo;
        }

        // Dont update if the tooltip is already displayed right now
        if (tooltipInfo.IsEqualTo(GetTooltipToDisplay()))
        {
            // The new object is not stored, but because removal matches by IsEqualTo, the returned
            // object can still remove the displayed entry later.
            return tooltipInfo;
        }

        // Moves a matching entry to the top: with [A, B], queuing a copy of A gives [B, A'] and
        // displays A'.
        if (_tooltips.Any(t => t.IsEqualTo(tooltipInfo)))
        {
            _tooltips.RemoveAll(t => t.IsEqualTo(tooltipInfo));
        }
        _tooltips.Add(tooltipInfo);

        UpdateDisplay();
        return tooltipInfo;
    }

    public void RemoveTooltip(InGameHeroTooltipInfo tooltipInfo)
    {
        // Read before removal because only a change of the top entry needs a redraw; removing a
        // lower entry leaves the display as it is.
        var needToUpdateDisplay = tooltipInfo.IsEqualTo(GetTooltipToDisplay());

        _tooltips.RemoveAll(t => t.IsEqualTo(tooltipInfo));
        
        if(needToUpdateDisplay)
        {
            UpdateDisplay();
        }
    }

    public InGameHeroTooltipInfo QueueTextTooltip(LocalizedString localizedString)
    {
        return QueueTooltip(new InGameHeroTooltipTextInfo{ LocalizedString = localizedString });
    }
    public InGameHeroTooltipInfo QueueUpgradeTooltip(HeroAmelioration heroAmelioration, bool taken)
    {
        return QueueTooltip(new InGameHeroTooltipAmeliorationInfo { HeroAmelioration = heroAmelioration, Taken = taken });
    }

    InGameHeroTooltipInfo GetTooltipToDisplay()
    {
        return _tooltips.LastOrDefault();
    }

    public void UpdateDisplay()
    {
        var tooltip = GetTooltipToDisplay();
        if (tooltip == null)
        {
            SetNothing();
            return;
        }

        // Test each type, cast it and update display
        switch(tooltip)
        {
            case InGameHeroTooltipAmeliorationInfo ameliorationTooltipInfo:
                SetAmelioration(ameliorationTooltipInfo.HeroAmelioration, ameliorationTooltipInfo.Taken);
                break;
            case InGameHeroTooltipTextInfo textTooltipInfo:
                SetText(textTooltipInfo.LocalizedString);
                break;
            default:
                Debug.LogError($"Not handled type {tooltip.GetType()}");
                break;
        }
    }
}
/// <summary>
/// One slot per Hero.PlayerIndex; a null slot means that player has no tooltip from this keeper.
/// </summary>
public class InGameHeroTooltipKeeper
{
    List<InGameHeroTooltipInfo> _infos = new List<InGameHeroTooltipInfo>();

    /// <summary>
    /// While false, SetInfo only records entries and no panel is touched.
    /// </summary>
    bool _isActive = false;

    private void SetInfo(Hero hero, InGameHeroTooltipInfo tooltipInfo)
    {
        // Pads with nulls up to the player's index; for example, PlayerIndex 2 on an empty list
        // adds three slots.
        while(_infos.Count <= hero.PlayerIndex)
        { 
            _infos.Add(null);
        }

        var oldInfo = _infos[hero.PlayerIndex];
        _infos[hero.PlayerIndex] = tooltipInfo;

        // If set to active, we update associated panel
        if (_isActive)
        {
            var tooltip = Globals.Instance.CurrentLevel.GetInGameHeroTooltip(hero.PlayerIndex);
            // An equal re-set leaves the panel as it is, so it neither re-queues nor redraws.
            if (oldInfo != null && oldInfo.IsEqualTo(tooltipInfo))
            {
                return;
            }

            if (oldInfo != null)
            {
                tooltip.RemoveTooltip(oldInfo);
            }
            if (tooltipInfo != null)
            {
                tooltip.QueueTooltip(tooltipInfo);
            }
        }
    }

    public void SetTextForHero(Hero hero, LocalizedString text)
    {
        SetInfo(hero, new InGameHeroTooltipTextInfo { LocalizedString = text });
    }
    public void SetAmeliorationForHero(Hero hero, HeroAmelioration heroAmelioration)
    {
        // Taken stays false, so this amelioration is shown dimmed.
        SetInfo(hero, new InGameHeroTooltipAmeliorationInfo { HeroAmelioration = heroAmelioration });
    }
    public void ApplyAll()
    {
        for (var i = 0; i < _infos.Count; i++)
        {
            var info = _infos[i];
            if (info != null)
            {
                var tooltip = Globals.Instance.CurrentLevel.GetInGameHeroTooltip(i);
                tooltip.QueueTooltip(info);
            }
        }
    }
    public void RevertAll()
    {
        // Returns without doing anything when there is no Globals instance or current level to
        // remove tooltips from.
        if(!Globals.Instance || !Globals.Instance.CurrentLevel)
        {
            return;
        }

        for (var i = 0; i < _infos.Count; i++)
        {
            var info = _infos[i];
            if (info != null)
            {
                var tooltip = Globals.Instance.CurrentLevel.GetInGameHeroTooltip(i);
                tooltip.RemoveTooltip(info);
            }
        }
    }

    public void ResetHero(Hero hero)
    {
        SetInfo(hero, null);
    }

    /// <summary>
    /// Switching on queues every stored entry on its player's panel; switching off removes them
    /// from the panels but keeps them stored for the next activation.
    /// </summary>
    public void SetActive(bool active)
    {
        _isActive = active;
        if (_isActive)
        {
            ApplyAll();
        } else
        {
            RevertAll();
        }
    }
}
