// Teleporters and minimap, pets, the other objective rooms, power chests and powers, continues UI,
// on the heroes and globals of LootTests and Loot2Tests.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static LootTests;
using static Loot2Tests;

/// <summary>
/// Tests for the teleporters and minimap, hidden rooms, pets, objective rooms and the continue
/// screen. They use the helpers brought in by the static usings of LootTests and Loot2Tests
/// (NewGlobals, NewHero, Child, Gamepad, LocalizedText, NoErrors, NewFloorButton, NewAnnouncer) and
/// the Set/Get chain, which assigns or reads a member by name and returns the component so the
/// calls can be chained.
/// </summary>
public class Loot3Tests : EngineTest
{
    // The level of the game scene: its ground (what the minimap draws), the parents of awake enemies and of what is in
    // no room, and its minimap data, generated as Level.Generate does once the dungeon stands.
    private static Level NewLevel(Globals globals)
    {
        // Configures the level the globals already point to rather than a new one, so code
        // reaching the level through Globals sees these fields.
        Level level = globals.CurrentLevel;
        level.EnemyAwakeParent = Child<Transform>(level.gameObject, "EnemiesAwake");
        level.NoRoomParent = Child<Transform>(level.gameObject, "NoRoom");
        BoxCollider ground = Child<BoxCollider>(level.gameObject, "Ground");
        // Put on Globals.GroundLayer so that code looking for the ground by its layer finds this
        // collider.
        ground.gameObject.layer = Globals.GroundLayer;
        // The 40 by 40 box is centred on the origin, so it spans -20 to 20 on x and z; half its
        // width is the 20-unit offset used when reading minimap pixels.
        ground.size = new Vector3(40f, 1f, 40f);
        level.MinimapData = Child<MapGenerator.MinimapData>(level.gameObject, "MinimapData");
        // Called only after the ground has its layer and size, in the same order as the level's
        // own generation.
        level.MinimapData.Generate();
        // The minimap tests read EventSystem.current.currentSelectedGameObject, which needs an
        // EventSystem in the scene.
        new GameObject("EventSystem").AddComponent<EventSystem>();
        return level;
    }

    // A hero the player drives with a gamepad; the prefab's StayOnCamera lets it be teleported.
    private static (Hero, PlayerActions.HeroActions) NewPlayer(Vector3 position)
    {
        Hero hero = NewHero(position);
        hero.gameObject.AddComponent<StayOnCamera>();
        // The returned actions let a test press Take for this hero.
        return (hero, Gamepad(hero));
    }

    // A teleporter as its prefab holds it: a hero detector, and chains that break (pre-split) when it unlocks.
    private static Teleporter NewTeleporter(Level level, Vector3 position, bool locked)
    {
        GameObject go = new GameObject("Teleporter");
        // Kept inactive while it is wired, so the components' Awake runs at activation, after
        // every field below is set.
        go.SetActive(false);
        go.transform.SetParent(level.transform);
        go.transform.position = position;
        go.AddComponent<BoxCollider>().isTrigger = true;
        GameObject chains = Child<Transform>(go, "Chains").gameObject;
        GameObject split = Child<Transform>(chains, "Presliced").gameObject;
        // The pre-split copy of the chains stays hidden until the MeshSplitter uses it.
        split.SetActive(false);
        chains.AddComponent<MeshSplitter>().Set("_preslicedGameObject", split).Set("_sliceParentTransform", go.transform);
        GameObject model = new GameObject("Model");
        // The controller has a single "open" parameter; the teleporter test reads it once the
        // teleporter is unlocked.
        model.AddComponent<Animator>().runtimeAnimatorController = BossScene.Controller(new[] { "open" });
        AnimatorWrapper animator = model.AddComponent<AnimatorWrapper>();
        model.transform.SetParent(go.transform);
        // _isLock comes from the caller. The first test expects an unlocked teleporter to end up
        // with no _chains reference.
        Teleporter teleporter = go.AddComponent<Teleporter>().Set("_isLock", locked).Set("_heroDetector", go.AddComponent<HeroDetector>())
            .Set("_animator", animator).Set("_toPlayWhenTeleport", go.AddComponent<ParticleSystem>())
            .Set("_chains", chains).Set("_outlinable", go.AddComponent<EPOOutline.Outlinable>()).Set("_tooltipText", LocalizedText(go, "Tooltip"));
        go.SetActive(true);
        return teleporter;
    }

