/// <summary>
/// Three values: one victory and two defeat kinds, DefeatTimesUp apart from plain Defeat.
/// </summary>
public enum GameDoneStateStateKind
{
    Victory,
    Defeat,
    DefeatTimesUp
}
