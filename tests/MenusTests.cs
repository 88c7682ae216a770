// Menus and scene loading, pause and in-game UI, tutorial, sound, camera and rumble, UI effects, mesh splitting, text formatting.
using System;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Localization.Components;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Each test builds its scene objects by hand and sets private fields through Set. It then advances
/// the engine with Step or StepSeconds and checks the active scene, time scale or component state.
/// Most tests end with NoErrors to assert that nothing was logged as an error.
/// </summary>
public class MenusTests : EngineTest
{
    /// <summary>
    /// Returns the component on a new inactive object, so its fields can be set through Set before
    /// activation runs its Awake and OnEnable. Callers call SetActive(true) on the out object once
    /// it is wired, and until then no lifecycle method of T has run.
    /// </summary>
    private static T Inactive<T>(string name, out GameObject go) where T : Component
    {
        go = new GameObject(name);
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    private static AudioClip Clip(string name)
    {
        // 44100 samples at 44100 Hz on one channel make a one-second clip.
        AudioClip clip = AudioClip.Create(name, 44100, 1, 44100, false);
        clip.name = name;
        return clip;
    }

    // The GlobalSounds of the first scene: a pool of UI sound players, and an announcer for each voice locale.
    private static AnnouncerPlayer GlobalSoundsWithAnnouncer(params AnnouncerSoundData[] announcers)
    {
        // Built inactive so that Volumes, UISounds and AnnouncerPlayer are all assigned before
        // GlobalSounds and its players wake. Volumes starts with an empty list.
        GlobalSounds sounds = Inactive<GlobalSounds>("GlobalSounds", out GameObject go);
        sounds.Volumes = new AudioClipVolumes().Set("_volumes", new System.Collections.Generic.List<AudioClipVolume>());
        GameObject sourcePrefab = Engine.NewPrefab("AudioSource");
        sourcePrefab.AddComponent<AudioSource>();
        sourcePrefab.AddComponent<AudioSourceWrapper>();
        // The sound player gets the prefab and a count of 2 audio sources.
        sounds.UISounds = go.AddComponent<SoundPlayer>().Set("_audioSourcePrefab", sourcePrefab).Set("_audioSourceCount", 2);
        // The announcers list is the params array as given, so with no arguments AnnouncerPlayer
        // gets an empty list.
        sounds.AnnouncerPlayer = go.AddComponent<AnnouncerPlayer>()
            .Set("_announcers", announcers.ToList()).Set("_source", go.AddComponent<AudioSource>());
        go.SetActive(true);
        return sounds.AnnouncerPlayer;
    }

    private static AnnouncerSoundData Announcer(VoiceLocale locale, out AudioClip greeting)
    {
        // Each announcer holds only its locale and one clip, which the out parameter hands back so
        // a test can compare it with what the announcer's source holds.
        AnnouncerSoundData data = ScriptableObject.CreateInstance<AnnouncerSoundData>().Set("_voiceLocale", locale);
        data.GunAndDraguns = greeting = Clip("GunAndDraguns" + locale);
        return data;
    }

    [Fact]
    public void PressingStartOnTheWelcomeMenuActivatesThePreloadedGameScene()
    {
        // The announcer is made for the current GlobalSettings.VoiceLocale, so its clip is the one
        // expected on the source after half a second.
        AnnouncerPlayer announcer = GlobalSoundsWithAnnouncer(Announcer(GlobalSettings.VoiceLocale, out AudioClip greeting));
        SceneLoader loader = Inactive<SceneLoader>("GameSceneLoader", out _).Set("_sceneName", "Game");
        // The start action is the ValidateSelection action of AdvancedUIActions; it is pressed
        // later through the menu's own finder so the press reaches the action the menu listens to.
        InputActionReference start = InputActionReference.Create(new PlayerActions().AdvancedUIActions.ValidateSelection);
        WelcomeMenuUI menu = Inactive<WelcomeMenuUI>("WelcomeMenu", out GameObject menuGo);
        menu.Set("_startAction", start).Set("_sceneLoader", loader).Set("_localizedStringEvent", menuGo.AddComponent<LocalizeStringEvent>());
        menuGo.SetActive(true);

        // After 0.5 s the greeting is on the announcer source, Main is still the active scene, and
        // the game scene load is already under way without being activated.
        Engine.StepSeconds(0.5f);
        Assert.Equal(greeting, announcer.Get<AudioSource>("_source").clip);
        Assert.Equal("Main", SceneManager.GetActiveScene().name);
        Assert.True(loader.LoadOnGoing());

        // Pressing start lets the preloaded load complete, and two frames are enough for Game to
        // become the active scene.
        menu.Get<PlayerInputReferenceActionFinder>("_actionFinder").FindAction(start).Press();
        Engine.Step(2);

        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        NoErrors();
    }

    /// <summary>
    /// Joins all logged errors into the failure message so a failing test shows them.
    /// </summary>
    private static void NoErrors() => Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));

    /// <summary>
    /// A button with a TextMeshProUGUI child, parented under the given transform.
    /// </summary>
    private static Button UIButton(string name, Transform parent)
    {
        Button button = new GameObject(name).AddComponent<Button>();
        button.transform.SetParent(parent);
        new GameObject("Text").AddComponent<TextMeshProUGUI>().transform.SetParent(button.transform);
        return button;
    }

    /// <summary>
    /// Holds the parts of BuildGameUI that the pause tests drive or inspect.
    /// </summary>
    private sealed class GameUI
    {
        public GlobalGameUIs UIs;
        public PauseMenu Pause;
        public Button Resume, GoToMenu, ConfirmOk;
        public InGameCanvas Overlay;
    }

    // The game scene's UI: the pause menu (one tab, a confirm popup, a loader back to the menu), the minimap menu and the HUD.
    private static GameUI BuildGameUI()
    {
        InputSystem.AddDevice<Gamepad>();
        GlobalSoundsWithAnnouncer(Announcer(GlobalSettings.VoiceLocale, out _));
        // Globals is built inactive so its TimeScaler is assigned before it wakes; the pause test
        // then reads Time.timeScale.
        Globals globals = Inactive<Globals>("Globals", out GameObject globalsGo);
        globals.TimeScaler = globalsGo.AddComponent<TimeScaler>();
        globalsGo.SetActive(true);
        new GameObject("EventSystem").AddComponent<EventSystem>();
        new GameObject("UIInputHandler").AddComponent<UIInputHandler>();

        GameUI ui = new GameUI();
        // root stays inactive until the end, so GlobalGameUIs, SelectMenu and RoomUISelecter all
        // wake with their fields already set while the pause menu children are built under it.
        ui.UIs = Inactive<GlobalGameUIs>("GlobalGameUIs", out GameObject root);
        GameObject pauseGo = new GameObject("PauseMenu");
        pauseGo.transform.SetParent(root.transform);
        GameObject startPanel = new GameObject("StartPanel");
        startPanel.transform.SetParent(pauseGo.transform);
        TabsPanel tabs = pauseGo.AddComponent<TabsPanel>();
        // ButtonToPanel is a non-public nested type, so its instance and fields are made by
        // reflection. Array.CreateInstance gives an array of that exact element type, which an
        // object[] would not, so reflection can assign it to _buttonToPanels.
        Type tabType = typeof(TabsPanel).GetNestedType("ButtonToPanel", BindingFlags.NonPublic);
        object tab = Activator.CreateInstance(tabType);
        tabType.GetField("Button").SetValue(tab, UIButton("StartTab", pauseGo.transform));
        tabType.GetField("Panel").SetValue(tab, startPanel);
        Array tabArray = Array.CreateInstance(tabType, 1);
        tabArray.SetValue(tab, 0);
        tabs.Set("_buttonToPanels", tabArray);

        // The popup object is left inactive here; the quit test clicks its Ok button only after
        // clicking GoToMenu.
        ConfirmPopup popup = Inactive<ConfirmPopup>("ConfirmPopup", out GameObject popupGo);
        popupGo.transform.SetParent(pauseGo.transform);
        ui.ConfirmOk = UIButton("Ok", popupGo.transform);
        popup.Set("_okButton", ui.ConfirmOk).Set("_cancelButton", UIButton("Cancel", popupGo.transform)).Set("_effectPlayer", popupGo.AddComponent<TweenEffectsPlayer>());
        // The menu loader object stays inactive and is passed to PauseMenu as a GameObject. With
        // _loadWhenFinish set, the quit test expects Menu to be active two frames after Ok.
        SceneLoader menuLoader = Inactive<SceneLoader>("MenuSceneLoader", out GameObject menuLoaderGo).Set("_sceneName", "Menu").Set("_loadWhenFinish", true);
        GameObject effectsGo = new GameObject("PausePanel");
        effectsGo.transform.SetParent(pauseGo.transform);
        ui.Pause = pauseGo.AddComponent<PauseMenu>().Set("_tabsPanel", tabs).Set("_confirmPopUp", popup)
            .Set("_tweenEffects", effectsGo.AddComponent<TweenEffectsPlayer>()).Set("_goToMenuSceneLoader", menuLoaderGo)
            .Set("_resumeButton", ui.Resume = UIButton("Resume", pauseGo.transform))
            .Set("_restart", UIButton("Restart", pauseGo.transform)).Set("_goToMenuButton", ui.GoToMenu = UIButton("GoToMenu", pauseGo.transform));
        // Resume is wired to Hide by the test itself, so clicking it hides the pause menu.
        ui.Resume.onClick.AddListener(ui.Pause.Hide);

        GameObject selectPanel = new GameObject("SelectPanel");
        SelectMenu select = root.AddComponent<SelectMenu>().Set("_selectPanel", selectPanel);
        ui.Overlay = Inactive<InGameCanvas>("InGameCanvas", out _);
        // The same startPanel is given as the pause panel for both the start panel and the select
        // panel.
        ui.UIs.Set("_pausePanel", ui.Pause).Set("_selectMenu", select).Set("_gameOverlayCanvas", ui.Overlay)
            .Set("_roomUISelecter", root.AddComponent<RoomUISelecter>()).Set("_pausePanelOnStartPanel", startPanel).Set("_pausePanelOnSelectPanel", startPanel);
        root.SetActive(true);
        return ui;
    }

    [Fact]
    public void PausingStopsTimeAndHidesTheHudUntilResumed()
    {
        GameUI ui = BuildGameUI();
        Engine.Step(1);

        // Pause is pressed on the PlayerActions instance owned by GlobalGameUIs, and one frame is
        // stepped before the state is read.
        ui.UIs.Get<PlayerActions>("_playerActions").AdvancedUIActions.Pause.Press();
        Engine.Step(1);
        Assert.True(ui.Pause.IsDisplay);
        Assert.Equal(0f, Time.timeScale);
        // The overlay's visibility stack computes false while paused and true again after resume.
        Assert.False(ui.Overlay.VisibilityStack.Compute(true));

        ui.Resume.onClick.Invoke();
        Engine.Step(1);
        Assert.False(ui.Pause.IsDisplay);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(ui.Overlay.VisibilityStack.Compute(true));
        NoErrors();
    }

    [Fact]
    public void QuittingFromThePauseMenuLoadsTheMenuOnceConfirmed()
    {
        GameUI ui = BuildGameUI();
        Engine.Step(1);
        // There is no step after the press, so the GoToMenu click follows in the same frame.
        ui.UIs.Get<PlayerActions>("_playerActions").AdvancedUIActions.Pause.Press();

        ui.GoToMenu.onClick.Invoke();
        Engine.Step(2);
        // Before Ok the scene is still Main even after two frames, so the GoToMenu click alone
        // loads nothing.
        Assert.Equal("Main", SceneManager.GetActiveScene().name);

        ui.ConfirmOk.onClick.Invoke();
        Engine.Step(2);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        NoErrors();
    }

    /// <summary>
    /// One activer that sets target active; MikeSays uses it to mark a step's end by activating an
    /// object.
    /// </summary>
    private static GameObjectsActiver Activates(GameObject target) => new GameObjectsActiver().Set("_gameObjects", new[]
    {
        new GameObjectsActiver.GameObjectStatus().Set("_gameObject", target).Set("_status", GameObjectsActiver.GameObjectStatus.Status.Active)
    });

    /// <summary>
    /// Each step becomes a child of the tutorial in call order and wakes with its dialogue set to
    /// key in the Tutorial table and with its finish activer.
    /// </summary>
    private static TutorialStepMikeDialogue MikeSays(Transform tutorial, string key, GameObject activatedOnFinish)
    {
        TutorialStepMikeDialogue step = Inactive<TutorialStepMikeDialogue>(key, out GameObject go);
        go.transform.SetParent(tutorial);
        step.Set("_dialogue", new UnityEngine.Localization.LocalizedString("Tutorial", key)).Set("_onFinishActivers", Activates(activatedOnFinish));
        go.SetActive(true);
        return step;
    }

    [Fact]
    public void TheTutorialRunsItsStepsInOrderThenSavesItsCompletionUnlocksItsAchievementAndLoadsTheGame()
    {
        GlobalSoundsWithAnnouncer(Announcer(GlobalSettings.VoiceLocale, out _));
        // Word-by-word animation at a default speed of 10 on the talking panel's text.
        TextProgressiveDisplayEffect display = Inactive<TextProgressiveDisplayEffect>("TalkingPanel", out GameObject talking);
        TMP_Text text = talking.AddComponent<TextMeshProUGUI>();
        display.Set("_text", text).Set("_animationType", TextProgressiveDisplayEffect.AnimationType.Word).Set("_defaultSpeed", 10f);
        TutorialMikeDialogue mike = Inactive<TutorialMikeDialogue>("MikeDialogue", out GameObject mikeGo).Set("_talkingPanel", talking).Set("_text", text).Set("_textDisplayEffect", display);
        talking.SetActive(true);
        mikeGo.SetActive(true);

        SceneLoader gameLoader = new GameObject("GameSceneLoader").AddComponent<SceneLoader>().Set("_sceneName", "Game");
        // The achievement's Steam name is the one checked at the end through
        // Steamworks.Data.Achievement.
        Achievements.AchievementInfo achievement = ScriptableObject.CreateInstance<Achievements.AchievementInfo>().Set("_steamName", "TUTORIAL_DONE");
        // The canvas stays inactive until the second step's activer shows it; with _timeToStay at
        // 1, the test expects Game to be active 1.5 s after that.
        Inactive<TutorialCompletedCanvas>("CompletedCanvas", out GameObject completed)
            .Set("_timeToStay", 1f).Set("_sceneLoader", gameLoader).Set("_achievementFinished", achievement);
        GameObject door = new GameObject("DoorOpened");
        door.SetActive(false);

        // The two steps are added under the tutorial object before it is activated.
        TutorialGame tutorial = Inactive<TutorialGame>("Tutorial", out GameObject tutorialGo);
        tutorial.MikeDialogue = mike;
        MikeSays(tutorialGo.transform, "TUTO_HELLO", door);
        MikeSays(tutorialGo.transform, "TUTO_BYE", completed);
        tutorialGo.SetActive(true);

        // At 1 s the tutorial is marked started and shows the first line. By 3 s the first step
        // has finished, the door is open and the second line shows. By 5.5 s the canvas is shown,
        // completion is saved and the achievement is unlocked. By 7 s Game is active.
        Engine.StepSeconds(1f);
        Assert.True(SavedInfo.Instance.IsTutorialStarted);
        Assert.Equal("TUTO_HELLO", text.text);
        Assert.False(door.activeSelf);

        Engine.StepSeconds(2f);
        Assert.True(door.activeSelf);
        Assert.Equal("TUTO_BYE", text.text);
        Assert.False(completed.activeSelf);

        Engine.StepSeconds(2.5f);
        Assert.True(completed.activeSelf);
        Assert.True(SavedInfo.Instance.IsTutorialCompleted);
        Assert.True(new Steamworks.Data.Achievement("TUTORIAL_DONE").State);

        Engine.StepSeconds(1.5f);
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        NoErrors();
    }

    [Fact]
    public void AnEffectsPlayerPlaysItsEntryTweensOnEnableAndHidesAfterTheReversedOnes()
    {
        GameObject panel = new GameObject("Panel");
        panel.SetActive(false);
        GameObject effects = new GameObject("Effects");
        effects.transform.SetParent(panel.transform);
        effects.AddComponent<TweenScaleInfo>().Set("_transform", panel.transform).Set("_initialScale", Vector3.zero).Set("_endScale", Vector3.one);
        effects.AddComponent<TweenJumpInfo>().Set("_transform", panel.transform).Set("_useAnchorPos", false)
            .Set("_initialPosition", Vector3.zero).Set("_endPosition", new Vector3(1f, 0f, 2f));
        // The same effects object serves entry and hide: on entry both tweens go from zero to
        // their end values, and the hide plays them back to zero.
        TweenEffectsPlayer player = panel.AddComponent<TweenEffectsPlayer>().Set("_onEnable", effects).Set("_onDisable", effects);

        player.PlayEntryAnimation();
        Engine.StepSeconds(0.25f);
        // At 0.25 s the tweens are still running; by 0.75 s in total they rest at scale one and
        // position (1, 0, 2).
        Assert.True(player.IsAnimationOnGoing());
        Engine.StepSeconds(0.5f);
        Assert.Equal(Vector3.one, panel.transform.localScale);
        Assert.Equal(new Vector3(1f, 0f, 2f), panel.transform.localPosition);

        player.PlayHideAnimation();
        // Right after the hide starts the panel is still active; it is deactivated once the
        // reversed tweens end, within 0.75 s.
        Assert.True(panel.activeSelf);
        Engine.StepSeconds(0.75f);
        Assert.Equal(Vector3.zero, panel.transform.localScale);
        Assert.Equal(Vector3.zero, panel.transform.localPosition);
        Assert.False(panel.activeSelf);
        NoErrors();
    }

    /// <summary>
    /// "+" writes the sign of a positive value (2.5 gives +2.5), "-" writes the negated value (2
    /// gives -2), and "%" scales by 100 (0.25 gives 25%). "sf" turns 2.34 into 2.3, and timeFromS
    /// splits 3725 s into 3600 + 120 + 5, that is 01:02:05.
    /// </summary>
    [Theory]
    [InlineData("{0:+}", 2.5f, "+2.5")]
    [InlineData("{0:+}", -3, "-3")]
    [InlineData("{0:-}", 2f, "-2")]
    [InlineData("{0:%}", 0.25f, "25%")]
    [InlineData("{0:%}", 2, "200%")]
    [InlineData("{0:sf}", 2.34f, "2.3")]
    [InlineData("{0:timeFromS}", 3725f, "01:02:05")]
    public void TheGameFormattersWriteTheValuesOfLocalizedStrings(string entry, object value, string expected)
    {
        // Each entry in the Default table is formatted with value as argument 0.
        Assert.Equal(expected, new UnityEngine.Localization.LocalizedString("Default", entry).GetLocalizedString(value));
    }

    // A crate's mesh: a cube of side 2 around its centre, its UVs spread along x and y.
    private static Mesh Cube()
    {
        Vector3[] corners = new Vector3[8];
        Vector2[] uvs = new Vector2[8];
        for (int i = 0; i < 8; i++)
        {
            // Bit 0 of i picks x, bit 1 picks y and bit 2 picks z, so i = 5 (binary 101) gives (1,
            // -1, 1).
            corners[i] = new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1);
            // Maps x and y from [-1, 1] to [0, 1], so x = -1 gives u = 0 and x = 1 gives u = 1;
            // the slicing test relies on u = (x + 1) / 2.
            uvs[i] = new Vector2((corners[i].x + 1) / 2, (corners[i].y + 1) / 2);
        }
        // Six quads of four corner indices. The first quad, 0,2,3,1, all have bit 2 clear (z =
        // -1); the second has z = 1; the rest are y = -1, y = 1, x = -1 and x = 1.
        int[] faces = { 0, 2, 3, 1, 4, 5, 7, 6, 0, 1, 5, 4, 2, 6, 7, 3, 0, 4, 6, 2, 1, 3, 7, 5 };
        int[] triangles = new int[36];
        for (int f = 0; f < 6; f++)
        {
            int[] q = faces.Skip(f * 4).Take(4).ToArray();
            // Each quad q0..q3 becomes triangles (q0, q1, q2) and (q0, q2, q3), six indices per
            // face and 36 in all.
            new[] { q[0], q[1], q[2], q[0], q[2], q[3] }.CopyTo(triangles, f * 6);
        }
        Mesh mesh = new Mesh { vertices = corners, triangles = triangles, uv = uvs };
        // The bounds are centred on zero with size (2, 2, 2), which the slice test halves along x.
        mesh.RecalculateBounds();
        return mesh;
    }

    [Fact]
    public void ACrateSplitsOnDeathIntoTwoPieces()
    {
        new GameObject("Globals").AddComponent<Globals>();
        Transform room = new GameObject("Room").transform;
        GameObject crate = new GameObject("Crate");
        crate.SetActive(false);
        crate.AddComponent<MeshFilter>().sharedMesh = Cube();
        crate.AddComponent<MeshRenderer>();
        Health health = crate.AddComponent<Health>().Set("_automaticDeath", false);
        // One cut, with the pieces parented under room, which the test then polls.
        crate.AddComponent<MeshSplitter>().Set("_cutCount", 1).Set("_sliceParentTransform", room);
        crate.AddComponent<SplitMeshOnDeath>();
        crate.SetActive(true);
        Engine.Step(1);

        // Death is triggered directly because _automaticDeath is off on this Health.
        health.SetDead(null);
        // The split shows up under room only after some frames. The loop steps and sleeps 5 ms
        // until room has a child or 200 tries pass, then steps once more.
        for (int i = 0; i < 200 && room.childCount == 0; i++)
        {
            Engine.Step(1);
            System.Threading.Thread.Sleep(5);
        }
        Engine.Step(1);

        // Unity's bool conversion makes a destroyed object false, so this checks that the crate
        // was destroyed.
        Assert.False(crate);
        // The first child of room holds the pieces; one cut must give two meshes, each with
        // triangles.
        Mesh[] pieces = room.GetChild(0).GetComponentsInChildren<MeshFilter>().Select(f => f.sharedMesh).ToArray();
        Assert.Equal(2, pieces.Length);
        Assert.All(pieces, piece => Assert.NotEmpty(piece.triangles));
    }

    [Fact]
    public void SlicingAMeshGivesTwoHalvesWithTheirBoundsAndUVsOnEachSide()
    {
        // The plane has normal +x through the origin, so it cuts the cube at x = 0.
        MeshSplitters.MeshContainer[] halves = MeshSplitters.MeshSplitterHelper.Slice(new MeshSplitters.MeshContainer(Cube()), new Plane(Vector3.right, 0f), true).ToArray();

        Assert.Equal(2, halves.Length);
        foreach (MeshSplitters.MeshContainer half in halves)
        {
            // side is the sign of the summed x, +1 for the right half and -1 for the left; every
            // vertex must lie on that side within 0.0001.
            float side = Mathf.Sign(half.Vertices.Sum(v => v.x));
            Assert.All(half.Vertices, v => Assert.True(v.x * side >= -0.0001f));
            // Each half spans x from 0 to ±1 and y and z from -1 to 1, giving centre (±0.5, 0, 0)
            // and size (1, 2, 2).
            Assert.True(Vector3.Distance(new Vector3(side * 0.5f, 0f, 0f), half.Bounds.center) < 0.001f, $"centre {half.Bounds.center}");
            Assert.True(Vector3.Distance(new Vector3(1f, 2f, 2f), half.Bounds.size) < 0.001f, $"size {half.Bounds.size}");
            for (int i = 0; i < half.Vertices.Length; i++)
            {
                // New vertices on the cut at x = 0 must carry u = (0 + 1) / 2 = 0.5 to three
                // decimals, so UVs have to be interpolated along the cut.
                Assert.Equal((half.Vertices[i].x + 1f) / 2f, half.UVs[i].x, 3);
            }
        }
    }
}
