// A run: starting a level and the run's state machine, to game over or to the next level;
// a hero at a level reward's level gets it when spawned.
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using HeroGlobalLevels;
using MapGenerator;
using TMPro;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The same engine test setup as Run2Tests: the global difficulty is saved on construction and put
/// back in Dispose. The scene-building helpers here are shared with FightTests, LootTests, RunTests
/// and Run2Tests.
/// </summary>
public class Run3Tests : EngineTest
{
    /// <summary>
    /// Captured in the constructor, not in a field initializer, for the reason given there.
    /// </summary>
    private readonly GameDifficulty _savedDifficulty;

    public Run3Tests()
    {
        _savedDifficulty = GlobalSettings.GameDifficulty; // once launched: a field initializer would run before Steam signs in
    }

    public override void Dispose()
    {
        GlobalSettings.GameDifficulty = _savedDifficulty;
        base.Dispose();
    }

    /// <summary>
    /// Delegates to FightTests, so the objects here are made the same way as in the fight tests.
    /// </summary>
    private static T New<T>(string name, Transform parent = null) where T : Component => FightTests.New<T>(name, parent);

    private static T Child<T>(Component parent, string name) where T : Component => FightTests.Child<T>(parent, name);

    private static T Asset<T>() where T : ScriptableObject => ScriptableObject.CreateInstance<T>();

    /// <summary>
    /// Index and InternalName are set by name through Set, so Info(1) has Index 1 and the name
    /// "HERO1".
    /// </summary>
    private static HeroInfo Info(int index) => Asset<HeroInfo>().Set("Index", index).Set("InternalName", "HERO" + index);

    /// <summary>
    /// Adds one component per type, in the order given.
    /// </summary>
    private static void Add(GameObject go, params System.Type[] components)
    {
        foreach (System.Type component in components)
        {
            go.AddComponent(component);
        }
    }

    // The hero prefab: body, health, stats, crown, gun, dash, voice, indicator and revive zone (FightTests.NewHero as an asset).
    private static GameObject HeroPrefab(HeroInfo info)
    {
        GameObject go = Engine.NewPrefab("Hero" + info.Index);
        Hero hero = go.AddComponent<Hero>();
        // Tag and layer come from Globals, so code that finds heroes by tag or layer finds these
        // too.
        go.tag = Globals.HeroTag;
        go.layer = Globals.HeroLayer;
        Add(go, typeof(Rigidbody), typeof(BoxCollider), typeof(Rotationable), typeof(Movable), typeof(WeaponParent), typeof(HeroStartAmeliorations), typeof(StayOnCamera));
        go.AddComponent<ColorInfo>().Data = Asset<ColorInfoData>();
        // The kill and assist collector writes to the HeroStats added in the same statement.
        go.AddComponent<KillAndAssistCollecter>().Set("_heroStats", go.AddComponent<Stats.HeroStats>());
        go.AddComponent<HaveTeam>().Set("_team", Team.Hero);
        // The crown is a child with a trail and a mesh. The carrier shows it when it holds the
        // crown.
        var crown = go.AddComponent<CrownCarrier>().Set("_myCrown", Child<TrailRenderer>(hero, "Crown").gameObject);
        Child<MeshRenderer>(crown.Get<GameObject>("_myCrown").transform, "Crown mesh");
        // The gun from FightTests is moved under the hero, keeping its local transform, and
        // activated.
        NoAnimationGun gun = FightTests.NewGun();
        gun.transform.SetParent(go.transform, false);
        gun.gameObject.SetActive(true);
        var dash = Child<DashPower>(hero, "Dash");
        var controller = new RuntimeAnimatorController();
        // The model's controller declares the IsDead bool parameter.
        controller.AddParameter("IsDead", AnimatorControllerParameterType.Bool);
        Animator model = Child<Animator>(hero, "Model");
        model.runtimeAnimatorController = controller;
        model.gameObject.AddComponent<AnimatorWrapper>();
        var voices = Voices<HeroSoundsData>();
        // The voice plays through a wrapped AudioSource. Both locales point to one voice asset; if
        // the current locale is English, the indexer overwrites rather than throwing.
        model.gameObject.AddComponent<HeroSoundsPlayer>().Set("_source", Child<AudioSource>(model, "Voice").gameObject.AddComponent<AudioSourceWrapper>())
            .Set("_allSounds", new AYellowpaper.SerializedCollections.SerializedDictionary<VoiceLocale, HeroSoundsData> { [VoiceLocale.English] = voices, [GlobalSettings.VoiceLocale] = voices });
        var rez = Child<HeroRezZone>(hero, "Rez zone");
        // The revive zone is a trigger, so its HeroDetector senses heroes without colliding.
        rez.gameObject.AddComponent<BoxCollider>().isTrigger = true;
        rez.Set("_heroDetector", rez.gameObject.AddComponent<HeroDetector>()).Set("_progressImage", Child<Image>(rez, "Progress")).Set("_symbolImage", Child<Image>(rez, "Symbol"));
        hero.HeroRank = go.AddComponent<HeroRank>();
        // A maximum health of 100 with automatic death off. The starting test expects 100 for hero
        // 1 and 110 for hero 0, whose level-1 reward adds 0.1 of the maximum.
        hero.Set("_heroInfo", info).Set("_heroModel", model.gameObject).Set("_inGameCanvas", Child<Transform>(hero, "Canvas").gameObject)
            .Set("_health", go.AddComponent<Health>().Set("_maxHealth", 100f).Set("_automaticDeath", false)).Set("_playerInputHandler", go.AddComponent<PlayerInputHandler>())
            .Set("_weapon", gun).Set("_dashPower", dash.Set("_trail", Child<TrailRendererWrapper>(dash, "Trail"))).Set("_crownCarrier", crown)
            .Set("_ray", go.AddComponent<WeaponRayIndicatorUpdater>().Set("_ray", Child<RayIndicator>(hero, "Ray").Set("_beam", go.AddComponent<LineRenderer>())))
            .Set("_deathEffect", Child<UnityEngine.VFX.VisualEffect>(hero, "Death effect").gameObject.AddComponent<VisualEffectWrapper>())
            .Set("_outlinable", Child<EPOOutline.Outlinable>(hero, "Outline")).Set("_heroRezZone", rez)
            .Set("_indicator", Child<HeroGroundIndicator>(hero, "Indicator").Set("_indicator", Child<Image>(hero, "Indicator image")))
            .Set("_getUpgradeVFX", Child<ParticleSystemRenderer>(hero, "Upgrade effect").gameObject.AddComponent<ParticleSystem>());
        return go;
    }

