/*
 * Builds small scenes by hand and checks what happens to loot: coins, pay buttons that unlock
 * continues, upgrade lotteries, and the crown passing between heroes. Every test calls NewGlobals
 * first. The builders each create a GameObject inactive, add its components, wire private fields
 * through Set, and only then activate it, so the components' Awake and OnEnable see the fields
 * already filled. After that a test steps the Engine, asserts on the wallet, the continues
 * manager, the hero's stats or the saved info, and ends by checking that Engine.Errors stayed
 * empty.
 */
using System.Linq;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.VFX;
using Xunit;

// Loot and rooms: coins and pay buttons, crown, continues, curses, objective rooms, chests.
public class LootTests : EngineTest
{
    // The scene's Globals with its wallet and the pop text factory the coins use.
    internal static Globals NewGlobals()
    {
        GameObject go = new GameObject("Globals");
        go.SetActive(false);
        Globals globals = go.AddComponent<Globals>();
        globals.TimeScaler = go.AddComponent<TimeScaler>();
        globals.ContinuesManager = go.AddComponent<ContinuesManager>();
        // Set returns the component, which is why its result can be stored in globals.Wallet and
        // why calls chain throughout these builders.
        globals.Wallet = go.AddComponent<Wallet>().Set("_moneyAchievement", ScriptableObject.CreateInstance<Achievements.AchievementInfo>());
        GameObject popPrefab = Engine.NewPrefab("PopText");
        popPrefab.AddComponent<PopText>().Set("_text", popPrefab.AddComponent<TextMeshPro>()).Set("_actionWhenFinish", PopText.OnFinish.Disable);
        GameObject popParent = new GameObject("PopTexts");
        // The factory's object is inactive while _prefab is set and is activated right after, so
        // the factory starts with its prefab in place.
        popParent.SetActive(false);
        popParent.AddComponent<PopTextFactory>().Set("_prefab", popPrefab);
        popParent.SetActive(true);
        globals.Set("_damagePopTextFactory", popParent.GetComponent<PopTextFactory>());
        globals.GlobalNotification = go.AddComponent<GlobalNotification>().Set("PopTextPrefab", popPrefab);
        GameObject audioPrefab = Engine.NewPrefab("Audio");
        audioPrefab.AddComponent<AudioSource>();
        audioPrefab.AddComponent<AudioSourceWrapper>();
        GameObject level = new GameObject("Level");
        // A single SoundPlayer, pooling two sources from audioPrefab, serves as both the level's
        // SoundPlayer and its UISoundPlayer.
        level.SetActive(false);
        SoundPlayer sounds = level.AddComponent<SoundPlayer>().Set("_audioSourcePrefab", audioPrefab).Set("_audioSourceCount", 2);
        Level currentLevel = level.AddComponent<Level>();
        currentLevel.SoundPlayer = currentLevel.UISoundPlayer = sounds;
        level.SetActive(true);
        globals.Set("_currentLevel", currentLevel);
        go.SetActive(true);
        // Neither of these objects has fields to wire, so they are created active.
        new GameObject("Shakers").AddComponent<GamepadShakersManager>();
        new GameObject("GlobalSounds").AddComponent<GlobalSounds>();
        return globals;
    }

