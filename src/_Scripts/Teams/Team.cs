/// <summary>
/// The two sides, Hero and Enemy, that other code can tell apart.
/// </summary>
public enum Team
{
    Hero,
    Enemy
}