    private static TMP_Text Text(Component parent, string name)
    {
        var text = Child<TextMeshProUGUI>(parent, name);
        // The listener copies every updated localized string into the text. Assertions on .text,
        // such as "DEFEAT", therefore see the localized result.
        text.gameObject.AddComponent<UnityEngine.Localization.Components.LocalizeStringEvent>().OnUpdateString.AddListener(t => text.text = t);
        return text;
    }

    /// <summary>
    /// 44100 × 60 samples at 44100 Hz make a 60 s stereo clip, not streamed.
    /// </summary>
    private static AudioClip Music(string name) => AudioClip.Create(name, 44100 * 60, 2, 44100, false);

    // A voice asset with a line for each of its clips.
    private static T Voices<T>() where T : ScriptableObject
    {
        T voices = Asset<T>();
        // Only public fields of type AudioClip or AudioClip[] are filled. Each gets a clip named
        // after the field; an array gets one such clip.
        foreach (var field in typeof(T).GetFields().Where(f => f.FieldType == typeof(AudioClip) || f.FieldType == typeof(AudioClip[])))
        {
            field.SetValue(voices, field.FieldType == typeof(AudioClip) ? Music(field.Name) : new[] { Music(field.Name) });
        }
        return voices;
    }

    private static SoundPlayer Sounds(Component parent, string name)
    {
        GameObject audio = Engine.NewPrefab("Audio player");
        Add(audio, typeof(AudioSource), typeof(AudioSourceWrapper));
        // One pooled audio source per sound player.
        return Child<SoundPlayer>(parent, name).Set("_audioSourcePrefab", audio).Set("_audioSourceCount", 1);
    }

    // The level prefab that LevelsManager instantiates: generator, progression panel, minimap, curses, camera, light, fogs.
    private static GameObject LevelPrefab(GameObject curse)
    {
        GameObject go = Engine.NewPrefab("Level");
        Level level = go.AddComponent<Level>();
        var panel = Child<LevelGeneratorProgressionPanel>(level, "Progression");
        // A single tip is given to the progression panel.
        panel.Set("_image", Child<Image>(panel, "Image")).Set("_title", Text(panel, "Title")).Set("_text", Child<TextMeshProUGUI>(panel, "Text"))
            .Set("_tipText", Text(panel, "Tip")).Set("_tips", new[] { new UnityEngine.Localization.LocalizedString("Default", "TIP_0") });
        level.Set("_progressionPanel", panel);
        // The generator logs only at Warning level.
        level.Generator2D = Child<Generator2D>(level, "Generator").Set("_logLevel", Logger.Level.Warning);
        level.MinimapData = Child<MinimapData>(level, "Minimap");
        level.FollowingHeroesWaveSpawner = Child<EnemyWaveSpawner>(level, "Waves").gameObject.AddComponent<FollowingHeroesWaveSpawner>();
        level.GameRecorder = Child<GameRecorders.GameRecorder>(level, "Recorder");
        level.VirtualCamera = Child<CinemachineVirtualCamera>(level, "Camera");
        level.VirtualCamera.gameObject.AddComponent<CinemachineFramingTransposer>();
        level.DirectionalLight = Child<Light>(level, "Light");
        // Each fog is a particle renderer with a material made from the "Fog" shader, with the
        // ParticleSystem added after its renderer.
        ParticleSystem Fog(string name)
        {
            var renderer = Child<ParticleSystemRenderer>(level, name);
            renderer.sharedMaterial = new Material(Shader.Find("Fog"));
            return renderer.gameObject.AddComponent<ParticleSystem>();
        }
        level.Fogs = Child<Fogs>(level, "Fogs").Set("_undergroundFog", Fog("Underground fog")).Set("_groundFog", Fog("Ground fog"));
        level.Set("_cameraWallHider", Child<CameraWallHiders.CameraWallHider>(level, "Wall hider"));
        // The curses manager can only pick from the single curse prefab passed in. The starting
        // test, with one curse, expects exactly that CurseNoMap.
        level.CursesManager = Child<CursesManager>(level, "Curses").Set("_cursesPrefabs", new[] { curse });
        level.HeroRankHandler = Child<HeroRankHandler>(level, "Ranks");
        level.NoRoomParent = Child<Transform>(level, "No room");
        level.ParticlesParent = Child<Transform>(level, "Particles");
        level.UISoundPlayer = Sounds(level, "UI sounds");
        return go;
    }

