// Powers: Power.Apply with its usage count, the PowerInstantiate of a Decoy, a Turret and a
// CircleFence with its electrical PowerModifier, and the PowerChest that gives a power. On the heroes and globals of
// LootTests, the gamepad of Loot2Tests.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static LootTests;

public class PowersTests : EngineTest
{
    // A power of the hero's kind as its prefab holds it: it instantiates the given prefab, and is given to the hero as
    // a power chest gives it.
    private static PowerInstantiate GivePower(Hero hero, GameObject prefab, int usages = 1)
    {
        // The object stays inactive while its fields are set, so the component's Awake and
        // OnEnable run only on activation and see the prefab, name and usage count.
        GameObject go = new GameObject(prefab.name + " power");
        go.SetActive(false);
        PowerInstantiate power = go.AddComponent<PowerInstantiate>().Set("_prefabToInstanciate", prefab).Set("_name", prefab.name)
            .Set("_maxUsageCount", usages);
        go.SetActive(true);
        hero.ReplacePower(power);
        return power;
    }

    /// <summary>
    /// A full press and release, as one use of the power.
    /// </summary>
    private static void UsePower(PlayerActions.HeroActions actions)
    {
        actions.Power.Press();
        actions.Power.Release();
    }

    // A hero of LootTests that the enemies target, with its gamepad; the level's parent of powers and bullets.
    private static (Hero, PlayerActions.HeroActions) NewPlayer(Vector3 position)
    {
        Globals globals = NewGlobals();
        globals.CurrentLevel.NoRoomParent = new GameObject("NoRoom").transform;
        globals.CurrentLevel.BulletsParent = new GameObject("Bullets").transform;
        // Without this, the hero's own bullets would collide with the hero.
        Physics.IgnoreLayerCollision(Globals.ProjectileHeroLayer, Globals.HeroLayer); // the project's physics settings
        Hero hero = NewHero(position);
        hero.gameObject.AddComponent<EnemyTeamTarget>();
        return (hero, Loot2Tests.Gamepad(hero));
    }

    // An enemy as its prefab holds it, that looks for the closest hero (FindTargetAI).
    private static Enemy NewEnemy(Vector3 position, float health = 10f)
    {
        GameObject go = new GameObject("Enemy");
        // Inactive until every field is set, as in GivePower.
        go.SetActive(false);
        go.layer = Globals.EnemyLayer;
        go.transform.position = position;
        go.AddComponent<BoxCollider>(); // solid: the heroes' aim queries ignore triggers
        go.AddComponent<HaveTeam>().Set("_team", Team.Enemy);
        go.AddComponent<Health>().Set("_maxHealth", health);
        go.AddComponent<Rotationable>();
        go.AddComponent<ColorInfo>().Data = ScriptableObject.CreateInstance<ColorInfoData>();
        Enemy enemy = go.AddComponent<Enemy>().Set("_outlinable", go.AddComponent<EPOOutline.Outlinable>());
        go.AddComponent<FindTargetAI>().Set("_onSleeping", true).Set("_onAwake", true);
        go.SetActive(true);
        return enemy;
    }

    // A decoy as its prefab holds it: a target that takes the enemies' aggro, for 2 s.
    private static GameObject DecoyPrefab()
    {
        GameObject decoy = Engine.NewPrefab("Decoy");
        decoy.AddComponent<BoxCollider>();
        decoy.AddComponent<Health>().Set("_maxHealth", 10f);
        decoy.AddComponent<EnemyTeamTarget>().Set("_takeAggro", true);
        decoy.AddComponent<DestroyAfterXSeconds>().Set("_timeToDestroy", 2f);
        decoy.AddComponent<Decoy>();
        return decoy;
    }

