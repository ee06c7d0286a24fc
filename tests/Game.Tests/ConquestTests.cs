/*
 * Tests build a small village through Village, which starts the game, unlocks conquest, adds a
 * barrack and a heaven temple, 200 of each soldier good and idle citizens, then opens the conquest
 * panel. Each test taps the panel's buttons and advances the game with PlayerLoop steps or
 * NextTick, which waits for the DataStore OnLine counter to change. Assertions read DataStore
 * values and the texts, buttons and scene objects the player sees. Only the upgrade test starts a
 * GameServer, which it stops before its final checks.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Soldiers, raids, the horn and attacks on the city, run from the conquest panel's buttons and
    /// the game's own tick, read from what the player sees.
    /// </summary>
    public class ConquestTests
    {
        const string Content = "Canvas/ConquestPanel/Content/ConquestContent";
        /// <summary>
        /// Soldiers ends with a slash so a unit name such as "melee" can be appended directly.
        /// </summary>
        const string Soldiers = Content + "/Conquest/Soldiers/";
        const string Area = Content + "/Conquest/ConquestArea";
        const string Horn = Content + "/Conquest/Horn";
        const string Enemies = "Canvas/TopPanel/EnemyArea/";
        const string Plunders = "Canvas/PlunderResult/Content";

        [Fact]
        public void RecruitingTakesCostAndCitizensUpToTheCapAndDismissingGivesThemBack()
        {
            DataStore d = Village(12);
            d.Resources["piety"] = 60f;
            d.Switches["firstpopgreaterthan100"] = true;
            // The population switch and update come before the 100x amount button is tapped.
            d.UpdatePopulation();
            PlayerLoop.Step();
            GameTest.Tap("Canvas/TopPanel/Army/Amount/100x");

            // 100 a tap, but the barrack has room for 10 of the 12 idle citizens.
            Assert.Equal("+10", GameTest.Read(Soldiers + "melee/IncreaseButton Group/IncreaseButton/Background/Text"));
            Plus("melee");
            Assert.Equal(10f, (float)d.Soldiers["melee"]);
            Assert.Equal(2f, (float)d.Population["unemployed"]);
            // 200 - 180 = 20, so each of the 10 infantry cost 2 leather and 2 metal.
            Assert.Equal(180f, (float)d.Resources["leather"]);
            Assert.Equal(180f, (float)d.Resources["metal"]);
            Assert.Equal("10", GameTest.Read(Soldiers + "melee/Texts/Amount2"));
            // The description ends with the capacity of 10 in red and the increase button is
            // disabled, as the barrack is full.
            Assert.EndsWith("<color=red>10</color>)", GameTest.Read(Soldiers + "melee/Texts/Desc"));
            Assert.False(Button(Soldiers + "melee/IncreaseButton Group/IncreaseButton").interactable);

            // One decrease tap dismisses all 10 and refunds their full cost and citizens.
            GameTest.Tap(Soldiers + "melee/DecreaseButton Group/DecreaseButton");
            Assert.Equal(0f, (float)d.Soldiers["melee"]);
            Assert.Equal(12f, (float)d.Population["unemployed"]);
            Assert.Equal(200f, (float)d.Resources["leather"]);
            Assert.Equal(200f, (float)d.Resources["metal"]);
            Assert.Equal("0", GameTest.Read(Soldiers + "melee/Texts/Amount2"));

            // Angels cost 10 metal and 20 piety and take no citizen: 60 piety pays for 3 of the
            // temple's 5 places. They cannot be dismissed.
            Plus("angle");
            Assert.Equal(3f, (float)d.Soldiers["angle"]);
            Assert.Equal(12f, (float)d.Population["unemployed"]);
            // 3 angels at 10 metal each: 200 - 30 = 170.
            Assert.Equal(170f, (float)d.Resources["metal"]);
            Assert.Equal(0f, (float)d.Resources["piety"]);
            Assert.False(GameTest.Get(Soldiers + "angle/DecreaseButton Group/DecreaseButton").activeInHierarchy);
            Assert.Empty(GameTest.Errors());
        }

        [Fact]
        public void ASoldierUpgradeBoughtInTheConquestPanelRaisesTheLevelTheRecruitRowShows()
        {
            DataStore d = Village(0);
            using (GameServer server = GameTest.StartServer())
            {
                string melee2 = Content + "/Upgrade/melee2";
                GameTest.Tap(melee2 + "/IncreaseButton Group/IncreaseButton");
                // The upgrade timer starts only after the server allows it; starting melee2 took
                // 150 of the 200 food.
                GameTest.WaitFor(() => d.UpgradeTimer.ContainsKey("melee2"), "the server to let the upgrade start");
                Assert.Equal(50f, (float)d.Resources["food"]);

                // Steps until the melee2 upgrade row hides, up to 35*30 steps.
                GameTest.StepUntil(() => !GameTest.Get(melee2).activeSelf, 35 * 30, "melee2 to finish");
                PlayerLoop.Step();
            }

            Assert.Equal(2, (int)d.SoldierLevel["melee"]);
            Assert.StartsWith(YJDataManager.Instance.GetString("fightunit", "melee_2", "name") + " (",
                GameTest.Read(Soldiers + "melee/Texts/Desc"));
            // At level 2 the infantry's first cost shows 20.
            Assert.Equal("20", GameTest.Read(Soldiers + "melee/Costs/Cost1/Text"));
            Assert.True(GameTest.Get(Content + "/Upgrade/melee3").activeSelf);
        }

        [Fact]
        public void AWonRaidShowsTheFightThenPlundersLogsAndOpensTheNextTarget()
        {
            DataStore d = Village(10);
            GameTest.Tap("Canvas/TopPanel/Army/Amount/10x");
            Plus("melee");
            PlayerLoop.Step();

            // Land before the raid, so the plunder label can be checked against the actual gain.
            float land = (float)d.Resources["land"];
            GameTest.Tap(Area + "/conquest1");
            Assert.True(d.Raiding);
            // Raiding is set by the tap itself; one more frame hides the raid targets.
            PlayerLoop.Step();
            Assert.False(GameTest.Get(Area).activeSelf);
            // Level 1 sends 1 to 4 level-1 infantry: the last enemy slot shows them.
            Assert.Matches("^Lv1: [1-4]$", GameTest.Read(Enemies + "enemy4/LevelAmount"));
            // The enemy count, kept to show no fight happened during the first three ticks.
            float enemies = (float)d.ESoldiers["melee"];
            FightUnit[] units = Units();
            Assert.Contains(units, u => u.IsEnemy);
            FightUnit soldier = Array.Find(units, u => !u.IsEnemy);
            float startX = soldier.transform.localPosition.x;
            // Three ticks on, the two sides have walked in and not yet fought.
            NextTick(d);
            NextTick(d);
            NextTick(d);
            Assert.True(soldier.transform.localPosition.x > startX, "The soldiers did not walk in.");
            Assert.Equal(enemies, (float)d.ESoldiers["melee"]);
            Assert.Equal(10f, (float)d.Soldiers["melee"]);
            Assert.True(GameTest.Get("World/Scene/FightEffect").activeSelf);

            GameTest.StepUntil(() => !d.Raiding, 15 * 30, "the raid to end");
            Assert.True(GameTest.Get(Plunders).activeSelf);
            Assert.Equal("+1", GameTest.Read(Plunders + "/Plunders/TrophiesItem/Text"));
            Assert.Equal(1f, (float)d.Resources["trophies"]);
            // Land: 10 a raid size, give or take a tenth.
            Assert.Matches(@"^\+(9|10|11)$", GameTest.Read(Plunders + "/Plunders/LandItem/Text"));
            // The shown land plunder equals the real change in land.
            Assert.Equal("+" + ((float)d.Resources["land"] - land), GameTest.Read(Plunders + "/Plunders/LandItem/Text"));
            Assert.True((float)d.Soldiers["melee"] > 0f);
            Assert.Contains(GameMaster.Instance.LogStrings, s => s.Contains(LocalizedText.Texts["raidingwon"]));
            // The win raises LastConquested to 2, which makes the second target usable.
            Assert.Equal(2, (int)d.LastConquested);

            NextTick(d);
            Assert.Equal("1", GameTest.Read("Canvas/TopPanel/Army/trophies"));
            GameTest.Tap(Plunders + "/Plunder");
            Assert.False(GameTest.Get(Plunders).activeSelf);
            // Eight seconds after closing the plunder result the units, fight effect and enemy
            // slot are gone and the targets are back.
            PlayerLoop.StepSeconds(8);
            Assert.Empty(Units());
            Assert.False(GameTest.Get("World/Scene/FightEffect").activeSelf);
            Assert.False(GameTest.Get(Enemies + "enemy4").activeSelf);
            Assert.True(GameTest.Get(Area).activeSelf);
            Assert.True(GameTest.Get(Area + "/conquest2").GetComponent<CanvasGroup>().interactable);
            Assert.Empty(GameTest.Errors());
        }

        [Fact]
        public void ALostRaidLosesTheSoldiersAndOffersTheShop()
        {
            DataStore d = Village(1);
            // A village that has won twice sends one infantryman against 10 to 49 enemies.
            d.LastConquested = 3;
            Plus("melee");
            PlayerLoop.Step();
            GameTest.Tap(Area + "/conquest3");

            GameTest.StepUntil(() => !d.Raiding, 15 * 30, "the raid to end");
            Assert.Equal(0f, (float)d.Soldiers["melee"]);
            Assert.Contains(GameMaster.Instance.LogStrings, s => s.Contains(LocalizedText.Texts["raidinglost"]));
            Assert.True(GameTest.Get("Canvas/Dialog/Confirm").activeSelf);
            Assert.Equal(LocalizedText.Texts["fightfailedegame"], GameTest.Read("Canvas/Dialog/Confirm/Container/Text"));
            Assert.False(GameTest.Get(Plunders).activeSelf);
            // A lost raid leaves LastConquested as it was.
            Assert.Equal(3, (int)d.LastConquested);
        }

        [Fact]
        public void TheHornRaisesTheBonusUpToItsMaximumAndEachTickTakesSomeOff()
        {
            DataStore d = Village(10);
            GameTest.Tap("Canvas/TopPanel/Army/Amount/10x");
            Plus("melee");
            Assert.False(GameTest.Get(Horn).activeSelf);
            PlayerLoop.Step();
            GameTest.Tap(Area + "/conquest1");
            // The horn appears within 5 steps of the raid starting.
            GameTest.StepUntil(() => GameTest.Get(Horn).activeSelf, 5, "the horn to show");

            NextTick(d);
            Slider progress = GameTest.Get(Horn + "/Slider").GetComponent<Slider>();
            GameTest.Tap(Horn);
            // One blow fills a fifth of the slider.
            Assert.Equal(0.2f, progress.value, 3);
            for (int i = 0; i < 5; i++)
            {
                GameTest.Tap(Horn);
            }
            // Each blow adds a fifth of the 0.25 maximum; a tick takes three fifths off.
            Assert.Equal(0.25f, (float)d.HornFactor, 3);
            Assert.Equal(1f, progress.value, 3);
            NextTick(d);
            Assert.Equal(0.4f, progress.value, 3);
            NextTick(d);
            // A tick takes 0.6 off: 1 becomes 0.4, then 0.4 - 0.6 stops at 0.
            Assert.Equal(0f, progress.value, 3);

            GameTest.StepUntil(() => !d.Raiding, 15 * 30, "the raid to end");
            PlayerLoop.Step();
            Assert.False(GameTest.Get(Horn).activeSelf);
        }

        [Fact]
        public void WolvesAndBarbariansAttackOnTheirOwnShowInTheEnemyAreaAndSoldiersBeatThem()
        {
            GameTest.Start();
            DataStore d = DataStore.Instance;
            d.NewUnemployed(20);
            d.OccupyUnemploy("farmers", 20);
            // The tick's roll: after 300 ticks, 1 in 600 each tick; a village under 1000 draws wolves.
            for (int i = 0; i < 100000 && d.Population["wolves"] <= 0; i++)
            {
                FightManager.CheckMobs();
            }
            Assert.Equal(1f, (float)d.Population["wolves"]);
            PlayerLoop.Step();
            Assert.True(GameTest.Get(Enemies + "enemy1").activeSelf);
            // Wolves show in the first enemy slot with no level, just their count.
            Assert.Equal(": 1", GameTest.Read(Enemies + "enemy1/LevelAmount"));
            GameTest.Tap(Enemies + "enemy1");
            Assert.True(GameTest.Get(Enemies + "enemy1/DescPanel").activeSelf);
            Assert.Equal(LocalizedText.Texts["wolvesdesc"], GameTest.Read(Enemies + "enemy1/DescPanel/Text"));
            GameTest.Tap(Enemies + "enemy1/DescPanel");
            Assert.False(GameTest.Get(Enemies + "enemy1/DescPanel").activeSelf);

            // With no soldiers the wolves eat a farmer a tick until they leave.
            string eaten = LocalizedText.Texts["wolveseat"] + LocalizedText.Texts["farmers"];
            GameTest.StepUntil(() => GameMaster.Instance.LogStrings.Exists(s => s.Contains(eaten)), 6 * 30, "a farmer to be eaten");
            Assert.True((float)d.Population["farmers"] < 20f);
            GameTest.StepUntil(() => d.Population["wolves"] <= 0, 60 * 30, "the wolves to leave");

            // Barbarians come once the village reaches 1000; ten infantry beat a band of them.
            d.Soldiers["melee"] = 10f;
            FightManager.SpawnMobs("barbarians");
            // The band's size is random, so it is read back and compared with the enemy slot's
            // text.
            int band = (int)(float)d.Population["barbarians"];
            PlayerLoop.Step();
            Assert.Equal(": " + band, GameTest.Read(Enemies + "enemy1/LevelAmount"));
            GameTest.StepUntil(() => d.Population["barbarians"] <= 0, 10 * 30, "the barbarians to be beaten");
            Assert.Contains(GameMaster.Instance.LogStrings, s => s.Contains(LocalizedText.Texts["winbarbarians"]));
            Assert.True((float)d.Soldiers["melee"] > 0f);
            PlayerLoop.Step();
            Assert.False(GameTest.Get(Enemies + "enemy1").activeSelf);
            Assert.Empty(GameTest.Errors());
        }

        [Fact]
        public void WithNoSoldiersTheRaidButtonsStartNoFight()
        {
            DataStore d = Village(10);
            CanvasGroup target = GameTest.Get(Area + "/conquest1").GetComponent<CanvasGroup>();
            // With no soldiers the first target is disabled and shown at half opacity.
            Assert.False(target.interactable);
            Assert.Equal(0.5f, target.alpha);

            GameTest.Tap(Area + "/conquest1");
            // The tap on the disabled target starts no raid, spawns no enemies and shows no horn
            // or loss dialog.
            Assert.False(d.Raiding);
            Assert.False(FightManager.HasESoldier());
            Assert.Empty(Units());
            PlayerLoop.StepSeconds(3);
            Assert.False(GameTest.Get(Horn).activeSelf);
            Assert.False(GameTest.Get("Canvas/Dialog/Confirm").activeSelf);
        }

        // ---- helpers ----

        /// <summary>
        /// A village with a barrack (10 infantry) and a heaven temple (5 angels), 200 of the goods
        /// soldiers cost, some idle citizens, conquest unlocked, and the conquest panel open.
        /// </summary>
        static DataStore Village(int unemployed)
        {
            GameTest.Start();
            DataStore d = DataStore.Instance;
            d.Upgrades["masonry"] = 1;
            d.Upgrades["standard"] = 1;
            d.Switches["firstpopgreaterthan10"] = true;
            foreach (string key in new[] { "food", "leather", "metal", "piety" })
            {
                d.Resources[key] = 200f;
            }
            d.NewBuilding("barrack", 1);
            d.NewBuilding("heaven", 1);
            if (unemployed > 0)
            {
                // Skipped for zero, so a village with no idle citizens adds none.
                d.NewUnemployed(unemployed);
            }
            // The panel opens last, after every value it shows has been set.
            GameTest.OpenPanel(PanelType.Conquest);
            return d;
        }

        static void Plus(string soldier)
        {
            GameTest.Tap(Soldiers + soldier + "/IncreaseButton Group/IncreaseButton");
        }

        static Button Button(string path)
        {
            return GameTest.Get(path).GetComponent<Button>();
        }

        /// <summary>The fight units walking on the scene (active in the soldier-units pool).</summary>
        static FightUnit[] Units()
        {
            // Passing false leaves out inactive units, so units returned to the pool are not
            // counted.
            return GameTest.Get("World/soldier-units").GetComponentsInChildren<FightUnit>(false);
        }

        static void NextTick(DataStore d)
        {
            // Waits up to 40 steps for the OnLine counter to change, then steps once more so the
            // screens catch up with that tick.
            int online = (int)d.OnLine;
            GameTest.StepUntil(() => (int)d.OnLine != online, 40, "the next tick");
            PlayerLoop.Step();
        }

    }
}
