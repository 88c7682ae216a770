// The boss room's UI and the Dragun boss with its attacks, in the scene of BossTests' BossScene.
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Components;
using UnityEngine.UI;
using Xunit;

public class Boss2Tests : EngineTest
{
    public Boss2Tests() => BossScene.Build();

    /// <summary>
    /// Creates the child inactive through BossScene.Inactive and only then applies the flag, so
    /// passing false lets the caller add components and set their fields before Unity runs Awake on
    /// them.
    /// </summary>
    private static GameObject Child(GameObject parent, string name, bool active = true)
    {
        GameObject go = BossScene.Inactive(name, parent.transform);
        go.SetActive(active);
        return go;
    }

    // A text whose LocalizeStringEvent writes its string into it, as the UI prefabs wire it.
    private static TextMeshProUGUI LocalizedText(GameObject parent, string name, string entry = null)
    {
        // The object stays inactive until the listener and any string reference are in place, so
        // the LocalizeStringEvent's first refresh, when it is enabled, already writes into the
        // text.
        GameObject go = Child(parent, name, false);
        var text = go.AddComponent<TextMeshProUGUI>();
        var localize = go.AddComponent<LocalizeStringEvent>();
        localize.OnUpdateString.AddListener(s => text.text = s);
        // With no entry the reference is left unset; the name texts in the UI test still end up
        // showing the boss's display name, so the boss room UI must give them that reference.
        if (entry != null) localize.StringReference = new LocalizedString("UI", entry);
        go.SetActive(true);
        return text;
    }