    /// <summary>
    /// Builds an instantiable UI prefab: a RectTransform plus the component T.
    /// </summary>
    private static GameObject UIPrefab<T>(string name) where T : Component
    {
        GameObject prefab = Engine.NewPrefab(name);
        prefab.AddComponent<RectTransform>();
        prefab.AddComponent<T>();
        return prefab;
    }

    // The game scene's UIs: the select menu holding the minimap (its panel shown by its tween player), the pause menu and
    // the HUD not shown.
    private static SelectMenu NewSelectMenu(Level level)
    {
        // The root stays inactive until GlobalGameUIs and the menus are fully wired, then
        // everything wakes together.
        GameObject root = new GameObject("GlobalGameUIs");
        root.SetActive(false);
        GameObject pause = Child<Transform>(root, "PauseMenu").gameObject;
        pause.SetActive(false);
        GameObject hud = Child<Transform>(root, "InGameCanvas").gameObject;
        hud.SetActive(false);
        GameObject menuGo = Child<Transform>(root, "SelectMenu").gameObject;
        GameObject panel = Child<Transform>(menuGo, "SelectPanel").gameObject;
        GameObject minimapGo = Child<RectTransform>(panel, "Minimap").gameObject;
        // The room indicator prefab handed to the Minimap. The tests later look for
        // MinimapRoomIndicator instances under the menu and use their Button and Teleporter.
        GameObject indicator = UIPrefab<Button>("RoomIndicator");
        indicator.AddComponent<UIEventsStates>();
        indicator.AddComponent<MinimapRoomIndicator>().Set("_button", indicator.GetComponent<Button>()).Set("_uiShadow", indicator.AddComponent<Coffee.UIEffects.UIShadow>());
        Minimap minimap = minimapGo.AddComponent<Minimap>().Set("_backgroundImage", Child<Image>(minimapGo, "Background")).Set("_mainImage", Child<Image>(minimapGo, "Map"))
            .Set("_minimapData", level.MinimapData).Set("_controlsTooltip", LocalizedText(minimapGo, "Controls"))
            .Set("_overlayElementsParent", Child<RectTransform>(minimapGo, "Overlay").gameObject).Set("_roomIndicatorPrefab", indicator)
            .Set("_heroPositionPrefab", UIPrefab<Image>("HeroIndicator")).Set("_enemyIndicatorPrefab", UIPrefab<Image>("EnemyIndicator"));
        minimapGo.AddComponent<MinimapNavigation>();
        SelectMenu menu = menuGo.AddComponent<SelectMenu>().Set("_selectPanel", panel).Set("_minimap", minimap).Set("_uiEffects", panel.AddComponent<TweenEffectsPlayer>());
        // Assigned to the level so that calls through level.GlobalGameUIs, such as DisplayMinimap,
        // reach this select menu.
        level.GlobalGameUIs = root.AddComponent<GlobalGameUIs>().Set("_pausePanel", pause.AddComponent<PauseMenu>()).Set("_selectMenu", menu)
            .Set("_gameOverlayCanvas", hud.AddComponent<InGameCanvas>()).Set("_roomUISelecter", root.AddComponent<RoomUISelecter>());
        root.SetActive(true);
        return menu;
    }

    [Fact]
    public void AHeroUnlocksATeleporterTakesItToOpenTheMinimapAndClicksARoomToTeleportAllHeroes()
    {
        Level level = NewLevel(NewGlobals());
        SelectMenu menu = NewSelectMenu(level);
        // The teleporter the hero uses starts locked at (5,0,0). The destination starts unlocked,
        // so it has no chains.
        Teleporter here = NewTeleporter(level, new Vector3(5f, 0f, 0f), locked: true);
        Teleporter there = NewTeleporter(level, new Vector3(-10f, 0f, 10f), locked: false);
        (Hero hero, PlayerActions.HeroActions actions) = NewPlayer(Vector3.zero);
        (Hero other, _) = NewPlayer(new Vector3(0f, 0f, -5f));
        // The chains are captured before the unlock, because afterwards only this reference can
        // show whether they were destroyed.
        GameObject chains = here.Get<GameObject>("_chains");
        Assert.Null(there.Get<GameObject>("_chains"));

        // Standing the hero on the teleporter is what unlocks it, through its hero detector,
        // within the half second stepped next.
        hero.transform.position = here.transform.position;
        Engine.StepSeconds(0.5f);
        Assert.False(here.IsLock);
        // Relies on Unity's bool conversion of an Object, which is false once the chains object is
        // destroyed.
        Assert.False(chains);
        Assert.True(here.Get<AnimatorWrapper>("_animator").GetBool("open"));
        // A press followed by a release is one take of the teleporter.
        actions.Take.Press();
        actions.Take.Release();
        Engine.Step(1);

        Assert.True(menu.IsDisplay);
        // While the map is open, game time is paused.
        Assert.Equal(0f, Time.timeScale);
        MinimapRoomIndicator[] rooms = menu.GetComponentsInChildren<MinimapRoomIndicator>();
        // OrderBy(t == there) puts false before true, giving [here, there]. This asserts that
        // exactly these two teleporters have indicators, one each.
        Assert.Equal(new[] { here, there }, rooms.Select(r => r.Teleporter).OrderBy(t => t == there));
        Engine.StepSeconds(0.6f);
        rooms.Single(r => r.Teleporter == there).Button.onClick.Invoke();
        Engine.Step(1);

        Assert.False(menu.IsDisplay);
        Assert.Equal(1f, Time.timeScale);
        // Both heroes move, including the one that never took the teleporter.
        Assert.All(new[] { hero, other }, h => Assert.Equal(there.transform.position, h.transform.position));
        NoErrors();
    }

