/*
 * Each test opens a bottom-tab panel with GameTest.OpenPanel and checks what it built under the
 * loaded content object, by counting components of a given type and by asking which sub-areas are
 * shown. Content turns a panel type into that object's path, and Open, Count and Active are
 * path-based lookups over it. Every test calls GameTest.Start first and, where a panel depends on
 * player state, sets that state in DataStore before opening the panel so the build sees it. Most
 * tests finish by asserting GameTest.Errors() is empty. The last test spawns from named pools
 * instead of opening a panel.
 */
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The views: each of the ten panels opened from its bottom tab loads its content prefab, hides
    /// its loading cover and builds what its Show builds from the components it finds in the view;
    /// each pool spawns a prefab that carries its unit component.
    /// </summary>
    public class ViewTests
    {
        // The loaded content of a panel: "Canvas/<X>Panel/Content/<X>Content".
        static string Content(PanelType type)
        {
            // Example: if PanelPath gives "Canvas/RankPanel" and ContentNames gives "RankContent",
            // the result is "Canvas/RankPanel/Content/RankContent", the same string the tests pass
            // to Count and Active.
            return GameTest.PanelPath(type) + "/Content/" + GameTest.ContentNames[type];
        }

        static GameObject Open(PanelType type)
        {
            GameTest.OpenPanel(type);
            // Looked up after OpenPanel has returned, so the content must exist by then; callers
            // mostly ignore the result and rebuild the path with Content.
            return GameTest.Get(Content(type));
        }

        // How many T the object at path holds (itself and below, shown or not).
        static int Count<T>(string path)
        {
            // Passing true also counts inactive objects, so rows kept hidden still add to the
            // total, and a component on the object itself counts too.
            return GameTest.Get(path).GetComponentsInChildren<T>(true).Length;
        }

        static bool Active(string path)
        {
            // activeInHierarchy is false when any parent is inactive, so this reports whether the
            // object is really on screen, not only its own flag.
            return GameTest.Get(path).activeInHierarchy;
        }

        [Fact]
        public void PopulationPanelBuildsTheJobRowsAndItsCreateButtonMakesACitizen()
        {
            GameTest.Start();
            // Added after Start but before the panel opens, so both the panel build and the later
            // tap see the tent.
            DataStore.Instance.NewBuilding("tent", 1);
            string item = Content(PanelType.Population) + "/Item";

            Open(PanelType.Population);
            Assert.Equal(7, Count<HumanItem>(Content(PanelType.Population)));
            // The label read afterwards uses the same "Item" path, so the row's Amount text must
            // change with the population count.
            GameTest.Tap(item + "/IncreaseButton Group/IncreaseButton");

            Assert.Equal(1f, (float)DataStore.Instance.Population["current"]);
            Assert.Equal("1", GameTest.Read(item + "/Texts/Amount"));
            Assert.Empty(GameTest.Errors());
        }

        [Fact]
        public void BuildingPanelBuildsTheBuildingRowsAndTheWonderAreas()
        {
            GameTest.Start();
            string view = Content(PanelType.Building);

            Open(PanelType.Building);

            Assert.Equal(19, Count<BuildingItem>(view));
            // On a fresh start the test expects the area for beginning a wonder to be shown and
            // the in-progress area to be hidden.
            Assert.True(Active(view + "/Wonder/BuildArea"));
            Assert.False(Active(view + "/Wonder/BuildingArea"));
            Assert.Equal(9, Count<BonusButton>(view + "/Wonder/DoneArea/grid"));
            Assert.Equal(LocalizedText.Texts["notfinished"], GameTest.Read(view + "/MyWonder/notfinished"));
            Assert.Empty(GameTest.Errors());
        }

        [Fact]
        public void UpgradePanelBuildsTheUpgradeAndCompletedLists()
        {
            GameTest.Start();
            string view = Content(PanelType.Upgrade);

            Open(PanelType.Upgrade);

            Assert.Equal(58, Count<UpgradeItem>(view + "/Upgrade/Content"));
            Assert.Equal(62, Count<UpgradedItem>(view + "/Upgraded/Content"));
            Assert.True(Active(view + "/Upgrade/Content/skinning"));
            Assert.Empty(GameTest.Errors());
        }

        [Fact]
        public void DeityPanelShowsTheFourDeityChoicesOnceTheDeityUpgradeIsDone()
        {
            GameTest.Start();
            // Marked done before Open; the loop below then requires every choice to be a deity
            // choice and shown.
            DataStore.Instance.Upgrades["deity"] = 1;
            string view = Content(PanelType.Deity);

            Open(PanelType.Deity);

            foreach (UpgradeItem choice in GameTest.Get(view + "/Choices").GetComponentsInChildren<UpgradeItem>(true))
            {
                // Key is the assertion message, so a failure names the choice that broke the rule.
                Assert.True(choice.IsDeity && choice.gameObject.activeInHierarchy, choice.Key);
            }
            Assert.Equal(4, Count<UpgradeItem>(view + "/Choices"));
            Assert.Equal(4, Count<DeityTypePanel>(view));
            Assert.StartsWith(LocalizedText.Texts["deitybattle"] + " - ", GameTest.Read(view + "/Deities/Battle/Texts/Text"));
            Assert.Equal(12, Count<UpgradedItem>(view + "/Upgraded/Upgraded/Content"));
            Assert.Empty(GameTest.Errors());
        }

        [Fact]
        public void ConquestPanelBuildsFourSoldierRowsAndThirtyTwoSoldierUpgrades()
        {
            GameTest.Start();
            string view = Content(PanelType.Conquest);

            Open(PanelType.Conquest);

            Assert.Equal(4, Count<SoldierItem>(view + "/Conquest/Soldiers"));
            Assert.Equal(32, Count<UpgradeItem>(view + "/Upgrade"));
            Assert.Equal("standard", GameTest.Get(view + "/Standard").GetComponent<UpgradeItem>().Key);
            Assert.Empty(GameTest.Errors());
        }

        [Fact]
        public void TradePanelBuildsOneShopRowPerShownTradeRow()
        {
            GameTest.Start();
            int shown = 0;
            foreach (string key in YJDataManager.Instance.GetWholeTable("trade").Keys)
            {
                // Only rows whose "show" column is 1 count; other values leave the row out.
                if (YJDataManager.Instance.GetInt("trade", key, "show") == 1) shown++;
            }

            Open(PanelType.Trade);

            // Pins the data at four shown rows, so a table change fails here rather than on the
            // row comparison below.
            Assert.Equal(4, shown);
            Assert.Equal(shown, Count<ShopTradeItem>(Content(PanelType.Trade) + "/ContentArea/Trades"));
            Assert.Empty(GameTest.Errors());
        }

        [Fact]
        public void HelpPanelOpensOnItsHelpTabWithTheLogInTheConsole()
        {
            GameTest.Start();
            string view = Content(PanelType.Help);

            Open(PanelType.Help);
            // One extra frame runs before the console text is read.
            PlayerLoop.Step();

            Assert.Equal(GameMaster.Instance.LogString, GameTest.Read(view + "/Console/Panel/Panel/Text"));
            // A tab's page is moved off the screen while the tab is off.
            var hidden = new Vector2(-2000f, -2000f);
            // The console tab must sit at the off-screen spot and the help tab must not, which
            // means the help tab is the one open.
            Assert.Equal(hidden, ((RectTransform)GameTest.Get(view + "/Console").transform).anchoredPosition);
            Assert.NotEqual(hidden, ((RectTransform)GameTest.Get(view + "/Help").transform).anchoredPosition);
            Assert.Empty(GameTest.Errors());
        }

        [Fact]
        public void ClansPanelShowsOnlyTheClansUpgradeWhileItIsMissing()
        {
            GameTest.Start();
            string view = Content(PanelType.Clans);

            Open(PanelType.Clans);

            // Of the four areas, only the clans list may be shown.
            Assert.True(Active(view + "/Clans"));
            Assert.False(Active(view + "/NoNetwork"));
            Assert.False(Active(view + "/Creation"));
            Assert.False(Active(view + "/MyClan"));
            Assert.Empty(GameTest.Errors());
        }

        [Fact]
        public void AchievementsPanelBuildsOneRowPerAchievement()
        {
            GameTest.Start();

            Open(PanelType.Achievements);

            Assert.Equal(34, Count<AchievementItem>(Content(PanelType.Achievements) + "/AchievementContent/Content"));
            Assert.Empty(GameTest.Errors());
        }

        [Fact]
        public void RankPanelShowsTheFirstTimeViewToAPlayerWithoutAKingName()
        {
            GameTest.Start();
            string view = Content(PanelType.Rank);

            Open(PanelType.Rank);

            Assert.True(Active(view + "/FirstTime"));
            Assert.False(Active(view + "/NoNetwork"));
            Assert.False(Active(view + "/Rank"));
            // The rank area is hidden, yet its ten rows are still found, because Count includes
            // inactive objects.
            Assert.Equal(10, Count<DevelopmentRankItem>(view + "/Rank/Development/RankItems"));
            Assert.Empty(GameTest.Errors());
        }

        [Fact]
        public void EachPoolSpawnsAPrefabCarryingItsComponent()
        {
            GameTest.Start();
            // The building, fight, human and resource units all come from this one pool, picked by
            // prefab name.
            SpawnPool units = PoolManager.Pools["soldier-units"];

            Assert.NotNull(units.Spawn("building").GetComponent<BuildingUnit>());
            Assert.NotNull(units.Spawn("fightunit").GetComponent<FightUnit>());
            // Beyond the component being present, its Colors must hold at least one entry.
            Assert.NotEmpty(units.Spawn("human").GetComponent<HumanUnit>().Colors);
            Assert.NotNull(units.Spawn("resources").GetComponent<ResourceUnit>());
            // The increment prefab must hold exactly one Text, counting inactive ones.
            Assert.Single(PoolManager.Pools["increment-text"].Spawn("ResourceIncrement").GetComponentsInChildren<Text>(true));
            // Spawning by the click AudioSource returns an AudioSource; the test requires it to
            // carry the same clip as the button-click sound.
            Assert.Equal(SoundManager.Instance.ButtonClickSound.clip, PoolManager.Pools["sounds"].Spawn(SoundManager.Instance.ButtonClickSound).clip);
        }
    }
}