    [Fact]
    public void TheBossRoomUIShowsTheBossNameAndHealthBarWhileItAttacksThenTheDefeatedAndChestPanels()
    {
        // A plain Boss with 100 health and an animator holding only the IsDead bool and an Idle
        // state; its display name is set through reflection below.
        GameObject bossGo = BossScene.Inactive("Boss");
        var boss = BossScene.NewBoss<Boss>(bossGo, 100, BossScene.Controller(new[] { "IsDead" }, "Idle"));
        boss.Set("_displayName", new LocalizedString("Bosses", "DRAGUN_NAME"));
        // enter: false keeps the hero outside the start zone, so the whole UI can be wired and
        // activated before the fight begins.
        BossRoom room = BossScene.Room(boss, BossScene.Clip("Boss music"), enter: false);

        // The canvas sits under the room and stays inactive until every UI component has its
        // fields, then wakes all at once when it is activated.
        GameObject canvas = BossScene.Inactive("Boss room UI", room.transform);
        GameObject bar = Child(canvas, "Health bar", false);
        GameObject fill = Child(bar, "Fill");
        var slider = bar.AddComponent<Slider>();
        // The slider needs a fill rect for its value to drive a graphic; the image's transform is
        // its RectTransform, hence the cast.
        slider.fillRect = (RectTransform)fill.AddComponent<Image>().transform;
        // ProgressBar wraps the slider and a canvas group, and HealthIndicator ties it to the
        // boss's Health, so life removed from the boss moves the slider.
        var progress = bar.Add<ProgressBar>(("_slider", slider), ("_canvasGroup", bar.AddComponent<CanvasGroup>()));
        var health = bar.Add<HealthIndicator>(("_progressBar", progress), ("_health", boss.Health));
        GameObject intro = Child(canvas, "Intro bands", false), introName = Child(canvas, "Intro name panel", false);
        // The chest panel is created active on purpose: the check after activation shows that the
        // boss room UI hides it from the start.
        GameObject defeated = Child(canvas, "Defeated panel", false), chest = Child(canvas, "Chest panel");
        TextMeshProUGUI name = LocalizedText(canvas, "Boss name"), introText = LocalizedText(introName, "Intro name");
        // The first activer turns the intro bands on when the intro starts; the second turns the
        // intro name panel on once the entry animation ends, as the checks after Enter and
        // SetAnimationEntryFinished show.
        canvas.Add<BossRoomUI>(("_bossRoom", room), ("_bossNameText", name), ("_bossDefeatedText", LocalizedText(defeated, "Defeated", "BOSS_DEFEATED")),
            ("_healthIndicator", health), ("_bossDefeatedPanel", defeated), ("_chestUIPanel", chest), ("_introBossNameText", introText),
            ("_onDisplayDefeatedPanelSound", BossScene.Clip("Fanfare")),
            ("_introBossActivers", BossScene.Activer(intro, true)), ("_endIntroBossActivers", BossScene.Activer(introName, true)));
        canvas.SetActive(true);
        Assert.False(chest.activeSelf);

        BossScene.Enter();
        Assert.True(intro.activeSelf);
        // The health bar stays hidden for the whole intro.
        Assert.False(bar.activeSelf);
        boss.Call("SetAnimationEntryFinished"); // the intro clip's end
        Assert.True(introName.activeSelf);
        // The intro name text receives the boss's display name, and the assert compares it with
        // that name's entry key.
        Assert.Equal("DRAGUN_NAME", introText.text);

        Engine.StepSeconds(3.5f); // the end of the intro in slow motion
        Assert.True(bar.activeSelf);
        Assert.False(intro.activeSelf || introName.activeSelf);
        Assert.Equal("DRAGUN_NAME", name.text);
        // At full health the slider sits at 1.
        Assert.Equal(1f, slider.value);
        // Removing a quarter of MaxHealth, rather than 25, keeps the ratio exact whatever
        // balancing set the maximum: 1 − 0.25 gives 0.75.
        boss.Health.RemoveLife(BossScene.Hero, boss.Health.MaxHealth / 4); // its health is balanced for the players
        Engine.StepSeconds(1f);
        // After one more second of steps the value must match 0.75 to three decimal places.
        Assert.Equal(0.75f, slider.value, 3);

        // From 75 % health, removing the whole maximum kills the boss, and the bar is already
        // hidden without any further step.
        boss.Health.RemoveLife(BossScene.Hero, boss.Health.MaxHealth);
        Assert.False(bar.activeSelf);
        Engine.StepSeconds(1.5f); // a quarter of a second in slow motion
        Assert.True(defeated.activeSelf);
        // The defeated text's LocalizeStringEvent must hold the boss's own DisplayName object as
        // its "bossName" argument; Assert.Same checks identity, not equal text.
        Assert.Same(boss.DisplayName, defeated.GetComponentInChildren<LocalizeStringEvent>().StringReference["bossName"]);
        // Three more seconds swap the defeated panel for the chest panel.
        Engine.StepSeconds(3f);
        Assert.False(defeated.activeSelf);
        Assert.True(chest.activeSelf);
        // Nothing may be logged as an error during the whole run.
        Assert.Empty(Engine.Errors);
    }

    // The input handler of a hero spawned for a gamepad player, which the hero shakes when hurt or teleported.
    internal static void GiveGamepad(Hero hero)
    {
        // A PlayerInputHandler is added to the hero and initialised with a freshly added gamepad
        // device at index 0, then stored in the hero's field; the Dragun test calls this before
        // its fight because bullets and zones hurt the hero there.
        var input = hero.gameObject.AddComponent<PlayerInputHandler>();
        input.Initialize(new UnityEngine.InputSystem.InputDevice[] { UnityEngine.InputSystem.InputSystem.AddDevice<UnityEngine.InputSystem.Gamepad>() }, 0);
        hero.Set("_playerInputHandler", input);
    }

    /// <summary>
    /// Each gun gets its own bullet prefab with a BoxCollider and a Bullet, plus 100 munitions,
    /// attack speed 10, range 10, speed 10 and damage 1; it is created inactive and activated only
    /// after every attack is wired.
    /// </summary>
    private static NoAnimationGun Gun(GameObject parent, string name)
    {
        GameObject bullet = Engine.NewPrefab("Boss bullet");
        bullet.AddComponent<BoxCollider>();
        bullet.AddComponent<Bullet>();
        return Child(parent, name, false).Add<NoAnimationGun>(("_projectilePrefab", bullet), ("_munitionMax", 100), ("_attackSpeed", 10f),
            ("_range", 10f), ("_speed", 10f), ("_damage", 1f));
    }

