// The in-game HUD: the hero's panel and the canvas's coins, continues, time and notification panels,
// with the health and ammo shown over the hero, follow the game's events.
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Components;
using UnityEngine.UI;
using Xunit;
using static FightTests;

public class HudTests : EngineTest
{
    /// <summary>
    /// Child&lt;RectTransform&gt; gives the new object a RectTransform, the transform UI components
    /// lay out in, and T is added beside it.
    /// </summary>
    private static T Ui<T>(GameObject parent, string name) where T : Component => Child<RectTransform>(parent.transform, name).gameObject.AddComponent<T>();

    // A text whose LocalizeStringEvent writes its string in it, as the prefabs wire it.
    private static TextMeshProUGUI Localized(GameObject parent, string name)
    {
        var text = Ui<TextMeshProUGUI>(parent, name);
        // The tests read these texts, so an assertion sees whatever string the event delivers,
        // such as "HERO_MIKE" for the hero's name.
        text.gameObject.AddComponent<LocalizeStringEvent>().OnUpdateString.AddListener(s => text.text = s);
        return text;
    }

    private static GameObject PopTextPrefab()
    {
        // Each call builds a new prefab, with the text on the same object as the PopText.
        GameObject pop = Engine.NewPrefab("Pop text");
        pop.AddComponent<PopText>().Set("_text", pop.AddComponent<TextMeshProUGUI>());
        return pop;
    }

    private static ProgressBar Bar(GameObject parent, string name)
    {
        var slider = Ui<Slider>(parent, name);
        slider.fillRect = Ui<Image>(slider.gameObject, "Fill").rectTransform;
        // The CanvasGroup's alpha is what the idle test reads.
        return slider.gameObject.AddComponent<ProgressBar>().Set("_slider", slider).Set("_canvasGroup", slider.gameObject.AddComponent<CanvasGroup>());
    }

    // The hero prefab's own canvas (filled while the prefab is inactive): its health bar with the life amount, its ammo.
    private static void HeroCanvas(Hero h)
    {
        // Called from setUp while the hero is inactive, and it reads the _health field NewHero
        // already set, so the bar follows the same Health the hero uses.
        GameObject canvas = h.Get<GameObject>("_inGameCanvas");
        GameObject bar = Ui<RectTransform>(canvas, "Health bar").gameObject;
        ProgressBar progress = Bar(bar, "Bar");
        bar.AddComponent<HealthIndicator>().Set("_progressBar", progress).Set("_health", h.Get<Health>("_health"))
            .Set("_lifeAmountText", Ui<TextMeshProUGUI>(bar, "Life")).Set("_displayLifeAmountText", true);
        GameObject ammo = Ui<RectTransform>(canvas, "Weapon state").gameObject;
        ProgressBar reload = Bar(ammo, "Reload");
        // The ammo text holds the rounds as left/max, as in "3/3".
        ammo.AddComponent<HeroWeaponStateIndicator>().Set("_hero", h).Set("_reloadProgressBar", reload).Set("_text", Ui<TextMeshProUGUI>(ammo, "Ammo"));
    }

