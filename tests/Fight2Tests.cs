// Fights, enemies and traps: traps, explosions, enemies and their spawners, death and revive, and the
// slips of that area. The world and hero builders are FightTests'.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static FightTests;

/// <summary>
/// Each test builds its own scene through FightTests' builders, steps the engine, and then checks
/// health, presence and the error log.
/// </summary>
public class Fight2Tests : EngineTest
{
    // An instance of a serialized class of the game that the tests can't name (internal), with its fields set.
    private static object Serialized(Type type, params (string field, object value)[] fields)
    {
        // Passing true lets Activator use a non-public parameterless constructor.
        object o = Activator.CreateInstance(type, true);
        foreach ((string field, object value) in fields)
        {
            o.Set(field, value);
        }
        return o;
    }

    private static Array ArrayOf(Type type, params object[] items)
    {
        // Array.CreateInstance gives an array whose element type is exactly the internal type, so
        // a field of that array type can hold it. Array.Copy casts each object to that type, and
        // it throws if one doesn't match.
        Array array = Array.CreateInstance(type, items.Length);
        Array.Copy(items, array, items.Length);
        return array;
    }

    /// <summary>
    /// On failure, the message lists the engine's collected errors one per line.
    /// </summary>
    private static void NoErrors() => Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));

    // The level scene of FightTests, with the pop texts that heals show and the parent of awake enemies.
    private static Level World()
    {
        Level level = NewWorld();
        GameObject popPrefab = Engine.NewPrefab("Pop text");
        popPrefab.AddComponent<PopText>().Set("_text", popPrefab.AddComponent<TMPro.TextMeshPro>()).Set("_actionWhenFinish", PopText.OnFinish.Disable);
        // Heals show pop texts, so Globals needs a factory with a disabled-on-finish TextMeshPro
        // prefab.
        Globals.Instance.Set("_damagePopTextFactory", New<PopTextFactory>("Pop texts").Set("_prefab", popPrefab));
        // The factory object is activated only after its prefab field is set.
        Globals.Instance.DamagePopTextFactory.gameObject.SetActive(true);
        // Enemies that wake are expected to move under this transform, as the spawner test checks.
        level.EnemyAwakeParent = new GameObject("Awake enemies").transform;
        return level;
    }

    // A hero the enemies can target, with its voice; it carries no crown, as the level start leaves it.
    private static Hero Target(Vector3 position = default, RangeWeapon weapon = null, Action<Hero> setUp = null)
    {
        // Position, team target and voice are set up before the single engine step; the crown is
        // dropped after that step.
        Hero hero = NewHero(weapon: weapon, setUp: h => { TargetParts(h, position); setUp?.Invoke(h); });
        Engine.Step(1);
        hero.GetComponent<CrownCarrier>().Drop(true);
        return hero;
    }

    private static void TargetParts(Hero h, Vector3 position)
    {
        h.transform.position = position;
        h.gameObject.AddComponent<EnemyTeamTarget>();
        // A dictionary holding one empty sounds asset, keyed by the current voice locale.
        var voices = new AYellowpaper.SerializedCollections.SerializedDictionary<VoiceLocale, HeroSoundsData> { [GlobalSettings.VoiceLocale] = ScriptableObject.CreateInstance<HeroSoundsData>() };
        h.Get<GameObject>("_heroModel").AddComponent<HeroSoundsPlayer>().Set("_allSounds", voices);
    }

    private static GameObject NewHealDrop()
    {
        GameObject drop = Engine.NewPrefab("Heal drop");
        drop.AddComponent<BoxCollider>().isTrigger = true;
        drop.AddComponent<HealDrop>().Set("_healAmount", 20f);
        return drop;
    }

    // An enemy prefab: it finds the closest hero, wakes up when it comes close and goes to it; it may drop something.
    private static GameObject NewGoblin(float health = 20, GameObject drop = null, Action<GameObject> setUp = null)
        => Fight3Tests.NewEnemy(health, (go, find) =>
        {
            go.name = "Goblin";
            go.AddComponent<GoToTargetAI>().Set("_findTargetAI", find).Set("_withMovementPrediction", false);
            if (drop)
            {
                // The drop list has a single entry, the given prefab.
                go.AddComponent<DropOnDeath>().Set("_canDropPrefabs", new List<DropOnDeath.CanDropPrefab> { new() { Prefab = drop } });
            }
            setUp?.Invoke(go);
        });

    internal static EnemyPrefabs Enemies(params (int level, GameObject prefab)[] enemies)
    {
        // EnemyLevelPrefab is non-public, so it is found by name. Each (level, prefab) pair
        // becomes one entry with its Level and Prefab fields set.
        Type entry = typeof(EnemyPrefabs).GetNestedType("EnemyLevelPrefab", System.Reflection.BindingFlags.NonPublic);
        object[] entries = enemies.Select(e => Serialized(entry, ("Level", e.level), ("Prefab", e.prefab))).ToArray();
        return ScriptableObject.CreateInstance<EnemyPrefabs>().Set("_enemyPrefabs", ArrayOf(entry, entries));
    }

    private static void Shoot(Hero hero)
    {
        // One press and release fires a single shot; the half second that follows lets it fly and
        // hit.
        Actions(hero).Shoot.Press();
        Actions(hero).Shoot.Release();
        Engine.StepSeconds(0.5f);
    }

    [Fact]
    public void ASpawnedEnemySleepsUntilTheHeroComesCloseThenChasesItAndDropsAHealWhenKilled()
    {
        Level level = World();
        Hero hero = Target();
        // Health drops from 100 to 70 so that the heal shows later.
        hero.Health.RemoveLife(30);
        // With radius 0 and levels limited to 1, the one goblin appears exactly on the spawner.
        // The NoRoomParent kind puts it under level.NoRoomParent.
        var spawner = New<EnemySpawner>("Spawner").Set("_spawnAt", EnemySpawner.SpawnAt.Start).Set("_radius", 0f)
            .Set("_enemyPrefabsOverride", Enemies((1, NewGoblin(drop: NewHealDrop())))).Set("_minLevel", 1).Set("_maxLevel", 1)
            .Set("_balanceWithPlayerCount", false).Set("_parentKind", Enum.Parse(typeof(EnemySpawner).GetNestedType("ParentKind", System.Reflection.BindingFlags.NonPublic), "NoRoomParent"));
        spawner.transform.position = new Vector3(0, 0, 7);
        spawner.gameObject.SetActive(true);
        Engine.StepSeconds(1f);

        Enemy goblin = level.NoRoomParent.GetComponentInChildren<Enemy>();
        Assert.False(spawner, "the spawner goes once it has spawned");
        // At 7 m from the hero it is outside the 4.5 m wake radius set in Fight3Tests.NewEnemy.
        Assert.False(goblin.IsAwake);
        Assert.Equal(7, goblin.transform.position.z, 2);

        Actions(hero).Move.Perform(new Vector2(0, 1));
        Engine.StepSeconds(0.3f); // 3 m closer: 4 m from it
        Actions(hero).Move.Perform(Vector2.zero);
        Engine.StepSeconds(0.5f);
        Assert.True(goblin.IsAwake);
        Assert.Same(level.EnemyAwakeParent, goblin.transform.parent);
        // Below 6.8 it has started moving toward the hero.
        Assert.True(goblin.transform.position.z < 6.8f, $"z = {goblin.transform.position.z}");

        // Two shots are fired before checking that the 20-health goblin is gone.
        Shoot(hero);
        Shoot(hero);
        Assert.False(goblin);
        HealDrop heal = UnityEngine.Object.FindObjectOfType<HealDrop>();
        Assert.True(heal, "the killed goblin drops a heal");
        Assert.Equal(70, hero.Health.CurrentHealth);
        // Walking forward reaches the heal: 70 + 20 = 90, and the drop is consumed.
        Actions(hero).Move.Perform(new Vector2(0, 1));
        Engine.StepSeconds(1f);
        Assert.False(heal);
        Assert.Equal(90, hero.Health.CurrentHealth);
        NoErrors();
    }

    // A spear trap on the ground: it prepares, then its zone hurts who stands in it, then it stops.
    private static TrapOnGround NewSpears(Vector3 position)
    {
        TrapOnGround trap = New<TrapOnGround>("Spears");
        trap.transform.position = position;
        // Timing: 1 s to prepare, 2 s out and hurting, 0.5 s going back in.
        trap.Set("_preparationTime", 1f).Set("_damageTime", 2f).Set("_stoppingTime", 0.5f);
        var zone = Child<BoxCollider>(trap, "Damage zone");
        zone.isTrigger = true;
        var keeper = zone.gameObject.AddComponent<ColliderKeeper>();
        // Deals 20 per second to anything in the zone while the component is enabled.
        var damage = zone.gameObject.AddComponent<DamagePerSecondCollider>().Set("_colliderKeeper", keeper).Set("_damagePerSeconds", 20f);
        damage.enabled = false; // off until the spears are out
        trap.Set("_damagePerSecondsCollider", damage);
        trap.gameObject.SetActive(true);
        return trap;
    }

    [Fact]
    public void ATrapPatternTriggersASpearTrapThatHurtsTheHeroStandingInItOnlyOnceItIsOut()
    {
        NewWorld();
        Hero hero = NewHero();
        TrapOnGround spears = NewSpears(Vector3.zero);
        var patterns = New<TrapActivationPattern.TrapActivationPatterns>("Trap patterns");
        // The pattern types are internal, so they are looked up by name in the game assembly and
        // built with Serialized.
        Type activers = typeof(Trap).Assembly.GetType("TrapActivationPattern.TrapsActivers");
        Type activer = typeof(Trap).Assembly.GetType("TrapActivationPattern.TrapActiver");
        // One pattern with one activer, which triggers the spears 0.5 s after the pattern starts.
        object pattern = Serialized(activers, ("_trapsActiver", ArrayOf(activer, Serialized(activer, ("_traps", new Trap[] { spears }), ("_timeOffset", 0.5f)))));
        patterns.Set("_paterns", ArrayOf(activers, pattern)).Set("_timeBetweenPaterns", 10f);
        patterns.gameObject.SetActive(true);

        Engine.StepSeconds(1.4f); // the first pattern starts at once (the next in 10 s), triggers the trap after 0.5 s, which prepares for 1 s
        // At 1.4 s the spears are still preparing; they come out at 1.5 s.
        Assert.Equal(100, hero.Health.CurrentHealth);
        Engine.StepSeconds(1f);
        // From 1.5 s to 2.4 s is 0.9 s at 20 per second, about 18 damage, so about 82 health. The
        // range allows for frame timing.
        Assert.InRange(hero.Health.CurrentHealth, 75, 90);
        Engine.StepSeconds(2f); // out for 2 s, hurting while it goes back in (0.5 s), then it stops
        // Damage from 1.5 s to 4.0 s is 2.5 s at 20 per second, which is 50, leaving about 50.
        Assert.InRange(hero.Health.CurrentHealth, 45, 55);
        float after = hero.Health.CurrentHealth;
        Engine.StepSeconds(1f);
        // The trap has stopped, and the next pattern comes only after 10 s, so health holds.
        Assert.Equal(after, hero.Health.CurrentHealth);
        NoErrors();
    }

    [Fact]
    public void ABomberExplodesOnTouchingTheHeroHurtingLessFartherAndNeitherItsTeamNorBehindAWall()
    {
        Level level = World();
        Hero hero = Target();
        // Blast radius 3 m: 40 damage at the center, 10 at the edge.
        GameObject bomber = NewGoblin(setUp: go => go.AddComponent<ExploseOnContactAI>().gameObject.AddComponent<Explosable>()
            .Set("_radius", 3f).Set("_centerDamage", 40f).Set("_edgeDamage", 10f));
        // An enemy-team target 1.5 m from the blast must take no damage.
        Health ally = NewTarget("Enemy", new Vector3(-1.5f, 0, 1), 50);
        ally.gameObject.AddComponent<HaveTeam>().Set("_team", Team.Enemy);
        Health far = NewTarget("Hero", new Vector3(-2.5f, 0, 1), 50);
        // On the other side of the wall at x = 1.25, so the blast should not reach it.
        Health hidden = NewTarget("Hero", new Vector3(2.5f, 0, 1), 50);
        var wall = new GameObject("Wall") { layer = Globals.WallLayer };
        wall.transform.position = new Vector3(1.25f, 0, 1);
        wall.AddComponent<BoxCollider>().size = new Vector3(0.2f, 2, 4);
        // Starts 4 m ahead and walks to the hero until it touches and explodes.
        Enemy enemy = UnityEngine.Object.Instantiate(bomber, new Vector3(0, 0, 4), Quaternion.identity, level.NoRoomParent).GetComponent<Enemy>();

        Engine.StepSeconds(5f);

        Assert.False(enemy, "the bomber is gone");
        Assert.InRange(hero.Health.CurrentHealth, 65, 75); // about 1 m from the blast: 40 at its center, 10 at 3 m
        // About 2.5 m from a blast near (0, 0, 1); a fall from 40 to 10 over 3 m gives about 15
        // damage, so about 35.
        Assert.InRange(far.CurrentHealth, 35, 45);
        Assert.Equal(50, ally.CurrentHealth);
        Assert.Equal(50, hidden.CurrentHealth);
        NoErrors();
    }

    [Fact]
    public void ADeadHeroIsRevivedByAnAllyStandingInItsZone()
    {
        World();
        Hero dead = Target();
        Hero ally = Target(new Vector3(3, 0, 0));
        Engine.Step(1);
        int deaths = 0;
        // A static event, so it counts last-life removals from every Health.
        Health.AllOnLastLifeRemoved += _ => deaths++;
        HeroRezZone zone = dead.Get<HeroRezZone>("_heroRezZone");

        // 150 is more than the hero's 100 health, so this kills it.
        dead.Health.RemoveLife(150);
        Assert.True(dead.IsDead());
        Assert.Equal(1, deaths);
        Assert.True(zone.gameObject.activeSelf);
        // While it is dead, only the ally counts as alive.
        Assert.Equal(new[] { ally }, Globals.Instance.GetAliveHeroes());

        // A quarter second moving left brings the ally from x = 3 into the dead hero's rez zone.
        Actions(ally).Move.Perform(new Vector2(-1, 0));
        Engine.StepSeconds(0.25f);
        Actions(ally).Move.Perform(Vector2.zero);
        Engine.StepSeconds(1.5f); // 3 s with no enemy about, 1.5 times faster for one helper
        Assert.True(dead.IsDead());
        // About 2 s in the zone completes the 3 s revive at 1.5 times speed.
        Engine.StepSeconds(0.5f);

        Assert.False(dead.IsDead());
        Assert.Equal(75, dead.Health.CurrentHealth);
        Assert.False(zone.gameObject.activeSelf);
        Assert.Equal(2, Globals.Instance.GetAliveHeroes().Count());
        NoErrors();
    }

    [Fact]
    public void AHitHeroShootsMiniBulletsWithoutItsGunsProjectileModifiersThatItsShotsCarry()
    {
        Level level = World();
        GameObject execute = Engine.NewPrefab("Execute");
        execute.AddComponent<ExecuteModifier>();
        NoAnimationGun gun = NewGun();
        gun.Set("_projectileModifiersPrefabs", new List<GameObject> { execute });
        // When hit, the hero fires two mini projectiles.
        Hero hero = Target(weapon: gun, setUp: h => Child<ShootWhenHitModifier>(h, "Shoot when hit").Set("_miniProjectile", true).Set("_bulletCount", 2));

        // The hit alone fires the minis, before the hero shoots.
        hero.Health.RemoveLife(10);
        Projectile[] minis = level.BulletsParent.GetComponentsInChildren<Projectile>();
        Shoot(hero);
        // The one projectile that is not among the minis is the gun's own shot.
        Projectile shot = level.BulletsParent.GetComponentsInChildren<Projectile>().Except(minis).Single();

        Assert.Equal(2, minis.Length);
        Assert.All(minis, p => Assert.Null(p.GetComponentInChildren<ExecuteModifier>()));
        Assert.NotNull(shot.GetComponentInChildren<ExecuteModifier>());
        NoErrors();
    }

    [Fact]
    public void TheMinibulletsAmeliorationRaisesTheDamageOfTheMiniBulletsAHitHeroShoots()
    {
        Level level = World();
        Hero hero = Target(setUp: h => Child<ShootWhenHitModifier>(h, "Shoot when hit").Set("_miniProjectile", true).Set("_bulletCount", 1));
        // The amelioration is applied before the hit so that the minis fired then carry it.
        FightTests.Amelioration<MinibulletsIncreaseDamageAmelioration>().ApplyOn(hero);

        hero.Health.RemoveLife(10);

        Assert.Equal(1.25f, level.BulletsParent.GetComponentInChildren<Projectile>().GetDamage()); // a quarter more than a mini bullet's 1
        NoErrors();
    }

    [Fact]
    public void AHeroWhoseShootWhenHitModifierIsGoneNoLongerShootsWhenHit()
    {
        Level level = World();
        Hero hero = Target(setUp: h => Child<ShootWhenHitModifier>(h, "Shoot when hit").Set("_miniProjectile", true).Set("_bulletCount", 1));
        // Destroy takes effect at the end of the frame, hence the step before the hit.
        UnityEngine.Object.Destroy(hero.GetComponentInChildren<ShootWhenHitModifier>().gameObject);
        Engine.Step(1);

        hero.Health.RemoveLife(10);

        Assert.Empty(level.BulletsParent.GetComponentsInChildren<Projectile>());
        NoErrors();
    }

    [Fact]
    public void AHeroShootingOnEachLifeStepShootsOnLosingExactlyOneStepButNotOnTheNextSmallHit()
    {
        Level level = World();
        // With a 25 life step, a shot is fired each time health crosses a multiple of 25.
        Hero hero = Target(setUp: h => Child<ShootWhenHitModifier>(h, "Shoot when hit").Set("_miniProjectile", true).Set("_bulletCount", 1)
            .Set("_lifeStep", (SN<float>)25f));

        hero.Health.RemoveLife(25); // 100 to 75: one step
        Assert.Single(level.BulletsParent.GetComponentsInChildren<Projectile>());
        // Going from 75 to 74 crosses no step, so no new projectile.
        hero.Health.RemoveLife(1);

        Assert.Single(level.BulletsParent.GetComponentsInChildren<Projectile>());
        NoErrors();
    }

    [Fact]
    public void AlliesHealsAlsoHealTheHeroOnlyWhileItHasTheModifier()
    {
        World();
        Hero hero = Target();
        Hero ally = Target(new Vector3(3, 0, 0));
        GameObject prefab = Engine.NewPrefab("Allies heals also heal you");
        prefab.AddComponent<AlliesHealsAlsoHealYouModifier>();
        // The modifier is instantiated from the prefab onto the hero.
        hero.InstanciateAndAddHeroModfiier(prefab);
        hero.Health.RemoveLife(50);
        ally.Health.RemoveLife(50);

        // The ally's 10 heal also reaches the hero: 50 becomes 60.
        ally.Health.AddLife(10);
        Assert.Equal(60, hero.Health.CurrentHealth);
        UnityEngine.Object.Destroy(hero.GetComponentInChildren<AlliesHealsAlsoHealYouModifier>().gameObject);
        // The step lets the destroy take effect before the next heal.
        Engine.Step(1);
        ally.Health.AddLife(10);

        Assert.Equal(60, hero.Health.CurrentHealth);
        // Only the ally is healed now: 50 + 10 + 10 = 70.
        Assert.Equal(70, ally.Health.CurrentHealth);
        NoErrors();
    }
}
