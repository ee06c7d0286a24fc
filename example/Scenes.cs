using System.Collections.Generic;
using System.Text.RegularExpressions;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The three scenes of the game, built in code as Unity would load them from the scene files:
/// the objects, the components the game finds, and the inspector values it reads. Each builder
/// runs as a building batch of the engine stand-in, so every object made here is blank: a missing
/// path found with transform.Find, a missing engine component and a null reference field are
/// filled in the way a saved scene would hold them. Nothing else is built.
/// </summary>
public static class Scenes
{
    public const string LogoScene = "logo";
    public const string LoadingScene = "loading";
    public const string GameScene = "game";

    /// <summary>Registers the builder of each scene with the engine stand-in.</summary>
    public static void Register()
    {
        PlayerLoop.RegisterScene(LogoScene, First);
        PlayerLoop.RegisterScene(LoadingScene, () => Loading());
        PlayerLoop.RegisterScene(GameScene, Game);
    }

    // ------------------------------------------------------------------------------------------
    // First scene: the logo, the disclaimer, and GotoScene, which loads the loading scene.
    // ------------------------------------------------------------------------------------------

    public static void First()
    {
        GameObject canvas = new GameObject("Canvas");

        GameObject logo = At(canvas, "Logo");
        logo.AddComponent<Image>();
        logo.AddComponent<LocalizedLogo>().Cn = Art("logo_cn");

        At(canvas, "Disclaimer").AddComponent<Disclaimer>();

        new GameObject("GotoScene").AddComponent<GotoScene>().sceneName = LoadingScene;
    }

    // ------------------------------------------------------------------------------------------
    // Loading scene: YJEngine first (its Awake adds the managers that DataStore.Awake reads the
    // tables through), DataStore with its loading screen, and HackCheck, the anti-tamper check.
    // ------------------------------------------------------------------------------------------

    /// <summary>
    /// Builds the loading scene. withHackCheck false leaves out HackCheck only, for tests and
    /// tries that begin behind the check; DataStore then never loads "game" by itself.
    /// </summary>
    public static void Loading(bool withHackCheck = true)
    {
        new GameObject("YJEngine").AddComponent<YJEngine>();

        GameObject canvas = new GameObject("LoadingCanvas");
        GameObject loading = At(canvas, "Loading");
        loading.AddComponent<Animator>();
        Label(At(loading, "Text"), "loading");

        new GameObject("DataStore").AddComponent<DataStore>().LoadingTr = loading.transform;

        if (withHackCheck)
        {
            GameObject warn = At(loading, "Warn");
            warn.AddComponent<Text>().text = "安装包校验失败，游戏即将退出。";
            // md5Checksum stays as the code leaves it.
            new GameObject("HackCheck").AddComponent<HackCheck>().warnText = warn;
        }
    }

    // ------------------------------------------------------------------------------------------
    // Game scene.
    // ------------------------------------------------------------------------------------------

