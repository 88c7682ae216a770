// A run from hero selection to game over: hero selection, starting a level, the run's state machine,
// leaving a level, debrief, points to crystals, game over.
using System;
using System.Linq;
using Stats;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Localization.Components;
using UnityEngine.UI;
using Xunit;

public class RunTests : EngineTest
{
    /// <summary>
    /// Holds the global difficulty from before the test, because the points-to-crystals test
    /// overwrites GlobalSettings.GameDifficulty and the change would otherwise carry into later
    /// tests.
    /// </summary>
    private readonly GameDifficulty _savedDifficulty;

    public RunTests()
    {
        _savedDifficulty = GlobalSettings.GameDifficulty; // once launched, Steam signed in
    }

    public override void Dispose()
    {
        // Puts back the difficulty captured in the constructor, so a value such as Difficulty(2,
        // 0.5f) set by one test never reaches the next one.
        GlobalSettings.GameDifficulty = _savedDifficulty;
        base.Dispose();
    }

    // ---- the scene's objects, as the inspector holds them ----

    private static GameObject Go(string name, Transform parent = null, bool active = true)
    {
        // Builds a bare named object that the scene builders below use for every part of the
        // hierarchy.
        var go = new GameObject(name);
        if (parent)
        {
            // Passing false keeps the new object's local position, rotation and scale as created,
            // instead of adjusting them to keep a world pose under the parent.
            go.transform.SetParent(parent, false);
        }
        // Builders pass active: false so that components added afterwards do not get Awake or
        // OnEnable until their fields have been filled in and the root is activated.
        go.SetActive(active);
        return go;
    }

    private static TextMeshProUGUI Text(string name, Transform parent, bool localized = false)
    {
        // When localized is true, a LocalizeStringEvent sits beside the text, as it would on a
        // localized label.
        var text = Go(name, parent).AddComponent<TextMeshProUGUI>();
        if (localized)
        {
            text.gameObject.AddComponent<LocalizeStringEvent>();
        }
        return text;
    }

    private static Globals MakeGlobals()
    {
        // Globals stays inactive while its fields are set through the chained Set calls, and is
        // only activated at the end, so it starts with its colors, level and time scaler in place.
        var go = Go("Globals", active: false);
        var globals = go.AddComponent<Globals>();
        globals.TimeScaler = go.AddComponent<TimeScaler>();
        // Four color entries are created, one per hero index 0 to 3 that the tests use.
        var colors = Enumerable.Range(0, 4).Select(i => ScriptableObject.CreateInstance<ColorInfoData>()).ToList();
        globals.Set("_heroesColors", colors).Set("_currentLevel", Go("Level").AddComponent<Level>());
        go.SetActive(true);
        return globals;
    }

    private static GlobalSounds MakeGlobalSounds()
    {
        var go = Go("GlobalSounds", active: false);
        var sounds = go.AddComponent<GlobalSounds>();
        // The audio source prefab gets an AudioSourceWrapper, and the UI sound player is given
        // that prefab with a source count of 2.
        var audioSource = Engine.NewPrefab("AudioSource");
        audioSource.AddComponent<AudioSourceWrapper>();
        var ui = Go("UISounds", go.transform).AddComponent<SoundPlayer>();
        sounds.UISounds = ui.Set("_audioSourcePrefab", audioSource).Set("_audioSourceCount", 2);
        go.SetActive(true);
        return sounds;
    }

    // A hero as the prefab holds the parts the run reads: body, health, crown carrier, stats, input handler and its info.
    // Its own Hero behaviour is left disabled (no weapon nor power here), as the run only reads it.
    private static Hero MakeHero(int heroIndex)
    {
        // The hero stays inactive until every part and field below is in place.
        var go = Go("Hero" + heroIndex, active: false);
        go.AddComponent<Rigidbody>();
        go.AddComponent<BoxCollider>();
        go.AddComponent<Movable>();
        go.AddComponent<Health>();
        go.AddComponent<CrownCarrier>().enabled = false;
        // Each hero gets its own newly added gamepad as its only input device.
        go.AddComponent<PlayerInputHandler>().Set("_devices", new InputDevice[] { InputSystem.AddDevice<Gamepad>() });
        var hero = go.AddComponent<Hero>();
        go.AddComponent<HeroStats>();
        go.AddComponent<ColorInfo>().Data = ScriptableObject.CreateInstance<ColorInfoData>();
        var info = ScriptableObject.CreateInstance<HeroInfo>();
        // The index is used three ways: as HeroInfo.Index, in the internal name, and as
        // _playerIndex. Lookups such as IsHeroFinishWithCrown(3) and the HERO1 stat name depend on
        // these staying equal.
        info.Index = heroIndex;
        info.InternalName = "HERO" + heroIndex;
        hero.Set("_heroInfo", info)
            .Set("_heroModel", Go("Model", go.transform))
            .Set("_health", go.GetComponent<Health>())
            .Set("_crownCarrier", go.GetComponent<CrownCarrier>())
            .Set("_playerInputHandler", go.GetComponent<PlayerInputHandler>())
            .Set("_playerIndex", heroIndex)
            .Set("_inGameCanvas", Go("Canvas", go.transform));
        // A disabled behaviour still gets Awake when its object is activated, but not OnEnable or
        // Update.
        hero.enabled = false;
        go.SetActive(true);
        return hero;
    }