    [Fact]
    public void ADecoyDrawsTheEnemiesAimAwayFromTheHeroUntilItVanishes()
    {
        (Hero hero, PlayerActions.HeroActions actions) = NewPlayer(Vector3.zero);
        PowerInstantiate power = GivePower(hero, DecoyPrefab());
        power.Set("_offset", new Vector3(0f, 0f, -3f)); // behind the hero: farther from the enemy
        FindTargetAI enemy = NewEnemy(new Vector3(0f, 0f, 4f)).GetComponent<FindTargetAI>();
        // Two steps let FindTargetAI pick its first target, which can only be the hero.
        Engine.Step(2);
        Assert.Same(hero.gameObject, enemy.Target);

        UsePower(actions);
        Engine.Step(2);
        Assert.Equal("Decoy(Clone)", enemy.Target.name);
        Assert.Same(hero.gameObject, enemy.Target.GetComponent<Decoy>().PowerParent);
        // The hero stands at the origin, so the decoy lands at 0 + (-3) on z.
        Assert.Equal(-3f, enemy.Target.transform.position.z, 3);
        // Just past the decoy's 2 s lifetime, so the aggro goes back to the hero.
        Engine.StepSeconds(2.1f);

        Assert.Same(hero.gameObject, enemy.Target);
        NoErrors();
    }

    [Fact]
    public void ATurretTurnsToTheClosestEnemyAndShootsItWithTheHerosDamageUpgrades()
    {
        (Hero hero, PlayerActions.HeroActions actions) = NewPlayer(Vector3.zero);
        hero.GetRangeWeapon().DamageModifier.AddPercentageBase(1f); // a damage upgrade: double damage
        GameObject turret = Engine.NewPrefab("Turret");
        turret.AddComponent<Rigidbody>();
        turret.AddComponent<BoxCollider>();
        turret.AddComponent<Health>().Set("_maxHealth", 10f);
        turret.AddComponent<HaveTeam>().Set("_team", Team.Hero);
        turret.AddComponent<ColorInfo>();
        turret.AddComponent<Rotationable>();
        turret.AddComponent<DestroyAfterXSeconds>().Set("_timeToDestroy", 5f);
        // One munition, so the turret has a single shot to place.
        NoAnimationGun gun = FightTests.NewGun(munitions: 1);
        gun.transform.SetParent(turret.transform, false);
        gun.gameObject.SetActive(true);
        turret.AddComponent<Turret>().Set("_rangeWeapon", gun).Set("_outlinable", turret.AddComponent<EPOOutline.Outlinable>());
        GivePower(hero, turret);
        Health far = NewEnemy(new Vector3(0f, 0f, 8f), health: 50f).Health;
        Health close = NewEnemy(new Vector3(4f, 0f, 0f), health: 50f).Health;

        UsePower(actions);
        Engine.StepSeconds(1f);

        // The close enemy (4 m, against 8 m) loses 20 of its 50; the far one is never shot.
        Assert.Equal(30f, close.CurrentHealth);
        Assert.Equal(50f, far.CurrentHealth);
        NoErrors();
    }

    [Fact]
    public void TheStayLongerUpgradeKeepsEachDecoyLongerAndAPowerIsGoneAfterItsLastUse()
    {
        (Hero hero, PlayerActions.HeroActions actions) = NewPlayer(Vector3.zero);
        GameObject stayLonger = Engine.NewPrefab("PowerStayLonger");
        stayLonger.AddComponent<PowerStayLonger>().Set("_timeToAdd", 3f);
        // Lets the hero carry both of the power's uses.
        hero.CanTakeItemCount = 2;
        PowerInstantiate power = GivePower(hero, DecoyPrefab(), usages: 2);
        hero.AddPowerModifier(stayLonger); // as the upgrade (PowerModifierAmelioration) does

        UsePower(actions);
        // Past the decoy's own 2 s but within 2 + 3 = 5 s, so the first decoy still stands.
        Engine.StepSeconds(4.5f);
        Assert.Single(Object.FindObjectsOfType<Decoy>());
        Assert.Equal(1, power.GetUsageCount());
        UsePower(actions);
        // At 5.5 s the first decoy (5 s) is gone and the second, 1 s old, stands.
        Engine.StepSeconds(1f);

        Assert.Single(Object.FindObjectsOfType<Decoy>()); // the first one is gone after 5 s
        // Unity's bool conversion is false once the power object is destroyed after its last use.
        Assert.False(power);
        Assert.Null(hero.GetMainPower());
        NoErrors();
    }

