// Controlling a hero, fighting, enemies and traps, and a stat going through the modifiers.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

public class FightTests : EngineTest
{
    // A component on a new GameObject held inactive, so its fields can be set before Awake, as a prefab holds them.
    internal static T New<T>(string name, Transform parent = null) where T : Component
    {
        var go = new GameObject(name);
        // Deactivating before AddComponent defers Awake and OnEnable of every component added
        // later, so callers must call SetActive(true) themselves once the fields are set, as
        // NewWorld, NewHero and NewTarget do.
        go.SetActive(false);
        // Unity's bool conversion of a Transform is false for null, so with no parent the object
        // stays at the scene root.
        if (parent)
        {
            // With worldPositionStays false the child keeps its local position, so it sits at the
            // parent's origin.
            go.transform.SetParent(parent, false);
        }
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Unlike New, the child is not deactivated: under an active parent its Awake runs at once,
    /// while under an inactive parent, such as the hero before it is activated, it waits with the
    /// parent.
    /// </summary>
    internal static T Child<T>(Component parent, string name) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go.AddComponent<T>();
    }

    // The level scene: a main camera, the globals with the current level and its sound players, the gamepad shakers.
    internal static Level NewWorld()
    {
        // The MainCamera tag is what Camera.main looks up.
        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioListener>();

        // One audio player template is shared by all three sound players that the local Sounds
        // function builds below.
        GameObject audio = Engine.NewPrefab("Audio player");
        audio.AddComponent<AudioSource>();
        audio.AddComponent<AudioSourceWrapper>();

        Level level = New<Level>("Level");
        // Each call adds a child SoundPlayer under the still inactive level, so its fields are set
        // before it wakes when the level is activated.
        SoundPlayer Sounds(string name) => Child<SoundPlayer>(level, name).Set("_audioSourcePrefab", audio).Set("_audioSourceCount", 1);
        level.SoundPlayer = Sounds("Sounds");
        level.UISoundPlayer = Sounds("UI sounds");
        level.FootstepSoundPlayer = Sounds("Footsteps");
        // The shooting test counts the bullets under this parent.
        level.BulletsParent = new GameObject("Bullets").transform;
        level.NoRoomParent = new GameObject("No room").transform;

        Globals globals = New<Globals>("Globals");
        var color = ScriptableObject.CreateInstance<ColorInfoData>();
        globals.TimeScaler = globals.gameObject.AddComponent<TimeScaler>();
        // The colors list holds one entry, the one GetColorDataForPlayer(0) returns in the ray
        // test.
        globals.Set("_currentLevel", level).Set("_heroesColors", new List<ColorInfoData> { color });
        new GameObject("Global sounds").AddComponent<GlobalSounds>();
        new GameObject("Gamepad shakers").AddComponent<GamepadShakersManager>();
        Physics.IgnoreLayerCollision(Globals.ProjectileHeroLayer, Globals.HeroLayer); // the project's physics settings
        Physics.IgnoreLayerCollision(Globals.ProjectileEnemyLayer, Globals.EnemyLayer);
        // Globals is activated before the level, so the globals wake first and then the level and
        // its sound players.
        globals.gameObject.SetActive(true);
        level.gameObject.SetActive(true);
        return level;
    }