    // A special level's prefab (ReplaceGenerationByThatPrefab): ground, spawn positions, an enemy that can carry the crown,
    // the stairs to the next level, the boss room with its after-boss chest and its reroll button, hidden until the boss dies.
    private static GameObject SpecialLevelPrefab()
    {
        GameObject go = Engine.NewPrefab("Special level");
        var ground = Child<BoxCollider>(go.transform, "Ground");
        // A 20 × 20 ground on the ground layer, with the room's other positions laid out relative
        // to it.
        ground.size = new Vector3(20, 1, 20);
        ground.gameObject.layer = Globals.GroundLayer;
        var spawn = Child<HeroesSpawnRoomPositions>(go.transform, "Spawn");
        // Two spawn points at x = -1 and x = 1, named Hero 0 and Hero 1. The tests expect the
        // heroes there after each level start.
        spawn.Set("_positions", new[] { new Vector3(-1, 0, 0), new Vector3(1, 0, 0) }.Select((p, i) =>
        {
            var t = Child<Transform>(spawn, "Hero " + i);
            t.localPosition = p;
            return t;
        }).ToArray());
        // The enemy stands at (5, 0, 5), with its crown hidden. The starting test expects it to be
        // renamed "Enemy (DEFAULT CROWN CARRIER)" and to hold the crown.
        var enemy = Child<Health>(go.transform, "Enemy").gameObject;
        enemy.transform.localPosition = new Vector3(5, 0, 5);
        Add(enemy, typeof(Movable), typeof(Rotationable));
        enemy.AddComponent<ColorInfo>().Data = Asset<ColorInfoData>();
        var crown = Child<TrailRenderer>(enemy.transform, "Crown").gameObject;
        crown.AddComponent<MeshRenderer>();
        crown.SetActive(false);
        enemy.AddComponent<CrownCarrier>().Set("_myCrown", crown);
        enemy.AddComponent<Enemy>().Set("_outlinable", enemy.AddComponent<EPOOutline.Outlinable>());
        // The stairs are a trigger at (5, 0, -5), where the stairs test moves each hero.
        var stairs = Child<BoxCollider>(go.transform, "Stairs");
        stairs.isTrigger = true;
        stairs.transform.localPosition = new Vector3(5, 0, -5);
        stairs.gameObject.AddComponent<GoToNextRoom>().Set("_heroDetector", stairs.gameObject.AddComponent<HeroDetector>()).Set("_bottomStair", stairs.transform)
            .Set("_finishWithCrownAchievement", Asset<Achievements.AchievementInfo>()).Set("_finishWithNegativePointsAchievement", Asset<Achievements.AchievementInfo>());
        // The boss room is a trigger at (30, 0, 30), away from the spawn room.
        var boss = Child<BoxCollider>(go.transform, "Boss room");
        boss.isTrigger = true;
        boss.transform.localPosition = new Vector3(30, 0, 30);
        boss.gameObject.AddComponent<BossRoom>().Set("_startBossTriggerCollider", boss.gameObject.AddComponent<HeroDetector>());
        // Both start inactive. With the after-boss chests unlocked, the starting test expects the
        // chest to remain and the reroll button to be gone.
        foreach (var hidden in new Component[] { Child<AmeliorationChest>(boss, "After boss chest"), Child<RerollChestButton>(boss, "Reroll button") })
        {
            hidden.gameObject.SetActive(false);
        }
        return go;
    }

    private static GameObject CrownPrefab()
    {
        GameObject go = Engine.NewPrefab("Crown");
        // The crown prefab has a collider and a rigidbody, and StayInCorrectRoom keeps it in its
        // room.
        Add(go, typeof(BoxCollider), typeof(Rigidbody), typeof(StayInCorrectRoom));
        var crown = go.AddComponent<Crown>();
        crown.Set("_trail", go.AddComponent<TrailRenderer>()).Set("_crownRenderer", go.AddComponent<MeshRenderer>())
            .Set("_indicator", Child<Image>(crown, "Indicator")).Set("_colorInfoData", Asset<ColorInfoData>());
        return go;
    }