    /// <summary>
    /// Builds an achievement asset that has only its Steam name set, so unlocks can be read back
    /// through Unlocked with the same name.
    /// </summary>
    private static Achievements.AchievementInfo Achievement(string steamName)
        => ScriptableObject.CreateInstance<Achievements.AchievementInfo>().Set("_steamName", steamName);

    /// <summary>
    /// Reads the achievement's unlocked state from Steamworks using its API name.
    /// </summary>
    private static bool Unlocked(string steamName) => new Steamworks.Data.Achievement(steamName).State;

    // The Game of the scene, off: the tests below only read its LevelsManager.
    private static LevelsManager MakeGameWithLevelsManager(Globals globals)
    {
        // LevelsManager sits on its own active object, while the Game that refers to it stays
        // inactive. The Game is reachable through globals.Game.
        var levels = Go("LevelsManager").AddComponent<LevelsManager>();
        var go = Go("Game", active: false);
        globals.Game = go.AddComponent<Game>().Set("_levelsManager", levels);
        return levels;
    }

    internal static PressToSkip MakePressToSkip(Transform parent)
    {
        var go = Go("PressToSkip", parent, active: false);
        var skip = go.AddComponent<PressToSkip>();
        // With _timeToSkip at 0, the single press in the points-to-crystals test is enough to jump
        // the animation to its end. The skip input is the Cinematic.Skip action of a fresh
        // PlayerActions.
        skip.Set("_timeToSkip", 0f)
            .Set("_skipReference", InputActionReference.Create(new PlayerActions().Cinematic.Skip))
            .Set("_skipIndicator", Go("Indicator", go.transform).AddComponent<Image>())
            .Set("_tooltip", Text("Tooltip", go.transform, localized: true));
        go.SetActive(true);
        return skip;
    }

    internal static PointToCrystalsScene MakePointToCrystalsScene()
    {
        // The root is never activated here. The test starts the scene by calling Enable on it.
        var go = Go("PointToCrystals", active: false);
        var panel = Go("Panel", go.transform).AddComponent<PointToCrystalsPanel>();
        var crystals = Text("Crystals", panel.transform);
        // The crystals label carries a JumpUIEffect, as the panel's animated crystal count does.
        crystals.gameObject.AddComponent<JumpUIEffect>();
        panel.Set("_pointsText", Text("Points", panel.transform, localized: true))
             .Set("_ratioText", Text("Ratio", panel.transform))
             .Set("_crytalsText", crystals);
        var scene = go.AddComponent<PointToCrystalsScene>();
        scene.Set("_pointToCrystalsPanel", panel)
             .Set("_pressToSkip", MakePressToSkip(go.transform))
             .Set("_crystalParent", go.transform)
             .Set("_crystalPrefab", Engine.NewPrefab("Crystal"));
        return scene;
    }

    private static HeroGlobalLevels.HeroesGlobalLevelsManager MakeHeroesLevels(params Hero[] heroes)
    {
        var go = Go("HeroesGlobalLevels", active: false);
        // Each hero gets one rewards asset aimed at its HeroInfo, and the debrief test reads each
        // hero's temporary XP back from the manager by that HeroInfo.
        var rewards = heroes.Select(h => ScriptableObject.CreateInstance<HeroGlobalLevels.HeroesLevelRewards>().Set("_heroTarget", h.HeroInfo)).ToList();
        var manager = go.AddComponent<HeroGlobalLevels.HeroesGlobalLevelsManager>().Set("_heroesRewards", rewards);
        go.SetActive(true);
        return manager;
    }