    // A player's panel: power, points, tooltip (crown or upgrade), name, portrait, indicator.
    private static InGameHeroPanel HeroPanel(GameObject parent, int index)
    {
        GameObject heroGo = Ui<RectTransform>(parent, "Hero panel " + index).gameObject;
        var crown = Ui<HeroCrownIndicator>(heroGo, "Crown");
        crown.Set("_image", crown.gameObject.AddComponent<Image>()).Set("_tweenEffectPlayer", crown.gameObject.AddComponent<TweenEffectsPlayer>());
        var upgrade = Ui<HeroAmeliorationUIOnSelect>(heroGo, "Upgrade");
        // Starts hidden, like the minimap panel in NewHud.
        upgrade.gameObject.SetActive(false);
        var name = Ui<InGameHeroName>(heroGo, "Name");
        var portrait = Ui<InGameHeroPortrait>(heroGo, "Portrait");
        return heroGo.AddComponent<InGameHeroPanel>().Set("_index", index).Set("_powerIconBig", Ui<PowerIconBig>(heroGo, "Power").Set("_powerText", Ui<TextMeshProUGUI>(heroGo, "Power text")))
            .Set("_heroPointsUI", Ui<HeroPointsUI>(heroGo, "Points").Set("_points", Localized(heroGo, "Points text")))
            .Set("_heroTooltip", Ui<InGameHeroTooltip>(heroGo, "Tooltip").Set("_crownIndicator", crown).Set("_text", Localized(heroGo, "Tooltip text")).Set("_heroAmeliorationUIOnSelect", upgrade))
            .Set("_heroName", name.Set("_text", Localized(heroGo, "Name text")))
            .Set("_heroPortrait", portrait.Set("_backgroundImage", portrait.gameObject.AddComponent<Image>()).Set("_mainImage", Ui<Image>(heroGo, "Portrait image")))
            .Set("_heroIndicator", Ui<Image>(heroGo, "Indicator"));
    }

    // The game scene's HUD canvas: two players' panels, the coins, continues and time panels, the notifications.
    private static InGameCanvas NewHud(Level level)
    {
        GameObject uis = new GameObject("GlobalGameUIs");
        uis.SetActive(false); // its pause menu is not used here
        // Assigned while the UIs object is inactive, so none of its components wake.
        level.GlobalGameUIs = uis.AddComponent<GlobalGameUIs>().Set("_roomUISelecter", uis.AddComponent<RoomUISelecter>());
        // The root comes from New and is inactive, so every field below is set before the canvas
        // wakes.
        GameObject root = New<RectTransform>("InGameCanvas").gameObject; // held by the UIs in the scene
        GameObject panel = Ui<RectTransform>(root, "Panel").gameObject;

        var coins = Ui<InGameCoinsPanel>(panel, "Coins").Set("_coinImage", Ui<Image>(panel, "Coin")).Set("_cointText", Ui<TextMeshProUGUI>(panel, "Coin count"));
        Ui<InGameContinuePanel>(panel, "Continues").Set("_text", Ui<TextMeshProUGUI>(panel, "Continue count")).Set("_popTextPrefab", PopTextPrefab());
        Ui<InGameTimeText>(panel, "Time").Set("_currentTimeText", Ui<TextMeshProUGUI>(panel, "Current time")).Set("_timeLimitText", Ui<TextMeshProUGUI>(panel, "Time limit"));
        // The notifications are set on Globals directly, and the HUD test looks for pop texts
        // under this object.
        Globals.Instance.GlobalNotification = Ui<GlobalNotification>(root, "Notifications").Set("PopTextPrefab", PopTextPrefab());
        var minimap = Ui<MinimapControlPanel>(panel, "Minimap control");
        minimap.gameObject.SetActive(false);
        InGameCanvas canvas = root.AddComponent<InGameCanvas>().Set("_panel", panel).Set("_coinsPanel", coins).Set("_minimapControlPanel", minimap)
            .Set("_inGameHeroPanel", new[] { HeroPanel(panel, 0), HeroPanel(panel, 1) });
        // Activated only after the panels, coins and minimap are wired.
        root.SetActive(true);
        return canvas;
    }

    /// <summary>
    /// Searches inactive children too; Single fails when no part or more than one has that name, so
    /// names must be unique under the root.
    /// </summary>
    private static T Part<T>(Component root, string name) where T : Component => root.GetComponentsInChildren<T>(true).Single(t => t.name == name);

    private static string Text(Component root, string name) => Part<TMP_Text>(root, name).text;