    // The level scene: camera, globals and sounds, cosmetics, the selection kept from the menu, the heroes' levels,
    // the game and its levels manager with one level of data loaded through Addressables.
    private static Game LevelScene(GameObject debriefRoom, int levelCount, params HeroInfo[] heroes)
    {
        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioListener>();
        // Looking straight down at the ground from 20 units up.
        camera.transform.SetPositionAndRotation(new Vector3(0, 20, 0), Quaternion.Euler(90, 0, 0)); // above the spawn room
        Globals globals = LootTests.NewGlobals();
        // There is no current level yet, and there is one colour per hero.
        globals.Set("_currentLevel", null).Set("_heroesColors", heroes.Select(h => Asset<ColorInfoData>()).ToList())
            .Set("_reusableProjectileEffect", globals.gameObject.AddComponent<ReusableParticlesSystems>())
            .Set("_reusableParticles", globals.gameObject.AddComponent<ReusableParticlesSystems>())
            .Set("_reusableImpactEffect", globals.gameObject.AddComponent<ReusableParticlesSystems>())
            .Set("_reusableProjectileImpactMaterials", globals.gameObject.AddComponent<ReusableProjectileImpactMaterials>());
        globals.GameTime = globals.gameObject.AddComponent<GameTime>();
        // The prefab used for the effect of a continue on a hero.
        globals.ContinuesManager.Set("_continueUsedOnHeroEffectPrefab", Engine.NewPrefab("Continue effect"));
        globals.HeroPrefabs = heroes.Select(HeroPrefab).ToArray();
        // Reuses the GlobalSounds instance and fills its music, UI and announcer players,
        // activating each one after its source is set.
        GlobalSounds sounds = GlobalSounds.Instance;
        sounds.MusicPlayer = New<MusicPlayer>("Music");
        sounds.MusicPlayer.Set("_source", sounds.MusicPlayer.gameObject.AddComponent<AudioSource>()).gameObject.SetActive(true);
        sounds.UISounds = Sounds(New<Transform>("UI sounds"), "Player");
        sounds.UISounds.transform.parent.gameObject.SetActive(true);
        sounds.AnnouncerPlayer = New<AnnouncerPlayer>("Announcer").Set("_announcers", new List<AnnouncerSoundData> { Voices<AnnouncerSoundData>().Set("_voiceLocale", GlobalSettings.VoiceLocale) });
        sounds.AnnouncerPlayer.Set("_source", sounds.AnnouncerPlayer.gameObject.AddComponent<AudioSource>()).gameObject.SetActive(true);

        // The cosmetics assets are empty.
        Addressables.Register("Skins", Asset<HeroSkinsInfos>());
        Addressables.Register("Indicators", Asset<IndicatorsImages>());
        New<CosmeticHandler>("Cosmetics").Set("_skinsReference", new AssetReferenceT<HeroSkinsInfos>("Skins"))
            .Set("_indicatorsReference", new AssetReferenceT<IndicatorsImages>("Indicators")).gameObject.SetActive(true);
        // Player i plays hero i with a new gamepad. No skin or indicator names are given.
        new GameObject("HeroSelectionSave").AddComponent<HeroSelectionSave>().SetSelection(heroes.Select((h, i) => new HeroSelectionSave.SelectionInfo
            { SelectedIndex = i, PlayerId = i, InputDevices = new InputDevice[] { InputSystem.AddDevice<Gamepad>() } }));
        // Each hero's reward adds 0.1 of its maximum health, which is the 100 → 110 checked in the
        // starting test.
        New<HeroesGlobalLevelsManager>("Heroes levels").Set("_heroesRewards", heroes.Select(h => Asset<HeroesLevelRewards>().Set("_heroTarget", h)
            .Set("_rewards", new List<HeroLevelReward> { Asset<LevelRewardMaxHealth>().Set("_healthPercentageToAdd", 0.1f) })).ToList()).gameObject.SetActive(true);

        // Every level of the run loads this data. Its prefab replaces generation, and each level
        // brings a debrief room.
        Addressables.Register("Level 1", Asset<LevelGeneratorData>().Set("ReplaceGenerationByThatPrefab", SpecialLevelPrefab())
            .Set("DebriefRoomPrefab", debriefRoom).Set("EnemyPrefabs", Asset<EnemyPrefabs>()).Set("Music", Music("Level")));
        var curse = Engine.NewPrefab("No map curse");
        curse.AddComponent<CurseNoMap>();
        // The data references repeat "Level 1" levelCount times, so levelCount 2 gives two levels
        // made from the same data. The seed is set to 1234.
        LevelsManager levels = New<LevelsManager>("LevelsManager").Set("LevelPrefab", LevelPrefab(curse)).Set("_seed", 1234)
            .Set("_levelsData", Asset<LevelsAdressablesHandler>().Set("_levelGeneratorDataReferences", Enumerable.Range(0, levelCount).Select(i => new AssetReferenceT<LevelGeneratorData>("Level 1")).ToArray()))
            .Set("_crownPrefab", CrownPrefab()).Set("_generationMusic", Music("Generation"));
        // The highlights test reads this manager through LevelsManager.HighlightManager.
        levels.Set("_highlightManager", levels.gameObject.AddComponent<Highlights.HighlightManager>());
        // The game's own object is not activated here. Run does it later, while the starting test
        // drives levels.Initialize() itself.
        globals.Game = New<Game>("Game").Set("_levelsManager", levels);
        levels.gameObject.SetActive(true);
        return globals.Game;
    }

    /// <summary>
    /// Always index 0. Only the curse count, passed in its argument position, varies between tests.
    /// </summary>
    private static GameDifficulty Difficulty(int curses)
        => GameDifficulty.CreateInstance(0, new UnityEngine.Localization.LocalizedString("Default", "DIFFICULTY_0"),
            1f, 1f, 1f, 0.1f, null, curses, 1f, false, false, false);