    // A room of the dungeon as the generator leaves it: its box under its activer, which is what tells the room at a position.
    private static GameObject NewRoom(Level level, Vector3 center)
    {
        GameObject room = new GameObject("Room");
        room.transform.position = center;
        BoxCollider box = room.AddComponent<BoxCollider>();
        // With a 10 by 10 box, a room centred at (-15,0,-15) covers -20 to -10 on x and z.
        box.size = new Vector3(10f, 2f, 10f);
        box.isTrigger = true;
        room.AddComponent<MapGenerator.RoomInfo>();
        // Registering the room under the level's RoomActiver is what lets the room at a position
        // be found.
        Child<RoomActiver>(level.gameObject, "Activer").SetAsRoomChild(room);
        return room;
    }

    [Fact]
    public void TheMinimapDrawsTheGroundAHeroSawAndShowsTheLockedTeleportersOnlyOfTheRoomsEntered()
    {
        Level level = NewLevel(NewGlobals());
        SelectMenu menu = NewSelectMenu(level);
        GameObject seen = NewRoom(level, new Vector3(-15f, 0f, -15f));
        GameObject unseen = NewRoom(level, new Vector3(15f, 0f, 15f));
        // Both teleporters are locked and far from the hero, so neither gets unlocked; only which
        // room was entered decides which one gets an indicator.
        Teleporter seenTeleporter = NewTeleporter(level, new Vector3(-12f, 0f, -15f), locked: true);
        seenTeleporter.transform.SetParent(seen.transform);
        NewTeleporter(level, new Vector3(12f, 0f, 15f), locked: true).transform.SetParent(unseen.transform);
        NewPlayer(new Vector3(-15f, 0f, -15f));
        // The texture is taken before stepping, and the test later checks that the minimap's image
        // shows this same texture.
        Texture2D map = level.MinimapData.Get<Texture2D>("_realMapTexture");

        // The 1.1 seconds give the minimap data time to record what the hero sees from its room.
        Engine.StepSeconds(1.1f);
        menu.Display();
        Engine.Step(1);

        Assert.Equal(1f, map.GetPixel(20, 20).a); // the hero's cell: (-15 + 20 world units of offset) * 4 pixels a unit
        // The unseen room's centre at (15,15) maps to (15 + 20) * 4 = 140, so that pixel must
        // still be transparent.
        Assert.Equal(0f, map.GetPixel(140, 140).a);
        // Only the room the hero stands in counts as seen.
        Assert.Equal(new[] { seen.transform }, level.MinimapData.SeenRooms);
        Assert.Same(map, menu.GetComponentInChildren<Minimap>().Get<Image>("_mainImage").sprite.texture);
        Assert.Equal(seenTeleporter, menu.GetComponentsInChildren<MinimapRoomIndicator>().Single().Teleporter);
        NoErrors();
    }