    public static void Game()
    {
        // The pools come first: SoundManager, the expressions and IncrementTextMaster look them up
        // in Start, and a pool registers itself in Awake.
        GameObject world = new GameObject("World");
        GameObject scenery = At(world, "Scene");
        Animator sceneAnimator = scenery.AddComponent<Animator>();
        GameObject plain1 = At(scenery, "Plain1");
        GameObject plain2 = At(scenery, "Plain2");
        plain2.transform.localPosition = new Vector3(PlainWidth, 0f, 0f);
        Scroll(plain1);
        Scroll(plain2);
        GameObject fightEffect = At(scenery, "FightEffect");
        fightEffect.SetActive(false);
        Pool(At(world, "soldier-units"), "soldier-units");

        GameObject uiCamera = new GameObject("UICamera");
        Camera camera = uiCamera.AddComponent<Camera>();

        GameObject canvas = new GameObject("Canvas");
        GameObject incrementText = At(canvas, "IncrementText");
        Pool(At(incrementText, "increment-text"), "increment-text");

        GameObject sound = new GameObject("SoundManager");
        Pool(At(sound, "sounds"), "sounds");

        // Singletons that others use from their Awake or Start.
        new GameObject("GameMaster").AddComponent<GameMaster>();
        BuildSprites(new GameObject("Sprites").AddComponent<Sprites>());

        SoundManager soundManager = sound.AddComponent<SoundManager>();
        soundManager.source = sound.AddComponent<AudioSource>();
        soundManager.ButtonCollectSound = At(sound, "ButtonCollectSound").AddComponent<AudioSource>();
        soundManager.ButtonClickSound = At(sound, "ButtonClickSound").AddComponent<AudioSource>();
        soundManager.ButtonSwapSound = At(sound, "ButtonSwapSound").AddComponent<AudioSource>();
        soundManager.VitorySound = At(sound, "VitorySound").AddComponent<AudioSource>();
        soundManager.HornSound = At(sound, "HornSound").AddComponent<AudioSource>();
        soundManager.MainScene = new AudioClip("main");
        soundManager.Fights = new AudioClip("fight");
        // Each one-shot source holds its own clip.
        soundManager.ButtonCollectSound.clip = new AudioClip("collect");
        soundManager.ButtonClickSound.clip = new AudioClip("click");
        soundManager.ButtonSwapSound.clip = new AudioClip("swap");
        soundManager.VitorySound.clip = new AudioClip("victory");
        soundManager.HornSound.clip = new AudioClip("horn");

        // appsecret stays empty: the code holds no secret.
        new GameObject("ClansNetwork").AddComponent<ClansNetwork>();
        // The payment SDK calls back by this exact name.
        new GameObject("SdkManager").AddComponent<SdkManager>();

        // The scenery and what moves on it.
        world.AddComponent<FightExpression>().FightEffect = fightEffect.transform;
        world.AddComponent<HumanExpression>();
        world.AddComponent<BuildingExpression>();
        world.AddComponent<ResourceExpression>();
        ForthPlain forthPlain = scenery.AddComponent<ForthPlain>();
        forthPlain.Plain1 = plain1.transform;
        forthPlain.Plain2 = plain2.transform;
        incrementText.AddComponent<IncrementTextMaster>().UiCamera = camera;

        new GameObject("EscManager").AddComponent<EscManager>();

        // The UI.
        GameObject background = At(canvas, "Background");
        Animator backgroundAnimator = background.AddComponent<Animator>();

        BuildPanels(canvas);
        BuildTopPanel(canvas);
        BuildPanelSwitcher(canvas, sceneAnimator, backgroundAnimator);
        BuildLogBar(At(canvas, "LogBar"));
        BuildMenu(At(canvas, "Menu"));
        BuildPopups(canvas);

        MobsSpawner mobs = At(canvas, "MobsSpawner").AddComponent<MobsSpawner>();
        mobs.root = canvas.transform;

        new GameObject("TutorialManager").AddComponent<TutorialManager>();

        // The YJ UI root (YJUIManager.GetUIRoot).
        GameObject yjui = new GameObject("YJUI");
        At(yjui, "Hud");
        At(yjui, "UI/Normal");
        At(yjui, "UI/Cover");
        At(yjui, "UI/Overlay");
    }

    // The ten content panels and the production panel. Every panel but Production starts hidden;
    // each loads its content prefab under "Content" on its first Show, behind "Loading".
    static void BuildPanels(GameObject canvas)
    {
        GameObject production = At(canvas, "ProductionPanel");
        // The click button: one click gathers food, stone and wood (GameMaster.Increse).
        At(production, "Content/Food").AddComponent<IncrementButton>();
        production.AddComponent<ProductionPanel>();

        Panel<PopulationPanel>(canvas, "PopulationPanel");
        Panel<BuildingPanel>(canvas, "BuildingPanel");
        Panel<UpgradePanel>(canvas, "UpgradePanel");
        Panel<DeityPanel>(canvas, "DeityPanel");
        Panel<ConquestPanel>(canvas, "ConquestPanel");
        Panel<TradePanel>(canvas, "TradePanel");
        GameObject help = Panel<HelpPanel>(canvas, "HelpPanel");
        Panel<ClansPanel>(canvas, "ClansPanel");
        Panel<AchievementsPanel>(canvas, "AchievementsPanel");
        Panel<RankPanel>(canvas, "RankPanel");

        BuildStatistics(At(help, "Content/Statistics"));
    }