    /// <summary>
    /// One curse, hero 0 at level 1 and after-boss chests unlocked. Starting the single level must
    /// spawn both heroes at the spawn points with their health, apply the curse and crown the
    /// enemy.
    /// </summary>
    [Fact]
    public void StartingALevelSpawnsTheHeroesWithTheirLevelRewardGeneratesItCursedWithoutWhatIsLockedAndCrownsAnEnemy()
    {
        GlobalSettings.GameDifficulty = Difficulty(curses: 1);
        SavedInfo.Instance.SetLevelForHero(0, 1);
        SavedInfo.Instance.SetDungeonAfterBossChestsUnlocked();
        LevelsManager levels = LevelScene(Engine.NewPrefab("Debrief room"), 1, Info(0), Info(1)).LevelsManager;
        Engine.Step(2);
        int generated = 0;

        // Initialize starts the level. The loop steps frames until CurrentLevel exists, and the
        // generated handler is attached only then.
        levels.Initialize();
        while (!levels.CurrentLevel)
        {
            Engine.Step(1);
        }
        levels.CurrentLevel.OnLevelGenerated += () => generated++;
        // One second is enough for the level to report generation exactly once.
        Engine.StepSeconds(1f);

        LootTests.NoErrors();
        Level level = levels.CurrentLevel;
        Assert.Equal(1, generated);
        Hero[] heroes = Globals.Instance.GetAllHeroes().ToArray();
        Assert.Equal(new[] { 0, 1 }, heroes.Select(h => h.HeroInfo.Index));
        Assert.Equal(new[] { new Vector3(-1, 0, 0), new Vector3(1, 0, 0) }, heroes.Select(h => h.transform.position));
        Assert.Equal(new[] { 110f, 100f }, heroes.Select(h => h.Health.MaxHealth));
        // One curse is asked for, and the only prefab is CurseNoMap, which the test expects to
        // leave the minimap disabled.
        Assert.IsType<CurseNoMap>(level.CursesManager.InstanciatedCurses.Single());
        Assert.False(level.MinimapData.enabled);
        Assert.NotNull(level.BossRoom.GetComponentInChildren<AmeliorationChest>(true));
        Assert.Null(level.BossRoom.GetComponentInChildren<RerollChestButton>(true));
        Assert.Equal("Enemy (DEFAULT CROWN CARRIER)", levels.InitialEnemyCrownCarrier.name);
        Assert.True(levels.InitialEnemyCrownCarrier.HaveCrown());
    }

    // ---- 3. The run's state machine ----

    private static CinemachineVirtualCamera VirtualCamera(Component parent, string name)
    {
        // Each virtual camera gets a framing transposer body as a child.
        var camera = Child<CinemachineVirtualCamera>(parent, name);
        Child<CinemachineFramingTransposer>(camera, "Body");
        return camera;
    }

    // The debrief room that each level instantiates under the game, hidden until the Debrief state: the winner's
    // introduction, then the panel of each player (RunTests) with its models.
    private static GameObject DebriefRoomPrefab()
    {
        GameObject go = Engine.NewPrefab("Debrief room");
        // The prefab starts inactive, and the debrief room is built from it.
        go.SetActive(false);
        var panel = New<DebriefGamePanel>("Debrief panel", go.transform);
        // Four hero panels made by RunTests, though only two players take part. The stairs and
        // defeat flows validate the first two.
        panel.Set("_debriefHeroPanels", Enumerable.Range(0, 4).Select(i => RunTests.MakeDebriefHeroPanel(panel.transform)).ToArray()).Set("_enableOnStart", true);
        var models = Enumerable.Range(0, 2).Select(i =>
        {
            var model = New<CloneHeroModel>("Hero model " + i, go.transform);
            model.Set("_index", 4).Set("_animator", model.gameObject.AddComponent<Animator>()); // no clone of the hero's model here
            // Two models, one per player index, each with its own AnimatorWrapper.
            return model.gameObject.AddComponent<DebriefHeroModel>().Set("_playerIndex", i).Set("_animatorWrapper", model.gameObject.AddComponent<AnimatorWrapper>());
        }).ToArray();
        var handler = go.AddComponent<DebriefHandler>();
        // Winner texts, cameras, skip prompt, music and the winner's sound are all wired on the
        // handler.
        handler.Set("_debriefPanel", panel).Set("_backgroundCanvas", Child<Canvas>(handler, "Background").gameObject)
            .Set("_theBestPlayerIsText", Text(handler, "The best player is")).Set("_winnerText", Text(handler, "Winner"))
            .Set("_indicatorImage", Child<Image>(handler, "Indicator")).Set("_particles", Child<ParticleSystem>(handler, "Particles"))
            .Set("_repeatSpritesBackgroundImage", Child<RawImage>(handler, "Sprites")).Set("_winnerBackgroundImage", Child<Image>(handler, "Winner background"))
            .Set("_heroes", models).Set("_onlyWinnerCamera", VirtualCamera(handler, "Winner camera")).Set("_allCamera", VirtualCamera(handler, "All camera"))
            .Set("_pressToSkip", RunTests.MakePressToSkip(handler.transform)).Set("_music", Music("Debrief")).Set("_winnerIntroductionSound", Music("Winner"));
        return go;
    }

    private static GameDoneStateScreen StatusScreen()
    {
        var screen = New<GameDoneStateScreen>("Status");
        // The status text is checked later against "VICTORY" or "DEFEAT". The music differs for
        // each outcome.
        return screen.Set("_backgroundImage", Child<Image>(screen, "Background")).Set("_text", Text(screen, "Text"))
            .Set("_gameDoneCamera", VirtualCamera(screen, "Camera")).Set("_victoryMusic", Music("Victory")).Set("_defeatMusic", Music("Defeat"));
    }

