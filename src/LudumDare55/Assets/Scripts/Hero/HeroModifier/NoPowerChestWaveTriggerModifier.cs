/// <summary>
/// Adds a set entry of -1 to the hero's trap chest chance at initialization.
/// </summary>
public class NoPowerChestWaveTriggerModifier: HeroModifier
{
    public override void Initialize(Hero hero)
    {
        base.Initialize(hero);
        hero.ChanceToHaveTrapChestModifiers.AddSet(-1, null, 4);
    }
}
