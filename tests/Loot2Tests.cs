// Chests, objective rooms, powers, curses, pets, teleporters and continues, on the heroes and globals of LootTests.
using System;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;
using static LootTests;

/// <summary>
/// Each test builds a prefab-like object graph by hand, wiring private fields by name, then moves
/// the hero or presses its actions and checks the resulting state.
/// </summary>
public class Loot2Tests : EngineTest
{
    // The hero's input handler given a gamepad, as Hero.OnSpawn does, so the player can press its actions; and the prefab's
    // Movable. Its crown model is dropped as the level start does (LevelsManager: Drop(true)).
    internal static PlayerActions.HeroActions Gamepad(Hero hero)
    {
        hero.Set("_movable", hero.gameObject.AddComponent<Movable>());
        // A virtual gamepad from the Input System is handed to the handler as player index 0.
        hero.PlayerInputHandler.Initialize(new InputDevice[] { InputSystem.AddDevice<UnityEngine.InputSystem.Gamepad>() }, 0);
        hero.PlayerInputHandler.enabled = true;
        Engine.Step(1);
        hero.CrownCarrier.Drop(true);
        // The action map is read from the handler's private field so tests can press its buttons.
        return hero.PlayerInputHandler.Get<PlayerActions>("_playerActions").Hero;
    }

    private static MaxHealthAmelioration MaxHealth()
    {
        // With ratio 1 the chest test expects the hero's max health to double, from 3 to 6.
        MaxHealthAmelioration maxHealth = ScriptableObject.CreateInstance<MaxHealthAmelioration>()
            .Set("_name", "MaxHealth").Set("_ratio", 1f).Set("_defaultSynergy", ScriptableObject.CreateInstance<SynergyInfo>());
        // The object name is set as well as the private _name; the chest test compares the shown
        // card's name with MaxHealth.
        maxHealth.name = "MaxHealth";
        return maxHealth;
    }

    internal static TextMeshProUGUI LocalizedText(GameObject parent, string name)
    {
        TextMeshProUGUI text = Child<TextMeshProUGUI>(parent, name);
        text.gameObject.AddComponent<UnityEngine.Localization.Components.LocalizeStringEvent>();
        return text;
    }

    // The upgrade card of the chest's UI and of the pause menu: images, texts, one synergy detail (level 0).
    private static HeroAmeliorationUIOnSelect NewCard(GameObject go)
    {
        go.AddComponent<RectTransform>();
        // SynergyDetail is a private nested type, so the array is made by reflection, with one
        // default-constructed entry.
        Type detailType = typeof(HeroAmeliorationUIOnSelect).GetNestedType("SynergyDetail", BindingFlags.NonPublic);
        Array details = Array.CreateInstance(detailType, 1);
        details.SetValue(Activator.CreateInstance(detailType), 0);
        return go.AddComponent<HeroAmeliorationUIOnSelect>().Set("_backgroundImage", Child<Image>(go, "Background"))
            .Set("_iconBackgroundImage", Child<Image>(go, "IconBackground")).Set("_iconImage", Child<Image>(go, "Icon"))
            .Set("_textParent", Child<RectTransform>(go, "Texts")).Set("_title", LocalizedText(go, "Title")).Set("_description", LocalizedText(go, "Description"))
            .Set("_uiShiny", go.AddComponent<Coffee.UIEffects.UIShiny>()).Set("_particleSystem", Child<ParticleSystem>(go, "Particles"))
            .Set("_synergyDetails", details);
    }