    // The highlights shown after the status screen: the clips' player and its skip.
    private static Highlights.HighlightPlayer HighlightsScreen()
    {
        var clips = New<GameRecorders.MultipleGameRecordPlayer>("Highlights");
        clips.Set("_gameRecordPlayer", clips.gameObject.AddComponent<GameRecorders.GameRecordPlayer>());
        // The player skips through the PressToSkip made by RunTests.
        return clips.gameObject.AddComponent<Highlights.HighlightPlayer>().Set("_gameRecordPlayer", clips).Set("_pressToSkip", RunTests.MakePressToSkip(clips.transform));
    }

    // The screen shown when every hero is dead and a continue is left: Continue, or Surrender asked for confirmation.
    private static DefeatContinueUI DefeatContinue()
    {
        // A UIInputHandler is put in the scene before the defeat UI is activated.
        new GameObject("UIInputHandler").AddComponent<UIInputHandler>();
        var ui = New<DefeatContinueUI>("Defeat continue");
        var popup = Child<ConfirmPopup>(ui, "Confirm");
        // The popup hides when Ok is chosen. The surrender flow clicks "Surrender" and then "Ok".
        popup.Set("_okButton", Child<Button>(popup, "Ok")).Set("_cancelButton", Child<Button>(popup, "Cancel"))
            .Set("_effectPlayer", popup.gameObject.AddComponent<TweenEffectsPlayer>()).Set("_hideOnOk", true);
        ui.Set("_continueButton", Child<Button>(ui, "Continue")).Set("_surrenderButton", Child<Button>(ui, "Surrender")).Set("_confirmPopup", popup).Set("_backgroundMusic", Music("Continue?"))
            .gameObject.SetActive(true);
        return ui;
    }

    private static void Click(Component ui, string button)
    {
        // The button is found by name among all children, inactive ones included. Single throws if
        // there is no such button or more than one. Two frames then let the click take effect.
        ui.GetComponentsInChildren<Button>(true).Single(b => b.name == button).onClick.Invoke();
        Engine.Step(2);
    }

    // The level scene with the game's screens: continue, status, points to crystals (RunTests), game over (Run2Tests).
    private static Game Run(int levelCount)
    {
        Game game = LevelScene(DebriefRoomPrefab(), levelCount, Info(0), Info(1));
        // The game over from Run2Tests, completed so that heroes can level up from the debrief's
        // XP.
        GameOverScene gameOver = Run2Tests.MakeGameOverScene();
        foreach (var levelUp in gameOver.GetComponentsInChildren<HeroLevelsUpProgressbarAnimation>(true))
        {
            levelUp.Set("_levelUpParticles", Child<ParticleSystem>(levelUp, "Level up")); // the heroes level up with the debrief's XP
            // Each panel's reward prefab also gets a RectTransform.
            levelUp.GetComponent<HeroLevelPanel>().Get<GameObject>("_rewardPrefab").AddComponent<RectTransform>();
        }
        game.Set("_defeatContinueUI", DefeatContinue()).Set("_gameDoneStateScreen", StatusScreen()).Set("_highlightPlayer", HighlightsScreen())
            .Set("_pointsToCrystalsScene", RunTests.MakePointToCrystalsScene()).Set("_gameOverScene", gameOver);
        // Two frames pass with the game still inactive. Activating it starts the run, and the
        // first level is awaited.
        Engine.Step(2);
        game.gameObject.SetActive(true);
        WaitForLevel(game.LevelsManager, null);
        return game;
    }

    private static void WaitForLevel(LevelsManager levels, Level previous)
    {
        // Steps until a current level exists, differs from previous and is generated, for at most
        // 300 frames. Passing null accepts any level. Reaching the cap does not fail here; the
        // caller's assertions do.
        for (int frame = 0; frame < 300 && (!levels.CurrentLevel || levels.CurrentLevel == previous || !levels.CurrentLevel.IsGenerated); frame++)
        {
            Engine.Step(1);
        }
        Engine.Step(2);
    }

    // The status screen's 3 s, the highlights until skipped (none: straight on), the debrief until each player validates
    // twice, the points to crystals until skipped.
    private static void StatusDebriefAndCrystals(Game game, string status, bool highlights)
    {
        Assert.Equal(status, game.Get<GameDoneStateScreen>("_gameDoneStateScreen").Get<TMP_Text>("_text").text);
        // 3.2 s passes just beyond the status screen's 3 s.
        Engine.StepSeconds(3.2f);
        var highlightPlayer = game.Get<Highlights.HighlightPlayer>("_highlightPlayer");
        // The highlights must be showing exactly when expected: after the defeat, but not after
        // the stairs victory.
        Assert.Equal(highlights, highlightPlayer.gameObject.activeSelf);
        if (highlights)
        {
            highlightPlayer.Get<PressToSkip>("_pressToSkip").Get<InputAction>("_skipAction").Press();
            Engine.Step(2);
        }
        DebriefHandler debrief = game.LevelsManager.CurrentLevel.DebriefRoom;
        Assert.True(debrief.gameObject.activeSelf);
        // 3.5 s for the winner's introduction before the players validate.
        Engine.StepSeconds(3.5f);
        // The first two debrief panels each get two full press-and-release validations, as the
        // helper's comment requires.
        foreach (var validate in debrief.GetComponentsInChildren<DebriefHeroPanel>().Take(2).Select(p => p.Get<PlayerActions>("_playerAction").DebriefPanel.Validate))
        {
            for (int i = 0; i < 2; i++)
            {
                validate.Press();
                validate.Release();
            }
        }
        Engine.Step(2);
        PointToCrystalsScene crystals = game.Get<PointToCrystalsScene>("_pointsToCrystalsScene");
        Assert.True(crystals.gameObject.activeSelf);
        // After the skip, up to 300 frames pass while the crystals scene closes.
        crystals.Get<PressToSkip>("_pressToSkip").Get<UnityEngine.InputSystem.InputAction>("_skipAction").Press();
        for (int frame = 0; frame < 300 && crystals.gameObject.activeSelf; frame++)
        {
            Engine.Step(1);
        }
    }