    /// <summary>
    /// The attack object is named after its type and created inactive; Rotationable and an Enemy
    /// HaveTeam are added before the attack AI itself, and the test activates it only after all the
    /// fields are set.
    /// </summary>
    private static T Attack<T>(GameObject boss, params (string, object)[] fields) where T : Component
    {
        GameObject go = Child(boss, typeof(T).Name, false);
        go.AddComponent<Rotationable>(); // its weapon's aim and team
        go.Add<HaveTeam>(("_team", Team.Enemy));
        return go.Add<T>(fields);
    }

    // Steps frames, playing the animator's events as the Dragun's clips raise them; returns the attacks run, in order.
    private static List<object> Fight(DragunBoss dragun, float seconds) => Fight(dragun, seconds, out _);

    /// <summary>
    /// Runs seconds / FrameDuration frames and raises the animation events that the test's
    /// controller never raises on its own.
    /// </summary>
    private static List<object> Fight(DragunBoss dragun, float seconds, out int mostZones)
    {
        // An attack is recorded only when CurrentAttack differs from the last entry, so a long
        // attack counts once while the same attack coming back after another counts again, as in
        // gatling, wait, shotgun, wait giving four entries.
        var attacks = new List<object>();
        mostZones = 0;
        // Starting at "Iddle" means the first frames with no bool set raise no start event.
        string shown = "Iddle";
        // The float bound rounds a partial frame up: with a FrameDuration of 0.02, 0.11 s gives
        // 5.5 and runs frames 0 to 5.
        for (int frame = 0; frame < seconds / Engine.FrameDuration; frame++)
        {
            Engine.Step(1);
            // The first of the four bools set, in this order, names the state; with none set the
            // state is "Iddle".
            string state = new[] { "MachineGunAttack", "Shotgun", "Sniper", "Imune" }.FirstOrDefault(dragun.AnimatorWrapper.GetBool) ?? "Iddle";
            // The Fire key time is raised once, on the frame the machine-gun bool first appears,
            // not on every frame it stays set.
            if (state != shown && state == "MachineGunAttack") dragun.AnimationEvents.OnAnimationKeyTime(state, "Fire");
            // Going back to idle raises the idle clip's start event once per return.
            if (state != shown && state == "Iddle") dragun.AnimationEvents.OnAnimationStart(state);
            shown = state;
            // mostZones keeps the largest number of zone objects active on any single frame.
            mostZones = Mathf.Max(mostZones, dragun.Get<DragunZoneAttack[]>("_attackZones").Count(z => z.gameObject.activeSelf));
            // CurrentAttack used as a condition relies on Unity's bool conversion, so null skips
            // it; the comparison is on plain object references.
            if (dragun.CurrentAttack && (attacks.Count == 0 || attacks.Last() != (object)dragun.CurrentAttack)) attacks.Add(dragun.CurrentAttack);
        }
        return attacks;
    }