    static GameObject Panel<T>(GameObject canvas, string name) where T : MonoBehaviour
    {
        GameObject panel = At(canvas, name);
        At(panel, "Content").SetActive(false);
        At(panel, "Loading").SetActive(false);
        panel.AddComponent<T>();
        return panel;
    }

    // The statistics page of the help panel: a localized caption and a value per row.
    static void BuildStatistics(GameObject stats)
    {
        Label(At(stats, "Title"), "statistics");
        Stat<Stat_CivName>(stats, "CivName", "civnamelabel");
        Stat<Stat_KingName>(stats, "KingName", "kingnamelabel");
        Stat<Stat_CivType>(stats, "CivType", "civtypelabel");
        Stat<Stat_Population>(stats, "Population", "totalpop").Key = "current";
        Stat<Stat_Resource>(stats, "Land", "totalland").Key = "land";
        Stat<Stat_Happiness>(stats, "Happiness", "happiness", true);
        Stat<Stat_ClickLevels>(stats, "ClickLevels", "clicklevellabel");
        Stat<Stat_Achievement>(stats, "Achievement", "achievementgetlabel");
        Stat<Stat_Online>(stats, "Online", "onlinetime");
        Stat<Stat_Offline>(stats, "Offline", "offlinetimelabel");
        Stat<Stat_Clan>(stats, "Clan", "clan", true);
        Stat<Stat_Deity>(stats, "Deity", "deity", true);
        Stat<Stat_Trade>(stats, "Trade", "trade", true);
        Stat<Stat_Wonder>(stats, "Wonder", "wonder", true);
    }

    // A caption that has no colon of its own gets one appended.
    static T Stat<T>(GameObject stats, string row, string caption, bool appendColon = false) where T : MonoBehaviour
    {
        Label(At(stats, row + "/Label"), caption).AppendColon = appendColon;
        return At(stats, row + "/Value").AddComponent<T>();
    }

    // The top bar: level, enemies, offline efficiency and the resource labels, with the groups
    // that TopPanel shows per panel.
    static void BuildTopPanel(GameObject canvas)
    {
        GameObject top = At(canvas, "TopPanel");
        GameObject background = At(top, "Background");

        At(top, "Level").AddComponent<Level>();

        GameObject enemies = At(top, "EnemyArea");
        for (int i = 1; i <= 4; i++)
        {
            GameObject enemy = At(enemies, "enemy" + i);
            At(enemy, "DescPanel").SetActive(false);
            enemy.AddComponent<EnemyItem>();
        }
        enemies.AddComponent<EnemyArea>();

        At(top, "OfflineEfficiency").AddComponent<OfflineEfficiency>();

        // Always shown: the three gathered resources with their net rates, gold and diamonds.
        GameObject basic = At(top, "Resources");
        foreach (string key in new[] { "food", "wood", "stone" })
        {
            Resource(basic, key);
            At(basic, key + "Net").AddComponent<NetResourceLabel>().Key = key;
        }
        Resource(basic, "gold");
        Resource(basic, "diamond");

        GameObject goodsBar = At(top, "Goods");
        foreach (string key in new[] { "skins", "herbs", "ore", "leather", "metal", "piety" })
        {
            Resource(goodsBar, key);
        }

        GameObject population = At(top, "Population");
        foreach (string key in new[] { "current", "cats", "corpses", "graves", "totalsick" })
        {
            At(population, key).AddComponent<PopulationLabel>().Key = key;
        }
        At(population, "Unemployed").AddComponent<UnemployLabel>();
        At(population, "Happiness").AddComponent<HappinessLabel>();
        At(population, "Tabs/Specialist").AddComponent<CareerTab>();
        AmountRow(population, AmountType.Population);

        GameObject buildings = At(top, "Buildings");
        foreach (string key in new[] { "land", "freeland", "building" })
        {
            Resource(buildings, key);
        }
        // The progress of the wonder under construction.
        At(buildings, "Wonder").AddComponent<WonderLabel>();
        Tab(buildings, "House", BuildingTabType.House);
        Tab(buildings, "Warehouse", BuildingTabType.Warehouse);
        Tab(buildings, "Specialist", BuildingTabType.Specialist);
        Tab(buildings, "Conquest", BuildingTabType.Conquest);
        Tab(buildings, "Wonder", BuildingTabType.Wonder);
        AmountRow(buildings, AmountType.Building);

        GameObject army = At(top, "Army");
        Resource(army, "trophies");
        Resource(army, "skulls");
        AmountRow(army, AmountType.Conquest);

        TopPanel topPanel = top.AddComponent<TopPanel>();
        Transform g = goodsBar.transform, p = population.transform, b = buildings.transform, a = army.transform;
        topPanel.AllTransforms = new[] { g, p, b, a };
        topPanel.ProductionTransforms = new[] { g };
        topPanel.PopulationTransforms = new[] { p };
        topPanel.BuildingTransforms = new[] { g, b };
        topPanel.UpgradeTransforms = new[] { g };
        topPanel.DietyTransforms = new[] { g };
        topPanel.ConquestTransforms = new[] { a };
        topPanel.TradeTransforms = new[] { g };
        topPanel.HelpTransforms = new Transform[0];
        topPanel.Background = (RectTransform)background.transform;
        topPanel.Enemy = (RectTransform)enemies.transform;
    }