    /// <summary>
    /// The crystals text shown by the panel, read through the panel's field as named.
    /// </summary>
    private static string CrystalsShown(Game game)
        => game.Get<PointToCrystalsScene>("_pointsToCrystalsScene").Get<PointToCrystalsPanel>("_pointToCrystalsPanel").Get<TMP_Text>("_crytalsText").text;

    /// <summary>
    /// With two continues, a first total death is continued and a second one surrendered. The run
    /// then passes through the defeat status, highlights, debrief and crystals to the game over,
    /// saving the level and the crystals.
    /// </summary>
    [Fact]
    public void DeadHeroesContinueThenSurrenderAndTheRunGoesThroughDefeatDebriefAndCrystalsToGameOverSavingTheLevelAndCrystals()
    {
        GlobalSettings.GameDifficulty = Difficulty(curses: 0);
        SavedInfo.Instance.SetGlobalContinueUnlockedCount(2);
        Game game = Run(levelCount: 1);
        DefeatContinueUI defeat = game.Get<DefeatContinueUI>("_defeatContinueUI");
        Hero[] heroes = Globals.Instance.GetAllHeroes().ToArray();
        // Hero 1 earns 100 gem points, so the crystals test has points to convert.
        heroes[1].HeroStats.OnGemPoints(100f);
        // Removing 9999 from each hero kills both, then two frames let the game react.
        void Die()
        {
            foreach (Hero hero in heroes)
            {
                hero.Health.RemoveLife(9999f);
            }
            Engine.Step(2);
        }

        Die();
        Assert.True(defeat.gameObject.activeSelf);
        Click(defeat, "Continue");
        Assert.False(defeat.gameObject.activeSelf);
        // One of the two continues is used: 2 - 1 = 1.
        Assert.Equal(1, Globals.Instance.ContinuesManager.GlobalContinueCount);
        Assert.All(heroes, h => Assert.False(h.IsDead()));
        Engine.StepSeconds(2.5f); // immune for 2 s once revived
        Die();
        Assert.True(defeat.gameObject.activeSelf);
        Click(defeat, "Surrender");
        // Surrender asks for confirmation, and Ok closes the defeat screen.
        Click(defeat, "Ok");
        Assert.False(defeat.gameObject.activeSelf);
        StatusDebriefAndCrystals(game, "DEFEAT", highlights: true);

        LootTests.NoErrors();
        Assert.False(game.gameObject.activeSelf);
        Assert.True(game.Get<GameOverScene>("_gameOverScene").gameObject.activeSelf);
        SavedInfo saved = SavedInfo.Load();
        // The level at index 0 is the last finished one, even after a defeat.
        Assert.Equal(0, saved.LastFinishedLevelIndex);
        // The crystals must be positive, and the panel must show the saved count.
        Assert.True(saved.Crystals > 0);
        Assert.Equal(saved.Crystals + " <sprite=8 tint>", CrystalsShown(game));
    }

    /// <summary>
    /// Both heroes die far from the camera, and the single continue revives both of them.
    /// </summary>
    [Fact]
    public void AContinueUsedWhileEveryDeadHeroIsOffCameraRevivesThemAllWhereTheyLie()
    {
        GlobalSettings.GameDifficulty = Difficulty(curses: 0);
        SavedInfo.Instance.SetGlobalContinueUnlockedCount(1);
        Game game = Run(levelCount: 1);
        DefeatContinueUI defeat = game.Get<DefeatContinueUI>("_defeatContinueUI");
        Hero[] heroes = Globals.Instance.GetAllHeroes().ToArray();
        foreach (Hero hero in heroes)
        {
            hero.transform.position = new Vector3(100, 0, 100); // far out of the camera's view
            hero.Health.RemoveLife(9999f);
        }
        Engine.Step(2);
        Assert.True(defeat.gameObject.activeSelf);
        // 100, 0, 100 lies outside the view of the camera set up above the spawn room, so
        // StayOnCamera rejects both positions.
        Assert.All(heroes, h => Assert.False(h.GetComponent<StayOnCamera>().CurrentPositionIsValid()));

        Click(defeat, "Continue");

        // The only continue is spent: 1 - 1 = 0.
        Assert.Equal(0, Globals.Instance.ContinuesManager.GlobalContinueCount);
        Assert.All(heroes, h => Assert.False(h.IsDead()));
        LootTests.NoErrors();
    }

