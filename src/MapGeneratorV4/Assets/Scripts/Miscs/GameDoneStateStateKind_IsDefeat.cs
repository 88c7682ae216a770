/// <summary>
/// Classifies GameDoneStateStateKind values: Defeat and DefeatTimesUp count as defeat, and only
/// Victory counts as victory.
/// </summary>
public static class GameDoneStateStateKindExtension
{
    public static bool IsDefeat(this GameDoneStateStateKind stateKind)
    {
        return (stateKind == GameDoneStateStateKind.Defeat || stateKind == GameDoneStateStateKind.DefeatTimesUp);
    }

    public static bool isVictory(this GameDoneStateStateKind stateKind)
    {
        return (stateKind == GameDoneStateStateKind.Victory);
    }
}
