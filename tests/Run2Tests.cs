// A run from hero selection to game over, the jobs RunTests.cs leaves: hero selection and game over.
using System;
using System.Collections.Generic;
using System.Linq;
using AYellowpaper.SerializedCollections;
using HeroGlobalLevels;
using TMPro;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.Localization.Components;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Tests that build each scene by hand under the running engine (EngineTest) and then drive it
/// frame by frame. Each test may set GlobalSettings.GameDifficulty, so the constructor captures the
/// value and Dispose puts it back.
/// </summary>
public class Run2Tests : EngineTest
{
    /// <summary>
    /// The difficulty that was current when the test object was built, so one test's choice does
    /// not leak into the next.
    /// </summary>
    private readonly GameDifficulty _savedDifficulty;

    public Run2Tests()
    {
        _savedDifficulty = GlobalSettings.GameDifficulty; // once launched, Steam signed in
    }

    public override void Dispose()
    {
        // Restored before the base teardown runs, so the global holds its old value again once
        // this test is disposed.
        GlobalSettings.GameDifficulty = _savedDifficulty;
        base.Dispose();
    }

    /// <summary>
    /// Fails the test if the engine recorded any error; the message holds at most the first three
    /// errors, one per line.
    /// </summary>
    private static void NoErrors() => Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors.Take(3)));

    // ---- the scene's objects, as the inspector holds them ----

    private static GameObject Go(string name, Transform parent = null, bool active = true)
    {
        // Every scene object in these tests is made through this helper, so parenting and
        // activation follow one rule.
        var go = new GameObject(name);
        // Uses Unity's object-to-bool check, so a null or destroyed parent leaves the object at
        // the scene root.
        if (parent)
        {
            // worldPositionStays is false, so the child keeps a zero local position under its
            // parent rather than holding its old world position.
            go.transform.SetParent(parent, false);
        }
        // Activation comes last. Callers that pass active false get an object whose components
        // stay asleep (no Awake or OnEnable) until SetActive(true), which leaves time to fill
        // their private fields first.
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// A new active child named as asked, holding one component of type T.
    /// </summary>
    private static T Ui<T>(Transform parent, string name) where T : Component => Go(name, parent).AddComponent<T>();

    private static TMP_Text Text(Transform parent, string name)
    {
        var text = Ui<TextMeshProUGUI>(parent, name);
        // Each text gets a LocalizeStringEvent on the same object.
        text.gameObject.AddComponent<LocalizeStringEvent>();
        return text;
    }

    // A TweenEffectsPlayer whose manual animations are named (their tweens are left out: they only animate).
    private static TweenEffectsPlayer Tweens(GameObject go, params string[] animations)
    {
        var player = go.AddComponent<TweenEffectsPlayer>();
        foreach (string animation in animations)
        {
            // Each name maps to the player's own GameObject in its private _manuals dictionary.
            // The indexer adds or overwrites, so a repeated name leaves a single entry.
            player.Get<SerializedDictionary<string, GameObject>>("_manuals")[animation] = go;
        }
        return player;
    }

    private static T Asset<T>(Action<T> fill = null) where T : ScriptableObject
    {
        T asset = ScriptableObject.CreateInstance<T>();
        // With no fill the asset keeps its default field values.
        fill?.Invoke(asset);
        return asset;
    }

    /// <summary>
    /// Only the index and the localized key ("DIFFICULTY_" plus the index) differ between calls.
    /// The later check GlobalSettings.GameDifficulty.Index == 1 tells which button was applied.
    /// </summary>
    private static GameDifficulty Difficulty(int index)
        => GameDifficulty.CreateInstance(index, new UnityEngine.Localization.LocalizedString("Default", "DIFFICULTY_" + index),
            1f, 1f, 1f, 0.1f, null, 0, 1f, false, false, false);

    /// <summary>
    /// Hero(1), for example, gives Index 1 and InternalName "HERO1".
    /// </summary>
    private static HeroInfo Hero(int index) => Asset<HeroInfo>(h => { h.Index = index; h.InternalName = "HERO" + index; });

    /// <summary>
    /// Built inactive, so Globals wakes only once its TimeScaler, hero prefabs and colours are set.
    /// </summary>
    private static Globals MakeGlobals(params HeroInfo[] heroes)
    {
        var go = Go("Globals", active: false);
        var globals = go.AddComponent<Globals>();
        globals.TimeScaler = go.AddComponent<TimeScaler>();
        // One prefab per hero, in the order given, named "Hero" plus the hero's index.
        globals.HeroPrefabs = heroes.Select(h => Engine.NewPrefab("Hero" + h.Index)).ToArray();
        // Four colour entries whatever the number of heroes, made by Enumerable.Range(0, 4).
        globals.Set("_heroesColors", Enumerable.Range(0, 4).Select(i => ScriptableObject.CreateInstance<ColorInfoData>()).ToList());
        go.SetActive(true);
        return globals;
    }

    private static GlobalSounds MakeGlobalSounds()
    {
        var go = Go("GlobalSounds", active: false);
        var sounds = go.AddComponent<GlobalSounds>();
        var audioSource = Engine.NewPrefab("AudioSource");
        audioSource.AddComponent<AudioSourceWrapper>();
        // The UI sound player gets an audio source prefab that carries an AudioSourceWrapper, and
        // a count of 2.
        sounds.UISounds = Ui<SoundPlayer>(go.transform, "UISounds").Set("_audioSourcePrefab", audioSource).Set("_audioSourceCount", 2);
        // The announcer's Difficulty array has four null clips. Its voice locale is the current
        // setting, so the player finds an announcer for the active locale.
        var announcer = Asset<AnnouncerSoundData>(a => a.Difficulty = new AudioClip[4]).Set("_voiceLocale", GlobalSettings.VoiceLocale);
        sounds.AnnouncerPlayer = Ui<AnnouncerPlayer>(go.transform, "Announcer").Set("_source", go.AddComponent<AudioSource>())
            .Set("_announcers", new List<AnnouncerSoundData> { announcer });
        go.SetActive(true);
        return sounds;
    }

    private static HeroesGlobalLevelsManager MakeHeroesLevels(params HeroInfo[] heroes)
    {
        var go = Go("HeroesGlobalLevels", active: false);
        // One reward list per hero, each holding a single LevelRewardMaxHealth with default
        // values.
        var rewards = heroes.Select(h => Asset<HeroesLevelRewards>().Set("_heroTarget", h)
            .Set("_rewards", new List<HeroLevelReward> { Asset<LevelRewardMaxHealth>() })).ToList();
        var manager = go.AddComponent<HeroesGlobalLevelsManager>().Set("_heroesRewards", rewards);
        go.SetActive(true);
        return manager;
    }

    // ---- 1. Hero selection ----

    // The model a selection panel shows for a hero: its light, animated model with voice and weapon, skin.
    private static GameObject SelectionModel(HeroInfo hero)
    {
        // The prefab name carries the hero's index, so each hero's model is a distinct prefab.
        var prefab = Engine.NewPrefab("SelectionModel" + hero.Index);
        var model = Go("Model", prefab.transform);
        model.AddComponent<Animator>();
        var voices = Asset<HeroSoundsData>();
        // Both the English key and the current locale point to the same asset. If the current
        // locale is English, the second indexer assignment overwrites the first instead of
        // throwing on a duplicate key.
        model.AddComponent<HeroSoundsPlayer>().Set("_allSounds", new SerializedDictionary<VoiceLocale, HeroSoundsData>
            { [VoiceLocale.English] = voices, [GlobalSettings.VoiceLocale] = voices });
        Go("Gun", model.transform).AddComponent<Gun>();
        // The detentor ties the model prefab back to its HeroInfo.
        prefab.AddComponent<HeroInfoDetentor>().HeroInfo = hero;
        prefab.AddComponent<HeroSelectableModel>().Set("_light", Ui<Light>(prefab.transform, "Light")).Set("_model", model)
            .Set("_heroModifiableSkin", model.AddComponent<HeroModifiableSkin>());
        return prefab;
    }

    // The hero's levels panel of a selection panel, hidden until its player asks for it.
    private static HeroLevelPanel LevelPanel(Transform parent, bool shown = false)
    {
        var go = Go("HeroLevelPanel", parent);
        // Only Main follows the shown flag. The panel object itself stays active, so
        // HeroLevelPanel wakes either way.
        var main = Go("Main", go.transform, active: shown).transform;
        // Prefab of one reward line, with level and description texts. The panel is given it
        // through _rewardPrefab.
        var reward = Engine.NewPrefab("Reward");
        reward.AddComponent<HeroLevelRewardText>().Set("_level", Text(reward.transform, "Level")).Set("_description", Text(reward.transform, "Description"));
        var scroll = Ui<ScrollRect>(main, "Rewards");
        // The reward lines' parent is the scroll view's content, which is also passed as
        // _rewardsParent.
        scroll.content = Ui<RectTransform>(scroll.transform, "Content");
        var slider = Ui<Slider>(main, "XP");
        // The slider's fill needs an Image on its RectTransform.
        slider.fillRect = Ui<RectTransform>(slider.transform, "Fill");
        slider.fillRect.gameObject.AddComponent<Image>();
        // The progress bar, canvas group and scroll input sit on the objects they drive: the
        // slider and the scroll view.
        return go.AddComponent<HeroLevelPanel>().Set("_mainPanel", main.gameObject).Set("_backgroundImage", Ui<Image>(main, "Background"))
            .Set("_portraitImage", Ui<Image>(main, "Portrait")).Set("_backgroundParticles", Ui<ParticleSystem>(main, "Particles"))
            .Set("_levelBackgroundImage", Ui<Image>(main, "LevelBackground")).Set("_heroNameText", Text(main, "Name"))
            .Set("_levelText", Text(main, "Level")).Set("_xpText", Text(main, "XPText")).Set("_rewardPanel", Ui<Image>(main, "RewardPanel"))
            .Set("_xpProgressBar", slider.gameObject.AddComponent<ProgressBar>().Set("_slider", slider).Set("_canvasGroup", slider.gameObject.AddComponent<CanvasGroup>()))
            .Set("_rewardsParent", scroll.content).Set("_rewardScrollRect", scroll).Set("_rewardPrefab", reward)
            .Set("_scrollRectInput", scroll.gameObject.AddComponent<ScrollRectLinkInput>()).Set("_animationPlayer", main.gameObject.AddComponent<TweenEffectsPlayer>());
    }

    /// <summary>
    /// One panel per player. Every panel shares the same IndicatorsImages asset that
    /// CosmeticHandler loads, so an indicator's name resolves the same way in the panel and in the
    /// handler.
    /// </summary>
    private static HeroSelectionPanel SelectionPanel(Transform parent, IndicatorsImages indicators)
    {
        var t = Go("SelectionPanel", parent).transform;
        var nameAndLevel = Ui<SelectionHeroNameAndLevel>(t, "NameAndLevel");
        // The "change" animation is registered on the name and level object itself.
        nameAndLevel.Set("_animationPlayer", Tweens(nameAndLevel.gameObject, "change")).Set("_playerIndex", Text(t, "PlayerIndex"))
            .Set("_name", Text(t, "Name")).Set("_levelParent", Go("LevelParent", t).transform).Set("_levelImage", Ui<Image>(t, "LevelImage"))
            .Set("_level", Text(t, "Level"));
        // The skin and indicator panels each need a Name text under their own object.
        var skin = Ui<SelectionCosmeticPanel>(t, "Skin");
        skin.Name = Text(skin.transform, "Name");
        var indicator = Ui<SelectionCosmeticPanel>(t, "Indicator");
        indicator.Name = Text(indicator.transform, "Name");
        // The default amelioration object starts inactive; every other part is active.
        return t.gameObject.AddComponent<HeroSelectionPanel>()
            .Set("_waitJoinPanel", Go("WaitJoin", t).transform).Set("_playerJoinedPanel", Ui<TweenEffectsPlayer>(t, "Joined"))
            .Set("_heroInfoPanel", Go("HeroInfo", t).transform).Set("_skinPanel", skin).Set("_indicatorPanel", indicator)
            .Set("_heroModelImage", Ui<RawImage>(t, "ModelImage")).Set("_heroLevelPanel", LevelPanel(t))
            .Set("_heroPortraitImage", Ui<Image>(t, "Portrait")).Set("_mainPanel", Ui<Image>(t, "Main"))
            .Set("_selectionHeroNameAndLevel", nameAndLevel).Set("_lockedText", Text(t, "Locked"))
            .Set("_defaultHeroAmelioration", Go("Amelioration", t, active: false).AddComponent<HeroAmeliorationUIOnSelect>())
            .Set("_modelParent", Go("ModelParent", t).transform).Set("_indicatorImageUI", Ui<Image>(t, "IndicatorImage"))
            .Set("_indicatorReadyUI", Ui<Image>(t, "IndicatorReady")).Set("_indicatorImages", indicators)
            .Set("_selectionChangeParticles", Ui<ParticleSystem>(t, "Particles"));
    }

    /// <summary>
    /// The root starts inactive. In the selection test, this root (difficulty.transform.parent) is
    /// the object the selection manager is given to activate once every player has chosen.
    /// </summary>
    private static DifficultySelection DifficultyPanel(params GameDifficulty[] difficulties)
    {
        var go = Go("DifficultySelection", active: false);
        var buttons = Go("Buttons", go.transform).transform;
        // The buttons are made in the order of the difficulties given, and each button's index is
        // its position. The test's button 1 is therefore Difficulty(1).
        var difficultyButtons = difficulties.Select((difficulty, i) =>
        {
            var button = Ui<Button>(buttons, "Difficulty" + i);
            button.image = button.gameObject.AddComponent<Image>();
            button.gameObject.AddComponent<UIEventsStates>();
            Text(button.transform, "Text");
            button.gameObject.AddComponent<ButtonEffectOnActive>();
            return button.gameObject.AddComponent<DifficultySelectionButton>().Set("_gameDifficulty", difficulty).Set("_index", i);
        }).ToArray();
        var recap = Go("Recap", go.transform);
        Tweens(recap, "change");
        // The first button is the default one, and there is one white colour per difficulty.
        return Go("Selection", go.transform).AddComponent<DifficultySelection>().Set("_buttonParent", buttons).Set("_applyButton", Ui<Button>(go.transform, "Apply"))
            .Set("_recapPanel", recap).Set("_difficultyChosenText", Text(go.transform, "Chosen")).Set("_recapText", Text(go.transform, "RecapText"))
            .Set("_recordText", Text(go.transform, "Record")).Set("_defaultButton", difficultyButtons[0])
            .Set("_backgroundImage", Ui<Image>(go.transform, "Background")).Set("_difficultiesColors", difficulties.Select(d => Color.white).ToArray());
    }

    /// <summary>
    /// Two gamepads join, each picks a hero, a skin and an indicator, and the selection cannot be
    /// validated until both are ready. The difficulty is then chosen, and the choices must still be
    /// there after the Level scene loads.
    /// </summary>
    [Fact]
    public void TwoPlayersJoinChooseHeroSkinAndIndicatorThenValidateOnlyOnceBothAreReadyAndPickTheDifficulty()
    {
        HeroInfo[] heroes = { Hero(0), Hero(1) };
        // Hero 1 is unlocked in the save, so pad A may confirm it.
        SavedInfo.Instance.SetHeroUnlock(1);
        MakeGlobals(heroes);
        Go("Shakers").AddComponent<GamepadShakersManager>();
        MakeGlobalSounds();
        MakeHeroesLevels(heroes);
        Go("EventSystem").AddComponent<EventSystem>();
        // Two skins and two indicators, all unlocked by default. Their internal names are the ones
        // that appear in the final assertion.
        var skins = Asset<HeroSkinsInfos>().Set("_skins", new[] { "DEFAULT", "GOLD" }
            .Select(n => Asset<HeroSkinInfo>().Set("_internalName", n).Set("_unlockedByDefault", true)).ToList());
        var indicators = Asset<IndicatorsImages>().Set("_indicators", new[] { "ARROW", "STAR" }
            .Select(n => Asset<IndicatorImage>().Set("_internalName", n).Set("_unlockedByDefault", true)).ToArray());
        // Registered under the same keys that the CosmeticHandler's asset references use below.
        Addressables.Register("Skins", skins);
        Addressables.Register("Indicators", indicators);
        // Kept inactive until both references are set, so CosmeticHandler loads from filled fields
        // when it wakes.
        var cosmetics = Go("Cosmetics", active: false);
        cosmetics.AddComponent<CosmeticHandler>().Set("_skinsReference", new AssetReferenceT<HeroSkinsInfos>("Skins"))
            .Set("_indicatorsReference", new AssetReferenceT<IndicatorsImages>("Indicators"));
        cosmetics.SetActive(true);
        var save = Go("HeroSelectionSave").AddComponent<HeroSelectionSave>();
        var difficulty = DifficultyPanel(Difficulty(0), Difficulty(1));

        // The root stays inactive while the two panels, the manager and the AllSelected UI are
        // wired. Activating it last wakes them all together.
        var root = Go("HeroSelection", active: false);
        var panels = Enumerable.Range(0, 2).Select(i => SelectionPanel(root.transform, indicators)).ToList();
        var manager = root.AddComponent<HeroSelectionManager>().Set("_selectionsPanels", panels)
            .Set("_heroSelectionModels", heroes.Select(SelectionModel).ToArray()).Set("_toActivateWhenAllSelected", new[] { difficulty.transform.parent.gameObject });
        var allSelectedGo = Go("AllSelected", root.transform, active: false);
        var allSelected = allSelectedGo.AddComponent<AllSelectedUI>().Set("_selectionManager", manager)
            .Set("_tweenEffectOnUI", Tweens(allSelectedGo, "Validate")).Set("_localizedStringEvent", allSelectedGo.AddComponent<LocalizeStringEvent>());
        // AllSelected is switched on inside the still-inactive root, so it wakes with the root and
        // not before.
        allSelectedGo.SetActive(true);
        root.SetActive(true);
        // Two frames let the scene start before any gamepad exists.
        Engine.Step(2);
        var padA = InputSystem.AddDevice<Gamepad>();
        var padB = InputSystem.AddDevice<Gamepad>();

        // A button goes down: every enabled action of the scene bound to it performs, the panels' first (enabled before).
        void Press(InputControl control, Func<PlayerActions.CharacterSelectionMenuActions, InputAction> action)
        {
            // Listeners are each panel's own actions, then the shared actions of AllSelectedUI and
            // of the manager. The panels come first, matching the order the helper's comment
            // describes.
            var listeners = panels.Select(p => p.Get<PlayerActions>("_playerActions"))
                .Append(allSelected.Get<PlayerActions>("_allPlayerActions")).Append(manager.Get<PlayerActions>("_allPlayerActions"));
            // The actions are gathered into a list before any press. Each action is pressed and
            // released, and one frame then runs so the scene reacts.
            foreach (InputAction a in listeners.Select(l => action(l.CharacterSelectionMenu)).ToList())
            {
                a.Press(control);
                a.Release(control);
            }
            Engine.Step(1);
        }

        Press(padA.buttonSouth, m => m.ChooseCharacter);
        Press(padB.buttonSouth, m => m.ChooseCharacter);
        // The first press of each pad's south button joins it to the next free panel, A then B,
        // each with exactly one device.
        Assert.Equal(new[] { padA, padB }, manager.GetActiveSelections().Select(s => s.Devices.Single()));
        // Pad A in the order the final assertion bears out: right moves to hero 1, south confirms
        // it, right moves to skin GOLD, south confirms it, and south confirms the first indicator,
        // ARROW.
        Press(padA.dpad.right, m => m.NextCharacter);
        Press(padA.buttonSouth, m => m.ChooseCharacter);
        Press(padA.dpad.right, m => m.NextCharacter);
        Press(padA.buttonSouth, m => m.ChooseCharacter);
        Press(padA.buttonSouth, m => m.ChooseCharacter);
        Assert.True(panels[0].IsReady);
        // With only A ready, validation does nothing: AllChose stays false and no selection is
        // saved.
        Press(padA.startButton, m => m.ValidateSelection);
        Assert.False(manager.AllChose);
        Assert.Equal(0, save.GetSelectionCount());
        // Pad B confirms three times: hero 0, skin DEFAULT and indicator ARROW, with no
        // navigation.
        for (int i = 0; i < 3; i++)
        {
            Press(padB.buttonSouth, m => m.ChooseCharacter);
        }
        Assert.True(manager.AllChose);
        // Validating with both ready activates the difficulty root given to the manager.
        Press(padB.startButton, m => m.ValidateSelection);

        Assert.True(difficulty.isActiveAndEnabled);
        // Button 1 holds Difficulty(1), and Apply makes it the global difficulty.
        difficulty.Get<Transform>("_buttonParent").GetComponentsInChildren<Button>()[1].onClick.Invoke();
        difficulty.Get<Button>("_applyButton").onClick.Invoke();
        Assert.Equal(1, GlobalSettings.GameDifficulty.Index);

        // The selection is read after the scene change from HeroSelectionSave.Instance. Each entry
        // has the form PlayerId:SelectedIndex:skin:indicator:device, so padA's entry reads
        // "0:1:GOLD:ARROW:".
        UnityEngine.SceneManagement.SceneManager.LoadScene("Level");
        Engine.Step(2);
        var chosen = HeroSelectionSave.Instance.GetSelectionInfos().Select(s => $"{s.PlayerId}:{s.SelectedIndex}:{s.SelectedSkinName}:{s.SelectedIndicatorName}:{s.InputDevices.Single().name}");
        Assert.Equal(new[] { "0:1:GOLD:ARROW:" + padA.name, "1:0:DEFAULT:ARROW:" + padB.name }, chosen);
        NoErrors();
    }

    // ---- 7. Game over ----

    // A hero as its prefab holds the parts the game over reads: stats, input handler and its devices, colour, info.
    // Its own Hero behaviour is left disabled (no weapon nor power here).
    private static Hero MakeHero(HeroInfo info)
    {
        // Built inactive so every field is set before any component wakes.
        var go = Go("Hero" + info.Index, active: false);
        go.AddComponent<Rigidbody>();
        go.AddComponent<Movable>();
        go.AddComponent<Health>();
        // The crown carrier is switched off before activation.
        go.AddComponent<CrownCarrier>().enabled = false;
        // Each hero gets a fresh gamepad as its only device.
        go.AddComponent<PlayerInputHandler>().Set("_devices", new InputDevice[] { InputSystem.AddDevice<Gamepad>() });
        var hero = go.AddComponent<Hero>();
        go.AddComponent<Stats.HeroStats>();
        go.AddComponent<ColorInfo>().Data = ScriptableObject.CreateInstance<ColorInfoData>();
        hero.Set("_heroInfo", info).Set("_heroModel", Go("Model", go.transform)).Set("_health", go.GetComponent<Health>())
            .Set("_crownCarrier", go.GetComponent<CrownCarrier>()).Set("_playerInputHandler", go.GetComponent<PlayerInputHandler>()).Set("_inGameCanvas", Go("Canvas", go.transform));
        // Disabled while the object is still inactive, so on activation Unity still calls Awake
        // but never OnEnable or Update.
        hero.enabled = false;
        go.SetActive(true);
        return hero;
    }

    /// <summary>
    /// An achievement asset known by its Steam API name. Unlocked reads the same name back.
    /// </summary>
    private static Achievements.AchievementInfo Achievement(string steamName)
        => Asset<Achievements.AchievementInfo>().Set("_steamName", steamName);

    private static UnityEngine.Playables.PlayableDirector Timeline(Transform parent, string name)
    {
        var director = Ui<UnityEngine.Playables.PlayableDirector>(parent, name);
        // Set not to play on awake, so the win timeline's Playing state in the victory test can
        // only come from the game over itself.
        director.playOnAwake = false;
        director.playableAsset = Asset<UnityEngine.Timeline.TimelineAsset>();
        return director;
    }

    /// <summary>
    /// Also used by Run3Tests to give the run its game over. Built inactive, and the caller decides
    /// when the scene is enabled.
    /// </summary>
    internal static GameOverScene MakeGameOverScene()
    {
        var go = Go("GameOver", active: false);
        var t = go.transform;
        var recap = Ui<GameOverRecapPanel>(t, "Recap");
        recap.Set("_title", Text(recap.transform, "Title")).Set("_recapText", Text(recap.transform, "RecapText"))
            .Set("_recapTextPanel", Ui<CanvasGroup>(recap.transform, "RecapPanel").gameObject)
            .Set("_buttonsPanel", Ui<CanvasGroup>(recap.transform, "Buttons").gameObject);
        // The levels panel starts hidden, with four level panels, each built with its Main shown.
        var xp = Go("HeroesLevels", t, active: false).AddComponent<HeroesLevelsPanels>();
        xp.Set("_panels", Enumerable.Range(0, 4).Select(i =>
        {
            var panel = LevelPanel(xp.transform, shown: true);
            // Each panel gets a level-up animation and a validate action that points back at it.
            // The victory test presses the validate action of the first two.
            panel.Set("_levelsUpAnimation", panel.gameObject.AddComponent<HeroLevelsUpProgressbarAnimation>());
            panel.gameObject.AddComponent<HeroLevelsValidateAction>().Set("_heroLevelPanel", panel).Set("_controlText", Text(panel.transform, "Control"));
            return panel;
        }).ToArray());
        // The shop starts inactive. The victory test expects it to be active once the two heroes
        // have validated.
        var shop = Go("Shop", t, active: false).AddComponent<ShopPanelsUI>();
        var skip = Go("PressToSkip", t);
        // The skip reference wraps the Cinematic.Skip action of a PlayerActions made just for it.
        skip.AddComponent<PressToSkip>().Set("_skipReference", InputActionReference.Create(new PlayerActions().Cinematic.Skip))
            .Set("_skipIndicator", Ui<Image>(skip.transform, "Indicator")).Set("_tooltip", Text(skip.transform, "Tooltip"));
        // The victory test bears out how the achievements are picked: at difficulty index 1 the
        // second entry, WIN_NORMAL, unlocks. With two heroes the multiplayer one unlocks and the
        // one-player one does not.
        return go.AddComponent<GameOverScene>().Set("_heroesLevels", xp).Set("_shopPanelsUI", shop)
            .Set("_closeShopButton", Ui<Button>(shop.transform, "Close")).Set("_recapPanel", recap)
            .Set("_winTimeline", Timeline(t, "Win")).Set("_loseTimeline", Timeline(t, "Lose"))
            .Set("_difficultyAchievements", new[] { Achievement("WIN_EASY"), Achievement("WIN_NORMAL") })
            .Set("_onePlayerAchievement", Achievement("WIN_ALONE")).Set("_multiplayerAchievement", Achievement("WIN_MULTI"))
            .Set("_pressToSkip", skip.GetComponent<PressToSkip>());
    }

    /// <summary>
    /// A win at difficulty 1 with two heroes after 30 s: its achievements, best time, game time and
    /// win stat, then the XP panels, the shop, the win timeline and the credits.
    /// </summary>
    [Fact]
    public void AVictoryUnlocksItsAchievementsKeepsTheBestTimeCountsTheWinThenShowsXpShopAndCreditsTheFirstTime()
    {
        GlobalSettings.GameDifficulty = Difficulty(1);
        HeroInfo[] infos = { Hero(0), Hero(1) };
        var globals = MakeGlobals(infos);
        globals.GameTime = globals.gameObject.AddComponent<GameTime>();
        MakeGlobalSounds();
        MakeHeroesLevels(infos);
        var heroes = infos.Select(MakeHero).ToArray();
        // Hero 1 holds a medal before the game over.
        heroes[1].AddMedal(0, 10f);
        var scene = MakeGameOverScene();
        // The credits start hidden. The next button is wired while inactive, then activated so it
        // wakes with both of its fields set.
        var credits = Go("Credits", active: false);
        credits.AddComponent<RectTransform>();
        credits.AddComponent<GameOverCredits>().Set("_content", Ui<RectTransform>(credits.transform, "Content"));
        var next = Ui<Button>(scene.transform, "Next");
        next.gameObject.SetActive(false);
        next.gameObject.AddComponent<GameOverNextButton>().Set("_gameoverScene", scene).Set("_gameOverCredits", credits.GetComponent<GameOverCredits>());
        next.gameObject.SetActive(true);
        // The Steam stats are read first and compared as differences, since they may already hold
        // values.
        float minutes = Steamworks.SteamUserStats.GetStatFloat("TOTAL_GAME_TIME");
        int wins = Steamworks.SteamUserStats.GetStatInt("GAME_WIN_MULTI_HERO1");
        // 30 s of game time pass before the game over.
        Engine.StepSeconds(30f);

        scene.Enable(true);
        Assert.True(scene.IsFirstVictoryForDifficulty);
        Assert.True(Unlocked("WIN_NORMAL") && Unlocked("WIN_MULTI"));
        Assert.False(Unlocked("WIN_EASY") || Unlocked("WIN_ALONE"));
        // The saved best time for this difficulty is 30 s, to one decimal.
        Assert.Equal(30f, SavedInfo.Instance.GetBestTimeForDifficulty(GlobalSettings.GameDifficulty).Value, 1);
        // 30 s of play adds 30 / 60 = 0.5 to the total, which is kept in minutes.
        Assert.Equal(minutes + 30f / 60f, Steamworks.SteamUserStats.GetStatFloat("TOTAL_GAME_TIME"), 2);
        Assert.Equal(wins + 1, Steamworks.SteamUserStats.GetStatInt("GAME_WIN_MULTI_HERO1"));
        Engine.Step(2);
        // Only the first two level panels have a hero. Each one validates, with one frame after
        // each press.
        foreach (var panel in scene.GetComponentsInChildren<HeroLevelsValidateAction>().Take(2))
        {
            panel.Get<PlayerActions>("_playerAction").DebriefPanel.Validate.Press();
            Engine.Step(1);
        }
        var shop = scene.Get<ShopPanelsUI>("_shopPanelsUI");
        Assert.True(shop.gameObject.activeSelf);
        // Closing the shop starts the win timeline.
        scene.Get<Button>("_closeShopButton").onClick.Invoke();
        Assert.Equal(UnityEngine.Playables.PlayState.Playing, scene.Get<UnityEngine.Playables.PlayableDirector>("_winTimeline").state);
        // The next button opens the credits.
        next.onClick.Invoke();
        Assert.True(credits.activeSelf);
        NoErrors();
    }

    /// <summary>
    /// True once the Steam achievement with this API name is unlocked.
    /// </summary>
    private static bool Unlocked(string steamName) => new Steamworks.Data.Achievement(steamName).State;
}