    static void Resource(GameObject parent, string key)
    {
        At(parent, key).AddComponent<ResourceLabel>().Key = key;
    }

    // The click-amount selector: its buttons with their labels.
    static void AmountRow(GameObject parent, AmountType type)
    {
        GameObject row = At(parent, "Amount");
        foreach (string button in new[] { "1x", "10x", "100x", "1000x", "max" })
        {
            At(row, button + "/Text").AddComponent<Text>().text = button;
        }
        row.AddComponent<Amount>().Type = type;
    }

    static void Tab(GameObject parent, string name, BuildingTabType type)
    {
        At(parent, "Tabs/" + name).AddComponent<BuildingTab>().Type = type;
    }

    // The bottom tabs, one per PanelType, and the holder the tutorial puts in a lifted tab's place.
    static void BuildPanelSwitcher(GameObject canvas, Animator sceneAnimator, Animator backgroundAnimator)
    {
        GameObject switcherObject = At(canvas, "PanelSwitcher");
        var buttons = new List<PanelButton>();
        var tabs = new[]
        {
            new KeyValuePair<PanelType, string>(PanelType.Production, "mainpage"),
            new KeyValuePair<PanelType, string>(PanelType.Population, "population"),
            new KeyValuePair<PanelType, string>(PanelType.Building, "building"),
            new KeyValuePair<PanelType, string>(PanelType.Upgrade, "upgrade"),
            new KeyValuePair<PanelType, string>(PanelType.Deity, "deity"),
            new KeyValuePair<PanelType, string>(PanelType.Conquest, "conquest"),
            new KeyValuePair<PanelType, string>(PanelType.Trade, "trade"),
            new KeyValuePair<PanelType, string>(PanelType.Help, "help"),
            new KeyValuePair<PanelType, string>(PanelType.Clans, "clan"),
            new KeyValuePair<PanelType, string>(PanelType.Achievements, "achievement"),
            new KeyValuePair<PanelType, string>(PanelType.Rank, "rank"),
        };
        foreach (var tab in tabs)
        {
            GameObject buttonObject = At(switcherObject, tab.Key.ToString());
            buttonObject.AddComponent<Image>();
            buttonObject.AddComponent<Button>();
            Label(At(buttonObject, "Text"), tab.Value);
            At(buttonObject, "Hint").SetActive(false);
            PanelButton button = buttonObject.AddComponent<PanelButton>();
            button.Type = tab.Key;
            buttons.Add(button);
        }
        At(switcherObject, "Hoder").SetActive(false);

        PanelSwitcher switcher = switcherObject.AddComponent<PanelSwitcher>();
        switcher.SceneAnimator = sceneAnimator;
        switcher.BackgroundAnimator = backgroundAnimator;
        switcher.PanelButtons = buttons;
    }

