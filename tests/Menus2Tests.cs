// Scene loading and the intro menu, sound, camera and rumble, the HUD, localized dictionaries.
using System.Collections.Generic;
using Cinemachine;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.AddressableAssets;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class Menus2Tests : EngineTest
{
    /// <summary>
    /// The GameObject is returned through out so the caller can wire fields before activating it.
    /// </summary>
    private static T Inactive<T>(string name, out GameObject go) where T : Component
    {
        go = new GameObject(name);
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Unlike the loot tests, the failure message lists every logged error.
    /// </summary>
    private static void NoErrors() => Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));

    // The loading screen scene: a SceneLoaderScene handing the loader of the previous scene to its own SceneLoader, and its UI.
    private static TMP_Text BuildLoadingScreen(out GameObject canvas)
    {
        // The loader's own GameObject is never activated here. The scene component and the UI hold
        // references to it.
        SceneLoader loader = Inactive<SceneLoader>("SceneLoader", out _).Set("_loadWhenFinish", true);
        Inactive<SceneLoaderScene>("SceneLoaderScene", out GameObject sceneGo).Set("_sceneLoader", loader);
        canvas = new GameObject("Canvas");
        canvas.SetActive(false);
        TMP_Text text = new GameObject("Progress").AddComponent<TextMeshProUGUI>();
        // The canvas starts inactive. The test later expects the UI to have shown it, and expects
        // the progress text to end in "%".
        Inactive<SceneLoaderUI>("SceneLoaderUI", out GameObject uiGo).Set("_sceneLoader", loader).Set("_canvas", canvas).Set("_text", text);
        uiGo.SetActive(true);
        sceneGo.SetActive(true);
        return text;
    }

    [Theory]
    [InlineData(false, "Tutorial")]
    [InlineData(true, "Game")]
    public void TheFirstSceneLoadsTheTutorialOrTheGameThroughTheLoadingScreen(bool tutorialStarted, string expected)
    {
        // A saved tutorial start makes the initial loader pick the game scene instead of the
        // tutorial.
        if (tutorialStarted)
        {
            SavedInfo.Instance.SetTutorialStarted();
        }
        // Registers the addressable key that the tutorial loader's AssetReference points to,
        // mapped to the scene "Tutorial".
        Addressables.RegisterScene("tutorial-scene", "Tutorial");
        SceneLoader game = Inactive<SceneLoader>("GameLoader", out _).Set("_sceneName", "Game").Set("_startInOtherScene", true);
        SceneLoader tutorial = Inactive<SceneLoader>("TutorialLoader", out _).Set("_sceneKind", SceneLoader.SceneKind.Adressable)
            .Set("_adressableScene", new AssetReference("tutorial-scene")).Set("_startInOtherScene", true);
        TMP_Text progress = null;
        GameObject canvas = null;
        // Builds the loading screen's objects whenever a scene named LoadingScreenScene is loaded,
        // so both loaders pass through it.
        SceneManager.sceneLoaded += (scene, _) =>
        {
            if (scene.name == "LoadingScreenScene")
            {
                progress = BuildLoadingScreen(out canvas);
            }
        };
        Inactive<InitialSceneLoader>("InitialSceneLoader", out GameObject initial).Set("_normalGameSceneLoader", game).Set("_tutoSceneLoader", tutorial);
        initial.SetActive(true);

        // After two steps the loading screen is the active scene. One more step shows its canvas,
        // and three more reach the expected scene: Tutorial when no tutorial was started, Game
        // otherwise.
        Engine.Step(2);
        Assert.Equal("LoadingScreenScene", SceneManager.GetActiveScene().name);
        Engine.Step(1);
        Assert.True(canvas.activeSelf);
        Assert.EndsWith("%", progress.text);

        Engine.Step(3);
        Assert.Equal(expected, SceneManager.GetActiveScene().name);
        NoErrors();
    }

    [Fact]
    public void IntroMenuButtonsPushAndPopSubMenusAndOpeningTheCreditsIsSaved()
    {
        IntroSubMenu main = Inactive<IntroSubMenu>("MainMenu", out GameObject mainGo);
        IntroSubMenu credits = Inactive<IntroSubMenu>("Credits", out GameObject creditsGo);
        creditsGo.AddComponent<CreditPanel>();
        // The handler's stack starts with only the main menu, which is why that menu is shown on
        // activation.
        IntroMenuHandler handler = Inactive<IntroMenuHandler>("IntroMenu", out GameObject handlerGo).Set("_defaultStack", new List<IntroSubMenu> { main });
        Button creditsButton = new GameObject("CreditsButton").AddComponent<Button>();
        creditsButton.onClick.AddListener(() => handler.PushSubMenu(credits));
        Button back = new GameObject("Back").AddComponent<Button>();
        back.onClick.AddListener(handler.PopMenu);
        handlerGo.SetActive(true);
        Assert.True(mainGo.activeSelf);
        Assert.False(SavedInfo.Load().SawCredits);

        creditsButton.onClick.Invoke();
        Assert.False(mainGo.activeSelf);
        Assert.True(creditsGo.activeSelf);
        // Pushing the credit panel is what sets SawCredits in the saved info, which is read back
        // with Load.
        Assert.True(SavedInfo.Load().SawCredits);

        // The second pop happens with only the main menu left, and the main menu is still shown
        // afterwards.
        back.onClick.Invoke();
        back.onClick.Invoke();
        Assert.True(mainGo.activeSelf);
        Assert.False(creditsGo.activeSelf);
        NoErrors();
    }

    // Settings are static, as in the game: read them again from the (unchanged) player prefs after each test.
    public override void Dispose()
    {
        base.Dispose();
        GlobalSettings.ReadSavedSettings();
    }

    private static AudioClip Clip(string name)
    {
        // 44100 samples at 44100 Hz give a one-second mono clip.
        AudioClip clip = AudioClip.Create(name, 44100, 1, 44100, false);
        clip.name = name;
        return clip;
    }

    private static GameObject AudioSourcePrefab()
    {
        GameObject prefab = Engine.NewPrefab("AudioSource");
        // With playOnAwake off, pooled sources stay silent until a sound is played through them.
        prefab.AddComponent<AudioSource>().playOnAwake = false;
        prefab.AddComponent<AudioSourceWrapper>();
        return prefab;
    }

    // The GlobalSounds of the first scene: a pool of two UI sound players, the music player, the volumes of some clips.
    private static GlobalSounds BuildGlobalSounds(params AudioClipVolume[] volumes)
    {
        GlobalSounds sounds = Inactive<GlobalSounds>("GlobalSounds", out GameObject go);
        sounds.Volumes = new AudioClipVolumes().Set("_volumes", volumes.ToList());
        sounds.UISounds = go.AddComponent<SoundPlayer>().Set("_audioSourcePrefab", AudioSourcePrefab()).Set("_audioSourceCount", 2);
        AudioSource music = go.AddComponent<AudioSource>();
        music.playOnAwake = false;
        sounds.MusicPlayer = go.AddComponent<MusicPlayer>().Set("_source", music);
        go.SetActive(true);
        return sounds;
    }

    // The voice of a hero's model: its audio source and its voice lines by locale (English, then French).
    private static HeroSoundsPlayer Voice(GameObject model, params HeroSoundsData[] byLocale)
    {
        // The source is instantiated under the model, so it moves with the hero.
        AudioSourceWrapper source = UnityEngine.Object.Instantiate(AudioSourcePrefab(), model.transform).GetComponent<AudioSourceWrapper>();
        var sounds = new AYellowpaper.SerializedCollections.SerializedDictionary<VoiceLocale, HeroSoundsData>();
        for (int i = 0; i < byLocale.Length; i++)
        {
            // The index becomes the locale key, so the first data goes under (VoiceLocale)0 and
            // the second under (VoiceLocale)1.
            sounds[(VoiceLocale)i] = byLocale[i];
        }
        return model.AddComponent<HeroSoundsPlayer>().Set("_source", source).Set("_allSounds", sounds);
    }

    private static Hero NewHero(Vector3 position)
    {
        // Reuses the fight tests' hero and gives its model a voice before the hero is set up.
        Hero hero = FightTests.NewHero(setUp: h =>
        {
            h.transform.position = position;
            Voice(h.Get<GameObject>("_heroModel"), ScriptableObject.CreateInstance<HeroSoundsData>());
        });
        Engine.Step(1);
        hero.GetComponent<CrownCarrier>().Drop(true); // its crown shows once one is taken
        return hero;
    }

    [Fact]
    public void SoundsMusicAndHeroVoicesPlayAtTheSettingsVolumesAndInTheChosenVoiceLocale()
    {
        AudioClip click = Clip("Click"), level = Clip("LevelMusic"), boss = Clip("BossMusic");
        AudioClipVolume loud = ScriptableObject.CreateInstance<AudioClipVolume>();
        loud.Clips = new List<AudioClip> { click };
        loud.Volume = 2f;
        GlobalSounds sounds = BuildGlobalSounds(loud);

        sounds.UISounds.PlaySound(click, volume: 0.5f);
        AudioSource clickSource = sounds.UISounds.GetComponentsInChildren<AudioSource>().Single(a => a.clip == click);
        // The clip's listed volume of 2 times the requested 0.5 is then scaled by the sounds and
        // overall settings. With both settings at 1, the source plays at volume 1, within 4
        // digits.
        Assert.Equal(2f * 0.5f * GlobalSettings.SoundsVolume * GlobalSettings.AllVolume, clickSource.volume, 4);

        AudioSource music = sounds.MusicPlayer.Get<AudioSource>("_source");
        sounds.MusicPlayer.QueuePlay(level);
        // The level music is already queued, so asking again for the same clip queues nothing and
        // returns false.
        Assert.False(sounds.MusicPlayer.QueuePlayIfDifferent(level));
        sounds.MusicPlayer.QueuePlay(boss);
        Assert.Equal(boss, music.clip);
        sounds.MusicPlayer.Dequeue(boss);
        Assert.Equal(level, music.clip);
        Assert.True(music.isPlaying && music.loop);
        GlobalSettings.SetMusicVolume(0.5f);
        // Changing the music setting rescales the music that is already playing.
        Assert.Equal(0.5f * GlobalSettings.AllVolume, music.volume, 4);

        HeroSoundsData english = ScriptableObject.CreateInstance<HeroSoundsData>(), french = ScriptableObject.CreateInstance<HeroSoundsData>();
        english.Selected = new[] { Clip("Selected_en") };
        french.Selected = new[] { Clip("Selected_fr") };
        french.Volume = 0.8f;
        HeroSoundsPlayer voice = Voice(new GameObject("HeroModel"), english, french);
        AudioSourceWrapper voiceSource = voice.AudioSource;
        GlobalSettings.SetVoiceLocale(VoiceLocale.French);
        voice.PlaySelected();
        Assert.True(voiceSource.IsPlaying && voiceSource.Clip == french.Selected[0]);
        // French data carries its own volume of 0.8, which is multiplied by the voices and overall
        // settings.
        Assert.Equal(0.8f * GlobalSettings.VoicesVolume * GlobalSettings.AllVolume, voiceSource.AudioSource.volume, 4);
        NoErrors();
    }

    [Fact]
    public void AFullSoundPoolReusesTheSourcePlayingLongestAndMutedVoicesStaySilent()
    {
        GlobalSounds sounds = BuildGlobalSounds();
        AudioClip first = Clip("First"), second = Clip("Second"), third = Clip("Third");
        // The pool holds two sources, and each play is 10 steps after the previous one. The third
        // play therefore replaces the source of the first, the one playing longest, leaving the
        // third and second clips in the list.
        sounds.UISounds.PlaySound(first);
        Engine.Step(10);
        sounds.UISounds.PlaySound(second);
        Engine.Step(10);
        sounds.UISounds.PlaySound(third);
        Assert.Equal(new[] { third, second }, sounds.UISounds.Get<List<AudioSourceWrapper>>("_audioSources").Select(a => a.Clip));

        HeroSoundsData english = ScriptableObject.CreateInstance<HeroSoundsData>();
        english.Selected = new[] { Clip("Selected_en") };
        HeroSoundsPlayer voice = Voice(new GameObject("HeroModel"), english);
        GlobalSettings.SetVoiceLocale(VoiceLocale.French);
        // With the voices volume at 0, PlaySelected starts nothing.
        GlobalSettings.SetVoicesVolume(0f);
        voice.PlaySelected();
        Assert.False(voice.IsPlaying);

        GlobalSettings.SetVoicesVolume(0.5f);
        voice.PlaySelected(); // no French lines: the English ones
        Assert.Equal(english.Selected[0], voice.AudioSource.Clip);
    }

    [Fact]
    public void TheCameraFollowsAndFramesTheLivingHeroes()
    {
        FightTests.NewWorld();
        Hero first = NewHero(Vector3.zero), second = NewHero(new Vector3(2f, 0f, 0f));
        CinemachineTargetGroup group = Inactive<CinemachineTargetGroup>("TargetGroup", out GameObject groupGo);
        groupGo.AddComponent<CameraTargetGroupUpdater>().Set("_targetGroup", group);
        groupGo.SetActive(true);
        new GameObject("CameraFollower").AddComponent<CameraHeroesFollower>();
        Engine.Step(1);
        // The heroes at x = 0 and x = 2 have their midpoint at x = 1. Adding the offset (-4, 6,
        // -4) gives (-3, 6, -4). Once the second hero is dead, only the first at the origin
        // counts, which gives (-4, 6, -4).
        Assert.Equal(new Vector3(-3f, 6f, -4f), Camera.main.transform.position);
        // Each living hero adds two targets: its transform and its FrontPoint.
        Assert.Equal(new[] { first.transform, first.FrontPoint, second.transform, second.FrontPoint }, group.m_Targets.Select(t => t.target));

        second.Health.SetDead(null);
        Engine.Step(1);
        Assert.Equal(new Vector3(-4f, 6f, -4f), Camera.main.transform.position);
        Assert.Equal(new[] { first.transform, first.FrontPoint }, group.m_Targets.Select(t => t.target));
        NoErrors();
    }

    [Fact]
    public void AHitShakesTheCameraAndTheHerosGamepadUnlessTheSettingsTurnThemOffOrTheGameIsPaused()
    {
        FightTests.NewWorld();
        // The brain on the main camera drives the virtual camera whose noise channel is read
        // below.
        Camera.main.gameObject.AddComponent<CinemachineBrain>();
        CameraShaker shaker = Inactive<CameraShaker>("LevelCamera", out GameObject vcam);
        CinemachineBasicMultiChannelPerlin noise = FightTests.Child<CinemachineBasicMultiChannelPerlin>(shaker, "Noise");
        shaker.Set("_vcam", vcam.AddComponent<CinemachineVirtualCamera>());
        vcam.SetActive(true);
        Hero hero = FightTests.NewHero(setUp: h => h.gameObject.AddComponent<DamagedCameraShaker>());
        // The most recently added gamepad is taken as the hero's.
        Gamepad gamepad = Gamepad.all.Last();
        Engine.Step(1);

        // With both shakes turned off in the settings, a 10-point hit leaves the noise gain and
        // the rumble at 0.
        GlobalSettings.SetShakeCamera(false);
        GlobalSettings.SetShakeGamepad(false);
        hero.Health.RemoveLife(10);
        Engine.Step(1);
        Assert.Equal(0f, noise.m_AmplitudeGain);
        Assert.Equal(0f, gamepad.highFrequencyMotorSpeed);

        GlobalSettings.SetShakeCamera(true);
        GlobalSettings.SetShakeGamepad(true);
        hero.Health.RemoveLife(40);
        Engine.Step(1);
        Assert.InRange(noise.m_AmplitudeGain, 0.5f, 1.25f); // 40 * 0.025, fading out over a second, with the first hit's
        // The test expects a rumble speed of 0.3 on the high-frequency motor.
        Assert.Equal(0.3f, gamepad.highFrequencyMotorSpeed);

        // A time modifier of 0 pauses the game, which must stop the rumble at once. Removing the
        // modifier and waiting 1.1 seconds lets both effects fade back to 0.
        Modifiers.Modifier<float> pause = Globals.Instance.TimeScaler.TimeModifiers.AddSet(0f);
        Assert.Equal(0f, gamepad.highFrequencyMotorSpeed);
        pause.RemoveFromStack();
        Engine.StepSeconds(1.1f);
        Assert.Equal(0f, noise.m_AmplitudeGain);
        Assert.Equal(0f, gamepad.highFrequencyMotorSpeed);
        NoErrors();
    }

    // A room of the generated level under its activer, as the generator sets them.
    private static GameObject Room(Level level, Vector3 position)
    {
        GameObject room = new GameObject("Room");
        room.transform.position = position;
        // Each room is 10 by 10 on the ground, and the collider gives it its extent.
        room.AddComponent<BoxCollider>().size = new Vector3(10f, 2f, 10f);
        GameObject activer = new GameObject("Activer");
        activer.transform.SetParent(level.transform);
        // The activer sits under the level and is bound to its room by SetAsRoomChild.
        activer.AddComponent<RoomActiver>().SetAsRoomChild(room);
        return room;
    }

    [Fact]
    public void OnlyTheRoomsTheCameraLooksAtAreActive()
    {
        Level level = FightTests.NewWorld();
        GameObject first = Room(level, Vector3.zero), second = Room(level, new Vector3(50f, 0f, 0f));
        Transform camera = Camera.main.transform;
        // From (0, 8, -4), looking at the origin with a distance of 20, the room at the origin
        // counts as in view and the room at x = 50 does not. Shifting the camera by 50 on x swaps
        // them.
        camera.position = new Vector3(0f, 8f, -4f);
        camera.LookAt(Vector3.zero);
        camera.gameObject.AddComponent<CameraRoomActiver>().Set("_distance", 20f);
        Engine.Step(1);
        Assert.True(first.activeSelf);
        Assert.False(second.activeSelf);

        camera.position += new Vector3(50f, 0f, 0f);
        Engine.Step(1);
        Assert.False(first.activeSelf);
        Assert.True(second.activeSelf);
        NoErrors();
    }

    private static void LookAt(Transform camera, Vector3 target)
    {
        // Keeps the same (-4, 6, -4) offset that the hero follower uses, so the target lands in
        // the centre of the view.
        camera.position = target + new Vector3(-4f, 6f, -4f);
        camera.LookAt(target);
    }

    [Fact]
    public void AHeroKeptOnCameraGoesBackToItsLastPlaceInViewOrToTheCentreOnceTheBossCameraStops()
    {
        Level level = FightTests.NewWorld();
        level.VirtualCamera = new GameObject("LevelCamera").AddComponent<CinemachineVirtualCamera>();
        Camera.main.orthographic = true;
        LookAt(Camera.main.transform, Vector3.zero);
        Hero hero = NewHero(Vector3.zero);
        StayOnCamera stay = hero.GetComponent<StayOnCamera>();

        // Moved out of view to x = 30, the hero is returned within two steps to the origin, its
        // last place in view.
        hero.transform.position = new Vector3(30f, 0f, 0f);
        Engine.Step(2);
        Assert.Equal(Vector3.zero, hero.transform.position);

        // The named modifier switches StayOnCamera off, so the hero stays at x = 35 even though
        // the camera now looks at x = 20.
        stay.ActiveModifiers.AddSet(false, "BossFightCamera");
        hero.transform.position = new Vector3(35f, 0f, 0f);
        LookAt(Camera.main.transform, new Vector3(20f, 0f, 0f));
        Engine.Step(2);
        Assert.Equal(new Vector3(35f, 0f, 0f), hero.transform.position);

        // Removing every modifier with that name turns the check back on. The test then expects
        // the hero within 0.01 of (20, 0, 0), the point the camera looks at.
        stay.ActiveModifiers.RemoveAll("BossFightCamera");
        Engine.Step(2);
        Assert.True(Vector3.Distance(new Vector3(20f, 0f, 0f), hero.transform.position) < 0.01f, $"at {hero.transform.position}");
        NoErrors();
    }

    [Fact]
    public void AShamanTotemTintsItsTwoColourParticlesWithoutFlatteningThem()
    {
        Color red = Color.red;
        GameObject particles = new GameObject("Particles");
        ParticleSystem.MainModule main = particles.AddComponent<ParticleSystem>().main;
        // The start colour has two ends, white and gray, and the totem must tint both of them.
        main.startColor = new ParticleSystem.MinMaxGradient(Color.white, Color.gray);
        particles.AddComponent<SetableParticleSystemColor>();
        ShamanTotem totem = Inactive<ShamanTotem>("Totem", out GameObject go).Set("_emmitiveColor", red).Set("_particles", particles);
        go.AddComponent<Health>();
        FightTests.Child<MeshRenderer>(totem, "Mesh");
        go.SetActive(true);

        // The test expects the red of the totem darkened by 0.2 at the minimum and by 0.5 at the
        // maximum, so the two ends stay distinct.
        Assert.Equal(red.Darken(0.2f), main.startColor.colorMin);
        Assert.Equal(red.Darken(0.5f), main.startColor.colorMax);
        NoErrors();
    }

    [Fact]
    public void APropStopsPlayingItsDamagedAnimationOnceItsAnimationOnDamageIsRemoved()
    {
        AnimationOnDamage onDamage = Inactive<AnimationOnDamage>("Barrel", out GameObject barrel);
        Health health = barrel.GetComponent<Health>().Set("_maxHealth", 100f); // added with it, as it requires one
        RuntimeAnimatorController controller = new RuntimeAnimatorController();
        controller.AddParameter("Damaged", AnimatorControllerParameterType.Trigger);
        FightTests.Child<Animator>(onDamage, "Model").runtimeAnimatorController = controller;
        // The wrapper sits on the child that carries the Animator with the Damaged trigger.
        AnimatorWrapper animator = onDamage.transform.GetChild(0).gameObject.AddComponent<AnimatorWrapper>();
        onDamage.Set("_animator", animator);
        barrel.SetActive(true);
        Engine.Step(1);
        int played = 0;
        // Counts every trigger the wrapper sets. A first 5-point hit must set exactly one.
        animator.OnSetTriggerParameter += (_, _) => played++;

        health.RemoveLife(5);
        Assert.Equal(1, played);
        UnityEngine.Object.Destroy(onDamage);
        Engine.Step(1);
        health.RemoveLife(5);
        Assert.Equal(1, played);
        NoErrors();
    }

    [Fact]
    public void TheStartFillsTheLocalizedDictionaryThatTheSettingsMenuLists()
    {
        // The settings menu lists the quality levels by these localization keys.
        Assert.Equal(new[] { "SETTING_QUALITY_LOW", "SETTING_QUALITY_MEDIUM", "SETTING_QUALITY_HIGH" }, GlobalSettings.GetPossibleQualities());
        Assert.Equal("SETTING_DISPLAY_MODE_WINDOWED", LocalizedStringDictionary.DisplayMode_Windowed);
        Assert.Equal("SHOP_LOCKED", LocalizedStringDictionary.GetCached("Default", "SHOP_LOCKED"));
        NoErrors();
    }
}
