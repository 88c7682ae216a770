/*
 * Asset holding one difficulty setting's parameters. CreateInstance builds such an asset at
 * runtime, and GetLocalizedDetails turns it into a multi-line localized summary. The summary
 * always shows the crystals ratio. Other settings appear only when they differ from their neutral
 * value, with ratios colored green when easier for the player and red when harder.
 */
using AYellowpaper.SerializedCollections;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Tables;

[CreateAssetMenu(fileName = "GameDifficulty", menuName = "ScriptableObjects/GameDifficulty")]
public class GameDifficulty : ScriptableObject
{
    public int Index;
    public LocalizedString LocalizedName;
    public float HealthRatio;
    public float EnemyCountRatio;
    public float BossHealthRatio;
    public float PointsToCrytalsRatio;
    public int CurseCount;
    /// <summary>
    /// Null means no time limit, and the summary then omits it.
    /// </summary>
    public SN<float> TimeLimit = (float?)null;
    public float HealDropRatio = 1;
    public bool HarderBoss;
    public bool NoContinue;
    public bool BossAttackInObjectiveRoom;


    /// <summary>
    /// This hides ScriptableObject.CreateInstance by name and calls the generic one inside it. The
    /// parameter order differs from the field order: timelimit comes before curseCount.
    /// </summary>
    public static GameDifficulty CreateInstance(int index, LocalizedString name, float healthRatio, float enemyCountRatio, float bossHealthRatio, float pointsToCrytalsRatio, float? timelimit, int curseCount, float healDropRatio, bool harderBoss, bool noContinue, bool BossAttackInObjectiveRoom)
    {
        var instance = CreateInstance<GameDifficulty>();
        instance.Index = index;
        instance.LocalizedName = name;
        instance.HealthRatio = healthRatio;
        instance.EnemyCountRatio = enemyCountRatio;
        instance.BossHealthRatio = bossHealthRatio;
        instance.PointsToCrytalsRatio = pointsToCrytalsRatio;
        instance.TimeLimit = timelimit;
        instance.CurseCount = curseCount;
        instance.HealDropRatio = healDropRatio;
        instance.HarderBoss = harderBoss;
        instance.NoContinue = noContinue;
        instance.BossAttackInObjectiveRoom = BossAttackInObjectiveRoom;
        return instance;
    }


    /// <summary>
    /// Resolves one entry from the Default table. The named parameter is set only when parameterKey
    /// is non-empty, so value is ignored otherwise. The color parameter is set only when a color is
    /// given. Lines are joined with CRLF, and no separator goes before the first line.
    /// </summary>
    private string AddLocalizedLine(string currentDetail, string localizedKey, string parameterKey = null, object value = null, Color? color = null)
    {
        LocalizedString localized = new LocalizedString("Default", localizedKey);
        if (!string.IsNullOrEmpty(parameterKey))
        {
            localized.AddOrSetParameter(parameterKey, value);
        }

        if (color != null)
        {
            localized.AddOrSetParameter("color", color.Value.GetColorBaliseValue());
        }

        string text = localized.GetLocalizedString();

        if (!string.IsNullOrEmpty(currentDetail))
        {
            currentDetail += "\r\n";
        }
        currentDetail += text;
        return currentDetail;
    }

    public string GetLocalizedDetails()
    {
        string res = "";

        // Color.Lerp clamps its factor, so a ratio of 0 shows white, 0.25 halfway to green, and
        // 0.5 or more full green.
        res = AddLocalizedLine(res, "DIFFICULTY_DETAILS_CRYSTALS", "ratio", PointsToCrytalsRatio, Color.Lerp(Color.white, Color.green, PointsToCrytalsRatio / 0.5f));

        // This is an exact float comparison, so any value other than exactly 1 is listed. Below 1
        // is green, as easier, and above 1 is red.
        if (HealthRatio != 1)
        {
            res = AddLocalizedLine(res, "DIFFICULTY_DETAILS_ENEMIES_LIFE", "ratio", HealthRatio, HealthRatio < 1 ? Color.green : Color.red);
        }

        if (EnemyCountRatio != 1)
        {
            res = AddLocalizedLine(res, "DIFFICULTY_DETAILS_ENEMIES_COUNT", "ratio", EnemyCountRatio, EnemyCountRatio < 1 ? Color.green : Color.red);
        }

        if (BossHealthRatio != 1)
        {
            res = AddLocalizedLine(res, "DIFFICULTY_DETAILS_BOSS_LIFE", "ratio", BossHealthRatio, BossHealthRatio < 1 ? Color.green : Color.red);
        }

        // The curse line has no color parameter.
        if (CurseCount > 0)
        {
            res = AddLocalizedLine(res, "DIFFICULTY_DETAILS_CURSE_COUNT", "count", CurseCount);
        }

        if (HealDropRatio != 1)
        {
            // The color is reversed here: a ratio above 1 means more heal drops, so it is green.
            res = AddLocalizedLine(res, "DIFFICULTY_DETAILS_HEAL_DROP_RATIO", "ratio", HealDropRatio, HealDropRatio > 1 ? Color.green : Color.red);
        }

        if (HarderBoss)
        {
            res = AddLocalizedLine(res, "DIFFICULTY_DETAILS_HARDER_BOSS");
        }

        if (BossAttackInObjectiveRoom)
        {
            res = AddLocalizedLine(res, "DIFFICULTY_DETAILS_BOSS_ATTACK_YOU");
        }

        if (TimeLimit.HasValue)
        {
            // The limit is passed as its raw stored number, with no conversion.
            res = AddLocalizedLine(res, "DIFFICULTY_DETAILS_TIME_LIMIT", "value", TimeLimit.Value);
        }


        if (NoContinue)
        {
            res = AddLocalizedLine(res, "DIFFICULTY_DETAILS_NO_CONTINUE");
        }



        return res;
    }
}
