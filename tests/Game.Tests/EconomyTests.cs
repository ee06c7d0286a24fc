/*
 * Plays the economy from the player's side: taps on buttons found by scene path, frame and tick
 * steps through PlayerLoop, and reads of the labels in the top panel and the other panels. Each
 * test starts with StartPastTutorial and then seeds DataStore.Instance with buildings, citizens,
 * jobs and stocks before opening a panel. Ticks runs whole seconds of game time and then two
 * frames for the labels, while UntilServerAnswers steps with almost no game time so a server reply
 * can land without a tick running. Tests that time a batch or finish one with gold run inside
 * GameTest.StartServer. Unemployed and Gain build expected text from LocalizedText, so the asserts
 * follow whatever those texts hold.
 */
using System;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Gathering, the one-second tick, levels, exchange, citizens, workers, buildings and research,
    /// run from the player's taps in the game scene (or the game's own tick) and read from what the
    /// player sees.
    /// </summary>
    public class EconomyTests
    {
        /// <summary>
        /// Path prefixes end in a slash so a child name can be appended; Plus and Minus are
        /// suffixes for a row's increase and decrease buttons.
        /// </summary>
        const string Top = "Canvas/TopPanel/";
        const string Pop = "Canvas/PopulationPanel/Content/PopulationContent/";
        const string Build = "Canvas/BuildingPanel/Content/BuildingContent/";
        const string Research = "Canvas/UpgradePanel/Content/UpgradeContent/";
        const string Exchange = "Canvas/TradePanel/Content/TradeContent/ContentArea/Exchange/";
        const string Plus = "/IncreaseButton Group/IncreaseButton";
        const string Minus = "/DecreaseButton Group/DecreaseButton";

        /// <summary>
        /// Reads DataStore.Instance on each use instead of caching it, so it follows whatever
        /// instance GameTest.Start leaves in place.
        /// </summary>
        static DataStore Store { get { return DataStore.Instance; } }

        [Fact]
        public void TapToGatherAddsTheClickAmountUpToTheCapsWithFloatingTextFiguresAndLoggedDrops()
        {
            StartPastTutorial();
            // The drop chance the upgrades raise, at its top: every tap finds skins, herbs and ore.
            foreach (string key in new[] { "food", "wood", "stone" })
            {
                // Setting the chance to 1 for each gathered resource makes the drops certain, so
                // the test does not depend on luck.
                Store.ResourceSpecialChance[key] = 1f;
            }

            GameTest.Tap(ProductionPanel.GetClickResourceButton().gameObject);
            PlayerLoop.Step();

            // One tap adds 1 to each figure: food 60 to 61, wood and stone 20 to 21, and each
            // dropped good 10 to 11.
            Assert.Equal("61", GameTest.Read(Top + "Resources/food"));
            Assert.Equal("21", GameTest.Read(Top + "Resources/wood"));
            Assert.Equal("21", GameTest.Read(Top + "Resources/stone"));
            Assert.Equal("11", GameTest.Read(Top + "Goods/skins"));
            Assert.Equal("11", GameTest.Read(Top + "Goods/herbs"));
            Assert.Equal("11", GameTest.Read(Top + "Goods/ore"));
            Assert.Equal(new[] { Gain(1, 1, 1) }, FloatingTexts());
            Assert.Equal(3, Shown<ResourceUnit>("World"));
            Assert.True(Logged("foundskins") && Logged("foundherbs") && Logged("foundore"), GameMaster.Instance.LogString);

            // At its cap a resource gathers nothing more.
            PlayerLoop.StepSeconds(0.6f);
            Store.Resources["food"] = 200f;
            GameTest.Tap(ProductionPanel.GetClickResourceButton().gameObject);
            PlayerLoop.Step();
            Assert.Equal("<color=red>200</color>", GameTest.Read(Top + "Resources/food"));
            Assert.Equal("22", GameTest.Read(Top + "Resources/wood"));
            Assert.Equal(new[] { Gain(0, 1, 1) }, FloatingTexts());
        }

        [Fact]
        public void TheTickProducesFeedsConvertsSkinsOreAndClericsAndStarvesWithoutFood()
        {
            StartPastTutorial();
            // The population labels start once their bar has been shown.
            GameTest.OpenPanel(PanelType.Population);
            GameTest.OpenPanel(PanelType.Production);
            Store.NewBuilding("tent", 41);
            Store.NewBuilding("tannery", 1);
            Store.NewBuilding("smithy", 1);
            Store.NewBuilding("temple", 20);
            Store.NewUnemployed(41);
            Work("farmers", 10);
            Work("woodcutters", 2);
            Work("miners", 5);
            Work("tanners", 2);
            Work("blacksmiths", 2);
            Work("clerics", 20);

            // Every one of the 41 citizens has a job: 10 + 2 + 5 + 2 + 2 + 20 = 41.
            Ticks(1);

            // 10 farmers grow 12 and 41 eat; 2 woodcutters cut 1 wood; 5 miners quarry 1 stone;
            // 2 tanners and 2 blacksmiths turn 1 skin and 1 ore into leather and metal; 20 clerics
            // pray 1 piety.
            Assert.Equal("31", GameTest.Read(Top + "Resources/food"));
            Assert.Equal("21", GameTest.Read(Top + "Resources/wood"));
            Assert.Equal("21", GameTest.Read(Top + "Resources/stone"));
            Assert.Equal("9", GameTest.Read(Top + "Goods/skins"));
            Assert.Equal("11", GameTest.Read(Top + "Goods/leather"));
            Assert.Equal("9", GameTest.Read(Top + "Goods/ore"));
            Assert.Equal("11", GameTest.Read(Top + "Goods/metal"));
            Assert.Equal("11", GameTest.Read(Top + "Goods/piety"));

            // The third second the food runs out: one citizen starves.
            Ticks(2);
            Assert.Equal("0", GameTest.Read(Top + "Resources/food"));
            Assert.True(Logged("starve"), GameMaster.Instance.LogString);
            GameTest.OpenPanel(PanelType.Population);
            Assert.Equal("40", GameTest.Read(Top + "Population/current"));
            Assert.Equal("1", GameTest.Read(Top + "Population/corpses"));
        }

        /// <summary>
        /// Gold starts at 10; the 49 taps stay on level 1, and the fiftieth reaches level 2 and
        /// adds its 10 gold, giving 20.
        /// </summary>
        [Fact]
        public void EnoughTapsRaiseTheLevelAndAddItsGold()
        {
            StartPastTutorial();
            GameObject button = ProductionPanel.GetClickResourceButton().gameObject;
            // The exp table: level 2 at 50 clicks, with 10 gold.
            for (int i = 0; i < 49; i++)
            {
                GameTest.Tap(button);
            }
            Assert.Equal("1", GameTest.Read(Top + "Level/Progress/Star/Text"));
            Assert.Equal("10", GameTest.Read(Top + "Resources/gold"));

            GameTest.Tap(button);
            PlayerLoop.Step();

            Assert.Equal("2", GameTest.Read(Top + "Level/Progress/Star/Text"));
            Assert.Equal("20", GameTest.Read(Top + "Resources/gold"));
            // The level-up log is formatted with the gold it gave, 10.
            Assert.Contains(string.Format(LocalizedText.Texts["levelup"], 10), GameMaster.Instance.LogString);
        }

        [Fact]
        public void EachGoldExchangesForResourcesAndWithoutGoldTheShopPromptOpens()
        {
            StartPastTutorial();
            GameTest.OpenPanel(PanelType.Trade);
            // Each gold buys 10 of a resource: ten taps turn 20 wood into 120 and spend all 10
            // gold.
            Assert.Equal("+10", GameTest.Read(Exchange + "Amount"));

            for (int i = 0; i < 10; i++)
            {
                GameTest.Tap(Exchange + "wood");
            }
            PlayerLoop.Step();
            Assert.Equal("120", GameTest.Read(Top + "Resources/wood"));
            Assert.Equal("0", GameTest.Read(Top + "Resources/gold"));

            // The eleventh tap has no gold to spend, so wood stays at 120 and the confirm dialog
            // opens with the no-gold text.
            GameTest.Tap(Exchange + "wood");
            PlayerLoop.Step();
            Assert.Equal("120", GameTest.Read(Top + "Resources/wood"));
            Assert.True(GameTest.Get("Canvas/Dialog/Confirm").activeSelf);
            Assert.Equal(LocalizedText.Texts["insufficientgoldegame"], GameTest.Read("Canvas/Dialog/Confirm/Container/Text"));
        }

        [Fact]
        public void RecruitingSpendsFoodOneAtOnceOrABatchOnATimerThatGoldFinishesUpToTheHousingCap()
        {
            using (GameTest.StartServer())
            {
                StartPastTutorial();
                Store.NewBuilding("tent", 11);
                GameTest.OpenPanel(PanelType.Population);
                string create = Pop + "Item";
                // Eleven tents give a population cap of 11, shown in the recruit row's
                // description.
                Assert.Equal(string.Format(LocalizedText.Texts["populationcap"], 11), GameTest.Read(create + "/Texts/Desc"));

                // One tick before the tap lets the recruit button refresh; one citizen costs 20
                // food, 60 to 40.
                Ticks(1);
                GameTest.Tap(create + Plus);
                PlayerLoop.Step();
                Assert.Equal("40", GameTest.Read(Top + "Resources/food"));
                Assert.Equal(Unemployed(1), GameTest.Read(Top + "Population/Unemployed"));
                Assert.Equal(1, Shown<HumanUnit>("World"));

                // Ten at a time: 200 food, and they arrive one a second.
                Store.Resources["food"] = 200f;
                GameTest.Tap(Top + "Population/Amount/10x");
                Assert.Equal("+10", GameTest.Read(create + Plus + "/Background/Text"));
                GameTest.Tap(create + Plus);
                UntilServerAnswers(() => GameTest.Get(create + "/Progress").activeSelf);
                Assert.Equal("0", GameTest.Read(Top + "Resources/food"));
                Ticks(3);
                Assert.Equal(Unemployed(4), GameTest.Read(Top + "Population/Unemployed"));
                Assert.Equal("07秒", GameTest.Read(create + "/Progress/Slider/ProgressTime"));

                // Gold finishes the rest at once (7 s at 0.1 gold a second).
                GameTest.Tap(create + Plus);
                PlayerLoop.Step();
                Assert.Equal(Unemployed(11), GameTest.Read(Top + "Population/Unemployed"));
                Assert.Equal("9", GameTest.Read(Top + "Resources/gold"));
                Assert.Equal(11, Shown<HumanUnit>("World"));
                Assert.Contains(string.Format(LocalizedText.Texts["humandone"], 10), GameMaster.Instance.LogString);

                // The housing is full: food alone brings nobody more.
                Store.Resources["food"] = 200f;
                Ticks(1);
                Assert.Equal(string.Format(LocalizedText.Texts["populationcap"], "<color=red>11</color>"), GameTest.Read(create + "/Texts/Desc"));
                GameTest.Tap(create + Plus);
                PlayerLoop.Step();
                Assert.Equal(Unemployed(11), GameTest.Read(Top + "Population/Unemployed"));

                // At 2 s a unit, four ticks bring two.
                Store.TimePerUnit = 2f;
                Store.NewHumanTimer(5);
                Ticks(4);
                Assert.Equal(Unemployed(13), GameTest.Read(Top + "Population/Unemployed"));
            }
        }

        /// <summary>
        /// Ten citizens and one tannery with room for two: the 10x selector is cut to what can
        /// still be placed in each row.
        /// </summary>
        [Fact]
        public void TheAmountSelectorMovesWorkersInAndOutUpToTheSpecialistCaps()
        {
            StartPastTutorial();
            // Ten citizens (a village of ten never starves) and one tannery, with room for 2.
            Store.NewBuilding("tent", 10);
            Store.NewBuilding("tannery", 1);
            Store.NewUnemployed(10);
            GameTest.OpenPanel(PanelType.Population);
            string farmers = Pop + "Gathers/farmers", tanners = Pop + "Specialist/tanners";

            GameTest.Tap(Top + "Population/Amount/10x");
            // The tannery's limit of 2 caps the tanner button at +2, and once two tanners work it
            // greys out.
            Assert.Equal("+2", GameTest.Read(tanners + Plus + "/Background/Text").Trim());
            GameTest.Tap(tanners + Plus);
            PlayerLoop.Step();
            Assert.Equal("2", GameTest.Read(tanners + "/Texts/Amount2"));
            Assert.Equal(Unemployed(8), GameTest.Read(Top + "Population/Unemployed"));
            Assert.False(Interactable(tanners + Plus));

            // The farmer button is capped by the 8 citizens still without work, so +8 empties the
            // unemployed count.
            Assert.Equal("+8", GameTest.Read(farmers + Plus + "/Background/Text").Trim());
            GameTest.Tap(farmers + Plus);
            PlayerLoop.Step();
            Assert.Equal("8", GameTest.Read(farmers + "/Texts/Amount2"));
            Assert.Equal(Unemployed(0), GameTest.Read(Top + "Population/Unemployed"));

            // Back on the 1x selector the decrease button moves one farmer out: 8 to 7 farmers and
            // 0 to 1 unemployed.
            GameTest.Tap(Top + "Population/Amount/1x");
            GameTest.Tap(farmers + Minus);
            PlayerLoop.Step();
            Assert.Equal("7", GameTest.Read(farmers + "/Texts/Amount2"));
            Assert.Equal(Unemployed(1), GameTest.Read(Top + "Population/Unemployed"));
        }

        [Fact]
        public void BuildingSpendsItsCostOneAtOnceOrABatchOnATimerThatGoldFinishes()
        {
            using (GameTest.StartServer())
            {
                StartPastTutorial();
                // 12 housing: the amount selector shows from 10.
                Store.NewBuilding("whut", 4);
                Store.Resources["wood"] = 200f;
                Store.Resources["skins"] = 100f;
                GameTest.OpenPanel(PanelType.Building);
                string tent = Build + "House/tent";
                int figures = Shown<BuildingUnit>("World");
                foreach (string tab in new[] { "House", "Warehouse", "Specialist", "Conquest", "Wonder" })
                {
                    Assert.False(GameTest.Get(Top + "Buildings/Tabs/" + tab).activeSelf, tab);
                }

                // A tent costs 2 wood and 2 skins and houses one.
                GameTest.Tap(tent + Plus);
                PlayerLoop.Step();
                Assert.Equal("1", GameTest.Read(tent + "/Texts/Amount2"));
                Assert.Equal("198", GameTest.Read(Top + "Resources/wood"));
                Assert.Equal("98", GameTest.Read(Top + "Goods/skins"));
                Assert.Equal("5", GameTest.Read(Top + "Buildings/building"));
                Assert.Equal(figures + 1, Shown<BuildingUnit>("World"));

                GameTest.Tap(Top + "Buildings/Amount/10x");
                Assert.Equal("+10", GameTest.Read(tent + Plus + "/Background/Text").Trim());
                // Ten tents take 20 wood and 20 skins up front, 198 to 178 and 98 to 78, and then
                // rise one a second: three ticks make 4 tents.
                GameTest.Tap(tent + Plus);
                UntilServerAnswers(() => GameTest.Get(tent + "/Progress").activeSelf);
                Assert.Equal("178", GameTest.Read(Top + "Resources/wood"));
                Assert.Equal("78", GameTest.Read(Top + "Goods/skins"));
                Ticks(3);
                Assert.Equal("4", GameTest.Read(tent + "/Texts/Amount2"));

                // Gold finishes the remaining seven for 1 gold, 10 to 9, giving 11 tents, and
                // housing 12 + 11 = 23.
                GameTest.Tap(tent + Plus);
                PlayerLoop.Step();
                Assert.Equal("11", GameTest.Read(tent + "/Texts/Amount2"));
                Assert.Equal("9", GameTest.Read(Top + "Resources/gold"));
                Assert.Equal(23f, (float)Store.Caps["cap"]);
                Assert.Contains(string.Format(LocalizedText.Texts["buildingcompleted"], 10, "帐篷"), GameMaster.Instance.LogString);

                // At 2 s a unit, four ticks raise two.
                Store.TimePerUnit = 2f;
                Store.NewBuildingTimer("tent", 5);
                Ticks(4);
                Assert.Equal("13", GameTest.Read(tent + "/Texts/Amount2"));

                // Masonry shows the tabs; one destroyed before, as on leaving the scene, stays out.
                GameObject house = GameTest.Get(Top + "Buildings/Tabs/House");
                UnityEngine.Object.Destroy(house);
                PlayerLoop.Step();
                Store.NewUpgradeTimer("masonry", 1);
                Ticks(1);
                Assert.True(GameTest.Get(Top + "Buildings/Tabs/Warehouse").activeSelf);
                Assert.False(house.activeSelf);
            }
        }

        [Fact]
        public void ResearchSpendsItsCostRunsItsTimerThatGoldFinishesAndAppliesItsEffect()
        {
            using (GameTest.StartServer())
            {
                StartPastTutorial();
                Store.Resources["wood"] = 150f;
                Store.Resources["stone"] = 120f;
                GameTest.OpenPanel(PanelType.Upgrade);
                string masonry = Research + "Upgrade/Content/masonry";
                Assert.False(GameTest.Get(Research + "Upgrade/Content/domestication").activeSelf);
                Assert.False(GameTest.Get(Research + "Upgraded/Content/masonry").activeSelf);

                // Masonry: 100 wood, 100 stone, 30 seconds.
                GameTest.Tap(masonry + Plus);
                UntilServerAnswers(() => GameTest.Get(masonry + "/Progress").activeSelf);
                Assert.Equal("50", GameTest.Read(Top + "Resources/wood"));
                Assert.Equal("20", GameTest.Read(Top + "Resources/stone"));
                Ticks(2);
                Assert.Equal("28秒", GameTest.Read(masonry + "/Progress/Slider/ProgressTime"));

                // Without the 3 gold the rest costs, the shop prompt opens and the timer runs on.
                Store.Resources["gold"] = 2f;
                GameTest.Tap(masonry + Plus);
                Assert.True(GameTest.Get("Canvas/Dialog/Confirm").activeSelf);
                GameTest.Tap("Canvas/Dialog/Confirm/Container/Close");
                Assert.True(GameTest.Get(masonry + "/Progress").activeSelf);

                // With 10 gold the tap finishes it for 3, 10 to 7, and the row moves from the
                // upgrade list to the upgraded list.
                Store.Resources["gold"] = 10f;
                GameTest.Tap(masonry + Plus);
                Ticks(1);
                Assert.Equal("7", GameTest.Read(Top + "Resources/gold"));
                Assert.False(GameTest.Get(masonry).activeSelf);
                Assert.True(GameTest.Get(Research + "Upgraded/Content/masonry").activeSelf);
                Assert.Contains(string.Format(LocalizedText.Texts["upgradecompleted"], "Masonry"), GameMaster.Instance.LogString);

                // Its effect: the upgrades after it and the building tabs show.
                Assert.True(GameTest.Get(Research + "Upgrade/Content/domestication").activeSelf);
                GameTest.OpenPanel(PanelType.Building);
                Assert.True(GameTest.Get(Top + "Buildings/Tabs/House").activeSelf);
                Assert.True(GameTest.Get(Top + "Buildings/Tabs/Specialist").activeSelf);
                Assert.False(GameTest.Get(Top + "Buildings/Tabs/Wonder").activeSelf);
            }
        }

        [Fact]
        public void TheTickBuriesCorpsesCuresTheSickBuildsTemplesFromTheThroneAndSpreadsPlague()
        {
            StartPastTutorial();
            GameTest.OpenPanel(PanelType.Population);
            Store.NewBuilding("tent", 20);
            Store.NewBuilding("graveyard", 1);
            Store.NewBuilding("temple", 2);
            Store.NewBuilding("apothecary", 5);
            Store.NewUnemployed(20);
            Work("clerics", 2);
            Work("apothecaries", 10);
            Work("farmers", 8);
            // The sick farmers are set before UpdatePopulation so the totals include them.
            Store.Population["farmersill"] = 3f;
            Store.UpdatePopulation();
            Store.Population["corpses"] = 5f;
            Store.ThroneCounter = 250f;
            Store.Upgrades["aesthetics"] = 1;

            Ticks(1);

            // 2 clerics bury 2 corpses in the graveyard's 100 graves; 10 apothecaries cure one sick
            // with a herb; 250 on the throne counter raise 2 temples, and with aesthetics the
            // people are happy.
            Assert.Equal("3", GameTest.Read(Top + "Population/corpses"));
            Assert.Equal("98", GameTest.Read(Top + "Population/graves"));
            Assert.Equal("2", GameTest.Read(Top + "Population/totalsick"));
            Assert.Equal(9f, (float)Store.Resources["herbs"]);
            Assert.Equal(4L, (long)Store.Buildings["temple"]);
            Assert.Equal(LocalizedText.Texts["happy"], GameTest.Read(Top + "Population/Happiness"));

            // Unburied corpses bring plague now and then (1 in 50 a second); up to 1% of a big
            // village falls sick.
            Store.Population["corpses"] = 1000f;
            Store.NewBuilding("house", 100);
            Store.NewUnemployed(1000);
            Work("farmers", 1000);
            GameTest.OpenPanel(PanelType.Production);
            // At 1 in 50 a second, all 1000 ticks missing has a chance of (49/50)^1000, under 2 in
            // a billion; the loop stops at the first sick log line.
            for (int i = 0; i < 1000 && !Logged("sick"); i++)
            {
                Ticks(1);
            }
            Assert.True(Logged("sick"), "No plague in 1000 seconds.");
            // With the production panel open, the plague shows as a hint on the population
            // switcher.
            Assert.True(GameTest.Get("Canvas/PanelSwitcher/Population/Hint").activeSelf);
        }

        [Fact]
        public void ATapWithTooLittleToPaySpendsNothingAndChangesNothing()
        {
            // Each purchase below is short of one thing: the button is greyed out, and tapping it
            // anyway must leave every stock and count as it was.
            using (GameTest.StartServer())
            {
                StartPastTutorial();
                Store.NewBuilding("tent", 5);
                Store.Resources["wood"] = 1f;
                Store.Resources["food"] = 10f;

                // A tent needs 2 wood.
                GameTest.OpenPanel(PanelType.Building);
                string tent = Build + "House/tent";
                Assert.False(Interactable(tent + Plus));
                GameTest.Tap(tent + Plus);
                PlayerLoop.Step();
                Assert.Equal("5", GameTest.Read(tent + "/Texts/Amount2"));
                Assert.Equal("1", GameTest.Read(Top + "Resources/wood"));
                Assert.Equal("10", GameTest.Read(Top + "Goods/skins"));

                // Masonry needs 100 wood.
                GameTest.OpenPanel(PanelType.Upgrade);
                string masonry = Research + "Upgrade/Content/masonry";
                Assert.False(Interactable(masonry + Plus));
                GameTest.Tap(masonry + Plus);
                // The sleep gives the server real time to answer before the frames run, so any
                // timer it started would show at 792.
                Thread.Sleep(200);
                PlayerLoop.Step(3);
                Assert.False(GameTest.Get(masonry + "/Progress").activeSelf);
                Assert.Equal("20", GameTest.Read(Top + "Resources/stone"));

                // A citizen needs 20 food.
                GameTest.OpenPanel(PanelType.Population);
                string create = Pop + "Item";
                Assert.False(Interactable(create + Plus));
                GameTest.Tap(create + Plus);
                PlayerLoop.Step();
                Assert.Equal("10", GameTest.Read(Top + "Resources/food"));
                Assert.Equal(Unemployed(0), GameTest.Read(Top + "Population/Unemployed"));
            }
        }

        // A saved game past the tutorial, so its steps take no part.
        static void StartPastTutorial()
        {
            GameTest.Start();
            Store.TutorialStep = 3;
        }

        // Frames of almost no game time while the server's answer arrives in real time, so no tick
        // runs before the test's own.
        static void UntilServerAnswers(Func<bool> done)
        {
            GameTest.WaitFor(done, "the server's answer", 0.0001f);
            PlayerLoop.Step(2, 0.0001f);
        }

        // Whole seconds of play, one tick each, then the frames that hand the tick to the labels.
        static void Ticks(int seconds)
        {
            PlayerLoop.Step(seconds, 1f);
            PlayerLoop.Step(2);
        }

        static void Work(string job, int count)
        {
            // Moves count citizens from unemployed into the named job.
            Store.OccupyUnemploy(job, count);
        }

        static bool Interactable(string path)
        {
            return GameTest.Get(path).GetComponent<Button>().interactable;
        }

        static bool Logged(string textKey)
        {
            return GameMaster.Instance.LogString.Contains(LocalizedText.Texts[textKey]);
        }

        /// <summary>
        /// A count of 0 is written in red, so the expected text for 0 matches the label.
        /// </summary>
        static string Unemployed(int count)
        {
            return string.Format(LocalizedText.Texts["unemployedlabel"], count > 0 ? count.ToString() : "<color=red>0</color>");
        }

        /// <summary>
        /// Parameters go food, stone, wood, as in the text; Gain(0, 1, 1) is a tap with food at its
        /// cap, and each part ends in a space.
        /// </summary>
        static string Gain(int food, int stone, int wood)
        {
            return string.Format("{0}+{1} {2}+{3} {4}+{5} ", LocalizedText.Texts["food"], food,
                LocalizedText.Texts["stone"], stone, LocalizedText.Texts["wood"], wood);
        }

        // The floating gain texts on screen.
        static string[] FloatingTexts()
        {
            // Inactive children are searched too, then only those active in the hierarchy are
            // kept, so hidden texts do not count.
            var texts = new System.Collections.Generic.List<string>();
            foreach (Text t in GameTest.Get("Canvas/IncrementText").GetComponentsInChildren<Text>(true))
            {
                if (t.gameObject.activeInHierarchy) texts.Add(t.text);
            }
            return texts.ToArray();
        }

        /// <summary>
        /// Counts the components of type T under root whose objects are active in the hierarchy.
        /// </summary>
        static int Shown<T>(string root) where T : Component
        {
            int n = 0;
            foreach (T c in GameTest.Get(root).GetComponentsInChildren<T>(true))
            {
                if (c.gameObject.activeInHierarchy) n++;
            }
            return n;
        }
    }
}