    /// <summary>
    /// Both heroes reach the stairs and the level is won. After the victory status, debrief and
    /// crystals, the run moves to level index 1 with the heroes back at the spawn points.
    /// </summary>
    [Fact]
    public void HeroesTakingTheStairsWinTheLevelAndTheRunGoesOnToTheNextLevelSavingTheFinishedOne()
    {
        GlobalSettings.GameDifficulty = Difficulty(curses: 0);
        Game game = Run(levelCount: 2);
        LevelsManager levels = game.LevelsManager;
        Level first = levels.CurrentLevel;
        Hero[] heroes = Globals.Instance.GetAllHeroes().ToArray();
        heroes[0].HeroStats.OnGemPoints(100f);

        // Each hero is moved onto the stairs in turn, with half a second after each move.
        foreach (Hero hero in heroes)
        {
            hero.transform.position = first.GetComponentInChildren<GoToNextRoom>().transform.position;
            Engine.StepSeconds(0.5f);
        }
        StatusDebriefAndCrystals(game, "VICTORY", highlights: false);
        // The next level must differ from the first, so the wait does not end on the finished one.
        WaitForLevel(levels, first);

        LootTests.NoErrors();
        Assert.True(game.gameObject.activeSelf);
        Assert.Equal(1, levels.CurrentLevelIndex);
        Assert.True(levels.CurrentLevel.IsGenerated);
        Assert.False(levels.IsLevelFinished);
        // The second level has the same spawn room, so the heroes are back at -1 and 1.
        Assert.Equal(new[] { new Vector3(-1, 0, 0), new Vector3(1, 0, 0) }, heroes.Select(h => h.transform.position));
        SavedInfo saved = SavedInfo.Load();
        Assert.Equal(0, saved.LastFinishedLevelIndex);
        Assert.Equal(saved.Crystals + " <sprite=8 tint>", CrystalsShown(game));
    }

    /// <summary>
    /// Only the best two clips are kept from four hits and a total defeat. They are played for
    /// their length between the status screen and the debrief.
    /// </summary>
    [Fact]
    public void HighlightsOfALevelKeepTheBestClipsUpToTheirCountAndArePlayedAfterTheStatusScreenBeforeTheDebrief()
    {
        GlobalSettings.GameDifficulty = Difficulty(curses: 0);
        Game game = Run(levelCount: 1);
        // The manager keeps two highlights.
        Highlights.HighlightManager highlights = game.LevelsManager.HighlightManager.Set("_toKeepCount", 2);
        Health enemy = game.LevelsManager.InitialEnemyCrownCarrier.GetComponent<Health>();
        // The crowned enemy's maximum becomes 4000, as the last test shows, so none of the hits
        // kills it.
        enemy.SetMaximumHealth(1000);

        foreach (int damage in new[] { 10, 20, 5, 30 })
        {
            enemy.RemoveLife(damage);
            Engine.StepSeconds(6); // a clip lasts 5 s: each hit gets its own
        }
        // Killing every hero ends the run, with a last-hero-killed highlight.
        foreach (Hero hero in Globals.Instance.GetAllHeroes())
        {
            hero.Health.RemoveLife(9999f);
        }
        Engine.StepSeconds(3.2f); // the status screen

        // With room for two, the clips kept are the last hero killed and the largest hit. OrderBy
        // compares the kinds in enum order, so the expected array lists them in that order.
        Assert.Equal(new[] { Highlights.HighlightKind.LastHeroKilled, Highlights.HighlightKind.Damage }, highlights.GetHighlights().Select(h => h.HighlightKind).OrderBy(k => k));
        // Of the hits of 10, 20, 5 and 30, the kept damage clip is the 30.
        Assert.Equal(30, highlights.GetHighlights().Single(h => h.HighlightKind == Highlights.HighlightKind.Damage).Points);
        Assert.All(highlights.GetHighlights(), h => Assert.Equal(5f, h.GameRecord.EndTime - h.GameRecord.StartTime, 1));
        DebriefHandler debrief = game.LevelsManager.CurrentLevel.DebriefRoom;
        // Two 5 s clips take 10 s, so the debrief is still hidden after 9 s and has appeared after
        // 11 s.
        Engine.StepSeconds(9);
        Assert.False(debrief.gameObject.activeSelf);
        Engine.StepSeconds(2);
        Assert.True(debrief.gameObject.activeSelf);
        Assert.False(game.Get<Highlights.HighlightPlayer>("_highlightPlayer").gameObject.activeSelf);
        LootTests.NoErrors();
    }

    [Fact]
    public void TheCrownedEnemyGivenANewMaximumHealthStaysAtFullLifeOfItsCrownRaisedMaximum()
    {
        GlobalSettings.GameDifficulty = Difficulty(curses: 0);
        Game game = Run(levelCount: 1);
        Health enemy = game.LevelsManager.InitialEnemyCrownCarrier.GetComponent<Health>();
        float lifeShown = 0;
        // Records the last life value reported, to check what the UI would be told.
        enemy.OnLifeChanged += (_, life) => lifeShown = life;

        enemy.SetMaximumHealth(1000); // the crown's +300% still applies on the new maximum

        // 1000 raised by 300% gives 1000 × 4 = 4000. The current life and the reported value both
        // follow it.
        Assert.Equal(4000f, enemy.MaxHealth);
        Assert.Equal(4000f, enemy.CurrentHealth);
        Assert.Equal(4000f, lifeShown);
        LootTests.NoErrors();
    }
}