    /// <summary>
    /// On failure the message shows at most the first three logged errors.
    /// </summary>
    internal static void NoErrors() => Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors.Take(3)));

    /// <summary>
    /// The child is created active. When the parent is inactive, as in NewHero, the component's
    /// Awake still waits until the parent is activated.
    /// </summary>
    internal static T Child<T>(GameObject parent, string name) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go.AddComponent<T>();
    }

    // A hero as its prefab holds it: body, health, stats, crown carrier, weapon, dash, death effect.
    // Its crown model shows until the level start drops it (LevelsManager: Drop(true)).
    internal static Hero NewHero(Vector3 position)
    {
        GameObject go = new GameObject("Hero");
        go.SetActive(false);
        go.tag = Globals.HeroTag;
        go.layer = Globals.HeroLayer;
        go.transform.position = position;
        go.AddComponent<BoxCollider>();
        go.AddComponent<Rigidbody>();
        ColorInfoData color = ScriptableObject.CreateInstance<ColorInfoData>();
        go.AddComponent<ColorInfo>().Data = color;
        Health health = go.AddComponent<Health>().Set("_maxHealth", 3f).Set("_automaticDeath", false);
        Hero hero = go.AddComponent<Hero>();
        go.AddComponent<Stats.HeroStats>();
        PlayerInputHandler input = go.AddComponent<PlayerInputHandler>();
        input.enabled = false; // no devices until the hero is spawned for a player
        ParticleSystem upgradeVFX = Child<ParticleSystem>(go, "UpgradeVFX");
        upgradeVFX.gameObject.AddComponent<ParticleSystemRenderer>();
        go.AddComponent<Rotationable>();
        go.AddComponent<HeroStartAmeliorations>();
        GameObject model = new GameObject("Model");
        model.transform.SetParent(go.transform);
        HeroSoundsData voices = ScriptableObject.CreateInstance<HeroSoundsData>();
        // The initializer uses the indexer, so when GlobalSettings.VoiceLocale is English the
        // second entry overwrites the first with the same data instead of throwing on a duplicate
        // key.
        model.AddComponent<HeroSoundsPlayer>().Set("_allSounds", new AYellowpaper.SerializedCollections.SerializedDictionary<VoiceLocale, HeroSoundsData>
            { [VoiceLocale.English] = voices, [GlobalSettings.VoiceLocale] = voices });
        GameObject crown = new GameObject("MyCrown");
        crown.transform.SetParent(go.transform);
        crown.AddComponent<TrailRenderer>();
        crown.AddComponent<MeshRenderer>();
        CrownCarrier carrier = go.AddComponent<CrownCarrier>().Set("_myCrown", crown).Set("_loseOn", 1);
        // The weapon's _name "Gun" is the name the upgrade test filters ameliorations by.
        Gun gun = Child<Gun>(go, "Gun").Set("_name", "Gun");
        WeaponRayIndicatorUpdater ray = go.AddComponent<WeaponRayIndicatorUpdater>().Set("_ray", Child<RayIndicator>(go, "Ray").Set("_beam", Child<LineRenderer>(go, "Beam")));
        go.AddComponent<WeaponParent>();
        DashPower dash = Child<DashPower>(go, "Dash").Set("_trail", Child<TrailRendererWrapper>(go, "Trail"));
        GameObject death = new GameObject("Death");
        death.transform.SetParent(go.transform);
        death.AddComponent<VisualEffect>();
        hero.AutoAimAngle = 0f;
        hero.Set("_heroModel", model).Set("_playerInputHandler", input).Set("_health", health).Set("_crownCarrier", carrier).Set("_weapon", gun).Set("_ray", ray)
            .Set("_dashPower", dash).Set("_deathEffect", death.AddComponent<VisualEffectWrapper>())
            .Set("_getUpgradeVFX", upgradeVFX).Set("_powerParent", new GameObject("Powers")).Set("_inGameCanvas", new GameObject("Canvas"));
        go.SetActive(true);
        return hero;
    }

    // A floor button as its prefab holds it: a hero detector (trigger) and a text.
    internal static FloorButton NewFloorButton(Vector3 position)
    {
        GameObject go = new GameObject("FloorButton");
        go.SetActive(false);
        go.transform.position = position;
        go.AddComponent<BoxCollider>().isTrigger = true;
        FloorButton button = go.AddComponent<FloorButton>().Set("_heroDetector", go.AddComponent<HeroDetector>()).Set("_text", Child<TextMeshPro>(go, "Text"));
        go.SetActive(true);
        return button;
    }

    // A continue on the floor; a pay button may keep it locked.
    private static ContinueDropable NewContinue(Vector3 position, bool locked)
    {
        GameObject go = new GameObject("Continue");
        go.SetActive(false);
        go.transform.position = position;
        go.AddComponent<BoxCollider>().isTrigger = true;
        ContinueDropable dropable = go.AddComponent<ContinueDropable>().Set("_renderer", go.AddComponent<MeshRenderer>())
            .Set("_outlinable", go.AddComponent<EPOOutline.Outlinable>()).Set("_isLocked", locked);
        go.SetActive(true);
        return dropable;
    }

    private static PayFloorButton NewPayButton(FloorButton floorButton, int price, params GameObject[] unlockables)
    {
        GameObject go = floorButton.gameObject;
        go.SetActive(false);
        PayFloorButton pay = go.AddComponent<PayFloorButton>().Set("_coinValue", price).Set("_floorButton", floorButton)
            .Set("_unlockablesGameObjects", unlockables).Set("_outlinable", go.AddComponent<EPOOutline.Outlinable>())
            .Set("_tweenEffectPlayer", go.AddComponent<TweenEffectsPlayer>()).Set("_onPayParticles", go.AddComponent<ParticleSystem>());
        go.SetActive(true);
        return pay;
    }

    /// <summary>
    /// With 5 coins and a price of 5, the wallet drops to 0, the continue unlocks, and touching it
    /// adds one global continue and destroys it. With 4 coins nothing is paid, so the continue
    /// stays locked and still exists.
    /// </summary>
    [Theory]
    [InlineData(5, 0, true)]
    [InlineData(4, 4, false)]
    public void StandingOnAPayButtonPaysAndUnlocksTheContinueThatATouchAdds(int coins, int coinsLeft, bool unlocked)
    {
        Globals globals = NewGlobals();
        globals.Wallet.AddCoin(coins);
        ContinueDropable dropable = NewContinue(new Vector3(10f, 0f, 0f), locked: true);
        NewPayButton(NewFloorButton(Vector3.zero), 5, dropable.gameObject);
        Hero hero = NewHero(Vector3.zero);

        // The hero and the button are both at the origin, so half a second of standing on the
        // button is given for the payment.
        Engine.StepSeconds(0.5f);
        Assert.Equal(coinsLeft, globals.Wallet.CoinCount);
        // The continue sits at x = 10, away from the button, so it is touched only now.
        hero.transform.position = dropable.transform.position;
        Engine.StepSeconds(0.1f);

        Assert.Equal(unlocked ? 1 : 0, globals.ContinuesManager.GlobalContinueCount);
        // Unity's bool conversion of an object is false once it has been destroyed.
        Assert.Equal(!unlocked, (bool)dropable);
        NoErrors();
    }

    [Fact]
    public void AFloorButtonLightsItsIndicatorWithTheColourOfItsState()
    {
        Globals globals = NewGlobals();
        FloorButton button = NewFloorButton(Vector3.zero);
        MeshRenderer indicator = Child<MeshRenderer>(button.gameObject, "Indicator");
        // The button starts in the Disable state, and its indicator materials use a null shader
        // because only their emission colour is read.
        button.Set("_state", FloorButton.State.Disable).Set("_indicatorRenderers", new Renderer[] { indicator })
            .Set("_activableMaterial", new Material((Shader)null)).Set("_disableMaterial", new Material((Shader)null));
        button.SetActivableColor(Color.green);
        button.SetDisableColor(Color.red);
        globals.Wallet.AddCoin(5);

        // 5 coins against a price of 5 makes the button activable, so the indicator takes the
        // green set above. Removing one coin leaves 4 < 5, which switches it to red.
        NewPayButton(button, 5);
        Assert.Equal(Color.green, indicator.material.GetEmissionColor());
        globals.Wallet.RemoveCoin(1);
        Assert.Equal(Color.red, indicator.material.GetEmissionColor());
    }

    [Fact]
    public void AHerosUpgradeLotteryDrawsFromItsWeaponsUpgradesAndTheTakenOneApplies()
    {
        NewGlobals();
        Hero hero = NewHero(Vector3.zero);
        MaxHealthAmelioration maxHealth = ScriptableObject.CreateInstance<MaxHealthAmelioration>()
            .Set("_name", "MaxHealth").Set("_ratio", 1f).Set("_defaultSynergy", ScriptableObject.CreateInstance<SynergyInfo>());
        AmeliorationPrefabs prefabs = ScriptableObject.CreateInstance<AmeliorationPrefabs>().Set("AllAmeliorations", new HeroAmelioration[] { maxHealth });
        prefabs.UpdateAmeliorationsToOnlyHaveThoseWeapons(new[] { "Gun" });
        // One step lets the hero's start-up code run before the lottery reads it.
        Engine.Step(1);

        // With a single candidate amelioration, the seed of the Random cannot change which one is
        // drawn.
        HeroAmelioration drawn = new AmeliorationsManager(prefabs).GetAmeliorationManager(hero).GetRandomSpawnableAmeliorations(new System.Random(1));
        drawn.ApplyOn(hero);

        Assert.Same(maxHealth, drawn);
        Assert.Same(maxHealth, prefabs.GetAmeliorationInfos("Gun").Single().Amelioration);
        // A ratio of 1 takes the hero's max health of 3 (set in NewHero) to 6, as asserted.
        Assert.Equal(6f, hero.Health.MaxHealth);
        Assert.Contains(maxHealth, hero.Ameliorations);
        Assert.True(SavedInfo.Instance.GotUpgrade(maxHealth));
        NoErrors();
    }

    // The crown as its prefab holds it, given to a carrier as the level start does (LevelsManager.GiveCrown).
    private static Crown GiveCrown(CrownCarrier carrier)
    {
        GameObject go = new GameObject("Crown");
        go.SetActive(false);
        go.AddComponent<BoxCollider>();
        go.AddComponent<Rigidbody>();
        go.AddComponent<StayInCorrectRoom>();
        Crown crown = go.AddComponent<Crown>().Set("_trail", go.AddComponent<TrailRenderer>()).Set("_crownRenderer", go.AddComponent<MeshRenderer>())
            .Set("_indicator", Child<UnityEngine.UI.Image>(go, "Indicator")).Set("_colorInfoData", ScriptableObject.CreateInstance<ColorInfoData>());
        // The crown is built inactive and handed straight to the carrier. The test then follows
        // its active state.
        carrier.Take(crown);
        return crown;
    }

    [Fact]
    public void AHitCarrierDropsTheCrownThatAnotherHeroTakesAndTheLevelStartDestroysIt()
    {
        NewGlobals();
        Hero first = NewHero(Vector3.zero);
        Hero second = NewHero(new Vector3(10f, 0f, 0f));
        // Only the second hero picks the crown up by touching it.
        second.CrownCarrier.Set("_canTakeOnCollision", true);
        // Each hero's crown model shows until Drop(true), so both are dropped after one step, as
        // the level start does.
        Engine.Step(1);
        first.CrownCarrier.Drop(true);
        second.CrownCarrier.Drop(true);
        Hero crowned = null;
        Hero.AllOnCrownTaken += OnCrownTaken;
        void OnCrownTaken(Hero hero) => crowned = hero;

        Crown crown = GiveCrown(first.CrownCarrier);
        Assert.True(first.HeroStats.HaveCrown);
        first.Health.RemoveLife(1f);
        Assert.False(first.HeroStats.HaveCrown);
        Engine.StepSeconds(1.6f); // not takeable just after the drop
        // Moves the second hero onto the dropped crown so the collision pickup can happen.
        second.transform.position = crown.transform.position;
        Engine.StepSeconds(0.1f);
        Hero.AllOnCrownTaken -= OnCrownTaken;

        Assert.Same(second, crowned);
        Assert.True(second.HeroStats.HaveCrown);
        Assert.False(crown.gameObject.activeSelf);
        // A Drop(true), as at the level start, destroys the carried crown. The destroyed object
        // then converts to false after one step.
        second.CrownCarrier.Drop(true);
        Engine.Step(1);
        Assert.False(second.CrownCarrier.HaveCrown());
        Assert.False(crown.gameObject);
        NoErrors();
    }

    [Fact]
    public void AHeroWalkingOnACoinPutsItInTheWallet()
    {
        Globals globals = NewGlobals();
        Hero hero = NewHero(Vector3.zero);
        // The coin is placed at the origin, where the hero stands. Its trigger collider lets the
        // hero walk into it.
        GameObject coin = new GameObject("Coin");
        coin.AddComponent<BoxCollider>().isTrigger = true;
        coin.AddComponent<Coin>();

        Engine.Step(3);

        // Three steps are enough for the pickup to add one coin to the wallet and one to the
        // hero's CoinTaken, and to destroy the coin.
        Assert.Equal(1, globals.Wallet.CoinCount);
        Assert.Equal(1, hero.HeroStats.CoinTaken);
        Assert.False(coin);
        NoErrors();
    }
}