    [Fact]
    public void TheDragunAlternatesItsWeaponAttacksWithWaitsUnderItsZonesAndTurnsImmuneWhileItsWaveLives()
    {
        // Bullets and awakened enemies need parents on the current level before any gun fires or
        // wave spawns.
        Level level = BossScene.Globals.CurrentLevel;
        level.BulletsParent = new GameObject("Bullets").transform;
        level.EnemyAwakeParent = new GameObject("Awake enemies").transform;
        // A maximum of 1000 keeps the hero alive through 12 s of fire, and the later check only
        // needs it to be below 1000.
        BossScene.Hero.Health.SetMaximumHealth(1000);
        GiveGamepad(BossScene.Hero);
        Physics.IgnoreLayerCollision(Globals.ProjectileEnemyLayer, Globals.EnemyLayer); // the project's physics settings
        GameObject go = BossScene.Inactive("Dragun");
        // All six parameters are bools; the four attack bools are the ones Fight reads, and
        // "Iddle" is the only state.
        var dragun = BossScene.NewBoss<DragunBoss>(go, 100, BossScene.Controller(new[] { "IsDead", "intro", "MachineGunAttack", "Shotgun", "Sniper", "Imune" }, "Iddle"));
        // Two separate materials let the portal's sharedMaterial be compared by identity to tell
        // immune from normal.
        Material normal = new Material(Shader.Find("Standard")), immune = new Material(Shader.Find("Standard"));
        var portal = Child(go, "Portal").AddComponent<MeshRenderer>();
        portal.sharedMaterial = normal;
        // Two inactive zones, each with a particle system, a renderer holding its own copy of the
        // normal material, a maximum radius of 20 and an activation time of 0.5.
        var zones = Enumerable.Range(0, 2).Select(i =>
        {
            GameObject zone = Child(go, "Zone " + i, false);
            zone.AddComponent<ParticleSystem>();
            var circle = zone.AddComponent<MeshRenderer>();
            circle.sharedMaterial = new Material(normal);
            return zone.Add<DragunZoneAttack>(("_radiusMax", 20f), ("_activationTime", 0.5f), ("_renderer", circle),
                ("_particleSystem", zone.AddComponent<ParticleSystemWrapper>()));
        }).ToArray();
        // Set returns its target, so the four private fields are chained on the same Dragun.
        dragun.Set("_portal", portal).Set("_imuneMaterial", immune).Set("_attackZones", zones).Set("_deathParticleSystem", Child(go, "Death").AddComponent<ParticleSystem>());

        var gatling = Attack<DragunGatlingAttackAI>(go, ("_weapon", Gun(go, "Gatling")), ("_attackTime", 1f));
        GameObject gunModel = Engine.NewPrefab("Gun model");
        // The shotgun fires 2 rounds of 5 bullets, 0.5 s apart, and spawns gun models under the
        // "Guns" child.
        var shotgun = Attack<DragunShotGunAttackAI>(go, ("_weapon", Gun(go, "Shotgun")), ("_attackCount", 2), ("_bulletPerShot", 5), ("_timeBetweenShot", 0.5f),
            ("_gunModelPrefab", gunModel), ("_gunModelParent", Child(go, "Guns").transform));
        // Builds four inactive children named name0 to name3, used below for the sniper's rays and
        // sniper objects.
        GameObject[] Four(string name) => Enumerable.Range(0, 4).Select(i => Child(go, name + i, false)).ToArray();
        var sniper = Attack<DragunSniperAttackAI>(go, ("_weapon", Gun(go, "Sniper")), ("_maxTimeBeforeAttack", 1f), ("_rayIndicators", Four("Ray")), ("_snipers", Four("Sniper")));
        var wait = Attack<DragunWaitAI>(go, ("_waitTime", 1f));
        // The imp prefab is on the enemy layer with a trigger collider, 10 health, colour data and
        // an Enemy holding its outlinable.
        GameObject enemy = Engine.NewPrefab("Imp");
        enemy.layer = Globals.EnemyLayer;
        enemy.AddComponent<BoxCollider>().isTrigger = true;
        enemy.AddComponent<Health>().Set("_maxHealth", 10f);
        enemy.AddComponent<ColorInfo>().Data = ScriptableObject.CreateInstance<ColorInfoData>();
        enemy.Add<Enemy>(("_outlinable", enemy.AddComponent<EPOOutline.Outlinable>()));
        var wave = ScriptableObject.CreateInstance<EnemyPrefabs>();
        // The wave entry type is non-public and nested, so it is found by reflection and its
        // one-element array is built with Array.CreateInstance.
        System.Type entryType = typeof(EnemyPrefabs).GetNestedType("EnemyLevelPrefab", System.Reflection.BindingFlags.NonPublic);
        var entries = System.Array.CreateInstance(entryType, 1);
        entries.SetValue(System.Activator.CreateInstance(entryType).Set("Level", 1).Set("Prefab", enemy), 0);
        wave.Set("_enemyPrefabs", entries); // one wave: one level-1 imp
        // The immune phase starts at 50 % health with level 1 and no balancing for players,
        // spawning the single wave.
        var immunePhase = Attack<DragunImuneAttackAI>(go, ("_activationHealthPercentage", 0.5f), ("_level", 1), ("_balanceLevelWithPlayers", false),
            ("_enemies", new[] { wave }));
        // Attacks are activated only after all their fields are set; the guns, found with
        // includeInactive, follow them.
        foreach (Component attack in new Component[] { gatling, shotgun, sniper, wait, immunePhase }) attack.gameObject.SetActive(true);
        foreach (Component gun in go.GetComponentsInChildren<NoAnimationGun>(true)) gun.gameObject.SetActive(true);
        dragun.Set("_attackAIs", new BossAttackAI<DragunBoss>[] { gatling, shotgun, sniper, wait, immunePhase });
        // Room's default enter: true walks the hero into the start zone.
        BossScene.Room(dragun, BossScene.Clip("Dragun music"));

        Engine.StepSeconds(4f + 3.5f); // the intro, then its end in slow motion
        // A tenth of a second of frames runs before the Dragun is hurt; its attacks are not kept.
        Fight(dragun, 0.1f);
        // Health drops to 70 %, still above the immune phase's 0.5 threshold.
        dragun.Health.RemoveLife(BossScene.Hero, dragun.Health.MaxHealth * 0.3f); // under 80 %: one zone under each weapon attack
        List<object> attacks = Fight(dragun, 12f, out int mostZones);

        // Even indexes hold the weapon attacks and odd indexes the waits: gatling, wait, sniper,
        // wait, shotgun gives the weapons gatling, sniper and shotgun.
        var weapons = attacks.Where((a, i) => i % 2 == 0).Cast<BossAttackAI<DragunBoss>>().ToList();
        // The failure message lists every recorded attack.
        Assert.True(weapons.Count >= 3, string.Join(", ", attacks));
        Assert.All(weapons, a => Assert.True(dragun.IsWeaponAttack(a)));
        Assert.All(attacks.Where((a, i) => i % 2 == 1), a => Assert.Equal(wait, a)); // a wait after each weapon attack
        // The index overload pairs element i of Skip(1) with weapons[i], the attack just before
        // it.
        Assert.All(weapons.Skip(1), (a, i) => Assert.NotEqual(weapons[i], a)); // never the same weapon twice in a row
        // At 70 % health at most one zone may be active at any time.
        Assert.Equal(1, mostZones);
        Assert.True(BossScene.Hero.Health.CurrentHealth < 1000); // hit by its bullets and zones

        // Another quarter off leaves 45 %, below the 0.5 activation of the immune phase.
        dragun.Health.RemoveLife(BossScene.Hero, dragun.Health.MaxHealth * 0.25f);
        List<object> immuneRun = Fight(dragun, 1.5f);
        // The last attack recorded in those 1.5 s must be the immune phase.
        Assert.Equal(immunePhase, immuneRun.Last());
        Assert.Equal(immune, portal.sharedMaterial);
        // While immune, RemoveLife returns 0: no life is taken.
        Assert.Equal(0, dragun.Health.RemoveLife(BossScene.Hero, 10));
        // The wave's one imp appears under the level's awake-enemy parent.
        Assert.Equal(1, level.EnemyAwakeParent.childCount);
        // 100 damage exceeds the imp's 10 health.
        level.EnemyAwakeParent.GetChild(0).GetComponent<Health>().RemoveLife(100);
        Fight(dragun, 1f);
        // Once the wave is dead the portal returns to the normal material and the Dragun takes the
        // full 10 damage again.
        Assert.Equal(normal, portal.sharedMaterial);
        Assert.Equal(10, dragun.Health.RemoveLife(BossScene.Hero, 10));
        // the game logs that its attacks' weapons have no colour when a sniper bullet hits
        Assert.All(Engine.Errors, e => Assert.EndsWith("have not color info data.", e));
    }
}
