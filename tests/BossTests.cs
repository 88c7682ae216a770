// The boss room and the boss life cycle, as the game's boss scenes hold them.
using System.Collections.Generic;
using System.Linq;
using Steamworks;
using UnityEngine;
using Xunit;

// The scene around a boss: globals, the level and its sounds, the global sounds, one hero; and the boss's own parts.
public static class BossScene
{
    /// <summary>
    /// These statics are overwritten by each Build, so they always refer to the latest scene.
    /// </summary>
    public static Globals Globals;
    public static MusicPlayer Music;
    public static AudioSource Announcer;
    public static Hero Hero;
    /// <summary>
    /// Filled through the hero's OnClipPlayed subscription in NewHero, in play order.
    /// </summary>
    public static List<AudioClip> HeroVoices;

    /// <summary>
    /// One second of mono audio: 44100 samples at 44100 Hz, not streamed.
    /// </summary>
    public static AudioClip Clip(string name) => AudioClip.Create(name, 44100, 1, 44100, false);

    /// <summary>
    /// Objects start inactive so that components added later don't wake until the caller activates
    /// them; the parent is set only when one is given.
    /// </summary>
    public static GameObject Inactive(string name, Transform parent = null)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        if (parent) go.transform.SetParent(parent);
        return go;
    }

    /// <summary>
    /// Fields are set in argument order after AddComponent; on an active object Awake has already
    /// run by then, which is why the helpers build objects inactive.
    /// </summary>
    public static T Add<T>(this GameObject go, params (string field, object value)[] fields) where T : Component
    {
        T c = go.AddComponent<T>();
        foreach (var (field, value) in fields) c.Set(field, value);
        return c;
    }

    /// <summary>
    /// A sound player with two sources cloned from a prefab that carries an AudioSource and its
    /// wrapper, activated once both fields are set.
    /// </summary>
    private static SoundPlayer SoundPlayer(Transform parent)
    {
        GameObject source = Engine.NewPrefab("Audio source");
        source.AddComponent<AudioSource>();
        source.AddComponent<AudioSourceWrapper>();
        GameObject go = Inactive("Sound player", parent);
        var player = go.Add<SoundPlayer>(("_audioSourcePrefab", source), ("_audioSourceCount", 2));
        go.SetActive(true);
        return player;
    }

    /// <summary>
    /// Globals and the level are each built inactive and activated only after the level is stored
    /// as _currentLevel, and the hero comes last because it uses the globals' tag and layers.
    /// </summary>
    public static void Build()
    {
        SavedInfo.Instance = new SavedInfo();
        var camera = new GameObject("Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioListener>();

        GameObject globalsGo = Inactive("Globals");
        // One hero colour entry is given to the globals.
        Globals = globalsGo.Add<Globals>(("_heroesColors", new List<ColorInfoData> { ScriptableObject.CreateInstance<ColorInfoData>() }));
        Globals.TimeScaler = globalsGo.AddComponent<TimeScaler>();
        GameObject popText = Engine.NewPrefab("Pop text");
        popText.Add<PopText>(("_text", popText.AddComponent<TMPro.TextMeshPro>()), ("_actionWhenFinish", PopText.OnFinish.Disable));
        // The pop text factory gets its prefab while inactive and is activated just after.
        Globals.Set("_damagePopTextFactory", Inactive("Pop texts", globalsGo.transform).Add<PopTextFactory>(("_prefab", popText)));
        Globals.DamagePopTextFactory.gameObject.SetActive(true);

        GameObject levelGo = Inactive("Level");
        var level = levelGo.AddComponent<Level>();
        level.SoundPlayer = SoundPlayer(levelGo.transform);
        level.UISoundPlayer = SoundPlayer(levelGo.transform);
        var canvas = Inactive("Overlay", levelGo.transform).AddComponent<InGameCanvas>();
        level.GlobalGameUIs = Inactive("UIs", levelGo.transform).Add<GlobalGameUIs>(("_gameOverlayCanvas", canvas));
        Globals.Set("_currentLevel", level);
        globalsGo.SetActive(true);
        levelGo.SetActive(true);

        GameObject soundsGo = Inactive("Global sounds");
        var sounds = soundsGo.AddComponent<GlobalSounds>();
        // The announcer data uses the same voice locale as the hero's sounds, with one boss clip
        // and one defeat clip.
        var announcerData = ScriptableObject.CreateInstance<AnnouncerSoundData>().Set("_voiceLocale", GlobalSettings.VoiceLocale);
        announcerData.Bosses = new[] { BossScene.Clip("Boss 0") };
        announcerData.BossDefeated = BossScene.Clip("Boss defeated");
        GameObject announcerGo = Inactive("Announcer", soundsGo.transform);
        Announcer = announcerGo.AddComponent<AudioSource>();
        sounds.AnnouncerPlayer = announcerGo.Add<AnnouncerPlayer>(("_source", Announcer), ("_announcers", new List<AnnouncerSoundData> { announcerData }));
        GameObject musicGo = Inactive("Music", soundsGo.transform);
        sounds.MusicPlayer = musicGo.Add<MusicPlayer>(("_source", musicGo.AddComponent<AudioSource>()));
        // Activating the parent first doesn't wake the announcer or the music, which are inactive
        // themselves; each is then activated in turn.
        soundsGo.SetActive(true);
        announcerGo.SetActive(true);
        musicGo.SetActive(true);
        Music = sounds.MusicPlayer;

        new GameObject("Shakers").AddComponent<GamepadShakersManager>();
        Hero = NewHero();
    }

    // A hero as the spawner leaves it: its health, model with voice, ray indicator and camera bounds.
    private static Hero NewHero()
    {
        GameObject go = Inactive("Hero");
        // Tag and layer come from Globals constants, as the game's scripts compare them.
        go.tag = Globals.HeroTag;
        go.layer = Globals.HeroLayer;
        go.AddComponent<BoxCollider>();
        go.AddComponent<Rigidbody>();
        go.AddComponent<ColorInfo>().Data = ScriptableObject.CreateInstance<ColorInfoData>();
        // 10 health with no automatic death; tests that need more call SetMaximumHealth.
        var health = go.Add<Health>(("_maxHealth", 10f), ("_automaticDeath", false));
        go.AddComponent<StayOnCamera>();
        go.AddComponent<EnemyTeamTarget>();
        go.AddComponent<Movable>();
        go.AddComponent<Rotationable>();
        GameObject model = Inactive("Model", go.transform);
        GameObject voice = Inactive("Voice", model.transform);
        voice.AddComponent<AudioSource>();
        var voiceSource = voice.AddComponent<AudioSourceWrapper>();
        var voices = ScriptableObject.CreateInstance<HeroSoundsData>();
        voices.DefeatBoss = new[] { BossScene.Clip("We beat it") };
        voices.StartBoss = new[] { BossScene.Clip("Here it comes") };
        // Voices keyed by the global voice locale, so the player finds the data for that locale.
        var allSounds = new AYellowpaper.SerializedCollections.SerializedDictionary<VoiceLocale, HeroSoundsData> { { GlobalSettings.VoiceLocale, voices } };
        var soundsPlayer = model.Add<HeroSoundsPlayer>(("_source", voiceSource), ("_allSounds", allSounds));
        HeroVoices = new List<AudioClip>();
        // Every clip the hero plays is appended to HeroVoices.
        soundsPlayer.OnClipPlayed += (_, clip) => HeroVoices.Add(clip);
        var ray = Inactive("Ray", go.transform).AddComponent<WeaponRayIndicatorUpdater>();
        var crown = Inactive("Crown", go.transform).AddComponent<CrownCarrier>();
        var hero = go.Add<Hero>(("_heroModel", model), ("_health", health), ("_ray", ray), ("_crownCarrier", crown),
            ("_inGameCanvas", Inactive("Canvas", go.transform)));
        hero.enabled = false; // its weapon and powers are not part of these scenes
        // The children are activated first, but they stay inactive in the hierarchy until the root
        // is activated, so all of them wake together.
        model.SetActive(true);
        voice.SetActive(true);
        go.SetActive(true);
        return hero;
    }

    // The boss room around the boss: a door, the start zone that all heroes must enter; the heroes walk in.
    public static BossRoom Room(Boss boss, AudioClip music = null, bool enter = true)
    {
        // The room is built inactive; its parts and the boss are activated together later.
        GameObject roomGo = Inactive("Boss room");
        roomGo.AddComponent<MapGenerator.RoomInfo>();
        GameObject door = Inactive("Door", roomGo.transform);
        // The door's RoomEntry closes one "Closed" object.
        door.AddComponent<MapGenerator.RoomEntry>().CloseObjects = new[] { Inactive("Closed", door.transform) };
        GameObject trigger = Inactive("Start zone", roomGo.transform);
        var zone = trigger.AddComponent<BoxCollider>();
        zone.isTrigger = true;
        // The 10 by 10 trigger around the room's origin spans x and z from −5 to 5: the hero at
        // the origin is inside, and at z −30 it is outside.
        zone.size = new Vector3(10, 2, 10);
        var detector = trigger.AddComponent<HeroDetector>();
        boss.transform.SetParent(roomGo.transform);
        // The boss goes to z 8 but keeps its height, so flying or falling bosses still start above
        // ground.
        boss.transform.position = new Vector3(0, boss.transform.position.y, 8);
        var room = roomGo.Add<BossRoom>(("_startBossTriggerCollider", detector), ("_boss", boss), ("_music", music));
        Hero.transform.position = new Vector3(0, 0, -30);
        // The room root is activated last, after the door, the trigger and the boss.
        foreach (GameObject go in new[] { door, trigger, boss.gameObject, roomGo }) go.SetActive(true);
        // Five frames run with the hero outside before it optionally walks in.
        Engine.Step(5);
        if (enter) Enter();
        return room;
    }

    public static void Enter()
    {
        // The origin lies inside the start zone; half a second lets the detector notice the hero.
        Hero.transform.position = Vector3.zero;
        Engine.StepSeconds(0.5f);
    }

    // An inspector's GameObjectsActiver that sets the object active or not when applied.
    public static GameObjectsActiver Activer(Object target, bool active)
    {
        // One status entry holding the target and Active or Deactive, placed in the activer's
        // list.
        var status = new GameObjectsActiver.GameObjectStatus().Set("_gameObject", target)
            .Set("_status", active ? GameObjectsActiver.GameObjectStatus.Status.Active : GameObjectsActiver.GameObjectStatus.Status.Deactive);
        return new GameObjectsActiver().Set("_gameObjects", new[] { status });
    }

    /// <summary>
    /// Parameter prefixes choose the type: "#Stand" is a trigger named "Stand", ".InvocationSpeed"
    /// a float, "IsDead" a bool.
    /// </summary>
    public static RuntimeAnimatorController Controller(string[] parameters, params string[] states)
    {
        var controller = new RuntimeAnimatorController();
        foreach (string p in parameters) // "#name" a trigger, ".name" a float, else a bool
            controller.AddParameter(p.TrimStart('#', '.'), p[0] == '#' ? AnimatorControllerParameterType.Trigger : p[0] == '.' ? AnimatorControllerParameterType.Float : AnimatorControllerParameterType.Bool);
        foreach (string s in states) controller.AddState(s);
        return controller;
    }

    // A boss prefab: an enemy with health balanced as a boss, a model with its animator, and the boss script T.
    public static T NewBoss<T>(GameObject go, float health, RuntimeAnimatorController controller) where T : Boss
    {
        go.layer = Globals.EnemyLayer;
        go.AddComponent<BoxCollider>();
        go.AddComponent<Rigidbody>();
        go.AddComponent<ColorInfo>().Data = ScriptableObject.CreateInstance<ColorInfoData>();
        // Health is 100 only before balancing; the Boss balance type lets Health change the
        // maximum, so tests compute ratios from MaxHealth.
        go.Add<Health>(("_maxHealth", health), ("_automaticDeath", false), ("_heathInitBalanceType", Health.HealthInitBalanceType.Boss));
        go.AddComponent<Movable>();
        go.AddComponent<Rotationable>();
        GameObject model = new GameObject("Model");
        model.transform.SetParent(go.transform);
        model.AddComponent<Animator>().runtimeAnimatorController = controller;
        var animator = model.AddComponent<AnimatorWrapper>();
        return go.Add<T>(("_animatorWrapper", animator), ("_animationEvents", model.AddComponent<AnimationStateEventManager>()));
    }
}