    // An upgrade chest as its prefab holds it: a hero detector, sparkles, light, tooltip, icon and the upgrade card UI.
    private static AmeliorationChest NewAmeliorationChest(Vector3 position, AmeliorationPrefabs prefabs, int count)
    {
        GameObject go = new GameObject("Chest");
        // Built inactive, so no component runs Awake or OnEnable until every field is set and the
        // root is activated at the end.
        go.SetActive(false);
        go.transform.position = position;
        // The root's trigger collider goes with the HeroDetector added to the same object below.
        go.AddComponent<BoxCollider>().isTrigger = true;
        GameObject ui = new GameObject("ChestUI");
        ui.SetActive(false);
        ui.transform.SetParent(go.transform);
        TweenEffectsPlayer tweens = ui.AddComponent<TweenEffectsPlayer>()
            .Set("_manuals", new AYellowpaper.SerializedCollections.SerializedDictionary<string, GameObject> { ["Take"] = new GameObject("Take") });
        GameObject card = new GameObject("Card");
        card.SetActive(false);
        card.transform.SetParent(ui.transform);
        ui.AddComponent<AmeliorationChestUI>().Set("_heroAmeliorationUIOnSelect", NewCard(card)).Set("_tweenEffect", tweens);
        // Card and UI are activated inner first, but stay asleep under the inactive root until it
        // is activated.
        card.SetActive(true);
        ui.SetActive(true);
        GameObject tooltipParent = new GameObject("Tooltip");
        tooltipParent.transform.SetParent(go.transform);
        tooltipParent.AddComponent<RectTransform>();
        Image icon = Child<Image>(go, "Icon");
        icon.gameObject.AddComponent<Coffee.UIEffects.UIShadow>();
        VisualEffectWrapper sparkles = Child<UnityEngine.VFX.VisualEffect>(go, "Sparkles").gameObject.AddComponent<VisualEffectWrapper>();
        AmeliorationChest chest = go.AddComponent<AmeliorationChest>().Set("_heroDetector", go.AddComponent<HeroDetector>()).Set("_chestUI", ui)
            .Set("_sparkles", sparkles).Set("_light", Child<Light>(go, "Light")).Set("_spawnParent", go.transform)
            .Set("_chestOutlinable", go.AddComponent<EPOOutline.Outlinable>()).Set("_tooltipText", LocalizedText(tooltipParent, "Text")).Set("_image", icon)
            .Set("_ameliorationsPrefabs", prefabs).Set("_ameliorationsCount", count);
        go.SetActive(true);
        return chest;
    }

    [Fact]
    public void AHeroPressingTakeAtAnUpgradeChestOpensItShowsTheUpgradeAndTakesIt()
    {
        NewGlobals();
        Hero hero = NewHero(new Vector3(10f, 0f, 0f));
        PlayerActions.HeroActions actions = Gamepad(hero);
        MaxHealthAmelioration maxHealth = MaxHealth();
        // AllAmeliorations holds the one upgrade, and is then narrowed to the Gun weapon.
        AmeliorationPrefabs prefabs = ScriptableObject.CreateInstance<AmeliorationPrefabs>().Set("AllAmeliorations", new HeroAmelioration[] { maxHealth });
        prefabs.UpdateAmeliorationsToOnlyHaveThoseWeapons(new[] { "Gun" });
        AmeliorationChest chest = NewAmeliorationChest(Vector3.zero, prefabs, 1);
        chest.SetOnlyForHero(hero);
        // A seeded Random gives the same pick on every run.
        chest.Initialize(new System.Random(1)); // as the generator does
        GameObject ui = chest.Get<GameObject>("_chestUI");
        Assert.False(ui.activeSelf);

        // The hero starts 10 units away, so the chest only sees it once moved onto it and half a
        // second has passed.
        hero.transform.position = Vector3.zero;
        Engine.StepSeconds(0.5f);
        // The first Take opens the chest and shows the card without applying the upgrade: max
        // health is still 3.
        actions.Take.Press();
        actions.Take.Release();

        Assert.True(chest.IsOpen);
        Assert.True(ui.activeSelf);
        Assert.Equal("MaxHealth", ui.GetComponentInChildren<HeroAmeliorationUIOnSelect>().name);
        Assert.Equal(3f, hero.Health.MaxHealth);
        // A second press, with no release, takes the shown upgrade, and max health is expected at
        // 6.
        actions.Take.Press();
        Assert.True(chest.AmeliorationTaken);
        Assert.Equal(6f, hero.Health.MaxHealth);
        Assert.Contains(maxHealth, hero.Ameliorations);
        NoErrors();
    }

    private static AmeliorationPrefabs Upgrades(params HeroAmelioration[] ameliorations)
    {
        AmeliorationPrefabs prefabs = ScriptableObject.CreateInstance<AmeliorationPrefabs>().Set("AllAmeliorations", ameliorations);
        prefabs.UpdateAmeliorationsToOnlyHaveThoseWeapons(new[] { "Gun" });
        return prefabs;
    }

    [Fact]
    public void ALockedChestStaysShutWhenTheHeroPressesTake()
    {
        NewGlobals();
        Hero hero = NewHero(Vector3.zero);
        PlayerActions.HeroActions actions = Gamepad(hero);
        AmeliorationChest chest = NewAmeliorationChest(Vector3.zero, Upgrades(MaxHealth()), 1);
        // Locked before Initialize; the hero already stands on the chest, so only the lock keeps
        // it shut.
        chest.Lock();
        chest.SetOnlyForHero(hero);
        chest.Initialize(new System.Random(1));

        Engine.StepSeconds(0.5f);
        actions.Take.Press();

        Assert.False(chest.IsOpen);
        Assert.False(chest.Get<GameObject>("_chestUI").activeSelf);
        NoErrors();
    }

