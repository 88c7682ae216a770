// Fights and enemies, continued: continuous enemy spawns, electrical and poison bullets; the fire column
// curse. The world and hero builders are FightTests'.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static FightTests;

public class Fight4Tests : EngineTest
{
    /// <summary>
    /// Fails with every error the engine collected, one per line in the message; each test in this
    /// class ends by calling it.
    /// </summary>
    private static void NoErrors() => Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));

    // An enemy prefab that stands still.
    private static GameObject NewEnemy()
    {
        // With no AI components, this enemy stands still where it is spawned.
        GameObject go = Engine.NewPrefab("Enemy");
        go.layer = Globals.EnemyLayer;
        go.AddComponent<BoxCollider>().isTrigger = true;
        go.AddComponent<HaveTeam>().Set("_team", Team.Enemy);
        go.AddComponent<Health>().Set("_maxHealth", 20f);
        go.AddComponent<Movable>();
        go.AddComponent<Rotationable>();
        go.AddComponent<UnityEngine.AI.NavMeshAgent>();
        go.AddComponent<ColorInfo>().Data = ScriptableObject.CreateInstance<ColorInfoData>();
        go.AddComponent<Enemy>().Set("_outlinable", go.AddComponent<EPOOutline.Outlinable>());
        return go;
    }

    private static EnemyPrefabs Enemies(GameObject prefab)
    {
        // The entry type is not public, so reflection builds the one entry, at level 1, that
        // EnemyPrefabs holds.
        Type entry = typeof(EnemyPrefabs).GetNestedType("EnemyLevelPrefab", System.Reflection.BindingFlags.NonPublic);
        Array entries = Array.CreateInstance(entry, 1);
        entries.SetValue(Activator.CreateInstance(entry).Set("Level", 1).Set("Prefab", prefab), 0);
        return ScriptableObject.CreateInstance<EnemyPrefabs>().Set("_enemyPrefabs", entries);
    }

    [Fact]
    public void AContinuousSpawnMakesItsSpawnerSpawnAtItsRateAndKeepsTheSpawner()
    {
        Level level = NewWorld();
        // Manual spawning leaves ContinuousEnemySpawn as the only caller; a 0 radius places each
        // enemy on the spawner itself.
        var spawner = New<EnemySpawner>("Spawner").Set("_spawnAt", EnemySpawner.SpawnAt.Manual).Set("_radius", 0f)
            .Set("_enemyPrefabsOverride", Enemies(NewEnemy())).Set("_minLevel", 1).Set("_maxLevel", 1).Set("_balanceWithPlayerCount", false)
            .Set("_destroyThisGameObjectAfterSpawn", false).Set("_keepSpawnedEnemies", false)
            .Set("_parentKind", Enum.Parse(typeof(EnemySpawner).GetNestedType("ParentKind", System.Reflection.BindingFlags.NonPublic), "NoRoomParent"));
        // A rate of 2, with no enemy at 0.4 s and three by 1.6 s, matches one spawn each half
        // second.
        spawner.gameObject.AddComponent<ContinuousEnemySpawn>().Set("_spawner", spawner).Set("_spawnRate", 2f);
        spawner.gameObject.SetActive(true);

        Engine.StepSeconds(0.4f);
        Assert.Equal(0, level.NoRoomParent.childCount);
        Engine.StepSeconds(1.2f);

        Assert.Equal(3, level.NoRoomParent.GetComponentsInChildren<Enemy>().Length);
        // The spawner object still exists after three spawns.
        Assert.True(spawner);
        NoErrors();
    }

    [Fact]
    public void ASpawnerWithAnInvocationDelaySpawnsItsEnemyAfterTheDelayThenGoes()
    {
        Level level = NewWorld();
        // Spawning at Start with one level and a 0 radius gives a single enemy at the spawner.
        var spawner = New<EnemySpawner>("Spawner").Set("_spawnAt", EnemySpawner.SpawnAt.Start).Set("_radius", 0f)
            .Set("_enemyPrefabsOverride", Enemies(NewEnemy())).Set("_minLevel", 1).Set("_maxLevel", 1).Set("_balanceWithPlayerCount", false)
            .Set("_invocationDelay", 1f) // and it destroys itself after its spawn, as by default
            .Set("_parentKind", Enum.Parse(typeof(EnemySpawner).GetNestedType("ParentKind", System.Reflection.BindingFlags.NonPublic), "NoRoomParent"));
        spawner.gameObject.SetActive(true);

        // Before the 1 s delay no enemy is there.
        Engine.StepSeconds(0.8f);
        Assert.Equal(0, level.NoRoomParent.childCount);
        // By 1.2 s, past the delay, the enemy has come.
        Engine.StepSeconds(0.4f);

        Assert.Single(level.NoRoomParent.GetComponentsInChildren<Enemy>());
        Assert.False(spawner, "the spawner goes once its enemy has come");
        NoErrors();
    }

    // A gun whose bullets carry a projectile modifier.
    private static NoAnimationGun GunWith<T>(Action<T> setUp) where T : ProjectileModifier
    {
        GameObject modifier = Engine.NewPrefab(typeof(T).Name);
        // Here setUp is required, since each caller fills in the modifier's prefab.
        setUp(modifier.AddComponent<T>());
        return (NoAnimationGun)NewGun().Set("_projectileModifiersPrefabs", new List<GameObject> { modifier });
    }

    /// <summary>
    /// The Lightning is given its own line renderer.
    /// </summary>
    private static Lightning NewLightning(GameObject go) => go.AddComponent<Lightning>().Set("_lineRenderer", go.AddComponent<LineRenderer>());

    private static void ShootOnce(Hero hero)
    {
        // A step first lets a new hero start before the shot; nothing waits after the release, so
        // callers step the time they need.
        Engine.Step(1);
        Actions(hero).Shoot.Press();
        Actions(hero).Shoot.Release();
    }

    [Fact]
    public void AnElectricalBulletsHitJumpsToTheNearestEnemiesAroundUpToItsPropagationCount()
    {
        NewWorld();
        GameObject lightning = Engine.NewPrefab("Lightning");
        NewLightning(lightning);
        GameObject hit = Engine.NewPrefab("Electrical hit");
        // A hit jumps to enemies within 2 of it, twice at most.
        hit.AddComponent<ElectricalHit>().Set("_lightingPrefab", lightning).Set("_radiusPropagation", 2f).Set("_propagationCount", 2);
        Hero hero = NewHero(weapon: GunWith<ElectricalProjectileModifier>(m => m.Set("_electricalHitPrefab", hit)
            .Set("_stationayLightning", NewLightning(Child<Transform>(m, "Lightning").gameObject))));
        // Enemies at x 0, 1.5, 3 and 4.5 on the line z 3, each 1.5 apart; the straight bullet hits
        // the one at x 0.
        Health[] enemies = Enumerable.Range(0, 4).Select(i => NewTarget("Enemy", new Vector3(1.5f * i, 0, 3), 100)).ToArray();
        // The ally is 1.5 from the first enemy, inside the jump radius, but on the Hero layer.
        Health ally = NewTarget("Hero", new Vector3(-1.5f, 0, 3), 100);

        ShootOnce(hero);
        Engine.StepSeconds(1.5f);

        // The first enemy takes the bullet's 10 plus 2.5; two jumps of 1.5 each, within the 2
        // radius, take 2.5 from the next two; the fourth is past the count.
        Assert.Equal(new[] { 87.5f, 97.5f, 97.5f, 100f }, enemies.Select(e => e.CurrentHealth));
        Assert.Equal(100, ally.CurrentHealth);
        // Every electrical hit is gone after its jumps.
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<ElectricalHit>());
        NoErrors();
    }

    [Fact]
    public void AnElectricalHeroStrikesSomeEnemiesAroundItEachSecondWithItsWeaponsDamageModifiers()
    {
        NewWorld();
        GameObject lightning = Engine.NewPrefab("Lightning");
        NewLightning(lightning);
        GameObject hit = Engine.NewPrefab("Electrical hit");
        // No jumps, so each strike hurts only the enemy it is aimed at.
        hit.AddComponent<ElectricalHit>().Set("_lightingPrefab", lightning).Set("_propagationCount", 0); // no jumps
        Hero hero = NewHero(setUp: h =>
        {
            var around = Child<ElectricalHitArroundEnemies>(h, "Electricity").Set("_electricalHitPrefab", hit)
                .Set("_maxTarget", 2).Set("_seekRange", 3f).Set("_damage", 4f);
            around.gameObject.AddComponent<HeroElectricalHitArround>().Set("_electricalHitArroundEnemies", around);
        });
        // Doubling the weapon's damage doubles the strikes: 4 × 2 = 8, so 100 becomes 92.
        hero.GetRangeWeapon().DamageModifier.AddMultiply(2f);
        // All three are 2 away, within the 3 range, but only two of them are struck.
        Health[] close = new[] { new Vector3(0, 0, 2), new Vector3(2, 0, 0), new Vector3(-2, 0, 0) }.Select(p => NewTarget("Enemy", p, 100)).ToArray();
        // At 5 away, beyond the 3 range.
        Health far = NewTarget("Enemy", new Vector3(0, 0, 5), 100);

        // No strike comes before the first second.
        Engine.StepSeconds(0.9f);
        Assert.All(close, e => Assert.Equal(100, e.CurrentHealth));
        Engine.StepSeconds(0.2f);

        Assert.Equal(new[] { 92f, 92f, 100f }, close.Select(e => e.CurrentHealth).OrderBy(h => h));
        Assert.Equal(100, far.CurrentHealth);
        NoErrors();
    }

    // A hero whose bullets poison; its model's animator holds the half-second shoot clip that sets its real attack speed.
    private static Hero Poisoner(float damage = 10)
    {
        GameObject poison = Engine.NewPrefab("Poison");
        poison.AddComponent<PoisonModifier>().Set("_duration", 3f);
        // The Shoot clip lasts 0.5 s, which gives 2 shots a second; the weapon damage is 10 unless
        // given.
        return NewHero(weapon: GunWith<PoisonApplierProjectileModifier>(m => m.Set("_entityModifierPrefab", poison)).Set("_damage", damage),
            setUp: h => h.Get<GameObject>("_heroModel").GetComponent<Animator>().runtimeAnimatorController
                .AddState("Shoot", new AnimationClip { name = "Shoot", length = 0.5f }));
    }

    [Fact]
    public void APoisonBulletPoisonsTheEnemyWithTheWeaponsDamagePerSecondForTheDurationOfThePoison()
    {
        NewWorld();
        Hero hero = Poisoner();
        Health enemy = NewTarget("Enemy", new Vector3(0, 0, 2), 200);

        ShootOnce(hero);
        Engine.StepSeconds(0.5f);
        // 200 - 10: only the bullet so far.
        Assert.Equal(190, enemy.CurrentHealth);
        Assert.Equal(20, enemy.GetComponentInChildren<PoisonModifier>().DamagePerSecond); // 10 damage, 2 shots a second
        Engine.StepSeconds(3f);

        // 190 - 2 ticks of 20 = 150; the range allows for time rounding.
        Assert.InRange(enemy.CurrentHealth, 149, 150); // two ticks of a second's poison
        Assert.Null(enemy.GetComponentInChildren<PoisonModifier>());
        NoErrors();
    }

    [Fact]
    public void APoisonedEnemyHitAgainBeforeTheTickKeepsTakingThePoisonsDamage()
    {
        NewWorld();
        Hero hero = Poisoner();
        Health enemy = NewTarget("Enemy", new Vector3(0, 0, 2), 200);

        // Three shots 0.6 s apart: 1.8 s of poison from the first hit.
        for (int i = 0; i < 3; i++)
        {
            ShootOnce(hero);
            Engine.StepSeconds(0.6f);
        }

        // 200 - 3 × 10 = 170, less one 20 tick = 150.
        Assert.InRange(enemy.CurrentHealth, 149, 150); // three hits and a tick of the first poison, kept by the next hits

        // Damage 20 at 2 shots a second gives 40 per second.
        Hero stronger = Poisoner(damage: 20);
        stronger.transform.position = new Vector3(2, 0, 0);
        ShootOnce(stronger);
        Engine.StepSeconds(0.6f);
        Assert.Equal(40, enemy.GetComponentInChildren<PoisonModifier>().DamagePerSecond); // the stronger poison replaces the weaker
        // The weaker hero spent its 3 munitions and waits out its 1 s reload.
        Engine.StepSeconds(1.4f); // the weaker hero has reloaded
        ShootOnce(hero);
        Engine.StepSeconds(0.6f);
        Assert.Equal(40, enemy.GetComponentInChildren<PoisonModifier>().DamagePerSecond); // and stays
        // Only one poison stays on the enemy, whichever hero hit last.
        Assert.Single(enemy.GetComponentsInChildren<PoisonModifier>());
        NoErrors();
    }

    [Fact]
    public void APoisonedEnemyHitAgainLateInThePoisonStaysPoisonedForTheFullDurationFromThatHit()
    {
        NewWorld();
        Hero hero = Poisoner();
        Health enemy = NewTarget("Enemy", new Vector3(0, 0, 2), 200);

        ShootOnce(hero);
        Engine.StepSeconds(2f);
        // The second hit lands at 2 s, while the first poison still runs.
        ShootOnce(hero); // the same poison again: it lasts its 3 s from this hit
        Engine.StepSeconds(2f);
        // At 4 s, past the first poison's 3 s, the enemy is still poisoned.
        Assert.NotNull(enemy.GetComponentInChildren<PoisonModifier>());
        Engine.StepSeconds(1.5f);

        // By 5.5 s, past 2 + 3 = 5 s, the poison is gone.
        Assert.Null(enemy.GetComponentInChildren<PoisonModifier>());
        NoErrors();
    }

    [Fact]
    public void TheFireColumnCurseSendsAColumnOnEachHeroThatBurnsOnlyAfterItsWarning()
    {
        NewWorld();
        Hero hero = NewHero();
        GameObject column = Engine.NewPrefab("Fire column");
        // The indicator shows the warning before the fire.
        Transform indicator = Child<CanvasGroup>(column.transform, "Indicator").transform;
        BoxCollider fire = Child<BoxCollider>(column.transform, "Fire");
        fire.isTrigger = true;
        // The fire burns 20 per second to what stands in it.
        fire.gameObject.AddComponent<DamagePerSecondCollider>().Set("_colliderKeeper", fire.gameObject.AddComponent<ColliderKeeper>()).Set("_damagePerSeconds", 20f);
        // The fire starts off, so nothing burns during the warning.
        fire.gameObject.SetActive(false);
        column.AddComponent<FireColumnCurseObject>().Set("_indicator", indicator.gameObject).Set("_dpsObject", fire.gameObject)
            .Set("_waitTime", 1f).Set("_stayActiveTime", 1f);
        New<CurseFireColumn>("Fire column curse").Set("_timeBetweenInvokes", 2f).Set("_maxRandomDelta", 0f)
            .Set("_fireColumnPrefab", column).gameObject.SetActive(true);

        Engine.StepSeconds(1.9f);
        // No column before the first 2 s.
        Assert.Null(UnityEngine.Object.FindObjectOfType<FireColumnCurseObject>());
        Engine.StepSeconds(1f);
        // The column falls on the hero, which stands at the origin.
        Assert.Equal(Vector3.zero, UnityEngine.Object.FindObjectOfType<FireColumnCurseObject>().transform.position);
        // During the warning the hero takes no damage.
        Assert.Equal(100, hero.Health.CurrentHealth);
        Engine.StepSeconds(1.2f);

        // Up to a second of fire at 20 per second: a loss between 10 and 20.
        Assert.InRange(hero.Health.CurrentHealth, 80, 90);
        // The first column is gone, and the one invoked at 4 s is still in its warning.
        Assert.Single(UnityEngine.Object.FindObjectsOfType<FireColumnCurseObject>()); // the next one, still warning
        NoErrors();
    }
}