    // The hero prefab as spawned for a gamepad player: health, movement, a gun, a dash, and its input handler.
    internal static Hero NewHero(float maxHealth = 100, RangeWeapon weapon = null, System.Action<Hero> setUp = null)
    {
        Hero hero = New<Hero>("Hero");
        GameObject go = hero.gameObject;
        go.tag = Globals.HeroTag;
        go.layer = Globals.HeroLayer;
        go.AddComponent<Rigidbody>();
        go.AddComponent<BoxCollider>();
        go.AddComponent<ColorInfo>().Data = ScriptableObject.CreateInstance<ColorInfoData>();
        // HeroStats is read in the bullet test, where a 10 damage hit shows up in its damage dealt
        // to enemies.
        go.AddComponent<KillAndAssistCollecter>().Set("_heroStats", go.AddComponent<Stats.HeroStats>());
        go.AddComponent<HaveTeam>().Set("_team", Team.Hero);
        go.AddComponent<Rotationable>();
        // A base speed of 5 is what the dash test expects outside a dash, and 10 during one.
        go.AddComponent<Movable>().Speed = 5;
        go.AddComponent<WeaponParent>();
        go.AddComponent<HeroStartAmeliorations>();
        go.AddComponent<StayOnCamera>();
        Health health = go.AddComponent<Health>().Set("_maxHealth", maxHealth).Set("_automaticDeath", false);
        var input = go.AddComponent<PlayerInputHandler>();
        // The LineRenderer sits on the hero's root object, where the ray test reads its shared
        // material.
        var ray = go.AddComponent<WeaponRayIndicatorUpdater>().Set("_ray", Child<RayIndicator>(hero, "Ray").Set("_beam", go.AddComponent<LineRenderer>()));
        var crown = go.AddComponent<CrownCarrier>().Set("_myCrown", Child<TrailRenderer>(hero, "Crown").gameObject);
        Child<MeshRenderer>(crown.Get<GameObject>("_myCrown").transform, "Crown mesh");

        weapon ??= NewGun();
        // With worldPositionStays false the gun sits at the hero's origin.
        weapon.transform.SetParent(go.transform, false);
        // The gun came from New inactive; activating it while the hero is still inactive keeps its
        // Awake waiting until the hero is activated, because it is not active in the hierarchy
        // yet.
        weapon.gameObject.SetActive(true);
        // With a 1 s cooldown and a 0.2 s lifetime, the dash test sees the speed and immunity end
        // within 0.3 s and a charge back within 1.3 s.
        var dash = Child<DashPower>(hero, "Dash").Set("_cooldown", 1f).Set("_maxLifetime", 0.2f).Set("_automaticUsageRefill", true);
        dash.Set("_trail", Child<TrailRendererWrapper>(dash, "Trail"));
        var death = new GameObject("Death effect");
        death.transform.SetParent(go.transform, false);
        death.AddComponent<UnityEngine.VFX.VisualEffect>();

        // The controller declares these parameters by name; Unity logs a warning when an Animator
        // is given a parameter name its controller lacks.
        var controller = new RuntimeAnimatorController();
        foreach (string parameter in new[] { "Walk", "Rolling", "IsDead" })
        {
            controller.AddParameter(parameter, AnimatorControllerParameterType.Bool);
        }
        controller.AddParameter("Shoot", AnimatorControllerParameterType.Trigger);
        controller.AddParameter("ShootAnimationSpeedMultiplier", AnimatorControllerParameterType.Float);
        Animator model = Child<Animator>(hero, "Model");
        model.runtimeAnimatorController = controller;
        model.gameObject.AddComponent<AnimatorWrapper>();
        hero.Set("_heroModel", model.gameObject).Set("_inGameCanvas", Child<Transform>(hero, "Canvas").gameObject)
            .Set("_health", health).Set("_playerInputHandler", input).Set("_weapon", weapon).Set("_dashPower", dash)
            .Set("_ray", ray).Set("_crownCarrier", crown).Set("_deathEffect", death.AddComponent<VisualEffectWrapper>())
            .Set("_outlinable", Child<EPOOutline.Outlinable>(hero, "Outline"))
            .Set("_indicator", Child<HeroGroundIndicator>(hero, "Indicator").Set("_indicator", Child<UnityEngine.UI.Image>(hero, "Indicator image")))
            .Set("_heroRezZone", NewRezZone(hero)).Set("_getUpgradeVFX", Child<ParticleSystemRenderer>(hero, "Upgrade effect").gameObject.AddComponent<ParticleSystem>());
        // Runs while the whole hero is still inactive, after the fields above, so what it sets is
        // in place before any of the hero's components wake.
        setUp?.Invoke(hero);
        // Activating the root wakes the hero, its gun, dash and every child at once.
        go.SetActive(true);
        // Each call adds a new virtual gamepad, so each hero gets its own device, which Actions
        // reaches through the input handler.
        hero.OnSpawn(new InputDevice[] { InputSystem.AddDevice<Gamepad>() }, 0, 0);
        return hero;
    }

    // The zone where allies stand to revive the hero: shown while the hero is dead.
    private static HeroRezZone NewRezZone(Hero hero)
    {
        // The zone is created inactive under the hero, with its detector and images wired.
        HeroRezZone zone = New<HeroRezZone>("Rez zone", hero.transform);
        zone.gameObject.AddComponent<BoxCollider>().isTrigger = true;
        zone.Set("_heroDetector", zone.gameObject.AddComponent<HeroDetector>()).Set("ActivaterWhenDie", new GameObjectsActiver())
            .Set("_progressImage", Child<UnityEngine.UI.Image>(zone, "Progress")).Set("_symbolImage", Child<UnityEngine.UI.Image>(zone, "Symbol"));
        return zone;
    }