    [Fact]
    public void TheHudFollowsItsHerosHealthAmmoCoinsContinuesTimeAndNotifications()
    {
        Level level = NewWorld();
        Globals globals = Globals.Instance;
        // Globals is already active from NewWorld, so these components wake as soon as they are
        // added.
        globals.Wallet = globals.gameObject.AddComponent<Wallet>();
        globals.ContinuesManager = globals.gameObject.AddComponent<ContinuesManager>();
        globals.GameTime = globals.gameObject.AddComponent<GameTime>();
        globals.Set("_damagePopTextFactory", New<PopTextFactory>("Pop texts").Set("_prefab", PopTextPrefab()));
        // The factory came from New inactive and is activated once its prefab is set.
        globals.DamagePopTextFactory.gameObject.SetActive(true);
        var info = ScriptableObject.CreateInstance<HeroInfo>();
        info.Name = new LocalizedString("Heroes", "HERO_MIKE");
        // The info, rank and canvas are set in setUp, before the hero wakes.
        Hero hero = NewHero(setUp: h => { h.Set("_heroInfo", info); h.HeroRank = h.gameObject.AddComponent<HeroRank>(); HeroCanvas(h); });
        // The HUD is built after the hero exists.
        InGameCanvas hud = NewHud(level);
        Engine.Step(1);
        InGameHeroPanel panel = hud.InGameHeroPanels[0], noHero = hud.InGameHeroPanels[1];
        Image portrait = Part<Image>(panel, "Portrait image");
        TMP_Text life = Part<TMP_Text>(hero, "Life"), ammo = Part<TMP_Text>(hero, "Ammo");
        Assert.Equal("HERO_MIKE", Text(panel, "Name text"));
        Assert.False(Part<InGameHeroPortrait>(noHero, "Portrait").gameObject.activeSelf, "no second player: its panel hides its parts");
        Assert.Equal("100 / 100", life.text);
        Assert.Contains("3/3", ammo.text);
        Assert.Equal("0", Text(hud, "Coin count"));

        // 100 − 20 gives "80 / 100", and the portrait turns red until 0.6 s later it is white
        // again.
        hero.Health.RemoveLife(20);
        Assert.Equal("80 / 100", life.text);
        Assert.Equal(Color.red, portrait.color);
        Engine.StepSeconds(0.6f);
        Assert.Equal(Color.white, portrait.color);

        // One shot leaves 2 of 3 rounds.
        Actions(hero).Shoot.Press();
        Actions(hero).Shoot.Release();
        Engine.Step(1);
        Assert.Contains("2/3", ammo.text);

        // The coin stays at the origin, where the hero stands, and three frames let its trigger
        // meet the hero's collider.
        var coin = new GameObject("Coin"); // dropped where the hero stands
        coin.AddComponent<BoxCollider>().isTrigger = true;
        coin.AddComponent<Coin>();
        Engine.Step(3);
        Assert.Equal("1", Text(hud, "Coin count"));

        // Two continues give the count text; the pop text in the notifications appears a frame
        // later with the CONTINUE_ADDED key as its text.
        globals.ContinuesManager.AddGlobalContinue(2);
        Assert.Equal(" 2<sprite=7 tint>", Text(hud, "Continue count"));
        Engine.Step(1);
        Assert.Contains(globals.GlobalNotification.GetComponentsInChildren<PopText>(), p => p.Text.text == "CONTINUE_ADDED");

        Engine.StepSeconds(1f);
        // The time reads as hours, minutes and seconds.
        Assert.Equal("00:00:01", Text(hud, "Current time"));
        Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
    }

    [Fact]
    public void ABarLeftUnchangedLongerThanItsIdleTimeShowsItsIdleAlpha()
    {
        var canvas = new GameObject("Canvas");
        // The canvas is inactive, so the bar's idle time is set before it wakes.
        canvas.SetActive(false);
        // An idle time of 1 s, so after 1.5 s without change the bar goes idle.
        ProgressBar bar = Bar(canvas, "Bar").Set("_timeBeforeTransparentIfNotChange", 1f);
        canvas.SetActive(true);
        CanvasGroup group = bar.GetComponent<CanvasGroup>();
        // 0.7 is not set in this test: it is the bar's own idle alpha.
        Assert.Equal(0.7f, group.alpha); // it starts with no change

        bar.SetValue(0.5f);
        // A change brings the alpha to 1 at once.
        Assert.Equal(1f, group.alpha);
        Engine.StepSeconds(1.5f);

        Assert.Equal(0.7f, group.alpha);
    }
}
