// Fights and enemies, the rest: contact weapons, auto-shoot, enemy waves and invocations, gems on death,
// projectile modifiers and entity modifiers. The world and hero builders are FightTests'.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static FightTests;

/// <summary>
/// Like Fight2Tests, each test sets up a scene, steps the engine and checks its results, including
/// an empty error log.
/// </summary>
public class Fight3Tests : EngineTest
{
    private static void NoErrors() => Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));

    // The level scene, with the pop texts, the reusable particles and the parent of awake enemies.
    private static Level World()
    {
        Level level = NewWorld();
        GameObject popPrefab = Engine.NewPrefab("Pop text");
        popPrefab.AddComponent<PopText>().Set("_text", popPrefab.AddComponent<TMPro.TextMeshPro>()).Set("_actionWhenFinish", PopText.OnFinish.Disable);
        // Unlike Fight2Tests.World, this also gives Globals a child ReusableParticlesSystems.
        Globals.Instance.Set("_damagePopTextFactory", New<PopTextFactory>("Pop texts").Set("_prefab", popPrefab))
            .Set("_reusableParticles", Child<ReusableParticlesSystems>(Globals.Instance, "Particles"));
        Globals.Instance.DamagePopTextFactory.gameObject.SetActive(true);
        level.EnemyAwakeParent = new GameObject("Awake enemies").transform;
        return level;
    }

    // A hero the enemies target.
    private static Hero Target(Vector3 position = default)
    {
        Hero hero = NewHero(setUp: h =>
        {
            h.transform.position = position;
            h.gameObject.AddComponent<EnemyTeamTarget>();
            var voices = new AYellowpaper.SerializedCollections.SerializedDictionary<VoiceLocale, HeroSoundsData> { [GlobalSettings.VoiceLocale] = ScriptableObject.CreateInstance<HeroSoundsData>() };
            h.Get<GameObject>("_heroModel").AddComponent<HeroSoundsPlayer>().Set("_allSounds", voices);
        });
        // This hero keeps its crown; the Fight2Tests version drops it.
        Engine.Step(1);
        return hero;
    }

    // An enemy prefab that finds the closest hero and wakes up when it comes close.
    internal static GameObject NewEnemy(float health = 20, Action<GameObject, FindTargetAI> setUp = null)
    {
        GameObject go = Engine.NewPrefab("Enemy");
        // On the enemy layer, with a trigger collider, on the Enemy team.
        go.layer = Globals.EnemyLayer;
        go.AddComponent<BoxCollider>().isTrigger = true;
        go.AddComponent<HaveTeam>().Set("_team", Team.Enemy);
        go.AddComponent<Health>().Set("_maxHealth", health);
        go.AddComponent<Movable>();
        go.AddComponent<Rotationable>();
        go.AddComponent<UnityEngine.AI.NavMeshAgent>();
        go.AddComponent<ColorInfo>().Data = ScriptableObject.CreateInstance<ColorInfoData>();
        // Moves at most 1 unit per second, so the distances in these tests stay predictable.
        go.AddComponent<Enemy>().Set("_maxSpeed", 1f).Set("_outlinable", go.AddComponent<EPOOutline.Outlinable>());
        // Looks for targets both while sleeping and while awake.
        var find = go.AddComponent<FindTargetAI>().Set("_onSleeping", true).Set("_onAwake", true);
        // Wakes when a hero comes within 4.5 m.
        go.AddComponent<WakeUpIfCloseAI>().Set("_findTargetAI", find).Set("_wakeUpRadius", 4.5f);
        // setUp runs last, so it can change or add to any component above.
        setUp?.Invoke(go, find);
        return go;
    }

    [Fact]
    public void AnEnemysContactWeaponHitsTheHeroInFrontOfItOncePerAttackAndNotTheOneBehind()
    {
        Level level = World();
        Hero front = Target(new Vector3(0, 0, 1.2f));
        Hero behind = Target(new Vector3(0, 0, 2.9f)); // closer to it than its reach in front, but behind it
        GameObject prefab = NewEnemy(setUp: (go, find) =>
        {
            var claws = new GameObject("Claws");
            claws.transform.SetParent(go.transform, false);
            var reach = new GameObject("Reach").transform;
            reach.SetParent(claws.transform, false);
            // The reach point is 0.8 m ahead of the claws; with a 0.6 m range it covers about 0.2
            // m to 1.4 m in front.
            reach.localPosition = new Vector3(0, 0, 0.8f);
            var weapon = claws.AddComponent<ContactWeapon>().Set("_dealsDamageOnCollision", false).Set("_range", 0.6f)
                .Set("_takeRangeFrom", reach).Set("_damage", 15f).Set("_attackSpeed", 1f).Set("_movespeedFactor", 0.5f);
            // Attacks once a target is within 1.5 m.
            go.AddComponent<ContactAI>().Set("_weapon", weapon).Set("_findTargetAI", find).Set("_range", (SN<float>)1.5f);
        });
        // Turned 180 degrees to face -z, toward the front hero at z = 1.2.
        GameObject enemy = UnityEngine.Object.Instantiate(prefab, new Vector3(0, 0, 2), Quaternion.Euler(0, 180, 0), level.NoRoomParent);

        Engine.StepSeconds(1.5f);

        // Attacks come once a second, so two hits of 15 land in 1.5 s: 100 becomes 70.
        Assert.Equal(70, front.Health.CurrentHealth);
        Assert.Equal(100, behind.Health.CurrentHealth);
        Assert.Equal(1f, enemy.GetComponent<Movable>().MoveSpeedModifierStack.Compute(1f, false)); // slowed only while it attacks
        NoErrors();
    }

    [Fact]
    public void AnEnemySetNotToWakeOthersLeavesItsSleepingNeighbourAsleepWhenWoken()
    {
        Level level = World();
        Target();
        // A wake radius of 0 means neither enemy wakes because of the hero.
        GameObject prefab = NewEnemy(setUp: (go, _) => go.GetComponent<WakeUpIfCloseAI>().Set("_wakeUpRadius", 0f));
        Enemy loner = UnityEngine.Object.Instantiate(prefab, new Vector3(0, 0, 3), Quaternion.identity, level.NoRoomParent).GetComponent<Enemy>();
        // Only the loner is set not to wake its neighbours.
        loner.Set("_wakeOthers", false);
        Enemy neighbour = UnityEngine.Object.Instantiate(prefab, new Vector3(0, 0, 4), Quaternion.identity, level.NoRoomParent).GetComponent<Enemy>();
        Engine.Step(1);

        loner.WakeUp();
        Engine.StepSeconds(1f);

        Assert.True(loner.IsAwake);
        Assert.False(neighbour.IsAwake);
        NoErrors();
    }

    // A gem that gives points to the hero who walks on it; it bursts into particles.
    private static GameObject NewGem(float points)
    {
        GameObject particles = Engine.NewPrefab("Gem particles");
        particles.AddComponent<ParticleSystem>();
        GameObject gem = Engine.NewPrefab("Gem");
        gem.AddComponent<BoxCollider>().isTrigger = true;
        // The gem's points, its outline and a particle prefab for when it bursts.
        gem.AddComponent<GemDrop>().Set("_points", points).Set("_outlinable", gem.AddComponent<EPOOutline.Outlinable>()).Set("_particlePrefab", particles);
        return gem;
    }

    [Fact]
    public void AKilledEnemyScattersGemsThatGiveTheHeroTheirPointsWhenItWalksOnThem()
    {
        Level level = World();
        Hero hero = Target();
        var gems = ScriptableObject.CreateInstance<GemsPrefabs>()
            .Set("_prefabs", new[] { new GemsPrefabs.GemsPrefab { Prefab = NewGem(10), ChanceToDrop = 1 } });
        GameObject spawner = Engine.NewPrefab("Gems spawner");
        // Runs at Start, never skips, and places 2 to 3 gems within 0.4 m of its spot.
        spawner.AddComponent<GemsSpawner>().Set("_spawnAt", GemsSpawner.SpawnAt.Start).Set("_prefabsOverride", gems)
            .Set("_chanceToDoNothing", 0f).Set("_minCount", 2).Set("_maxCount", 3).Set("_radius", 0.4f);
        // 10 health, so a single shot kills it and it drops the gem spawner.
        GameObject prefab = NewEnemy(health: 10, setUp: (go, _) => go.AddComponent<DropOnDeath>()
            .Set("_canDropPrefabs", new List<DropOnDeath.CanDropPrefab> { new() { Prefab = spawner } }));
        Enemy enemy = UnityEngine.Object.Instantiate(prefab, new Vector3(0, 0, 3), Quaternion.identity, level.NoRoomParent).GetComponent<Enemy>();
        Engine.Step(1);

        Actions(hero).Shoot.Press();
        Actions(hero).Shoot.Release();
        Engine.StepSeconds(0.5f);
        GemDrop[] dropped = UnityEngine.Object.FindObjectsOfType<GemDrop>();
        Assert.False(enemy);
        Assert.Equal(2, dropped.Length);
        // Each gem lies within the 0.4 m radius, with 0.01 m to spare.
        Assert.All(dropped, g => Assert.InRange((g.transform.position - new Vector3(0, 0, 3)).magnitude, 0, 0.41f));
        Assert.False(UnityEngine.Object.FindObjectOfType<GemsSpawner>(), "the spawner goes once it has spawned");
        Assert.Equal(0, hero.HeroStats.GemsPoints);

        Actions(hero).Move.Perform(new Vector2(0, 1));
        Engine.StepSeconds(1f);

        // Walking forward collects both gems of 10 points.
        Assert.Equal(20, hero.HeroStats.GemsPoints);
        Assert.All(dropped, g => Assert.False(g));
        NoErrors();
    }

    private static EnemyPrefabs Enemies(GameObject prefab) => Fight2Tests.Enemies((1, prefab));

    /// <summary>
    /// Saves a selection of two players, ids 0 and 1, with no input devices; the wave test expects
    /// this to balance the wave for two players.
    /// </summary>
    private static void TwoPlayersChose() => new GameObject("Hero selection").AddComponent<HeroSelectionSave>()
        .SetSelection(new[] { 0, 1 }.Select(i => new HeroSelectionSave.SelectionInfo { PlayerId = i, InputDevices = new UnityEngine.InputSystem.InputDevice[0] }));

    [Fact]
    public void AWaveSpawnsItsLevelBalancedForTwoPlayersByTicksAwakeAndEndsWhenAllAreKilled()
    {
        Level level = World();
        TwoPlayersChose();
        Target();
        Target(new Vector3(2, 0, 0));
        GameObject spawnerObject = new GameObject("Following heroes wave spawner");
        spawnerObject.transform.position = new Vector3(0, 0, 8);
        var waves = spawnerObject.AddComponent<EnemyWaveSpawner>();
        level.FollowingHeroesWaveSpawner = spawnerObject.AddComponent<FollowingHeroesWaveSpawner>();
        var events = new List<string>();
        waves.OnWaveSpawnFinished += () => events.Add("spawned");
        level.FollowingHeroesWaveSpawner.OnWaveFinishedEvent += () => events.Add("finished");
        Engine.Step(1); // it follows the heroes
        // Raw level 10, 5 enemies per tick, one tick every 0.3 s.
        var wave = new EnemyWaveSpawner.WaveInfo { RawLevel = 10, EnemyPrefabs = Enemies(NewEnemy()), EnemyPerTick = 5, TimeBetweenTicks = 0.3f };

        level.FollowingHeroesWaveSpawner.TriggerWave(wave);
        Engine.Step(1);
        // The first tick comes straight away with 5 enemies.
        Assert.Equal(5, level.EnemyAwakeParent.childCount);
        // Ticks at 0.3 and 0.6 s would allow 15 enemies, but the balanced level stops the wave at
        // 11.
        Engine.StepSeconds(0.7f);
        Enemy[] enemies = level.EnemyAwakeParent.GetComponentsInChildren<Enemy>();
        Assert.Equal(11, enemies.Length); // level 10 * 1.125 for a second player: 11.25
        Assert.All(enemies, e => Assert.True(e.IsAwake));
        Assert.Equal(new[] { "spawned" }, events);
        Assert.True(level.FollowingHeroesWaveSpawner.WaveOnGoing);

        foreach (Enemy enemy in enemies)
        {
            // 100 damage is more than each enemy's 20 health.
            enemy.Health.RemoveLife(100);
        }
        Engine.StepSeconds(1.1f);
        Assert.Equal(new[] { "spawned", "finished" }, events);
        Assert.False(level.FollowingHeroesWaveSpawner.WaveOnGoing);

        level.FollowingHeroesWaveSpawner.TriggerWave(wave);
        Engine.StepSeconds(1f);
        Assert.Equal(12, level.EnemyAwakeParent.GetComponentsInChildren<Enemy>().Length); // with the quarter left over: 11.5
        NoErrors();
    }

    [Fact]
    public void AutoShootFiresWithoutInputAtTheEnemyTheHeroAimsAtUnlessItAsksNotToBeAutoShot()
    {
        NewWorld();
        Hero hero = NewHero(setUp: h => h.gameObject.AddComponent<HeroAutoShoot>());
        int shots = 0;
        hero.GetRangeWeapon().OnProjectileShooted += (_, _) => shots++;
        Health notAutoShot = NewTarget("Enemy", new Vector3(-3, 0, 2), 20);
        // Marked as not to be auto shot.
        notAutoShot.gameObject.AddComponent<AutoAimTargetInfo>().Set("_autoShot", false);
        Engine.StepSeconds(0.5f);
        // The aim still locks on to it, but no shot is fired.
        Assert.Same(notAutoShot.gameObject, hero.AimLockedEnemy);
        Assert.Equal(0, shots);

        Health enemy = NewTarget("Enemy", new Vector3(2, 0, 1), 20);
        Engine.StepSeconds(0.5f);
        // Shots fired in the first half second after the enemy appears.
        int shotsToKill = shots;
        Engine.StepSeconds(1.5f);

        Assert.True(enemy.IsDead);
        Assert.InRange(shotsToKill, 2, 3); // one more may leave while the first two fly
        // No shots are fired after the kill.
        Assert.Equal(shotsToKill, shots);
        Assert.Same(notAutoShot.gameObject, hero.AimLockedEnemy);
        Assert.Equal(20, notAutoShot.CurrentHealth);
        NoErrors();
    }

    // A gun whose bullets carry a projectile modifier.
    private static NoAnimationGun GunWith<T>(Action<T> setUp = null) where T : ProjectileModifier
    {
        GameObject modifier = Engine.NewPrefab(typeof(T).Name);
        T added = modifier.AddComponent<T>();
        setUp?.Invoke(added);
        // The gun's bullets carry the modifier prefab, set up by setUp.
        return (NoAnimationGun)NewGun().Set("_projectileModifiersPrefabs", new List<GameObject> { modifier });
    }

    private static GameObject Ice(float slowRatio)
    {
        GameObject ice = Engine.NewPrefab("Ice");
        // Speed is multiplied by the slow ratio for 3 s; the test shows 4 × 0.5 = 2.
        ice.AddComponent<IceModifier>().Set("_slowRatio", slowRatio).Set("_duration", 3f);
        // The frost particles are a child of the modifier, so they go with it.
        Child<ParticleSystem>(ice.GetComponent<IceModifier>(), "Frost");
        return ice;
    }

    [Fact]
    public void AStrongerIceReplacesTheWeakerOneOnTheEnemyWithItsFrost()
    {
        NewWorld();
        Hero weak = NewHero(weapon: GunWith<EntityModifierApplierProjectileModifier>(m => m.Set("_entityModifierPrefab", Ice(0.5f))));
        Hero strong = NewHero(weapon: GunWith<EntityModifierApplierProjectileModifier>(m => m.Set("_entityModifierPrefab", Ice(0.25f))));
        strong.transform.position = new Vector3(2, 0, 0);
        Health enemy = NewTarget("Enemy", new Vector3(0, 0, 3), 100);
        Movable movable = enemy.gameObject.AddComponent<Movable>();
        movable.Speed = 4;
        Engine.Step(1);

        Actions(weak).Shoot.Press();
        Actions(weak).Shoot.Release();
        Engine.StepSeconds(0.4f);
        // 4 × 0.5 = 2.
        Assert.Equal(2, movable.GetSpeedModifiedValue());
        Actions(strong).Shoot.Press();
        Actions(strong).Shoot.Release();
        Engine.StepSeconds(0.4f);

        // 4 × 0.25 = 1, not 4 × 0.5 × 0.25, so the stronger ice replaced the weaker one.
        Assert.Equal(1, movable.GetSpeedModifiedValue());
        Assert.Single(enemy.GetComponentsInChildren<IceModifier>());
        Assert.Single(enemy.GetComponentsInChildren<ParticleSystem>()); // the replaced ice goes with its frost
        NoErrors();
    }

    // The hero aims straight ahead (+z) with the right stick, which leaves the auto-aim off, and shoots once.
    private static void ShootAhead(Hero hero)
    {
        Engine.Step(1);
        // Aims along +z.
        Actions(hero).TargetDelta.Perform(new Vector2(0, 1));
        Engine.StepSeconds(0.5f); // it turns there
        Actions(hero).Shoot.Press();
        Actions(hero).Shoot.Release();
        // A second lets the bullet fly, bounce or turn and then hit.
        Engine.StepSeconds(1f);
    }

    private static void Wall(Vector3 position)
    {
        var wall = new GameObject("Wall") { layer = Globals.WallLayer };
        wall.transform.position = position;
        // 6 m wide along x and thin along z, so it blocks a straight shot along z.
        wall.AddComponent<BoxCollider>().size = new Vector3(6, 2, 0.2f);
    }

    [Fact]
    public void ABouncingBulletReboundsOffAWallOntoTheEnemyBehindTheHero()
    {
        NewWorld();
        Hero hero = NewHero(weapon: GunWith<BouncingBulletModifier>(m => m.Set("_reboundMaxCount", 1)));
        // The wall is 2 m ahead and the enemy 3 m behind, so only a rebound reaches it.
        Wall(new Vector3(0, 0, 2));
        Health behind = NewTarget("Enemy", new Vector3(0, 0, -3), 100);

        ShootAhead(hero);

        // One hit of 10 after one rebound.
        Assert.Equal(90, behind.CurrentHealth);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<Bullet>());
        NoErrors();
    }

    [Fact]
    public void AHomingBulletTurnsToAnEnemyBesideTheHerosAim()
    {
        NewWorld();
        Physics.IgnoreLayerCollision(Globals.ProjectileHeroLayer, Globals.ProjectileHeroLayer); // the project's settings: bullets don't see bullets
        Hero hero = NewHero(weapon: GunWith<HomingProjectileModifier>());
        // 2.5 m to the side and 5 m ahead, off the straight path.
        Health beside = NewTarget("Enemy", new Vector3(2.5f, 0, 5), 100);

        ShootAhead(hero);

        Assert.Equal(90, beside.CurrentHealth);
        NoErrors();
    }

    [Fact]
    public void AnInvocatorInvokesAwakeEnemiesOneAtATimeUpToItsLimitAndReplacesTheKilledOnes()
    {
        Level level = World();
        Target();
        GameObject minion = NewEnemy();
        // Invokes one minion a second, up to 2, within 1 m, and wakes them.
        GameObject prefab = NewEnemy(setUp: (go, _) => go.AddComponent<Invocator>().Set("_toInvokePrefab", minion).Set("_timeBetweenInvocations", 1f)
            .Set("_invocationMaxCount", 2).Set("_balanceWithPlayerCount", false).Set("_wakeUpInvocations", true).Set("_spawnRadius", 1f));
        Invocator invocator = UnityEngine.Object.Instantiate(prefab, new Vector3(0, 0, 8), Quaternion.identity, level.NoRoomParent).GetComponent<Invocator>();

        Engine.Step(1);
        // The first invocation comes at once.
        Assert.Single(invocator.Invocations);
        Engine.StepSeconds(2.5f);
        Enemy[] invoked = invocator.Invocations.Select(i => i.GetComponent<Enemy>()).ToArray();
        Assert.Equal(2, invoked.Length);
        Assert.All(invoked, e => Assert.True(e.IsAwake));
        // A 1 m spawn radius plus 0.3 m of margin.
        Assert.All(invoked, e => Assert.InRange((e.transform.position - invocator.transform.position).magnitude, 0, 1.3f));

        invoked[0].Health.RemoveLife(100);
        Engine.StepSeconds(0.5f);
        // The killed minion leaves the list.
        Assert.Single(invocator.Invocations);
        Engine.StepSeconds(0.6f);
        // A replacement comes within about 1.1 s, which covers the 1 s between invocations.
        Assert.Equal(2, invocator.Invocations.Count());
        NoErrors();
    }
}