    // The electric fence upgrade as its assets hold it: a power modifier that adds the electrical fence modifier (its
    // lightnings and the electrical hits it throws at the enemies close to the fence) to each fence the hero puts down.
    private static PowerModifierAmelioration ElectricFenceUpgrade(float damage)
    {
        GameObject lightning = Engine.NewPrefab("Lightning");
        lightning.AddComponent<Lightning>().Set("_lineRenderer", lightning.AddComponent<LineRenderer>());
        GameObject hit = Engine.NewPrefab("ElectricalHit");
        hit.AddComponent<ElectricalHit>().Set("_lightingPrefab", lightning);
        GameObject fenceModifier = Engine.NewPrefab("FenceElectricalDamage");
        fenceModifier.AddComponent<FenceElectricalDamageModifier>().Set("_damage", damage).Set("_stationayLightningPrefab", lightning)
            .Set("_electricalHitArroundEnemies", fenceModifier.AddComponent<ElectricalHitArroundEnemies>().Set("_electricalHitPrefab", hit));
        GameObject powerModifier = Engine.NewPrefab("AddFenceElectricalDamage");
        powerModifier.AddComponent<AddFenceModifierPowerModifier>().Set("_fenceModifierPrefab", fenceModifier);
        return ScriptableObject.CreateInstance<PowerModifierAmelioration>().Set("_name", "ElectricFence")
            .Set("_defaultSynergy", ScriptableObject.CreateInstance<SynergyInfo>()).Set("_powerModifierPrefab", powerModifier);
    }

    [Fact]
    public void AnElectricCircleFenceShieldsTheHeroInsideAndShocksAnEnemyThatComesToIt()
    {
        (Hero hero, PlayerActions.HeroActions actions) = NewPlayer(Vector3.zero);
        // Applied before the fence power is given, so each fence the hero puts down gets the
        // electrical modifier.
        ElectricFenceUpgrade(damage: 5f).ApplyOn(hero);
        GameObject fence = Engine.NewPrefab("CircleFence");
        BoxCollider inside = fence.AddComponent<BoxCollider>();
        inside.isTrigger = true;
        // 4 wide, the fence's 2 m radius either way.
        inside.size = new Vector3(4f, 2f, 4f);
        fence.AddComponent<UnityEngine.VFX.VisualEffect>();
        fence.AddComponent<DestroyAfterXSeconds>().Set("_timeToDestroy", 10f);
        fence.AddComponent<CircleFence>().Set("_radius", 2f).Set("_heroDetector", fence.AddComponent<HeroDetector>())
            .Set("_visualEffect", fence.AddComponent<VisualEffectWrapper>());
        GivePower(hero, fence);
        // 6 m away, outside the 2 m radius, so it is not shocked at first.
        Enemy enemy = NewEnemy(new Vector3(6f, 0f, 0f), health: 50f);

        UsePower(actions);
        Engine.StepSeconds(1.5f);
        // The hero at the origin is inside the fence, so it is immune.
        Assert.True(hero.Health.IsImune);
        Assert.Equal(50f, enemy.Health.CurrentHealth);
        // 1.5 m from the centre, within the 2 m radius.
        enemy.transform.position = new Vector3(1.5f, 0f, 0f);
        Engine.StepSeconds(1f);
        // One hit of the upgrade's 5 damage: 50 - 5 = 45.
        Assert.Equal(45f, enemy.Health.CurrentHealth);
        // 5 m from the centre, out of the fence, so the immunity must end.
        hero.transform.position = new Vector3(0f, 0f, -5f);
        Engine.StepSeconds(0.5f);

        Assert.False(hero.Health.IsImune);
        NoErrors();
    }