    [Fact]
    public void PushingTheStickOnTheTeleportMapSelectsTheNearestRoomThatWayOnceTheStickWasReleased()
    {
        Level level = NewLevel(NewGlobals());
        SelectMenu menu = NewSelectMenu(level);
        // Left is at x = -10, middle at (0,3) and right at x = 10, with the hero at the origin.
        Teleporter left = NewTeleporter(level, new Vector3(-10f, 0f, 0f), locked: false);
        Teleporter middle = NewTeleporter(level, new Vector3(0f, 0f, 3f), locked: false);
        Teleporter right = NewTeleporter(level, new Vector3(10f, 0f, 0f), locked: false);
        (Hero hero, _) = NewPlayer(Vector3.zero);
        // Opens the map for this hero directly, without taking a teleporter.
        level.GlobalGameUIs.DisplayMinimap(true, hero);
        Engine.Step(1);
        UnityEngine.InputSystem.InputAction move = menu.GetComponentInChildren<MinimapNavigation>().Get<PlayerActions>("_playerAction").MapNavigation.Move;
        Teleporter Selected() => EventSystem.current.currentSelectedGameObject.GetComponent<MinimapRoomIndicator>().Teleporter;
        // The first selection is the middle indicator, the one 3 units from the hero rather than
        // 10.
        Assert.Same(middle, Selected());

        move.Perform(new Vector2(1f, 0f));
        Engine.Step(1);
        Assert.Same(right, Selected());
        // Pushing the other way without letting go of the stick does not move the selection.
        move.Perform(new Vector2(-1f, 0f));
        Engine.Step(1);
        Assert.Same(right, Selected());
        // Cancelling the action stands for releasing the stick.
        move.Cancel();
        Engine.Step(1);
        // From the right indicator at x = 10, the nearest one to the left is the middle at x = 0,
        // not the left at x = -10.
        move.Perform(new Vector2(-1f, 0f));
        Engine.Step(1);
        Assert.Same(middle, Selected());
        NoErrors();
    }

    // A hidden room as the generator places it (Generator2D: Initialize, entry closed and linked, HideHiddenRooms): behind
    // a closed entry of a room, its walls not drawn until a hero walks into its trigger.
    private static HiddenRoom NewHiddenRoom(GameObject room, Vector3 entryPosition, Vector3 position)
    {
        MapGenerator.RoomEntry entry = Child<MapGenerator.RoomEntry>(room, "Entry");
        entry.transform.position = entryPosition;
        // The wall is the entry's close object; discovering the room must deactivate it.
        entry.CloseObjects = new[] { Child<Transform>(entry.gameObject, "Wall").gameObject };
        GameObject go = new GameObject("HiddenRoom");
        // Kept inactive until the room is parented and positioned, so its Awake sees the final
        // fields.
        go.SetActive(false);
        TriggerColliderEventCaller trigger = Child<TriggerColliderEventCaller>(go, "Trigger");
        BoxCollider box = trigger.gameObject.AddComponent<BoxCollider>();
        // The trigger sits at the room's position, so a room at (8,0,0) is discovered anywhere
        // from x = 6 to 10.
        box.size = new Vector3(4f, 2f, 4f);
        box.isTrigger = true;
        GameObject walls = Child<MeshRenderer>(go, "Walls").gameObject;
        HiddenRoom hidden = go.AddComponent<HiddenRoom>().Set("_triggerColliderEventCaller", trigger).Set("_hidder", Child<Transform>(go, "Hidder").gameObject)
            .Set("_wallsParent", walls).Set("_projectileExternLogic", go.AddComponent<ProjectileExternLogic>())
            .Set("_onDiscoverAchievement", ScriptableObject.CreateInstance<Achievements.AchievementInfo>().Set("_steamName", "FIND_HIDDEN_ROOM"));
        go.transform.SetParent(room.transform);
        go.transform.position = position;
        go.SetActive(true);
        // The room is initialized with its entry before the entry is closed and linked to it, and
        // it is hidden last.
        hidden.Initialize(entry);
        entry.Close(false, false);
        entry.LinkedHiddenRoom = hidden;
        hidden.Hide();
        return hidden;
    }

    [Fact]
    public void AHeroWalkingIntoAHiddenRoomDiscoversItOpensItsEntryAndUnlocksTheAchievement()
    {
        Level level = NewLevel(NewGlobals());
        HiddenRoom hidden = NewHiddenRoom(NewRoom(level, Vector3.zero), new Vector3(4f, 0f, 0f), new Vector3(8f, 0f, 0f));
        Hero hero = NewHero(Vector3.zero);
        Engine.Step(1);
        // After Hide, the walls' renderer is disabled.
        Assert.False(hidden.GetComponentInChildren<MeshRenderer>().enabled);

        // The hero is placed at the room's centre, inside the 4 by 4 trigger.
        hero.transform.position = new Vector3(8f, 0f, 0f);
        Engine.StepSeconds(0.2f);
        Assert.True(hidden.IsDiscover);
        Assert.True(hidden.GetComponentInChildren<MeshRenderer>().enabled);
        Assert.Equal(MapGenerator.RoomEntry.State.Open, hidden.RoomEntry.DoorState);
        Assert.False(hidden.RoomEntry.CloseObjects[0].activeSelf);
        Assert.True(new Steamworks.Data.Achievement("FIND_HIDDEN_ROOM").State);
        NoErrors();
    }