    [Fact]
    public void TheRerollButtonShowsTheChestsNextUpgradeOnlyOnceTheChestIsOpen()
    {
        NewGlobals();
        Hero hero = NewHero(new Vector3(10f, 0f, 0f));
        PlayerActions.HeroActions actions = Gamepad(hero);
        // Two upgrades and a count of 2 give index 0 first and index 1 after one reroll.
        AmeliorationChest chest = NewAmeliorationChest(Vector3.zero, Upgrades(MaxHealth(), MaxHealth()), 2);
        chest.SetOnlyForHero(hero);
        chest.Initialize(new System.Random(1));
        // The button stands 5 units from the chest, with the hero 10 units out at the start.
        FloorButton button = NewFloorButton(new Vector3(5f, 0f, 0f));
        button.gameObject.AddComponent<RerollChestButton>().Set("_chest", chest).Set("_floorButton", button);
        Engine.Step(1);

        // Standing on the button before the chest is open must leave index 0.
        hero.transform.position = button.transform.position;
        Engine.StepSeconds(0.5f);
        Assert.Equal(0, chest.DisplaidAmeliorationIndex);
        hero.transform.position = chest.transform.position;
        Engine.StepSeconds(0.5f);
        actions.Take.Press();
        actions.Take.Release();
        // Once the chest is open, the button offers the reroll.
        Assert.Equal("Reroll", button.GetText());
        hero.transform.position = button.transform.position;
        Engine.StepSeconds(0.5f);

        // Stepping on it again moves to index 1, and the card shows the same upgrade instance the
        // chest reports.
        Assert.Equal(1, chest.DisplaidAmeliorationIndex);
        Assert.Same(chest.GetDisplaiAmelioration(), chest.Get<GameObject>("_chestUI").GetComponentInChildren<HeroAmeliorationUIOnSelect>().Get<HeroAmelioration>("_heroAmelioration"));
        Assert.Equal("", button.GetText()); // no reroll left
        NoErrors();
    }

    [Fact]
    public void ThePauseMenuListsATakenUpgradeUnderItsTitle()
    {
        NewGlobals();
        Hero hero = NewHero(Vector3.zero);
        Engine.Step(1);
        // The upgrade is applied directly, before the menu exists, so Initialize must list what
        // the hero already has.
        MaxHealth().ApplyOn(hero);
        GameObject go = new GameObject("Upgrades");
        go.SetActive(false);
        go.AddComponent<CanvasGroup>();
        // Title rows are made from this prefab with a LocalizeStringEvent; rows are told apart by
        // their localized key.
        GameObject title = Engine.NewPrefab("Title");
        title.AddComponent<TextMeshProUGUI>();
        title.AddComponent<UnityEngine.Localization.Components.LocalizeStringEvent>();
        RectTransform list = Child<RectTransform>(go, "List");
        HeroAmeliorationsUIOnSelect panel = go.AddComponent<HeroAmeliorationsUIOnSelect>().Set("_backgroundImage", Child<Image>(go, "Background"))
            .Set("_smallAmeliorationBackgroundImage", Child<Image>(go, "SmallBackground")).Set("_smallAmeliorations", Upgrades())
            .Set("_heroStatsParent", Child<RectTransform>(go, "Stats")).Set("_heroAmeliorationsParent", list)
            .Set("_heroAmeliorationPanelPrefab", NewCard(Engine.NewPrefab("Card")).gameObject).Set("_titlePrefab", title)
            .Set("_displayIfEmpty", new GameObject("Empty")).Set("_scrollRect", Child<ScrollRect>(go, "Scroll"));
        AmeliorationsUIOnSelect menu = go.AddComponent<AmeliorationsUIOnSelect>().Set("_heroAmeliorationsOnSelects", new[] { panel });
        go.SetActive(true);

        // Initialize fills the List object, read back in sibling order.
        menu.Initialize();

        Transform[] rows = Enumerable.Range(0, list.childCount).Select(list.GetChild).ToArray();
        // The title row is found by the key of its localized string; the null checks skip rows
        // with no TMP_Text or string.
        int titleIndex = Array.FindIndex(rows, r => r.GetComponent<TMP_Text>()?.GetLocalizedString()?.GetLocalizedString() == "UPGRADES_TITLE_MAJOR");
        // The upgrade's row comes directly after its section title.
        Assert.Equal("MaxHealth", rows[titleIndex + 1].name);
        NoErrors();
    }