    // A power prefab (a PowerInstantiate of a bare prefab) with its localized name and its icon.
    private static Power PowerPrefab(string name, int usages)
    {
        GameObject go = Engine.NewPrefab(name + " power");
        return go.AddComponent<PowerInstantiate>().Set("_prefabToInstanciate", Engine.NewPrefab(name)).Set("_name", name).Set("_maxUsageCount", usages)
            .Set("_localizedName", new UnityEngine.Localization.LocalizedString("Default", "POWER_" + name.ToUpperInvariant()))
            .Set("_iconImage", Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero));
    }

    /// <summary>
    /// The hero and the chest hold instances, never the prefab asset itself.
    /// </summary>
    private static Power Instantiate(Power prefab) => Object.Instantiate(prefab.gameObject).GetComponent<Power>();

    // A power chest as its prefab holds it: a hero detector, sparkles, light, tooltip, icon and the PowerChestUI panel,
    // whose text shows the icons of the powers' sprite atlas.
    private static PowerChest NewPowerChest(Hero hero, Power powerPrefab, params Power[] atlas)
    {
        GameObject go = new GameObject("PowerChest");
        // Inactive until every field is set, so the chest's Awake sees them.
        go.SetActive(false);
        go.AddComponent<BoxCollider>().isTrigger = true;
        GameObject ui = new GameObject("ChestUI");
        ui.transform.SetParent(go.transform);
        Image panel = Child<Image>(ui, "Panel");
        panel.gameObject.AddComponent<RectTransform>();
        TMPro.TextMeshProUGUI text = Child<TMPro.TextMeshProUGUI>(panel.gameObject, "Text");
        text.spriteAsset = ScriptableObject.CreateInstance<TMPro.TMP_SpriteAsset>();
        // The atlas icons come first and the chest's power last, so with one atlas power the
        // turret is glyph 0 and the decoy glyph 1.
        text.spriteAsset.spriteGlyphTable.AddRange(atlas.Append(powerPrefab).Select(p => new TMPro.TMP_SpriteGlyph { sprite = p.Icon }));
        ui.AddComponent<PowerChestUI>().Set("_panel", panel).Set("_text", text);
        GameObject tooltip = new GameObject("Tooltip");
        tooltip.transform.SetParent(go.transform);
        tooltip.AddComponent<RectTransform>();
        Image icon = Child<Image>(go, "Icon");
        icon.gameObject.AddComponent<Coffee.UIEffects.UIShadow>();
        PowerChest chest = go.AddComponent<PowerChest>().Set("_heroDetector", go.AddComponent<HeroDetector>()).Set("_chestUI", ui)
            .Set("_sparkles", Child<UnityEngine.VFX.VisualEffect>(go, "Sparkles").gameObject.AddComponent<VisualEffectWrapper>())
            .Set("_light", Child<Light>(go, "Light")).Set("_spawnParent", go.transform).Set("_chestOutlinable", go.AddComponent<EPOOutline.Outlinable>())
            .Set("_tooltipText", Loot2Tests.LocalizedText(tooltip, "Text")).Set("_image", icon).Set("_prefab", powerPrefab.gameObject);
        go.SetActive(true);
        chest.SetOnlyForHero(hero);
        // A fixed seed keeps the chest's content the same on every run.
        chest.Initialize(new System.Random(1)); // as the generator does
        return chest;
    }

    private static void Take(PlayerActions.HeroActions actions)
    {
        actions.Take.Press();
        actions.Take.Release();
        // One step for the hero to handle the input.
        Engine.Step(1);
    }

    [Fact]
    public void AHeroTakesThePowerThatAPowerChestShowsAndLeavesItsOwnPowerInTheChest()
    {
        (Hero hero, PlayerActions.HeroActions actions) = NewPlayer(new Vector3(10f, 0f, 0f));
        Power turret = Instantiate(PowerPrefab("Turret", usages: 1));
        hero.ReplacePower(turret); // the power the hero holds
        PowerChest chest = NewPowerChest(hero, PowerPrefab("Decoy", usages: 2), turret);
        PowerChestUI ui = chest.GetComponentInChildren<PowerChestUI>(true);
        TMPro.TMP_Text text = ui.Get<TMPro.TMP_Text>("_text");
        Assert.False(ui.gameObject.activeSelf);

        hero.transform.position = chest.transform.position;
        // Lets the chest's hero detector notice the hero.
        Engine.StepSeconds(0.5f);
        // The first take opens the chest; the second takes its power.
        Take(actions);
        Assert.True(chest.IsOpen);
        Assert.True(ui.gameObject.activeSelf);
        // "(X2)" shows the chest power's two uses; glyph 1 is the decoy's icon.
        Assert.Equal("POWER_DECOY <color=red>(X2)</color>\r\n<size=30><sprite index=1 tint=0></size>", text.text);
        Take(actions);

        Assert.Equal("Decoy", hero.GetMainPower().Name);
        // Of the chest's 2 uses, the hero can only carry 1 by default.
        Assert.Equal(1, hero.GetMainPower().GetUsageCount()); // the hero carries one use
        Assert.Same(turret, chest.Power);
        // The hero's turret is left in the chest, shown with glyph 0.
        Assert.Equal("POWER_TURRET\r\n<size=30><sprite index=0 tint=0></size>", text.text);
        NoErrors();
    }

    [Fact]
    public void APowerChestOfTheHerosOwnPowerRefillsItUpToWhatTheHeroCarriesAndKeepsTheRest()
    {
        (Hero hero, PlayerActions.HeroActions actions) = NewPlayer(Vector3.zero);
        hero.CanTakeItemCount = 2; // the level reward that lets a hero carry one more use
        Power decoy = Instantiate(PowerPrefab("Decoy", usages: 1));
        hero.ReplacePower(decoy);
        PowerChest chest = NewPowerChest(hero, PowerPrefab("Decoy", usages: 2));
        Engine.StepSeconds(0.5f);

        Take(actions);
        Take(actions);

        Assert.Same(decoy, hero.GetMainPower());
        // The hero's 1 use plus 1 from the chest reaches the 2 it can carry.
        Assert.Equal(2, decoy.GetUsageCount());
        // The chest keeps 2 - 1 = 1.
        Assert.Equal(1, chest.Power.GetUsageCount());
        Assert.Equal("POWER_DECOY\r\n<size=30><sprite index=0 tint=0></size>", chest.GetComponentInChildren<PowerChestUI>().Get<TMPro.TMP_Text>("_text").text);
        NoErrors();
    }

    [Fact]
    public void APowerChestOfTheHerosOwnRefillingPowerWhoseUsagesTheHeroAllTakesIsLeftEmptyWithoutItsPowerObject()
    {
        (Hero hero, PlayerActions.HeroActions actions) = NewPlayer(Vector3.zero);
        hero.CanTakeItemCount = 3;
        Power decoy = Instantiate(PowerPrefab("Decoy", usages: 1).Set("_automaticUsageRefill", true)); // a power that refills is not destroyed when used up
        hero.ReplacePower(decoy);
        PowerChest chest = NewPowerChest(hero, PowerPrefab("Decoy", usages: 2).Set("_automaticUsageRefill", true));
        GameObject shown = chest.Power.gameObject; // the power spawned in the chest
        Engine.StepSeconds(0.5f);

        Take(actions);
        Take(actions);

        // 1 + 2 = 3, all the hero can carry, so the chest's 2 uses are all taken.
        Assert.Equal(3, decoy.GetUsageCount());
        Assert.True(chest.IsEmpty);
        Assert.Null(chest.Power);
        // Unity's bool conversion is false for a destroyed object.
        Assert.False(shown); // destroyed
        NoErrors();
    }
}
