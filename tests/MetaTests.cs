// Save and load, shop, cheat codes, options, hero global levels, global stats, achievements.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Achievements;
using GlobalGameStats;
using Steamworks;
using HeroGlobalLevels;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.Localization;
using UnityEngine.Localization.Components;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test drives SavedInfo, GlobalSettings, PlayerPrefs or SteamUserStats. Several tests call
/// NewProcess before asserting, so they check what was persisted rather than what is in memory.
/// </summary>
public class MetaTests : EngineTest
{
    // A new start of the game: SavedInfo's static state is built again as its static initializer does
    // (its save writer at this test's data path, the save loaded).
    private static void NewProcess()
    {
        typeof(SavedInfo).GetField("_saveWritter", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, SaveWritterFactory.GetSaveWritter("save"));
        // A new Instance drops all in-memory changes, so assertions after NewProcess see only what
        // the save file kept.
        SavedInfo.Instance = SavedInfo.Load();
    }

    /// <summary>
    /// The save sits in a folder per Steam id under this test's DataPath.
    /// </summary>
    private string SaveFile => Path.Combine(DataPath, "STEAM_" + SteamClient.SteamId, "save");

    [Fact]
    public void ChangesUnderTheSaveLockAreWrittenObfuscatedOnReleaseAndComeBackAfterARestart()
    {
        // Inside the lock nothing is written: the file is checked to be absent before the using
        // block ends.
        using (SavedInfo.Instance.GetSaveLock())
        {
            SavedInfo.Instance.AddCrystals(25);
            SavedInfo.Instance.UnlockTeleporters();
            Assert.False(File.Exists(SaveFile));
        }
        // The file exists once the lock is disposed. Its raw text is read before NewProcess
        // reloads the save and is then checked not to hold the field name _crystals.
        string written = File.ReadAllText(SaveFile);

        NewProcess();

        Assert.DoesNotContain("_crystals", written);
        Assert.Equal(25, SavedInfo.Instance.Crystals);
        Assert.True(SavedInfo.Instance.TeleportersUnlocked);
        Assert.Empty(Engine.Errors);
    }