public class BossTests : EngineTest
{
    public BossTests() => BossScene.Build();

    [Fact]
    public void HeroesEnteringTheBossRoomCloseTheDoorsWakeTheBossAndItsDeathOpensThemAgain()
    {
        GameObject bossGo = BossScene.Inactive("Boss");
        var boss = BossScene.NewBoss<Boss>(bossGo, 100, BossScene.Controller(new[] { "IsDead" }, "Idle"));
        // The Steam name "BOSS_1" is what the final achievement check reads.
        var achievement = ScriptableObject.CreateInstance<Achievements.AchievementInfo>().Set("_steamName", "BOSS_1");
        // A manual drop of exactly 3 coins, since Min and Max are both 3.
        boss.Set("_onBossBeatenAchievement", achievement).Set("_dropOnDeath", bossGo.Add<DropOnDeath>(("_triggerKind", DropOnDeath.TriggerKind.Manual),
            ("_canDropPrefabs", new List<DropOnDeath.CanDropPrefab> { new DropOnDeath.CanDropPrefab { Prefab = Engine.NewPrefab("Coin"), Min = 3, Max = 3 } })));
        SavedInfo.Instance.UnlockCoinsOnBoss();
        var music = BossScene.Clip("Boss music");
        // enter: false lets the door's state change happen in this test, through Enter.
        BossRoom room = BossScene.Room(boss, music, enter: false);
        var entry = room.GetComponentInChildren<MapGenerator.RoomEntry>();

        BossScene.Enter();

        // Heroes inside the start zone close the door.
        Assert.Equal(MapGenerator.RoomEntry.State.Close, entry.DoorState);
        // The room's clip is now the music source's clip.
        Assert.Equal(music, BossScene.Music.GetComponent<AudioSource>().clip);
        Assert.True(boss.IsInEntryAnimation);
        Assert.Equal(0, boss.Health.RemoveLife(BossScene.Hero, 10)); // ignored until it attacks

        boss.Call("SetAnimationEntryFinished"); // the intro clip's end, then 3 s in slow motion
        Engine.StepSeconds(3.5f);
        // The private state is read by reflection and compared by name.
        Assert.Equal("Attacking", boss.Get<object>("_state").ToString());
        // The slow motion has ended and time runs at normal speed again.
        Assert.Equal(1f, Time.timeScale);
        var stayOnCamera = BossScene.Hero.GetComponent<StayOnCamera>(); // no intro camera here: the hero is held on camera again
        Assert.Empty(stayOnCamera.ActiveModifiers.GetModifiersWithKey("BossIntroCamera"));
        // With the intro camera's modifier gone, the remaining modifiers keep the hero on camera.
        Assert.True(stayOnCamera.ActiveModifiers.Compute(true));
        Engine.StepSeconds(30f); // the fight; a hero says a line at most every 30 s
        // In 30 s the hero played exactly the start-of-boss lines, nothing else.
        Assert.Equal(BossScene.HeroVoices, BossScene.Hero.HeroSoundsPlayer.CurrentData.StartBoss);
        // 1000 exceeds any balanced maximum, so the boss dies.
        boss.Health.RemoveLife(BossScene.Hero, 1000);
        Engine.StepSeconds(6f); // 1 s of death in slow motion, then the voice line 1 s later

        Assert.Equal(MapGenerator.RoomEntry.State.Open, entry.DoorState);
        Assert.False(BossScene.Music.GetComponent<AudioSource>().isPlaying);
        // The boss's achievement is set in Steamworks.
        Assert.True(new Steamworks.Data.Achievement("BOSS_1").State);
        // The three coins from the manual drop exist in the scene.
        Assert.Equal(3, Object.FindObjectsOfType<Transform>().Count(t => t.name.StartsWith("Coin")));
        Assert.Contains(BossScene.Hero.HeroSoundsPlayer.CurrentData.DefeatBoss[0], BossScene.HeroVoices);
        Assert.Empty(Engine.Errors);
    }
}
