/*
 * Turns a computer in the spawn room into something a hero can take, and shows a localized "use"
 * prompt while a hero is near. The base class reports heroes entering and leaving, and each report
 * refreshes the prompt. Taking it breaks the mesh apart, plays sounds, removes it from the hero's
 * takeables, destroys this component and unlocks an achievement.
 */
using System;
using UnityEngine;
using UnityEngine.Localization;

public class SpawnRoomTakeableComputer : TakeableWithCollider
{
    [SerializeField] private MeshSplitter _meshSplitter;
    [SerializeField] private AudioClip _soundOnTake;
    [SerializeField] private TMPro.TMP_Text _tooltip;
    [SerializeField] private Achievements.AchievementInfo _onTakeAchievement;
    public override void HeroTake(Hero hero)
    {
        // Splitting runs before this component is destroyed, so the mesh pieces still get made.
        _meshSplitter.Split();
        Globals.Instance.CurrentLevel.SoundPlayer.PlaySound(_soundOnTake, transform.position);
        hero.HeroSoundsPlayer.PlayLose(true);
        // The hero has to drop this from its takeables first, or it would keep a reference to a
        // destroyed component.
        hero.SetNotTakeable(this);
        GameObjectFactory.Destroy(this);

        _onTakeAchievement.Unlock();
    }

    /// <summary>
    /// Clears the prompt when no hero is in range. Otherwise it builds the prompt with the Take
    /// input key and tint of the heroes in range.
    /// </summary>
    private void UpdateTooltip()
    {
        LocalizedString tooltip;
        if (_heroDetector.HeroesState == HeroDetector.State.NoHero)
            tooltip = null;
        else
        {
            var (key, tintColor) = Globals.Instance.GetControlStringAndColor(_heroDetector.GetHeroesIn(), PlayerInputHandler.InputActionType.Take);
            tooltip = new LocalizedString("Default", "CONTROL_USE_COMPUTER");
            tooltip.AddOrSetParameter("input", key);
            _tooltip.color = tintColor;
        }

        _tooltip.SetLocalizedString(tooltip);
    }

    protected override void OnHeroInCollider(Hero hero)
    {
        base.OnHeroInCollider(hero);

        // Runs after the base handler, so the hero has already been added as a takeable when the
        // prompt appears.
        UpdateTooltip();
    }

    protected override void OnHeroOutOfCollider(Hero hero)
    {
        base.OnHeroOutOfCollider(hero);

        UpdateTooltip();
    }
}