    /// <summary>
    /// When rect is set, the RectTransform is added before parenting; SetParent with false keeps
    /// the local position, rotation and scale.
    /// </summary>
    private static GameObject Child(GameObject parent, string name, bool rect = true)
    {
        GameObject go = new GameObject(name);
        if (rect)
        {
            go.AddComponent<RectTransform>();
        }
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    /// <summary>
    /// Adds LocalizeStringEvent and then TextMeshProUGUI, and returns whichever of them T names.
    /// </summary>
    private static T Text<T>(GameObject parent, string name) where T : Component
    {
        GameObject go = Child(parent, name);
        go.AddComponent<LocalizeStringEvent>();
        go.AddComponent<TextMeshProUGUI>();
        return go.GetComponent<T>();
    }

    // The scene's GlobalSounds with its UI sound player, and the EventSystem.
    private static void MenuScene()
    {
        new GameObject("EventSystem").AddComponent<EventSystem>();
        GameObject source = Engine.NewPrefab("AudioSource");
        source.AddComponent<AudioSource>();
        source.AddComponent<AudioSourceWrapper>();
        GameObject go = new GameObject("GlobalSounds");
        // The object is inactive while UISounds is assigned, so GlobalSounds wakes with it set.
        go.SetActive(false);
        GlobalSounds sounds = go.AddComponent<GlobalSounds>();
        sounds.UISounds = go.AddComponent<SoundPlayer>().Set("_audioSourcePrefab", source).Set("_audioSourceCount", 2);
        go.SetActive(true);
    }

    private static AchievementInfo Achievement(string steamName) => ScriptableObject.CreateInstance<AchievementInfo>().Set("_steamName", steamName);

    /// <summary>
    /// The asset name and the localized name key are both the type name; achievement may be null
    /// and conditions may be empty.
    /// </summary>
    private static T Unlockable<T>(int cost, AchievementInfo achievement = null, params UnlockableCondition[] conditions) where T : Unlockable
    {
        T unlockable = ScriptableObject.CreateInstance<T>();
        unlockable.name = typeof(T).Name;
        return unlockable.Set("_cost", cost).Set("_name", new LocalizedString("Unlockables", typeof(T).Name))
            .Set("_linkedAchievement", achievement).Set("_conditions", conditions.ToList());
    }

    /// <summary>
    /// The hero's Index, and its Name under the key HERO_&lt;index&gt; in the Heroes table.
    /// </summary>
    private static HeroInfo Hero(int index) => ScriptableObject.CreateInstance<HeroInfo>().Set("Index", index).Set("Name", new LocalizedString("Heroes", "HERO_" + index));

    /// <summary>
    /// A prefab with every field that ShopElementUI is given: a button with an image, an icon with
    /// a sinus move, and title, condition and cost texts under their parents. The particle system
    /// sits on a child without a RectTransform.
    /// </summary>
    private static GameObject ShopElementPrefab()
    {
        GameObject prefab = Engine.NewPrefab("ShopElement");
        prefab.AddComponent<RectTransform>();
        GameObject image = Child(prefab, "Image");
        GameObject icon = Child(image, "Icon");
        GameObject texts = Child(prefab, "Texts");
        GameObject cost = Child(prefab, "Cost");
        Button button = prefab.AddComponent<Button>();
        button.image = prefab.AddComponent<Image>();
        prefab.AddComponent<UIEventsStates>();
        prefab.AddComponent<ShopElementUI>().Set("_button", button).Set("_buttonEffectOnActive", prefab.AddComponent<ButtonEffectOnActive>())
            .Set("_imageParent", image.transform).Set("_iconImage", icon.AddComponent<Image>()).Set("_iconSinusMove", icon.AddComponent<SinusoidMove>())
            .Set("_textsParent", texts.transform).Set("_title", Text<TMP_Text>(texts, "Title")).Set("_unlockCondition", Text<TMP_Text>(texts, "Condition"))
            .Set("_costBackground", cost.AddComponent<Image>()).Set("_cost", Text<TMP_Text>(cost, "Cost"))
            .Set("_buyParticleSystem", Child(prefab, "Particles", false).AddComponent<ParticleSystem>());
        return prefab;
    }

    [Fact]
    public void AClickInTheShopBuysAnAffordableUnlockableAndNotOneTooDearOrWhoseConditionFails()
    {
        MenuScene();
        // With 150 crystals, hero costs 100, dear costs 500, and afterTutorial costs 10 but needs
        // the tutorial completed.
        SavedInfo.Instance.AddCrystals(150);
        HeroUnlockable hero = Unlockable<HeroUnlockable>(100, Achievement("ACH_HERO_1")).Set("_heroInfo", Hero(1));
        CoinsOnBossUnlockable dear = Unlockable<CoinsOnBossUnlockable>(500);
        TeleporterUnlockable afterTutorial = Unlockable<TeleporterUnlockable>(10, null, new TutorialCompletedCondition());
        GameObject go = new GameObject("ShopPanel");
        go.SetActive(false);
        GameObject elements = Child(go, "Elements");
        go.AddComponent<ShopPanelUI>().Set("_unlockables", new List<Unlockable> { dear, hero, afterTutorial })
            .Set("_shopElementsParent", elements.transform).Set("_shopElementPrefab", ShopElementPrefab());
        go.SetActive(true);
        Engine.StepSeconds(1f);
        // Single fails the test unless exactly one element shows u.
        ShopElementUI Element(Unlockable u) => elements.GetComponentsInChildren<ShopElementUI>().Single(e => e.Unlockable == u);
        // The elements appear as hero, dear, afterTutorial, an order different from the list given
        // to the panel.
        Assert.Equal(new Unlockable[] { hero, dear, afterTutorial }, elements.GetComponentsInChildren<ShopElementUI>().Select(e => e.Unlockable));

        // All three are clicked in one frame. Only hero is bought, leaving 150 - 100 = 50
        // crystals, and its linked achievement unlocks.
        Element(dear).Button.onClick.Invoke();
        Element(afterTutorial).Button.onClick.Invoke();
        Element(hero).Button.onClick.Invoke();
        Engine.StepSeconds(1f);
        go.SetActive(false);
        NewProcess();

        Assert.True(SavedInfo.Instance.IsHeroUnlock(1));
        Assert.Equal(50, SavedInfo.Instance.Crystals);
        Assert.True(new Steamworks.Data.Achievement("ACH_HERO_1").State);
        Assert.False(SavedInfo.Instance.CoinsOnBossUnlocked);
        Assert.False(SavedInfo.Instance.TeleportersUnlocked);
        Assert.Empty(Engine.Errors);
    }

    // A player types a code in the field and validates it.
    private static void Type(TMP_InputField field, string code)
    {
        field.OnSubmit(null);
        field.text = code;
        field.OnSubmit(null);
    }

    [Fact]
    public void CheatCodesTypedInTheOptionsAreAppliedOnceAndSavedAndAnUnknownOneChangesNothing()
    {
        MenuScene();
        // Two heroes costing 250 and 400 and a Gold skin costing 300; the save holds no crystals
        // to pay for any of them.
        HeroUnlockable[] heroes = { Unlockable<HeroUnlockable>(250).Set("_heroInfo", Hero(1)), Unlockable<HeroUnlockable>(400).Set("_heroInfo", Hero(2)) };
        HeroSkinInfo skin = ScriptableObject.CreateInstance<HeroSkinInfo>().Set("_internalName", "Gold");
        GameObject go = new GameObject("CheatCodes");
        go.SetActive(false);
        TMP_InputField field = go.AddComponent<TMP_InputField>();
        go.AddComponent<CheatCodeHandler>().Set("_codeInput", field).Set("_heroes", heroes.ToList<Unlockable>())
            .Set("_skins", new List<Unlockable> { Unlockable<SkinUnlockable>(300).Set("_skinInfo", skin) });
        go.SetActive(true);

        // The first three codes leave crystals at 0, and the field is empty after submission.
        Type(field, "nothing");
        Type(field, "avengers"); // a cheat code unlocks for free, on a save without the crystals
        Type(field, "mode");
        Assert.Equal(0, SavedInfo.Instance.Crystals);
        Assert.Equal("", field.text);
        // The same code is typed in two cases; after the restart the test expects 10000 crystals,
        // with both heroes and the Gold skin unlocked.
        Type(field, "Robin Hood");
        Type(field, "robin hood");
        NewProcess();

        Assert.Equal(10000, SavedInfo.Instance.Crystals);
        Assert.True(SavedInfo.Instance.IsHeroUnlock(1) && SavedInfo.Instance.IsHeroUnlock(2) && SavedInfo.Instance.IsSkinUnlocked(skin));
        Assert.Empty(Engine.Errors);
    }

    private static T Ui<T>(GameObject parent, string name) where T : Component => Child(parent, name).AddComponent<T>();

    [Fact]
    public void OptionsAreKeptInPlayerPrefsAndAConfirmedResetErasesTheSaveAndTheAchievements()
    {
        MenuScene();
        new GameObject("UIInputHandler").AddComponent<UIInputHandler>();
        SavedInfo.Instance.AddCrystals(40);
        // Crystals and an achievement are set beforehand so the reset can be seen to erase both.
        Achievement("ACH_SHOP").Unlock();
        GameObject go = new GameObject("OptionPanel");
        go.SetActive(false);
        GameObject popup = Child(go, "ResetSavePopup");
        Button ok = Ui<Button>(popup, "OK");
        ConfirmPopup confirm = popup.AddComponent<ConfirmPopup>().Set("_okButton", ok).Set("_cancelButton", Ui<Button>(popup, "Cancel"))
            .Set("_effectPlayer", popup.AddComponent<TweenEffectsPlayer>()).Set("_hideOnOk", true);
        Button resetSave = Ui<Button>(go, "ResetSave");
        Slider music = Ui<Slider>(go, "Music");
        Toggle cameraShake = Ui<Toggle>(go, "CameraShake");
        TMP_Dropdown display = Ui<TMP_Dropdown>(go, "DisplayMode"), locale = Ui<TMP_Dropdown>(go, "TextLocale");
        go.AddComponent<OptionPanel>().Set("_localizationText", locale).Set("_localizationVoice", Ui<TMP_Dropdown>(go, "VoiceLocale"))
            .Set("_allVolume", Ui<Slider>(go, "All")).Set("_musicVolume", music).Set("_soundsVolume", Ui<Slider>(go, "Sounds"))
            .Set("_voicesVolume", Ui<Slider>(go, "Voices")).Set("_announcerVolume", Ui<Slider>(go, "Announcer"))
            .Set("_displayModeDropdown", display).Set("_qualityLevel", Ui<TMP_Dropdown>(go, "Quality"))
            .Set("_cameraShake", cameraShake).Set("_gamepadShake", Ui<Toggle>(go, "GamepadShake"))
            .Set("_cheatCodeHandler", Ui<CheatCodeHandler>(go, "CheatCodes").Set("_codeInput", Ui<TMP_InputField>(go, "Code")))
            .Set("_resetSave", resetSave).Set("_resetOptions", Ui<Button>(go, "ResetOptions")).Set("_resetSaveConfirmPopup", confirm)
            .Set("_audioSource", go.AddComponent<AudioSource>());
        go.SetActive(true);

        // Changes made through the widgets: music 0.25, camera shake off, display mode index 1 and
        // text locale index 1.
        music.value = 0.25f;
        cameraShake.isOn = false;
        display.value = 1;
        locale.value = 1;
        // Reset first shows the confirm popup; the reset itself comes with the Ok click.
        resetSave.onClick.Invoke();
        Assert.True(confirm.IsDisplayed);
        ok.onClick.Invoke();
        go.SetActive(false);
        // Settings are read back from PlayerPrefs and the save is reloaded, so the checks see what
        // was stored.
        GlobalSettings.ReadSavedSettings();
        NewProcess();

        Assert.Equal(0.25f, PlayerPrefs.GetFloat(GlobalSettings.MusicVolumePrefKey));
        Assert.Equal(0.25f, GlobalSettings.MusicVolume);
        Assert.False(GlobalSettings.ShakeCamera);
        // Display mode 1 leaves the screen windowed, and locale index 1 is fr.
        Assert.False(Screen.fullScreen);
        Assert.Equal("fr", LocalizationSettings.SelectedLocale.Identifier.Code);
        Assert.Equal(0, SavedInfo.Instance.Crystals);
        // After the reset the crystals are back to 0 while IsTutorialStarted reads true.
        Assert.True(SavedInfo.Instance.IsTutorialStarted);
        Assert.False(new Steamworks.Data.Achievement("ACH_SHOP").State);
        Assert.Empty(Engine.Errors);

        // Restores the default music volume and camera shake, the first locale and full screen, so
        // later tests start from the defaults.
        GlobalSettings.SetMusicVolume(GlobalSettings.DefaultMusicVolume);
        GlobalSettings.SetShakeCamera(GlobalSettings.DefaultShakeCamera);
        GlobalSettings.SaveCurrentValuesIfNeeded();
        LocalizationSettings.SelectedLocale = LocalizationSettings.AvailableLocales.Locales[0];
        Screen.fullScreen = true;
    }

    [Fact]
    public void MoreRerollsCanSpawnOnceTheChestRoomRerollButtonIsBought()
    {
        MoreRerollsAmelioration moreRerolls = ScriptableObject.CreateInstance<MoreRerollsAmelioration>().Set("_canSpawnIfOnePlayer", true);
        // Before the chest-room reroll button unlockable is bought, CantSpawnForGame is true even
        // with _canSpawnIfOnePlayer set.
        Assert.True(moreRerolls.CantSpawnForGame());

        Unlockable<DungeonChestRerollButtonUnlockable>(0).Unlock();

        Assert.False(moreRerolls.CantSpawnForGame());
    }

    private static T Asset<T>(string name) where T : ScriptableObject
    {
        T asset = ScriptableObject.CreateInstance<T>();
        asset.name = name;
        return asset;
    }

    // The game's HeroesGlobalLevelsManager for one hero whose level 1 reward unlocks a shop unlockable.
    private static void LevelsManager(HeroInfo hero, Unlockable levelOneUnlock, AchievementInfo level5)
    {
        // Level 1 rewards levelOneUnlock, and Range(2, 19) adds max-health rewards for levels 2 to
        // 20, making 20 rewards in all.
        var rewards = new List<HeroLevelReward> { Asset<LevelRewardUnlockUnlockable>("Unlock").Set("_unlockable", levelOneUnlock) };
        rewards.AddRange(Enumerable.Range(2, 19).Select(level => Asset<LevelRewardMaxHealth>("MaxHealth" + level)));
        HeroesLevelRewards heroRewards = Asset<HeroesLevelRewards>("Rewards").Set("_heroTarget", hero).Set("_rewards", rewards);
        // LevelToAchievementInfo is non-public, so the typed list and its one entry are built by
        // reflection and filled through Set.
        System.Type infoType = typeof(HeroesGlobalLevelsManager).GetNestedType("LevelToAchievementInfo", BindingFlags.NonPublic);
        System.Collections.IList achievements = (System.Collections.IList)System.Activator.CreateInstance(typeof(List<>).MakeGenericType(infoType));
        achievements.Add(System.Activator.CreateInstance(infoType).Set("HeroInfo", hero).Set("AchievementLevel5", level5)
            .Set("AchievementLevel10", Achievement("ACH_LEVEL_10")).Set("AchievementLevel20", Achievement("ACH_LEVEL_20")));
        GameObject go = new GameObject("HeroesGlobalLevelsManager");
        go.SetActive(false);
        go.AddComponent<HeroesGlobalLevelsManager>().Set("_heroesRewards", new List<HeroesLevelRewards> { heroRewards })
            .Set("_achievements", achievements).Set("_all20Achievements", Achievement("ACH_ALL_20"));
        go.SetActive(true);
    }

    // The debrief's level panel of one hero, with its validate action.
    private static HeroLevelsValidateAction LevelPanel(HeroInfo hero)
    {
        GameObject go = new GameObject("HeroLevelPanel");
        go.SetActive(false);
        GameObject main = Child(go, "Main");
        GameObject rewardPrefab = Engine.NewPrefab("Reward");
        rewardPrefab.AddComponent<HeroLevelRewardText>().Set("_level", Text<TMP_Text>(rewardPrefab, "Level")).Set("_description", Text<TMP_Text>(rewardPrefab, "Description"));
        ScrollRect scroll = Ui<ScrollRect>(main, "Rewards");
        scroll.content = Child(scroll.gameObject, "Content").GetComponent<RectTransform>();
        Slider slider = Ui<Slider>(main, "XP");
        slider.fillRect = Ui<Image>(slider.gameObject, "Fill").GetComponent<RectTransform>();
        HeroLevelPanel panel = go.AddComponent<HeroLevelPanel>().Set("_mainPanel", main).Set("_backgroundImage", Ui<Image>(main, "Background"))
            .Set("_portraitImage", Ui<Image>(main, "Portrait")).Set("_backgroundParticles", Ui<ParticleSystem>(main, "Particles"))
            .Set("_levelBackgroundImage", Ui<Image>(main, "LevelBackground")).Set("_heroNameText", Text<TMP_Text>(main, "Name"))
            .Set("_levelText", Text<TMP_Text>(main, "Level")).Set("_xpText", Text<TMP_Text>(main, "XPText")).Set("_rewardPanel", Ui<Image>(main, "RewardPanel"))
            .Set("_xpProgressBar", slider.gameObject.AddComponent<ProgressBar>().Set("_slider", slider).Set("_canvasGroup", slider.gameObject.AddComponent<CanvasGroup>()))
            .Set("_rewardsParent", scroll.content).Set("_rewardScrollRect", scroll).Set("_rewardPrefab", rewardPrefab)
            .Set("_scrollRectInput", scroll.gameObject.AddComponent<ScrollRectLinkInput>()).Set("_animationPlayer", main.AddComponent<TweenEffectsPlayer>());
        HeroLevelsValidateAction validate = go.AddComponent<HeroLevelsValidateAction>().Set("_heroLevelPanel", panel).Set("_controlText", Text<TMP_Text>(main, "Control"));
        go.SetActive(true);
        // SetHero runs after activation, with null as the second argument and red as the colour.
        panel.SetHero(hero, null, Color.red);
        return validate;
    }

    [Fact]
    public void ValidatingTheLevelPanelAfterARunLevelsTheHeroUpSavesItAndGivesTheRewardsAndAchievements()
    {
        MenuScene();
        InputSystem.AddDevice<Gamepad>();
        HeroInfo hero = Hero(0);
        CoinsOnBossUnlockable coinsOnBoss = Unlockable<CoinsOnBossUnlockable>(300);
        AchievementInfo level5 = Achievement("ACH_LEVEL_5_HERO_0");
        LevelsManager(hero, coinsOnBoss, level5);
        // The 600 temporary XP waits for the validate press before it is applied.
        HeroesGlobalLevelsManager.Instance.GetHeroGlobalLevels(hero).AddTempXp(600);
        HeroLevelsValidateAction validate = LevelPanel(hero);
        Engine.Step(2);

        // Validate is pressed on the action's own PlayerActions, and two frames later the result
        // is saved.
        validate.Get<PlayerActions>("_playerAction").DebriefPanel.Validate.Press();
        Engine.Step(2);
        NewProcess();

        Assert.Equal(5, SavedInfo.Instance.GetLevelForHero(0));
        // 600 - 28 - 61 - 100 - 147 - 202 leaves 62 XP at level 5.
        Assert.Equal(600 - 28 - 61 - 100 - 147 - 202, SavedInfo.Instance.GetXPForHero(0));
        // The level 1 reward unlocks CoinsOnBoss while crystals stay at 0, so no crystals are
        // spent on it.
        Assert.True(SavedInfo.Instance.CoinsOnBossUnlocked);
        Assert.Equal(0, SavedInfo.Instance.Crystals);
        Assert.True(new Steamworks.Data.Achievement("ACH_LEVEL_5_HERO_0").State);
        // Reaching level 5 unlocks the level 5 achievement but not the level 10 one.
        Assert.False(new Steamworks.Data.Achievement("ACH_LEVEL_10").State);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SteamStatsOfAnOldVersionAreResetThenCountStartedGamesPickedHeroesWinsAndTime()
    {
        // A stats version of 0 with 41 games counted is what the test treats as old-version data.
        SteamUserStats.SetStat("STATS_VERSION", 0);
        SteamUserStats.SetStat("TOTAL_GAME_COUNT", 41);
        // The Steam stats API has a non-public constructor, so it is created by reflection with
        // nonPublic set. Creating it resets STATS_VERSION and TOTAL_GAME_COUNT.
        var stats = (GlobalGameStatsAPI)System.Activator.CreateInstance(typeof(GlobalGameStatsAPI).Assembly.GetType("GlobalGameStats.GlobalGameStatsSteamAPI"), true);
        Assert.Equal(GlobalGameStatsAPI.STATS_VERSION, SteamUserStats.GetStatInt("STATS_VERSION"));
        Assert.Equal(0, SteamUserStats.GetStatInt("TOTAL_GAME_COUNT"));

        GameObject go = new GameObject("Globals");
        go.SetActive(false);
        Globals globals = go.AddComponent<Globals>();
        Hero[] heroes = new[] { "Knight", "Archer" }.Select(name =>
        {
            GameObject prefab = Engine.NewPrefab(name);
            return prefab.AddComponent<Hero>().Set("_heroInfo", Asset<HeroInfo>(name).Set("InternalName", name));
        }).ToArray();
        globals.HeroPrefabs = heroes.Select(h => h.gameObject).ToArray();
        go.SetActive(true);
        // Two players: the first picked index 1 (Archer) and the second picked index 0 (Knight),
        // neither with devices.
        new GameObject("HeroSelectionSave").AddComponent<HeroSelectionSave>().SetSelection(new[] { 1, 0 }.Select(i => new HeroSelectionSave.SelectionInfo { SelectedIndex = i, InputDevices = new InputDevice[0] }));
        foreach (Hero hero in heroes)
        {
            globals.AddHero(hero);
        }
        int stored = SteamUserStats.StoreCount;

        stats.RegisterGameStarted();
        // 90 s of play ending in a win, with heroes[1], the Archer, passed.
        stats.RegisterGameEnd(90f, true, heroes[1]);

        Assert.Equal(1, SteamUserStats.GetStatInt("TOTAL_GAME_COUNT"));
        Assert.Equal(1, SteamUserStats.GetStatInt("GAME_STARTED_AT_2_PLAYER"));
        Assert.Equal(1, SteamUserStats.GetStatInt("PICKED_KNIGHT_MULTI"));
        Assert.Equal(1, SteamUserStats.GetStatInt("PICKED_ARCHER_MULTI"));
        Assert.Equal(1, SteamUserStats.GetStatInt("GAME_WIN_MULTI_ARCHER"));
        // The 90 s passed becomes 1.5, that is 90 / 60.
        Assert.Equal(1.5f, SteamUserStats.GetStatFloat("TOTAL_GAME_TIME"));
        // Two stores, one per Register call.
        Assert.Equal(stored + 2, SteamUserStats.StoreCount);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AnAchievementReachesSteamOnlyOnce()
    {
        AchievementInfo achievement = Achievement("ACH_ONCE");
        int stored = SteamUserStats.StoreCount;

        achievement.Unlock();
        // The second Unlock sends nothing more, so StoreCount grows by one only.
        achievement.Unlock();

        Assert.True(new Steamworks.Data.Achievement("ACH_ONCE").State);
        Assert.Equal(stored + 1, SteamUserStats.StoreCount);
    }
}