    /// <summary>
    /// The defaults give the shooting test three shots before a reload of 1 s, and a 10 damage hit
    /// takes a 25 health target to 15.
    /// </summary>
    internal static NoAnimationGun NewGun(int munitions = 3, float reloadTime = 1f)
    {
        // Each gun gets its own bullet prefab.
        GameObject bullet = Engine.NewPrefab("Bullet");
        bullet.AddComponent<BoxCollider>();
        bullet.AddComponent<Bullet>();
        return New<NoAnimationGun>("Gun").Set("_projectilePrefab", bullet).Set("_munitionMax", munitions)
            .Set("_reloadTimeMax", reloadTime).Set("_attackSpeed", 10f).Set("_range", 10f).Set("_speed", 10f).Set("_damage", 10f);
    }

    /// <summary>
    /// The ScriptableObject gets its type's name as its name and a fresh default synergy.
    /// </summary>
    internal static T Amelioration<T>() where T : HeroAmelioration
        => ScriptableObject.CreateInstance<T>().Set("_name", typeof(T).Name).Set("_defaultSynergy", ScriptableObject.CreateInstance<SynergyInfo>());

    /// <summary>
    /// Reads the handler's private actions, so tests drive the hero through the same input actions
    /// a gamepad would.
    /// </summary>
    internal static PlayerActions.HeroActions Actions(Hero hero) => hero.PlayerInputHandler.Get<PlayerActions>("_playerActions").Hero;

    [Fact]
    public void TheMoveActionMovesTheHeroAndADashSpendsAChargeThatComesBackAfterItsCooldown()
    {
        NewWorld();
        Hero hero = NewHero();
        // One frame is stepped before any input is sent.
        Engine.Step(1);
        DashPower dash = hero.GetDashPower();
        int refused = 0;
        // Counts dash requests that are turned down.
        dash.OnApplyCallRefused += (_, _) => refused++;

        Actions(hero).Move.Perform(new Vector2(1, 0));
        Engine.StepSeconds(0.5f);
        // At speed 5, half a second would move 2.5 units; the check only needs more than 0.5,
        // leaving room for how the movement builds up.
        Assert.True(hero.transform.position.x > 0.5f, $"x = {hero.transform.position.x}");
        Assert.Equal(0, hero.transform.position.z, 2);

        // The press spends the only charge, doubles the speed to 10 and makes the hero immune.
        Actions(hero).Dash.Press();
        Assert.Equal(0, dash.GetUsageCount());
        Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
        Assert.Equal(10, hero.Movable.GetSpeedModifiedValue());
        Assert.True(hero.Health.IsImune);
        Actions(hero).Dash.Release();
        // A second press with no charge left is refused, which the counter records once.
        Actions(hero).Dash.Press();
        Assert.Equal(1, refused);

        // 0.3 s is past the 0.2 s lifetime, so the speed falls back to 5 and the immunity ends.
        Engine.StepSeconds(0.3f);
        Assert.Equal(5, hero.Movable.GetSpeedModifiedValue());
        Assert.False(hero.Health.IsImune);
        // At 1.3 s in all, the 1 s cooldown has passed, whether it counts from the press or from
        // the dash's end at 0.2 s.
        Engine.StepSeconds(1f);
        Assert.Equal(1, dash.GetUsageCount());
        Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
    }

    [Fact]
    public void AnAmeliorationRaisesTheHealthAndDamageTheHeroReadsAndRemovingItBringsThemBack()
    {
        NewWorld();
        Hero hero = NewHero(maxHealth: 100);
        Engine.Step(1);
        // 50 of 100 leaves a ratio of 0.5.
        hero.Health.RemoveLife(50);
        Assert.Equal(0.5f, hero.Health.GetRatio()); // as the health bar reads it
        float reportedMax = 0;
        hero.Health.OnMaxChanged += (_, max) => reportedMax = max;

        // The max goes from 100 to 125 while the current health follows the ratio: 0.5 × 125 =
        // 62.5; the damage goes from 10 to 15.
        Amelioration<MaxHealthAmelioration>().ApplyOn(hero);
        Amelioration<DamageAmelioration>().ApplyOn(hero);

        Assert.Equal(125, hero.Health.MaxHealth);
        Assert.Equal(62.5f, hero.Health.CurrentHealth);
        Assert.Equal(125, reportedMax);
        Assert.Equal(15, hero.GetRangeWeapon().GetDamageModifiedValue());
        Assert.Equal(2, hero.Ameliorations.Count);

        // Each amelioration added one modifier with a null key, and Single fails if there is not
        // exactly one; removing it restores 100 max, 50 current (the ratio kept again) and 10
        // damage.
        hero.Health.MaxHealthModifiers.GetModifiersWithKey(null).Single().RemoveFromStack();
        hero.GetRangeWeapon().DamageModifier.GetModifiersWithKey(null).Single().RemoveFromStack();
        Assert.Equal(100, hero.Health.MaxHealth);
        Assert.Equal(50, hero.Health.CurrentHealth);
        Assert.Equal(10, hero.GetRangeWeapon().GetDamageModifiedValue());
        Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
    }

