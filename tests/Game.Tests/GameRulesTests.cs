/*
 * Checks the game's rules through the running game scene: each test starts a fresh game with
 * GameTest, sets DataStore values directly to build its case, steps frames, and compares what
 * changed or what a label shows. The raid helpers share an order: StartRaid taps the first target,
 * Raid then sets the spawned enemies' level, waits for the result panel, parses its loot and
 * closes it. PietyPerTick and WonderProgressPerTick measure one value across exactly one OnLine
 * tick, so a test can set up a case, measure, change one thing, and measure again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The raid loot, the "secrets" piety, the wonder progress, the barn caps, the achievement list
    /// and the sound clips, each through the game scene.
    /// </summary>
    public class GameRulesTests
    {
        /// <summary>
        /// Path prefixes that the helpers join with object names to reach raid targets and the loot
        /// labels.
        /// </summary>
        const string Conquest = "Canvas/ConquestPanel/Content/ConquestContent/Conquest/";
        const string Plunders = "Canvas/PlunderResult/Content/Plunders/";
        /// <summary>
        /// Parallel arrays: goods[i] names the loot item object ("Food" reads "FoodItem/Text") and
        /// tiers[i] is that good's base amount.
        /// </summary>
        static readonly string[] goods = { "Food", "Wood", "Stone", "Skin", "Herb", "Ore", "Leather", "Metal" };
        static readonly int[] tiers = { 20, 20, 20, 15, 15, 15, 10, 10 };

        [Fact]
        public void ARaidWonAgainstLevelNineEnemiesPlundersMoreOfEveryGoodThanAnyRaidAgainstLevelOne()
        {
            GameTest.Start();
            // A large melee force, so the raid ends in the win that Raid waits for.
            DataStore.Instance.Soldiers["melee"] = 500f;
            GameTest.OpenPanel(PanelType.Conquest);

            // Raid closes its result panel, so the second raid can start from the same target.
            int[] level1 = Raid(1);
            int[] level9 = Raid(9);

            // Each good is 3 x its tier (20, 15 or 10) x a 0.7..1.3 roll, with 12% more per enemy
            // level above 1: at level 9 even the smallest roll (0.7 x 1.96) beats the largest at 1.
            for (int i = 0; i < goods.Length; i++)
            {
                // For Food: 3 x 20 x 1.3 = 78 at most against level 1, while level 9 gives at
                // least 3 x 20 x 0.7 x 1.96 = 82.32.
                float mostAtLevel1 = 3 * tiers[i] * 1.3f;
                // Half a unit of slack for the whole number the label shows.
                Assert.True(level1[i] <= mostAtLevel1 + 0.5f, goods[i] + ": " + level1[i] + " against level 1");
                Assert.True(level9[i] > mostAtLevel1, goods[i] + ": " + level9[i] + " against level 9");
            }
        }

        // Raids the first target with the spawned enemies set to the level, waits for the win,
        // reads the loot the result shows and closes it.
        static int[] Raid(int enemyLevel)
        {
            // Fetched before the raid, so StepUntil polls this same object; Get throws when the
            // path is missing, even for an inactive object.
            GameObject result = GameTest.Get("Canvas/PlunderResult/Content");
            StartRaid();
            // The keys are copied first so the loop can assign entries while it walks them.
            foreach (string key in new List<string>(DataStore.Instance.ESoldierLevel.Keys))
            {
                // Only nonzero entries, the enemies the raid spawned, get the level; zero entries
                // stay zero.
                if ((int)DataStore.Instance.ESoldierLevel[key] != 0) DataStore.Instance.ESoldierLevel[key] = enemyLevel;
            }
            GameTest.StepUntil(() => result.activeSelf, 600, "the raid to be won");
            var loot = new int[goods.Length];
            for (int i = 0; i < goods.Length; i++)
            {
                // A label reads like "+78": the sign is trimmed before int.Parse, and any text
                // that is not a whole number throws and fails the test.
                loot[i] = int.Parse(GameTest.Read(Plunders + goods[i] + "Item/Text").TrimStart('+'));
            }
            // Closing the result returns to the targets for a following raid.
            GameTest.Tap("Canvas/PlunderResult/Content/Plunder");
            return loot;
        }

        // Taps the first target once it can be tapped.
        static void StartRaid()
        {
            GameObject target = GameTest.Get(Conquest + "ConquestArea/conquest1");
            // The target must be both shown and interactable, or the tap would do nothing.
            GameTest.StepUntil(() => target.activeInHierarchy && target.GetComponent<CanvasGroup>().interactable, 300, "a target to raid");
            GameTest.Tap(target);
            Assert.True(DataStore.Instance.Raiding);
        }

        [Fact]
        public void OneGraveyardWithSecretsAddsAFractionToClericsPietyNotDoubleIt()
        {
            GameTest.Start();
            DataStore store = DataStore.Instance;
            store.Upgrades["masonry"] = 1;
            // Ten temples, one graveyard and ten clerics taken from ten new unemployed give a
            // nonzero piety rate to compare.
            store.NewBuilding("temple", 10);
            store.NewBuilding("graveyard", 1);
            store.NewUnemployed(10);
            store.OccupyUnemploy("clerics", 10);
            store.Resources["food"] = 200f;

            // The two measurements share one setup; only the secrets upgrade changes between them.
            float plain = PietyPerTick();
            store.Upgrades["secrets"] = 1;
            float withSecrets = PietyPerTick();

            // 1 + secrets x (1 - 100 / (graveyards + 100)): one graveyard adds 1/101.
            Assert.True(plain > 0f);
            // 1 + 1 x (1 - 100 / 101) = 1.0099..., inside a range wide enough for float noise.
            Assert.InRange(withSecrets / plain, 1.005f, 1.02f);
        }

        static float PietyPerTick()
        {
            // OnLine goes up once per tick, so the piety difference covers exactly one tick.
            long tick = DataStore.Instance.OnLine;
            float before = DataStore.Instance.Resources["piety"];
            GameTest.StepUntil(() => DataStore.Instance.OnLine > tick, 60, "a tick");
            return DataStore.Instance.Resources["piety"] - before;
        }

        [Fact]
        public void ASecondWonderFillsMoreSlowlyThanTheFirst()
        {
            GameTest.Start();
            DataStore store = DataStore.Instance;
            store.Upgrades["masonry"] = 1;
            store.Upgrades["architecture"] = 1;
            GameTest.OpenPanel(PanelType.Building);
            const string wonder = "Canvas/BuildingPanel/Content/BuildingContent/Wonder/";

            GameTest.Tap(wonder + "BuildArea/BuildBtn");
            float first = WonderProgressPerTick();
            // Forcing progress to 100 completes the first wonder without waiting for it to fill.
            store.Wonder["progress"] = 100f;
            GameTest.StepUntil(() => GameTest.Get(wonder + "DoneArea").activeInHierarchy, 60, "the wonder to complete");
            // Choosing the food reward closes the done area, so BuildBtn can start the second
            // wonder.
            GameTest.Tap(wonder + "DoneArea/grid/food");
            GameTest.Tap(wonder + "BuildArea/BuildBtn");
            float second = WonderProgressPerTick();

            // 100 labourers add 100 / (1000000 x 1.5^wonders built) a tick.
            Assert.Equal(1e-4f, first, 6);
            Assert.Equal(1e-4f / 1.5f, second, 6);
        }

        static float WonderProgressPerTick()
        {
            DataStore store = DataStore.Instance;
            // Every good is restocked before each measurement, so the wonder is not held back by
            // an empty store.
            foreach (string key in new[] { "food", "wood", "stone", "skins", "herbs", "ore", "leather", "metal", "piety" })
            {
                store.Resources[key] = 1000f;
            }
            // The key is spelled as the store's data spells it.
            store.Population["laboureres"] = 100f;
            float before = Convert.ToSingle(store.Wonder["progress"]);
            long tick = store.OnLine;
            GameTest.StepUntil(() => store.OnLine > tick, 60, "a tick");
            return Convert.ToSingle(store.Wonder["progress"]) - before;
        }

        [Fact]
        public void FinishingFullBarnsRaisesTheFoodCapAtOnce()
        {
            GameTest.Start();
            DataStore store = DataStore.Instance;
            store.Upgrades["masonry"] = 1;
            store.Upgrades["granaries"] = 1;
            store.NewBuilding("barn", 1);
            // 200 at start and a barn's 200 with 30% (rounded up) for granaries.
            Assert.Equal(461f, (float)store.ResourcesCap["food"]);
            store.Resources["food"] = 461f;
            PlayerLoop.Step(2);
            // At the cap the top bar colours the food count red.
            Assert.Equal("<color=red>461</color>", GameTest.Read("Canvas/TopPanel/Resources/food"));

            // A one-tick barnfull timer finishes on the next tick.
            store.NewUpgradeTimer("barnfull", 1);
            long tick = store.OnLine;
            GameTest.StepUntil(() => store.OnLine > tick, 60, "a tick");
            PlayerLoop.Step(2);

            Assert.Equal(1, (int)store.Upgrades["barnfull"]);
            Assert.Equal(522f, (float)store.ResourcesCap["food"]);
            // Once the cap rises above the stock, the red markup is gone.
            Assert.Equal("461", GameTest.Read("Canvas/TopPanel/Resources/food"));
        }

        [Fact]
        public void AnAchievementEarnedWhileTheListIsOpenShowsUnlocked()
        {
            GameTest.Start();
            GameTest.OpenPanel(PanelType.Achievements);
            const string row = "Canvas/AchievementsPanel/Content/AchievementContent/AchievementContent/Content/hamlet";
            // An unearned row hides its name behind "???".
            Assert.Equal("???", GameTest.Read(row + "/Text/Text"));

            // Twenty people make a hamlet.
            DataStore.Instance.NewUnemployed(20);
            PlayerLoop.Step(2);

            Assert.Equal(1, (int)DataStore.Instance.Achievements["hamlet"]);
            // The row's name comes from the achievements table, the same source the list uses.
            Assert.Equal(YJDataManager.Instance.GetString("achievements", "hamlet", "name"), GameTest.Read(row + "/Text/Text"));
            Assert.False(GameTest.Get(row + "/Lock").activeSelf);
            Assert.True(GameTest.Get(row + "/Finished").activeSelf);
        }

        [Fact]
        public void TheHornPlaysTheHornClipAndGatheringTheCollectClip()
        {
            GameTest.Start();
            // The resource button is the production panel's gather tap.
            GameTest.Tap(ProductionPanel.GetClickResourceButton().gameObject);
            Assert.Contains("collect", Playing());

            DataStore.Instance.Soldiers["melee"] = 500f;
            GameTest.OpenPanel(PanelType.Conquest);
            // The horn is tapped during a raid, which StartRaid has already checked.
            StartRaid();
            GameTest.Tap(Conquest + "Horn");
            Assert.Contains("horn", Playing());
        }

        // The clips of the one-shot sounds playing now.
        static List<string> Playing()
        {
            var clips = new List<string>();
            // GetComponentsInChildren skips inactive sources; a playing source without a clip is
            // left out.
            foreach (AudioSource source in GameTest.Get("SoundManager/sounds").transform.GetComponentsInChildren<AudioSource>())
            {
                if (source.isPlaying && source.clip != null) clips.Add(source.clip.name);
            }
            return clips;
        }
    }
}
