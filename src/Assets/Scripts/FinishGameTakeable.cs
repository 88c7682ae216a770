/*
 * A pickup that ends the game when a hero takes it: it marks the current level finished, removes
 * itself and unlocks the linked achievement. While heroes stand in its collider, it shows a
 * tooltip with the Take input.
 */
using Achievements;
using TMPro;
using UnityEngine;

public class FinishGameTakeable : TakeableWithCollider
{
    [SerializeField] private TMP_Text _tooltip;
    [SerializeField] private AchievementInfo _achievement;
    
    protected override void Awake()
    {
        base.Awake();
        _tooltip.gameObject.SetActive(false);
    }

    public override void HeroTake(Hero hero)
    {
        Globals.Instance.Game.LevelsManager.SetLevelFinished();
        GameObjectFactory.Destroy(this.gameObject);
        _achievement.Unlock();
    }
    
    protected override void OnHeroInCollider(Hero hero)
    {
        _tooltip.gameObject.SetActive(true);
        // The input string and color are worked out for every hero currently in the detector, not
        // only the one that entered.
        var (input, color) = Globals.Instance.GetControlStringAndColor(_heroDetector.GetHeroesIn(), PlayerInputHandler.InputActionType.Take);
        _tooltip.GetLocalizedString().AddOrSetParameter("input", input);
        _tooltip.color = color;
    }

    protected override void OnHeroOutOfCollider(Hero hero)
    {
        // Hidden only once no hero remains, so when one hero leaves, the tooltip stays up for the
        // others.
        if (_heroDetector.HeroesState == HeroDetector.State.NoHero)
        {
            _tooltip.gameObject.SetActive(false);
        }
    }
}