    [Fact]
    public void TheShootActionFiresBulletsUntilTheGunIsEmptyThenItReloads()
    {
        Level level = NewWorld();
        Hero hero = NewHero();
        Engine.Step(1);
        RangeWeapon gun = hero.GetRangeWeapon();
        var events = new List<string>();
        gun.OnProjectileShooted += (_, _) => events.Add("shot");
        gun.OnReloadStarted += _ => events.Add("reload");
        gun.OnReloadCompleted += _ => events.Add("reloaded");

        // Each round presses, releases and waits 0.2 s: three shots empty the 3 round gun and the
        // fourth press starts the reload.
        for (int i = 0; i < 4; i++)
        {
            Actions(hero).Shoot.Press();
            Actions(hero).Shoot.Release();
            Engine.StepSeconds(0.2f);
        }

        Assert.Equal(new[] { "shot", "shot", "shot", "reload" }, events);
        Assert.Equal(0, gun.CurrentMunition);
        // After 0.8 s all three bullets are still under the bullets parent, the first about 8
        // units out at speed 10, short of the 10 unit range.
        Assert.Equal(3, level.BulletsParent.childCount);
        Assert.True(level.BulletsParent.GetChild(0).position.z > 1f, "the bullets fly forward");
        // One more second covers the 1 s reload time.
        Engine.StepSeconds(1f);
        Assert.Equal("reloaded", events.Last());
        Assert.Equal(3, gun.CurrentMunition);

        Actions(hero).Shoot.Press();
        Actions(hero).Shoot.Release();
        // With 2 of 3 rounds left, a reload press starts a reload.
        Actions(hero).Reload.Press();
        Assert.True(gun.IsReloading);
        Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
    }

    internal static Health NewTarget(string layer, Vector3 position, float maxHealth)
    {
        Health health = New<Health>(layer + " target").Set("_maxHealth", maxHealth);
        // NameToLayer returns -1 for a name that is not one of the project's layers, so the layer
        // must exist.
        health.gameObject.layer = LayerMask.NameToLayer(layer);
        health.transform.position = position;
        // The collider is what bullets and bodies hit; the target has no team component.
        health.gameObject.AddComponent<BoxCollider>();
        health.gameObject.SetActive(true);
        return health;
    }

    private static void Shoot(Hero hero)
    {
        Actions(hero).Shoot.Press();
        Actions(hero).Shoot.Release();
        // Half a second at speed 10 takes a bullet 5 units, past every target these tests place.
        Engine.StepSeconds(0.5f);
    }

    [Fact]
    public void ABulletDamagesTheOtherTeamAndFliesThroughItsOwn()
    {
        NewWorld();
        Hero hero = NewHero();
        // The ally stands between the hero and the enemy on the bullet's line, so the bullet must
        // pass through it to reach the enemy.
        Health ally = NewTarget("Hero", new Vector3(0, 0, 1.5f), 25);
        Health enemy = NewTarget("Enemy", new Vector3(0, 0, 3), 25);
        Engine.Step(1);

        Shoot(hero);

        Assert.Equal(25, ally.CurrentHealth);
        // 25 − 10 damage = 15.
        Assert.Equal(15, enemy.CurrentHealth);
        Assert.Equal(10, hero.HeroStats.Get<float>("_damageDealtToEnemies"));
        Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
    }