    // A pet upgrade as a chest gives it (PetAmelioration), its prefab with a model, an outline and the hero's team.
    private static Component PetPrefab(Type type, out PetAmelioration upgrade, params string[] animations)
    {
        GameObject prefab = Engine.NewPrefab(type.Name);
        // Pets are on the hero team.
        prefab.AddComponent<HaveTeam>().Set("_team", Team.Hero);
        prefab.AddComponent<Animator>().runtimeAnimatorController = BossScene.Controller(animations);
        prefab.AddComponent<AnimatorWrapper>();
        prefab.AddComponent<MeshRenderer>();
        prefab.AddComponent<EPOOutline.Outlinable>();
        // The upgrade holds the prefab; ApplyOn spawns the pet from it and the tests then find the
        // pet through hero.GetPets().
        upgrade = ScriptableObject.CreateInstance<PetAmelioration>().Set("_name", type.Name).Set("_petPrefab", prefab)
            .Set("_defaultSynergy", ScriptableObject.CreateInstance<SynergyInfo>());
        // The pet component is returned so the caller can wire its own fields on the prefab before
        // the upgrade is applied.
        return prefab.AddComponent(type);
    }

    [Fact]
    public void AGhostCatTakenAsAnUpgradeRunsToTheEntryOfAHiddenRoomNearItsHero()
    {
        Level level = FightTests.NewWorld();
        // The hidden room's entry is at (3,0,0) and the room itself is further along x, at
        // (8,0,0).
        HiddenRoom hidden = NewHiddenRoom(NewRoom(level, Vector3.zero), new Vector3(3f, 0f, 0f), new Vector3(8f, 0f, 0f));
        Hero hero = FightTests.NewHero();
        GhostCat prefab = (GhostCat)PetPrefab(typeof(GhostCat), out PetAmelioration upgrade, "Walk", "Jump", "Scream", ".Speed");
        prefab.Set("_distanceMin", 1f).Set("_animator", prefab.GetComponent<AnimatorWrapper>()).Set("_renderer", prefab.GetComponent<MeshRenderer>())
            .Set("_outlinable", prefab.GetComponent<EPOOutline.Outlinable>()).Set("_foundSomethingSounds", new[] { AudioClip.Create("Meow", 4410, 1, 44100, false) });

        upgrade.ApplyOn(hero);
        GhostCat cat = (GhostCat)Assert.Single(hero.GetPets());
        Engine.StepSeconds(2f);

        Vector3 entryFront = hidden.RoomEntry.GetRealWorldCenterPosition() + new Vector3(0.2f, 0f, 0f); // facing the room (OpenToDirection left)
        // The cat must end within 0.1 unit of the point just in front of the entry.
        Assert.InRange(Vector3.Distance(cat.transform.position, entryFront), 0f, 0.1f);
        Assert.True(cat.GetComponent<Animator>().GetBool("Jump"));
        NoErrors();
    }

    [Fact]
    public void AGhostPetTakenAsAnUpgradeFollowsItsHeroAndBitesAnEnemyNearIt()
    {
        FightTests.NewWorld();
        Hero hero = FightTests.NewHero();
        // The GhostWolf type is used through its MovingAttackingPet members.
        MovingAttackingPet prefab = (MovingAttackingPet)PetPrefab(typeof(GhostWolf), out PetAmelioration upgrade);
        prefab.gameObject.AddComponent<Rigidbody>();
        prefab.gameObject.AddComponent<Movable>().Speed = 5f;
        // With collision damage off, the enemy can only be hurt by the bite itself: 10 damage
        // within 1 unit.
        ContactWeapon bite = Child<ContactWeapon>(prefab.gameObject, "Bite").Set("_dealsDamageOnCollision", false).Set("_range", 1f).Set("_damage", 10f);
        prefab.Set("_renderer", prefab.GetComponent<MeshRenderer>()).Set("_colorInfo", prefab.gameObject.AddComponent<ColorInfo>())
            .Set("_outlinable", prefab.GetComponent<EPOOutline.Outlinable>()).Set("_contactWeapon", bite);

        upgrade.ApplyOn(hero);
        MovingAttackingPet pet = (MovingAttackingPet)Assert.Single(hero.GetPets());
        // The hero moves 4 units away after the pet spawns; at speed 5 the pet covers that
        // distance well within the 2 seconds.
        hero.transform.position = new Vector3(4f, 0f, 0f);
        Engine.StepSeconds(2f);
        Assert.InRange(Vector3.Distance(pet.transform.position, hero.transform.position), 0f, 1f);
        // The enemy is put 2 units from the hero, outside the bite's 1-unit range, so the pet must
        // move toward it to bite.
        Health enemy = FightTests.NewTarget("Enemy", hero.transform.position + new Vector3(0f, 0f, 2f), 100f);
        Engine.StepSeconds(2f);

        Assert.True(enemy.CurrentHealth < 100f);
        NoErrors();
    }

