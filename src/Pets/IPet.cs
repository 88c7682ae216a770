/// <summary>
/// Implementers are handed a Hero through SetHero, which returns nothing.
/// </summary>
public interface IPet
{
    void SetHero(Hero hero);
}