    [Fact]
    public void AFastBulletCrossingAnEnemyAndTheWallJustBehindItInOneFrameHitsTheEnemy()
    {
        NewWorld();
        Hero hero = NewHero(weapon: NewGun().Set("_speed", 150f)); // 2.5 m a frame
        Health enemy = NewTarget("Enemy", new Vector3(0, 0, 1.5f), 25);
        var wall = new GameObject("Wall") { layer = Globals.WallLayer };
        // The wall's 0.2 deep box spans z 2.0 to 2.2, so the enemy at 1.5 and the wall both lie
        // within the first frame's 2.5 m.
        wall.transform.position = new Vector3(0, 0, 2.1f);
        wall.AddComponent<BoxCollider>().size = new Vector3(6, 2, 0.2f);
        Engine.Step(1);

        Shoot(hero);

        Assert.Equal(15, enemy.CurrentHealth);
        Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
    }

    [Fact]
    public void AHerosRaySetToItsColorsNormalMaterialShowsIt()
    {
        NewWorld();
        // Set on the first color before the hero spawns, so the ray finds it when it wakes.
        var normal = Globals.Instance.GetColorDataForPlayer(0).NormalMaterial = new Material((Shader)null); // the player's color
        Hero hero = NewHero(setUp: h => h.GetComponentInChildren<RayIndicator>(true).Set("_colorToTake", RayIndicator.ColorToTake.NormalMaterial));
        Engine.Step(1);

        Assert.Same(normal, hero.GetComponent<LineRenderer>().sharedMaterial);
        Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
    }

    [Fact]
    public void HealWithKillHealsTheHeroOnItsNthKill()
    {
        NewWorld();
        // The modifier is added in setUp, before the hero wakes, with a heal every 2 kills of 5
        // health.
        Hero hero = NewHero(setUp: h => h.Get<List<HeroModifier>>("_modifiers")
            .Add(Child<HealWithKillModifier>(h, "Heal with kill").Set("_killCountToHeal", 2).Set("_healAmmount", 5f)));
        Engine.Step(1);
        hero.Health.RemoveLife(20);

        // A 10 health target dies to one 10 damage bullet; the first kill heals nothing, so the
        // health stays at 100 − 20 = 80.
        NewTarget("Enemy", new Vector3(0, 0, 2), 10);
        Shoot(hero);
        Assert.Equal(80, hero.Health.CurrentHealth);
        // The second target takes the first one's place; the second kill heals 5: 80 + 5 = 85.
        NewTarget("Enemy", new Vector3(0, 0, 2), 10);
        Shoot(hero);

        Assert.Equal(85, hero.Health.CurrentHealth);
    }

    [Fact]
    public void HealthReportsTheDamageReallyDealtDownToItsMinimumAndNoneWhileImmune()
    {
        Health health = NewTarget("Enemy", Vector3.zero, 10);
        // With a minimum of 5, a 10 health target can lose only 5.
        health.SetMinimalHealth(5);
        var dealt = new List<float>();
        health.OnLifeRemoved += (_, args) => dealt.Add(args.Amount);

        // Of 8 asked, only 10 − 5 = 5 are removed, and both the return value and the event report
        // 5.
        Assert.Equal(5, health.RemoveLife(8));
        Assert.Equal(5, health.CurrentHealth);
        Assert.False(health.IsDead);
        health.ImuneModifier.AddSet(true);
        // While immune nothing is removed and no event is raised, so the list still holds only the
        // 5.
        Assert.Equal(0, health.RemoveLife(3));
        Assert.Equal(new[] { 5f }, dealt);
    }

    [Fact]
    public void ADamageOnCollisionBodyHurtsATeamlessHealthTouchingItOncePerTickNotEveryPhysicsStep()
    {
        // An enemy whose body hurts what it touches, as its prefab carries it, against a teamless object in its way.
        DealDamageOnCollision body = New<DealDamageOnCollision>("Enemy").Set("_noTeamDamage", 1).Set("_tickPerSecond", 1f);
        body.gameObject.AddComponent<HaveTeam>().Set("_team", Team.Enemy);
        body.gameObject.AddComponent<Rigidbody>();
        body.gameObject.AddComponent<BoxCollider>();
        body.gameObject.SetActive(true);
        // The two unit boxes, at x 0 and x 0.5, overlap from the start.
        Health crate = NewTarget("Default", new Vector3(0.5f, 0, 0), 1000);

        Engine.StepSeconds(2.5f);

        // Over 2.5 s the hits land at 0, 1 and 2 s: 1000 − 3 = 997.
        Assert.Equal(997, crate.CurrentHealth); // a hit at contact, then one a second
        Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
    }
}