    // The game log ticker: its Text children are its pool.
    static void BuildLogBar(GameObject logBar)
    {
        for (int i = 1; i <= 5; i++)
        {
            At(logBar, "Log" + i).AddComponent<Text>();
        }
        LogBar bar = logBar.AddComponent<LogBar>();
        bar.InitPos = -720f;
        bar.ShowPos = 20f;
        bar.HidePos = 720f;
    }

    static void BuildMenu(GameObject menu)
    {
        At(menu, "HelpButton").AddComponent<HelpButton>();
        At(menu, "AboutButton").AddComponent<AboutButton>();
        At(menu, "RenameButton").AddComponent<RenameButton>();
        At(menu, "GiftButton").AddComponent<GiftButton>();
        At(menu, "MoreGameButton").AddComponent<MoreGameButton>();
        GameObject soundButton = At(menu, "SoundButton");
        soundButton.AddComponent<Image>();
        SoundButton sound = soundButton.AddComponent<SoundButton>();
        sound.OnSprite = Art("sound_on");
        sound.OffSprite = Art("sound_off");
    }

    // Popups, the dialog, the tutorial overlay and the offline overlay; each starts closed.
    static void BuildPopups(GameObject canvas)
    {
        Popup<AchievementGetPanel>(canvas, "AchievementGetPanel");
        Popup<AboutPanel>(canvas, "AboutPanel");

        GameObject gift = At(canvas, "GiftPanel");
        GameObject giftContent = At(gift, "Content");
        for (int i = 1; i <= 6; i++)
        {
            At(giftContent, "Container/Texts/Text" + i).AddComponent<GiftLocalizedLabel>().Key = "gifttext" + i;
        }
        giftContent.SetActive(false);
        gift.AddComponent<GiftPanel>();

        Popup<RenamePanel>(canvas, "RenamePanel");
        Popup<PlunderResult>(canvas, "PlunderResult");

        GameObject flags = At(canvas, "FlagPanel");
        GameObject flagContent = At(flags, "Content");
        for (int i = 1; i <= FlagCount; i++)
        {
            // The object name is the flag id.
            At(flagContent, i.ToString()).AddComponent<FlagButton>();
        }
        flagContent.SetActive(false);
        flags.AddComponent<FlagPanel>();

        GameObject plunderLoading = At(canvas, "PlunderLoading");
        plunderLoading.SetActive(false);
        plunderLoading.AddComponent<PlunderLoading>();

        // Dialog: its close, ok and cancel buttons are wired in the inspector.
        GameObject dialogObject = At(canvas, "Dialog");
        GameObject alert = At(dialogObject, "Alert");
        GameObject confirm = At(dialogObject, "Confirm");
        Dialog dialog = dialogObject.AddComponent<Dialog>();
        At(alert, "Container/Confirm").AddComponent<Button>().onClick.AddListener(dialog.OnAlertClose);
        At(alert, "Container/Close").AddComponent<Button>().onClick.AddListener(dialog.OnAlertClose);
        At(confirm, "Container/Confirm").AddComponent<Button>().onClick.AddListener(dialog.OnConfirmOk);
        At(confirm, "Container/Cancel").AddComponent<Button>().onClick.AddListener(dialog.OnConfirmCancel);
        At(confirm, "Container/Close").AddComponent<Button>().onClick.AddListener(dialog.OnConfirmClose);

        Popup<TutorialPanel>(canvas, "TutorialPanel");
        Popup<OfflineManager>(canvas, "OfflineManager");
    }

    static void Popup<T>(GameObject canvas, string name) where T : MonoBehaviour
    {
        GameObject popup = At(canvas, name);
        At(popup, "Content").SetActive(false);
        popup.AddComponent<T>();
    }

