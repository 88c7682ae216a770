/// <summary>
/// Lets a hero take the object; what taking does is left to each implementer.
/// </summary>
public interface ITakeable
{
    void HeroTake(Hero hero);
}