    [Fact]
    public void ADroneTakenAsAnUpgradeCirclesItsHeroAndShootsAnEnemyInRange()
    {
        FightTests.NewWorld();
        Hero hero = FightTests.NewHero();
        Drone prefab = (Drone)PetPrefab(typeof(Drone), out PetAmelioration upgrade);
        NoAnimationGun gun = FightTests.NewGun(munitions: 100);
        // The gun is parented to the prefab, so each spawned drone carries its own copy; it has
        // 100 munitions, so ammunition does not run out during the test.
        gun.transform.SetParent(prefab.transform);
        gun.gameObject.SetActive(true);
        prefab.gameObject.AddComponent<Rotationable>();
        prefab.Set("_colorInfo", prefab.gameObject.AddComponent<ColorInfo>()).Set("_rangeWeapon", gun).Set("_outlinable", prefab.GetComponent<EPOOutline.Outlinable>());
        Health enemy = FightTests.NewTarget("Enemy", new Vector3(0f, 0f, -3f), 100f);

        upgrade.ApplyOn(hero);
        Drone drone = (Drone)Assert.Single(hero.GetPets());
        // Local position is used because the drone is parented to its hero, so circling shows up
        // as a change of localPosition.
        Vector3 start = drone.transform.localPosition;
        Engine.StepSeconds(2f);

        Assert.Same(hero.transform, drone.transform.parent);
        Assert.NotEqual(start, drone.transform.localPosition);
        // Any damage counts; the enemy starts at 100.
        Assert.True(enemy.CurrentHealth < 100f);
        NoErrors();
    }