    // ------------------------------------------------------------------------------------------
    // Sprites: blank placeholder sprites under every name the game looks up. The names the data
    // tables hold are read from the tables themselves (loaded by the loading scene's YJEngine),
    // so they always match.
    // ------------------------------------------------------------------------------------------

    const int FlagCount = 6;
    const int ConquestCount = 12;
    static readonly string[] goods = { "food", "wood", "stone", "skins", "herbs", "ore", "leather", "metal", "piety", "gold", "diamond" };
    static readonly string[] soldierTypes = { "melee", "range", "fly", "angle" };
    static readonly Regex soldierUpgrade = new Regex("^(" + string.Join("|", soldierTypes) + ")[0-9]+$");

    static void BuildSprites(Sprites sprites)
    {
        var upgrade = new List<string>();
        var fightUnit = new List<string>(soldierTypes);
        var building = new List<string> { "altar" };
        var human = new List<string>();
        var trade = new List<string>();
        var conquest = new List<string>();
        var flag = new List<string>();

        foreach (string key in Rows("upgrade"))
        {
            string sprite = Cell("upgrade", key, "sprite");
            (soldierUpgrade.IsMatch(key) ? fightUnit : upgrade).Add(sprite);
        }
        foreach (string key in Rows("fightunit"))
        {
            fightUnit.Add(Cell("fightunit", key, "sprite"));
        }
        foreach (string key in Rows("building"))
        {
            if (!key.Contains("altar")) building.Add(key);
        }
        foreach (string key in Rows("jobs"))
        {
            human.Add(Cell("jobs", key, "sprite"));
        }
        foreach (string key in Rows("trade"))
        {
            trade.Add(Cell("trade", key, "sprite"));
        }
        for (int i = 1; i <= ConquestCount; i++) conquest.Add(i.ToString());
        for (int i = 1; i <= FlagCount; i++) flag.Add(i.ToString());

        sprites.UpgradeSprites = Art(upgrade);
        sprites.ResourceSprites = Art(goods);
        sprites.FlagSprites = Art(flag);
        sprites.HumanSprites = Art(human);
        sprites.BuildingSprites = Art(building);
        sprites.FightUnitSprites = Art(fightUnit);
        sprites.TradeSprites = Art(trade);
        sprites.ConquestSprites = Art(conquest);
    }

    static IEnumerable<string> Rows(string table)
    {
        return YJDataManager.Instance.GetWholeTable(table).Keys;
    }

    static string Cell(string table, string key, string column)
    {
        return YJDataManager.Instance.GetString(table, key, column);
    }

    // One placeholder per distinct, non-empty name, in first-seen order.
    static Sprite[] Art(IEnumerable<string> names)
    {
        var seen = new HashSet<string>();
        var list = new List<Sprite>();
        foreach (string n in names)
        {
            if (string.IsNullOrEmpty(n) || !seen.Add(n)) continue;
            list.Add(Art(n));
        }
        return list.ToArray();
    }

    static Sprite Art(string name)
    {
        return new Sprite(name);
    }

    // ------------------------------------------------------------------------------------------
    // Helpers.
    // ------------------------------------------------------------------------------------------

    const float PlainWidth = 7.68f;

    // The object at path under parent; missing parts are made blank (the batch's Find rule).
    static GameObject At(GameObject parent, string path)
    {
        return parent.transform.Find(path).gameObject;
    }

    static LocalizedLabel Label(GameObject go, string key)
    {
        LocalizedLabel label = go.AddComponent<LocalizedLabel>();
        label.Key = key;
        return label;
    }

    static void Pool(GameObject go, string name)
    {
        go.AddComponent<SpawnPool>().poolName = name;
    }

    // The two plains scroll left and wrap around, one plain width apart.
    static void Scroll(GameObject plain)
    {
        BackgroundScroll scroll = plain.AddComponent<BackgroundScroll>();
        scroll.LeftMost = -PlainWidth;
        scroll.ResetLeft = PlainWidth;
        scroll.Speed = 0.3f;
    }
}