    // The scene's announcer (GlobalSounds), with a voice for the player's locale.
    internal static void NewAnnouncer()
    {
        AnnouncerSoundData voice = ScriptableObject.CreateInstance<AnnouncerSoundData>().Set("_voiceLocale", GlobalSettings.VoiceLocale);
        // Every public AudioClip field gets a mono clip of 4410 samples at 44100 Hz, 0.1 s long,
        // named after the field.
        foreach (FieldInfo field in typeof(AnnouncerSoundData).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
        {
            field.SetValue(voice, AudioClip.Create(field.Name, 4410, 1, 44100, false));
        }
        GameObject go = new GameObject("Announcer");
        go.SetActive(false);
        GlobalSounds.Instance.AnnouncerPlayer = go.AddComponent<AnnouncerPlayer>()
            .Set("_announcers", new System.Collections.Generic.List<AnnouncerSoundData> { voice }).Set("_source", go.AddComponent<AudioSource>());
        go.SetActive(true);
    }

    // An enemy of the room, inactive until the room starts.
    private static Enemy NewEnemy(Vector3 position)
    {
        GameObject go = new GameObject("Enemy");
        go.SetActive(false);
        go.transform.position = position;
        go.AddComponent<BoxCollider>().isTrigger = true;
        // Max health 1, so the single RemoveLife(1f) in the tests brings it to 0.
        go.AddComponent<Health>().Set("_maxHealth", 1f);
        go.AddComponent<Movable>();
        go.AddComponent<Rotationable>();
        go.AddComponent<ColorInfo>().Data = ScriptableObject.CreateInstance<ColorInfoData>();
        return go.AddComponent<Enemy>().Set("_outlinable", go.AddComponent<EPOOutline.Outlinable>());
    }

    // A kill-all objective room as its prefab holds it: its floor button (with its pre-split mesh), the detector of
    // the heroes leaving the room, the hidden chests, the room UI, and its enemies.
    private static ObjectiveRooms.KillAllRoom NewKillAllRoom(float timeToKill, params Enemy[] enemies)
    {
        GameObject go = new GameObject("KillAllRoom");
        go.SetActive(false);
        go.AddComponent<MapGenerator.RoomInfo>();
        // The floor button sits at the room's origin, where the hero stands to start the room.
        FloorButton button = NewFloorButton(Vector3.zero);
        button.transform.SetParent(go.transform);
        GameObject split = Child<Transform>(button.gameObject, "Presliced").gameObject;
        split.SetActive(false);
        // The splitter's presliced copy starts inactive, and its pieces go under the room.
        MeshSplitter splitter = button.gameObject.AddComponent<MeshSplitter>().Set("_preslicedGameObject", split).Set("_sliceParentTransform", go.transform);
        HeroDetector leaver = Child<HeroDetector>(go, "RoomLeaver");
        BoxCollider leaverBox = leaver.gameObject.AddComponent<BoxCollider>();
        // With the detector at the room's origin, this trigger spans x and z from -10 to 10, so a
        // hero at x = 30 is outside it and one at x = 5 inside.
        leaverBox.size = new Vector3(20f, 2f, 20f);
        leaverBox.isTrigger = true;
        GameObject chests = Child<Transform>(go, "Chests").gameObject;
        // The chests start hidden; the tests expect them shown on success and still hidden on
        // failure.
        chests.SetActive(false);
        GameObject uiGo = new GameObject("RoomUI");
        uiGo.transform.SetParent(go.transform);
        GameObject panel = Child<Transform>(uiGo, "Panel").gameObject;
        panel.SetActive(false); // until the RoomUISelecter shows the panel of the heroes' room
        DefaultRoomUI roomUI = panel.AddComponent<DefaultRoomUI>().Set("_titleText", LocalizedText(panel, "Title")).Set("_subTitleText", LocalizedText(panel, "SubTitle"));
        ObjectiveRoomUISetter uiSetter = uiGo.AddComponent<ObjectiveRoomUISetter>().Set("_roomUI", roomUI);
        ObjectiveRooms.ObjectiveRoomCommonData common = go.AddComponent<ObjectiveRooms.ObjectiveRoomCommonData>().Set("_floorButton", button)
            .Set("_chestsParent", chests.transform).Set("_roomLeaverDetector", leaver).Set("_introText", LocalizedText(go, "Intro"))
            .Set("_objectiveRoomUI", uiSetter);
        common.FloorButtonMeshSplitter = splitter;
        foreach (Enemy enemy in enemies)
        {
            // The room holds its enemies both as children and in _enemies.
            enemy.transform.SetParent(go.transform);
        }
        ObjectiveRooms.KillAllRoom room = go.AddComponent<ObjectiveRooms.KillAllRoom>().Set("_objectiveRoomData", ScriptableObject.CreateInstance<ObjectiveRoomData>())
            .Set("_objectiveRoomCommonData", common).Set("_enemies", enemies).Set("_timeToKill", timeToKill);
        // The setter and the room refer to each other, so this back reference is set once the room
        // exists.
        uiSetter.Set("_objectiveRoom", room);
        // Activating the root wakes every component with all its fields set.
        go.SetActive(true);
        return room;
    }

    /// <summary>
    /// The panel is inactive until shown, so the search includes inactive children; with no title
    /// string the result is null.
    /// </summary>
    private static string Title(ObjectiveRooms.ObjectiveRoom room)
        => room.GetComponentInChildren<DefaultRoomUI>(true).GetTitleLocalizedString()?.GetLocalizedString();

    [Fact]
    public void AKillAllRoomStartsWhenTheHeroesStandOnItsButtonAndShowsItsChestsOnceItsEnemiesAreDead()
    {
        NewGlobals();
        NewAnnouncer();
        Hero hero = NewHero(new Vector3(5f, 0f, 0f));
        Enemy enemy = NewEnemy(new Vector3(3f, 0f, 3f));
        ObjectiveRooms.KillAllRoom room = NewKillAllRoom(30f, enemy);
        bool succeeded = false;
        // AllOnSucceed is shared by all rooms, so the handler counts only this one.
        ObjectiveRooms.ObjectiveRoom.AllOnSucceed += r => succeeded |= r == room;
        // With the hero 5 units off the button, the room is expected not to have started after
        // half a second.
        Engine.StepSeconds(0.5f);
        Assert.False(room.IsStarted);

        // Moving onto the button starts the room, wakes its enemy and shows the TIME_LEFT title.
        hero.transform.position = Vector3.zero;
        Engine.StepSeconds(0.5f);
        Assert.True(room.IsStarted);
        Assert.True(enemy.gameObject.activeSelf);
        Assert.Equal("TIME_LEFT", Title(room));
        // Killing its only enemy is expected to finish the room with success within 0.1 s, show
        // its chests and the COMPLETED title.
        enemy.Health.RemoveLife(1f);
        Engine.StepSeconds(0.1f);

        Assert.True(room.IsFinished && room.FinishedWithSuccess && succeeded);
        Assert.True(room.GetComponent<ObjectiveRooms.ObjectiveRoomCommonData>().ChestsParent.gameObject.activeSelf);
        Assert.Equal("COMPLETED", Title(room));
        NoErrors();
    }

    [Theory]
    [InlineData("leaves the room")]
    [InlineData("lets the time run out")]
    [InlineData("kills the last enemy as the time runs out")]
    public void AKillAllRoomFailsOnlyWhenAHero(string how)
    {
        NewGlobals();
        NewAnnouncer();
        Hero hero = NewHero(Vector3.zero);
        Enemy enemy = NewEnemy(new Vector3(3f, 0f, 3f));
        // A 1-second limit, and the hero starts on the button, so the room starts within the first
        // half second.
        ObjectiveRooms.KillAllRoom room = NewKillAllRoom(1f, enemy);
        int succeeded = 0, failed = 0;
        room.OnSucceed += () => succeeded++;
        room.OnFailed += () => failed++;
        Engine.StepSeconds(0.5f);
        Assert.True(room.IsStarted);

        switch (how)
        {
            case "leaves the room":
                // x = 30 is outside the 20x20 leaver box.
                hero.transform.position = new Vector3(30f, 0f, 0f);
                Engine.StepSeconds(0.5f);
                break;
            case "lets the time run out":
                // One more second passes the 1 s limit, whenever in the first half second the room
                // started.
                Engine.StepSeconds(1f);
                break;
            default: // killed in the frame before the last one: it is gone at the frame the time runs out
                // Steps until at most two frames of time are left, then kills the enemy; the test
                // expects the run-out to win and count as a failure.
                while (room.TimeLeft > 2 * Engine.FrameDuration)
                {
                    Engine.Step(1);
                }
                enemy.Health.RemoveLife(1f);
                Engine.Step(3);
                break;
        }

        // Exactly one failure and no success, whichever way the hero fails.
        Assert.Equal((0, 1), (succeeded, failed));
        Assert.True(room.IsFinished && !room.FinishedWithSuccess);
        Assert.False(room.GetComponent<ObjectiveRooms.ObjectiveRoomCommonData>().ChestsParent.gameObject.activeSelf);
        Assert.Equal("FAILED", Title(room));
        NoErrors();
    }

    [Fact]
    public void ThePowerActionSpendsAPowersLastUseOnAHealZoneThatHealsTheHero()
    {
        Globals globals = NewGlobals();
        // The spawned heal zone is expected under NoRoomParent, where the test looks for it.
        globals.CurrentLevel.NoRoomParent = new GameObject("NoRoom").transform;
        Hero hero = NewHero(Vector3.zero);
        PlayerActions.HeroActions actions = Gamepad(hero);
        GameObject zone = Engine.NewPrefab("HealZone");
        zone.AddComponent<UnityEngine.VFX.VisualEffect>();
        zone.AddComponent<HealZone>().Set("_radius", 2f).Set("_healPerSecond", 1f).Set("_visualEffect", zone.AddComponent<VisualEffectWrapper>());
        GameObject powerGo = new GameObject("HealPower");
        powerGo.SetActive(false);
        // One use only, so the second Power press finds no power left.
        PowerInstantiate power = powerGo.AddComponent<PowerInstantiate>().Set("_prefabToInstanciate", zone).Set("_name", "Heal").Set("_maxUsageCount", 1);
        powerGo.SetActive(true);
        hero.ReplacePower(power); // as a power chest gives it
        // 2 points of damage, then 2.1 s of healing at 1 per second; the test expects health to
        // end at 3, the hero's max health in the chest test.
        hero.Health.RemoveLife(2f);

        actions.Power.Press();
        actions.Power.Release();
        Engine.StepSeconds(2.1f);
        // The only use is spent, so this press is expected to spawn no second zone.
        actions.Power.Press();

        Assert.Single(globals.CurrentLevel.NoRoomParent.GetComponentsInChildren<HealZone>());
        Assert.Equal(3f, hero.Health.CurrentHealth);
        // A destroyed Unity object converts to false, so this checks that the used-up power was
        // destroyed.
        Assert.False(power);
        Assert.Null(hero.GetMainPower());
        NoErrors();
    }

    [Fact]
    public void TheCursesManagerPicksOnlyCursesThatFitTheLevelAndNoHealDropStopsHealDropsUntilCleared()
    {
        NewGlobals();
        GameObject noShop = Engine.NewPrefab("CurseNoShop");
        noShop.AddComponent<CurseNoShop>();
        GameObject noHealDrop = Engine.NewPrefab("CurseNoHealDrop");
        noHealDrop.AddComponent<CurseNoHealDrop>();
        LevelGeneratorData level = ScriptableObject.CreateInstance<LevelGeneratorData>();
        // The spawn room prefab holds no shop, which the test expects to rule out CurseNoShop.
        level.SpawnRoomPrefab = Engine.NewPrefab("SpawnRoom without shop");
        CursesManager curses = new GameObject("Curses").AddComponent<CursesManager>().Set("_cursesPrefabs", new[] { noShop, noHealDrop });
        HealDrop healDrop = Engine.NewPrefab("HealDrop").AddComponent<HealDrop>();
        // The drop ratio before any curse, kept to compare once the curses are cleared.
        float ratio = healDrop.GetChangeDropChangeRatio();

        // Asks for one curse; only CurseNoHealDrop is expected to fit.
        curses.InstanciateCurses(1, level);

        Assert.IsType<CurseNoHealDrop>(Assert.Single(curses.InstanciatedCurses));
        // While that curse is active, the heal drop ratio is 0.
        Assert.Equal(0f, healDrop.GetChangeDropChangeRatio());
        curses.ClearCurses();
        // One frame after clearing, the ratio is back to its earlier value, and the next check
        // shows that value is not itself 0.
        Engine.Step(1);
        Assert.Equal(ratio, healDrop.GetChangeDropChangeRatio());
        Assert.NotEqual(0f, ratio);
        NoErrors();
    }
}