    // An objective room as its prefab holds it (as Loot2Tests' kill-all room): its floor button, the detector of the heroes
    // leaving, the hidden chests, the UI, and the coins it drops on success; then the room script T, set up by the caller.
    private static T NewObjectiveRoom<T>(Action<T> setUp) where T : ObjectiveRooms.ObjectiveRoom
    {
        GameObject go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        go.AddComponent<MapGenerator.RoomInfo>();
        // The floor button sits at the room's origin, where the objective-room tests place their
        // hero.
        FloorButton button = NewFloorButton(Vector3.zero);
        button.transform.SetParent(go.transform);
        GameObject split = Child<Transform>(button.gameObject, "Presliced").gameObject;
        split.SetActive(false);
        HeroDetector leaver = Child<HeroDetector>(go, "RoomLeaver");
        BoxCollider leaverBox = leaver.gameObject.AddComponent<BoxCollider>();
        // The 20 by 20 leaver box is centred on the room, so a hero at the origin stays inside it.
        leaverBox.size = new Vector3(20f, 2f, 20f);
        leaverBox.isTrigger = true;
        GameObject chests = Child<Transform>(go, "Chests").gameObject;
        // The chests stay inactive until success; the tests check their parent's activeSelf to
        // tell success from failure.
        chests.SetActive(false);
        GameObject panel = Child<Transform>(go, "RoomUI").gameObject;
        panel.SetActive(false); // until the RoomUISelecter shows the panel of the heroes' room
        DefaultRoomUI roomUI = panel.AddComponent<DefaultRoomUI>().Set("_titleText", LocalizedText(panel, "Title")).Set("_subTitleText", LocalizedText(panel, "SubTitle"));
        GameObject coin = Engine.NewPrefab("Coin");
        coin.AddComponent<BoxCollider>().isTrigger = true;
        coin.AddComponent<Coin>();
        Transform dropPoint = Child<Transform>(go, "CoinsDropPoint");
        dropPoint.position = new Vector3(5f, 0f, 5f);
        // With the Manual trigger kind, coins drop only when the room asks for them. Min and Max
        // of 3 make the drop exactly 3 coins around (5,0,5).
        DropOnDeath coins = go.AddComponent<DropOnDeath>().Set("_triggerKind", DropOnDeath.TriggerKind.Manual).Set("_toDropArround", dropPoint)
            .Set("_canDropPrefabs", new System.Collections.Generic.List<DropOnDeath.CanDropPrefab> { new DropOnDeath.CanDropPrefab { Prefab = coin, Min = 3, Max = 3 } });
        ObjectiveRooms.ObjectiveRoomCommonData common = go.AddComponent<ObjectiveRooms.ObjectiveRoomCommonData>().Set("_floorButton", button)
            .Set("_chestsParent", chests.transform).Set("_roomLeaverDetector", leaver).Set("_introText", LocalizedText(go, "Intro")).Set("_dropOnDeath", coins)
            .Set("_objectiveRoomUI", go.AddComponent<ObjectiveRoomUISetter>().Set("_roomUI", roomUI));
        // Set as a property on the common data rather than through Set.
        common.FloorButtonMeshSplitter = button.gameObject.AddComponent<MeshSplitter>().Set("_preslicedGameObject", split).Set("_sliceParentTransform", go.transform);
        T room = go.AddComponent<T>().Set("_objectiveRoomData", ScriptableObject.CreateInstance<ObjectiveRoomData>()).Set("_objectiveRoomCommonData", common);
        // setUp runs before activation, so the room script's fields are in place before its Awake.
        setUp(room);
        go.SetActive(true);
        return room;
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void ASurviveRoomSucceedsOnceItsTimeIsSurvivedAndDropsCoinsOnlyWhenUnlocked(bool coinsUnlocked)
    {
        NewGlobals();
        NewAnnouncer();
        if (coinsUnlocked)
        {
            SavedInfo.Instance.UnlockCoinsOnObjectiveRooms(); // as its unlockable does, bought in the shop
        }
        // The hero starts on the floor button at the origin, which starts the room.
        NewHero(Vector3.zero);
        ObjectiveRooms.SurviveRoom room = NewObjectiveRoom<ObjectiveRooms.SurviveRoom>(r => r.Set("_surviveTime", 2f));
        Engine.StepSeconds(0.5f);
        Assert.True(room.IsStarted);
        // With a 2-second survive time started during the first half second, less than 2 seconds
        // of it have passed at the 2.0-second mark.
        Engine.StepSeconds(1.5f);
        Assert.False(room.IsFinished);

        // At 2.2 seconds in total, the survive time has run out.
        Engine.StepSeconds(0.2f);

        Assert.True(room.IsFinished && room.FinishedWithSuccess);
        Assert.True(room.GetComponent<ObjectiveRooms.ObjectiveRoomCommonData>().ChestsParent.gameObject.activeSelf);
        Engine.StepSeconds(1f);
        // The second of stepping lets the coins reach the hero and be counted in the wallet.
        Assert.Equal(coinsUnlocked ? 3 : 0, Globals.Instance.Wallet.CoinCount); // the dropped coins drawn to the hero
        NoErrors();
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void AMinibossRoomSucceedsWhenItsBossIsKilledAndFailsWhenTheTimeRunsOut(bool success)
    {
        Globals globals = NewGlobals();
        // A fresh parent for awake enemies; the spawned miniboss is looked for under it.
        globals.CurrentLevel.EnemyAwakeParent = new GameObject("EnemiesAwake").transform;
        NewAnnouncer();
        NewHero(Vector3.zero);
        GameObject miniboss = Engine.NewPrefab("Miniboss");
        miniboss.AddComponent<BoxCollider>();
        // 10 maximum health, so the single RemoveLife(10) in the success case kills it.
        miniboss.AddComponent<Health>().Set("_maxHealth", 10f);
        miniboss.AddComponent<Movable>();
        miniboss.AddComponent<Rotationable>();
        miniboss.AddComponent<ColorInfo>().Data = ScriptableObject.CreateInstance<ColorInfoData>();
        miniboss.AddComponent<Enemy>().Set("_outlinable", miniboss.AddComponent<EPOOutline.Outlinable>());
        ObjectiveRooms.MinibossRoom room = NewObjectiveRoom<ObjectiveRooms.MinibossRoom>(r => r.Set("_timeToKill", 2f).Set("_miniBossPrefab", miniboss)
            .Set("_miniBossPosition", Child<Transform>(r.gameObject, "MinibossPosition").gameObject));
        Engine.StepSeconds(0.5f);
        Health boss = globals.CurrentLevel.EnemyAwakeParent.GetComponentInChildren<Health>();
        Assert.True(boss.GetComponent<Enemy>().IsAwake);

        if (success)
        {
            boss.RemoveLife(10f);
        }
        // Together with the earlier half second, this steps past the 2-second time to kill.
        Engine.StepSeconds(2f);

        Assert.True(room.IsFinished);
        Assert.Equal(success, room.FinishedWithSuccess);
        Assert.Equal(success, room.GetComponent<ObjectiveRooms.ObjectiveRoomCommonData>().ChestsParent.gameObject.activeSelf);
        // Whether the room was won or lost, the boss must be destroyed, inactive or dead. The
        // Unity bool check covers the destroyed case.
        Assert.False(boss && boss.gameObject.activeInHierarchy && !boss.IsDead);
        NoErrors();
    }

    [Fact]
    public void AWaveRoomPausesBetweenItsWavesAndSucceedsAfterTheLast()
    {
        NewGlobals();
        NewAnnouncer();
        NewHero(Vector3.zero);
        ObjectiveRooms.WaveRoom room = NewObjectiveRoom<ObjectiveRooms.WaveRoom>(r => r.Set("_waves", new[]
            { new ObjectiveRooms.WaveRoom.WaveInfo { UseWaveSpawner = false }, new ObjectiveRooms.WaveRoom.WaveInfo { UseWaveSpawner = false } }));
        Engine.StepSeconds(0.5f);

        // Half a second in, the room has started but is in the pause before its first wave, so
        // CurrentWave is 0.
        Assert.True(room.IsStarted && room.IsInPause);
        Assert.Equal(0, room.CurrentWave);
        Engine.StepSeconds(5.1f);
        Assert.True(room.IsFinished && room.FinishedWithSuccess);
        // After the last wave, CurrentWave equals the number of waves, 2.
        Assert.Equal(2, room.CurrentWave);
        NoErrors();
    }

    [Fact]
    public void TheContinueScreenShowsOnlyOnceTheLastHeroDies()
    {
        FightTests.NewWorld();
        // The continues manager is added to Globals.
        Globals.Instance.ContinuesManager = Globals.Instance.gameObject.AddComponent<ContinuesManager>();
        NewAnnouncer();
        GameObject music = new GameObject("Music");
        music.SetActive(false);
        // The music object is kept inactive while its player gets its AudioSource, then activated.
        GlobalSounds.Instance.MusicPlayer = music.AddComponent<MusicPlayer>().Set("_source", music.AddComponent<AudioSource>());
        music.SetActive(true);
        HeroSoundsData voices = ScriptableObject.CreateInstance<HeroSoundsData>();
        // Gives each hero's model a sound player with the voice data keyed by the current voice
        // locale.
        void Voice(Hero h) => h.Get<GameObject>("_heroModel").AddComponent<HeroSoundsPlayer>()
            .Set("_allSounds", new AYellowpaper.SerializedCollections.SerializedDictionary<VoiceLocale, HeroSoundsData> { [GlobalSettings.VoiceLocale] = voices });
        Hero first = FightTests.NewHero(setUp: Voice);
        Hero second = FightTests.NewHero(setUp: Voice);
        GameObject screen = new GameObject("DefeatContinueUI");
        screen.SetActive(false);
        DefeatContinueUI continueUI = screen.AddComponent<DefeatContinueUI>().Set("_continueButton", Child<Button>(screen, "Continue"))
            .Set("_surrenderButton", Child<Button>(screen, "Surrender")).Set("_continueStatus", LocalizedText(screen, "Status"));
        screen.SetActive(true); // its Awake hides it
        // The displayer is the component that watches the heroes' deaths and shows this screen.
        new GameObject("ContinueDisplayer").AddComponent<DisplayContinueUIWhenAllHeroesAreDead>().Set("_defeatContinueUI", continueUI);
        Engine.Step(1);
        first.CrownCarrier.Drop(true); // as the level start does
        second.CrownCarrier.Drop(true);

        // Removing MaxHealth kills the first hero outright, yet one hero is still alive, so the
        // screen stays hidden.
        first.Health.RemoveLife(first.Health.MaxHealth);
        Engine.Step(1);
        Assert.False(screen.activeSelf);
        second.Health.RemoveLife(second.Health.MaxHealth);
        Engine.Step(1);

        Assert.True(screen.activeSelf);
        // Once the screen shows, game time is paused.
        Assert.Equal(0f, Time.timeScale);
        NoErrors();
    }
}