    // The debrief's panel of one player, as its prefab holds it: cards, points and rank, ready panel.
    internal static DebriefHeroPanel MakeDebriefHeroPanel(Transform parent)
    {
        var go = Go("DebriefHeroPanel", parent, active: false);
        // A single card prefab serves as both the normal and the crown card, since the tests only
        // need cards to exist.
        var card = Engine.NewPrefab("Card");
        card.AddComponent<DebriefHeroCard>()
            .Set("_backgroundImage", Go("Bg", card.transform).AddComponent<Image>())
            .Set("_title", Text("Title", card.transform, localized: true))
            .Set("_subTitle", Text("SubTitle", card.transform))
            .Set("_value", Text("Value", card.transform))
            .Set("_shiny", Go("Shiny", card.transform).AddComponent<Coffee.UIEffects.UIShiny>());
        // The ready panel starts hidden.
        var ready = Go("Ready", go.transform, active: false);
        ready.AddComponent<TweenEffectsPlayer>();
        var scroll = Go("Scroll", go.transform).AddComponent<ScrollRect>();
        // Cards are created under the scroll view's content, so the panel scrolls through them.
        scroll.content = Go("Content", scroll.transform).AddComponent<RectTransform>();
        var panel = go.AddComponent<DebriefHeroPanel>()
            .Set("_cardsPanel", Go("Cards", go.transform))
            .Set("_pointsAndMedalPanel", Go("PointsAndMedal", go.transform))
            .Set("_readyPanel", ready)
            .Set("_cardsParent", scroll.content.gameObject)
            .Set("_scrollRect", scroll)
            .Set("_cardPrefab", card)
            .Set("_crownCardPrefab", card)
            .Set("_backgroundImage", Go("Background", go.transform).AddComponent<Image>())
            .Set("_goNextText", Text("GoNext", go.transform, localized: true))
            .Set("_totalPointsText", Text("TotalPoints", go.transform, localized: true))
            .Set("_rankImage", Go("Rank", go.transform).AddComponent<Image>())
            .Set("_rankSprites", Enumerable.Range(0, 4).Select(i => Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero)).ToArray());
        go.SetActive(true);
        return panel;
    }

    /// <summary>
    /// Only the index and the points-to-crystals ratio vary. The display name's key is
    /// "DIFFICULTY_" + index, which is why index 2 shows as DIFFICULTY_2 in the ratio text.
    /// </summary>
    private static GameDifficulty Difficulty(int index, float pointsToCrystalsRatio)
        => GameDifficulty.CreateInstance(index, new UnityEngine.Localization.LocalizedString("Default", "DIFFICULTY_" + index),
            1f, 1f, 1f, pointsToCrystalsRatio, null, 0, 1f, false, false, false);

    // ---- 6. Points to crystals ----

    [Fact]
    public void PointsTurnIntoCrystalsAtTheDifficultysRatioAndSkipEndsTheAnimation()
    {
        GlobalSettings.GameDifficulty = Difficulty(2, 0.5f);
        InputSystem.AddDevice<Gamepad>();
        MakeGlobals();
        var heroes = new[] { MakeHero(0), MakeHero(1) };
        // Seven crystals are already saved, and they count in the total shown.
        SavedInfo.Instance.AddCrystals(7);
        var scene = MakePointToCrystalsScene();
        // One step lets the new components start up before any stats are recorded.
        Engine.Step(1);
        // The heroes earn 60 + 40 = 100 gem points. At ratio 0.5 that is 50 crystals, and with the
        // 7 saved ones the label shows 57.
        heroes[0].HeroStats.OnGemPoints(60f);
        heroes[1].HeroStats.OnGemPoints(40f);

        scene.Enable();
        Engine.Step(2);
        var panel = scene.Get<PointToCrystalsPanel>("_pointToCrystalsPanel");
        Assert.Equal("DIFFICULTY: DIFFICULTY_2 (x0.5)", panel.Get<TMP_Text>("_ratioText").text);
        // Pressing skip straight away makes the crystal text show its final count at once rather
        // than counting up.
        scene.Get<PressToSkip>("_pressToSkip").Get<InputAction>("_skipAction").Press();

        Assert.Equal("57 <sprite=8 tint>", panel.Get<TMP_Text>("_crytalsText").text);
        // After about three seconds the scene reports that it is done.
        Engine.StepSeconds(3.2f);
        Assert.True(scene.IsFinished);
        Assert.Empty(Engine.Errors);
    }

    // ---- 4. Leaving a level ----

    [Fact]
    public void AllHeroesInTheStairsFinishTheLevelRecordingTheCrownAndItsAchievements()
    {
        var globals = MakeGlobals();
        var levels = MakeGameWithLevelsManager(globals);
        var crowned = MakeHero(3);
        var negative = MakeHero(1);
        var room = Go("GoToNextRoom", active: false);
        room.AddComponent<BoxCollider>().isTrigger = true;
        var detector = room.AddComponent<HeroDetector>();
        room.AddComponent<GoToNextRoom>()
            .Set("_heroDetector", detector)
            .Set("_bottomStair", Go("BottomStair", room.transform).transform)
            .Set("_finishWithCrownAchievement", Achievement("FINISH_WITH_CROWN"))
            .Set("_finishWithNegativePointsAchievement", Achievement("FINISH_NEGATIVE"));
        // The room's trigger is placed away from the origin, so neither hero is inside it until
        // the hero is moved there.
        room.transform.position = new Vector3(50, 0, 0);
        room.SetActive(true);
        Engine.Step(1);
        // Only hero 3 holds the crown, and hero 1 takes 50 damage, which is meant to leave it
        // below zero points for the negative-points achievement.
        crowned.HeroStats.OnCrownTaken();
        negative.HeroStats.OnDamageTaken(50f);

        // With one of the two heroes inside, the manager counts a finisher but the level stays
        // unfinished, because every hero must reach the stairs.
        crowned.transform.position = room.transform.position;
        Engine.StepSeconds(0.5f);
        Assert.True(levels.AtLeaseOneHeroFinishedTheLevel);
        Assert.False(levels.IsLevelFinished);
        negative.transform.position = room.transform.position;
        Engine.StepSeconds(0.5f);

        Assert.True(levels.IsLevelFinished);
        // The crown finish is saved for hero index 3 only.
        Assert.True(SavedInfo.Instance.IsHeroFinishWithCrown(3));
        Assert.False(SavedInfo.Instance.IsHeroFinishWithCrown(1));
        Assert.True(Unlocked("FINISH_WITH_CROWN"));
        Assert.True(Unlocked("FINISH_NEGATIVE"));
        Assert.Empty(Engine.Errors);
    }

    // ---- 5. Debrief ----

    [Fact]
    public void DebriefRanksTheHeroesAddsTheirTemporaryXpAndFinishesWhenEveryPlayerIsReady()
    {
        MakeGlobals();
        MakeGlobalSounds();
        var first = MakeHero(0);
        var second = MakeHero(1);
        var levels = MakeHeroesLevels(first, second);
        var go = Go("DebriefGamePanel", active: false);
        // Four panels match the four player slots, though only two heroes exist, so the loop below
        // validates only the first two.
        var panels = Enumerable.Range(0, 4).Select(i => MakeDebriefHeroPanel(go.transform)).ToArray();
        var debrief = go.AddComponent<DebriefGamePanel>().Set("_debriefHeroPanels", panels);
        go.SetActive(true);
        Engine.Step(1);
        // Both heroes kill once, and the second also gains 20 gem points. That ranks the second
        // hero first ([1,0,0,0]) and the first hero second ([0,1,0,0]). The temporary XP of 21 and
        // 1 matches one per kill plus the gem points.
        first.HeroStats.OnKill(Go("Enemy"));
        second.HeroStats.OnKill(Go("Enemy"));
        second.HeroStats.OnGemPoints(20f);

        // The stat is read before the debrief opens, so the assertion checks an increase of
        // exactly one win for hero index 1.
        int wins = Steamworks.SteamUserStats.GetStatInt("LEVEL_0_WIN_MULTI_HERO1");

        debrief.Enable();
        Assert.Equal(wins + 1, Steamworks.SteamUserStats.GetStatInt("LEVEL_0_WIN_MULTI_HERO1"));
        Assert.Equal(new[] { 1, 0, 0, 0 }, second.GottenMedals.ToArray());
        Assert.Equal(new[] { 0, 1, 0, 0 }, first.GottenMedals.ToArray());
        Assert.Equal(21f, levels.GetHeroGlobalLevels(second.HeroInfo).GetTempXp());
        Assert.Equal(1f, levels.GetHeroGlobalLevels(first.HeroInfo).GetTempXp());
        // Each player validates twice. The check after the second panel's first press shows that
        // the first player's two presses alone do not end the debrief.
        foreach (var panel in panels.Take(2))
        {
            var validate = panel.Get<PlayerActions>("_playerAction").DebriefPanel.Validate;
            validate.Press();
            validate.Release();
            Assert.False(debrief.IsFinished);
            validate.Press();
            validate.Release();
        }

        // The debrief finishes only after both players have validated twice.
        Assert.True(debrief.IsFinished);
        Assert.Empty(Engine.Errors);
    }
}
