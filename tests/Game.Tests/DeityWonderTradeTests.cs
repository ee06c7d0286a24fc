/*
 * Drives the deity, wonder and trade panels from the player's side and checks both
 * DataStore.Instance and the labels and buttons the scene shows. Each test calls GameTest.Start,
 * seeds the store directly, opens a panel, and then alternates taps with PlayerLoop steps so that
 * refreshed labels are in place before each assert. Purchases that go through the server run
 * inside a GameTest.StartServer block, and BuyUpgrade waits for the upgrade timer to appear before
 * its second tap. Tick waits for DataStore.OnLine to rise, so it follows the game's own tick and
 * not a fixed frame count, and SetStock changes stocks through ResourceManualChanged so the rows
 * pick the change up on the next frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The deity panel (choosing a deity, altars, devotion upgrades, iconoclasm), the wonder in the
    /// building panel, and the trade panel (the private trader and the shop list).
    /// </summary>
    public class DeityWonderTradeTests
    {
        /// <summary>
        /// Path roots in the scene; a row path plus Plus gives that row's increase button, which is
        /// what buys, builds or recruits in every panel.
        /// </summary>
        const string Deity = "Canvas/DeityPanel/Content/DeityContent";
        const string Plus = "/IncreaseButton Group/IncreaseButton";

        /// <summary>
        /// Buys the deity upgrade and then the Fields choice with gold, builds one field altar, and
        /// buys the first devotion upgrade; each step's effect is read from both the store and the
        /// panel.
        /// </summary>
        [Fact]
        public void ChoosingADeityShowsItGrantsItsAchievementAndItsAltarOpensItsUpgrades()
        {
            GameTest.Start();
            DataStore d = DataStore.Instance;
            // The deity upgrade wants masonry and a temple.
            d.Upgrades["masonry"] = 1;
            d.NewBuilding("temple", 1);
            // Stone is capped at 200 without stockpiles.
            d.Resources["food"] = 200f;
            d.Resources["stone"] = 200f;
            d.Resources["piety"] = 1000f;
            GameTest.OpenPanel(PanelType.Deity);
            // The choice rows only show once the deity upgrade itself is owned, which the assert
            // at 126 then checks.
            Assert.False(GameTest.Get(Deity + "/Choices/deityFields").activeSelf);

            using (GameTest.StartServer())
            {
                BuyUpgrade(Deity + "/Deity", "deity");
                Assert.True(GameTest.Get(Deity + "/Choices/deityFields").activeSelf);
                BuyUpgrade(Deity + "/Choices/deityFields", "deityFields");
            }
            // Two frames after the server block, so the purchases made inside it reach the deity
            // texts and the achievement panel before they are read.
            PlayerLoop.Step(2);

            // The choice rows hide, the Fields panel shows with no devotion yet, the others stay hidden.
            Assert.False(GameTest.Get(Deity + "/Choices/deityBattle").activeSelf);
            Assert.True(GameTest.Get(Deity + "/Deities/Fields").activeSelf);
            Assert.False(GameTest.Get(Deity + "/Deities/Battle").activeSelf);
            Assert.Equal("赏金领域 - 0虔诚", GameTest.Read(Deity + "/Deities/Fields/Texts/Text"));
            Assert.Equal(1, (int)d.Achievements["fields"]);
            Assert.Equal("God of the Fields", GameTest.Read("Canvas/AchievementGetPanel/Content/Container/Name"));
            // Blessing (devotion 1) shows, greyed out until an altar stands.
            string blessing = Deity + "/Upgrades/blessing";
            Assert.True(GameTest.Get(blessing).activeSelf);
            Assert.False(GameTest.Get(blessing + Plus).GetComponent<Button>().interactable);

            // One field altar: 100 food, 100 stone and 50 piety; devotion 1.
            d.Resources["stone"] = 200f;
            // Stone goes back to 200 so the altar's 100 stone leaves exactly the 100 checked at
            // 149, and the tick lets the altar button refresh against the new stocks before it is
            // tapped.
            Tick();
            GameTest.Tap(Deity + "/Altars/fieldaltar" + Plus);
            PlayerLoop.Step(2);
            // Building counts are stored as long, so the cast and the expected value must both be
            // long.
            Assert.Equal(1L, (long)d.Buildings["fieldaltar"]);
            Assert.Equal(100f, (float)d.Resources["stone"], 1);
            Assert.Equal("赏金领域 - 1虔诚", GameTest.Read(Deity + "/Deities/Fields/Texts/Text"));
            Assert.True(GameTest.Get(blessing + Plus).GetComponent<Button>().interactable);

            // Blessing: farmers +10% food.
            float farmers = d.Efficiency["farmers"];
            using (GameTest.StartServer())
            {
                BuyUpgrade(blessing, "blessing");
            }
            Assert.Equal(farmers + 0.1f, (float)d.Efficiency["farmers"], 3);
            Assert.True(GameTest.Get(Deity + "/Upgraded/Upgraded/Content/blessing").activeSelf);
            Assert.False(GameTest.Get(Deity + "/Upgraded/Upgraded/Content/riddle").activeSelf);
            Assert.Empty(GameTest.Errors());
        }

        /// <summary>
        /// Starts from a village that already follows the cat deity with two cat altars, set
        /// straight into the store, and with 499 piety, one below the 500 that iconoclasm costs.
        /// </summary>
        [Fact]
        public void IconoclasmSpendsItsPietyAndLetsAnotherDeityBeChosen()
        {
            GameTest.Start();
            DataStore d = DataStore.Instance;
            d.Upgrades["masonry"] = 1;
            d.Upgrades["deity"] = 1;
            d.Upgrades["deityCats"] = 1;
            d.NewBuilding("cataltar", 2);
            d.Resources["piety"] = 499f;
            GameTest.OpenPanel(PanelType.Deity);
            string idols = Deity + "/Iconoclasm";
            Assert.True(GameTest.Get(idols).activeSelf);
            Assert.Equal("猫的恩典 - 2虔诚", GameTest.Read(Deity + "/Deities/Cats/Texts/Text"));

            // 500 piety: one short, the tap changes nothing.
            GameTest.Tap(idols + Plus);
            Assert.Equal(1, (int)d.Upgrades["deityCats"]);
            Assert.Equal(499f, (float)d.Resources["piety"], 1);

            // SetStock, not a plain write, so the iconoclasm row sees the new 700 before the tap;
            // 700 − 500 leaves the 200 checked at 188.
            SetStock("piety", 700f);
            GameTest.Tap(idols + Plus);
            PlayerLoop.Step(2);
            Assert.Equal(200f, (float)d.Resources["piety"], 1);
            Assert.Equal(0, (int)d.Upgrades["deityCats"]);
            // Iconoclasm clears both the chosen deity upgrade and the devotion count, which is why
            // the choice rows show again and a second deity can be bought.
            Assert.Equal(0, (int)d.DeityDevotion);
            Assert.False(GameTest.Get(Deity + "/Deities/Cats").activeSelf);
            Assert.False(GameTest.Get(idols).activeSelf);
            Assert.True(GameTest.Get(Deity + "/Choices/deityBattle").activeSelf);

            using (GameTest.StartServer())
            {
                BuyUpgrade(Deity + "/Choices/deityBattle", "deityBattle");
            }
            PlayerLoop.Step(2);
            Assert.True(GameTest.Get(Deity + "/Deities/Battle").activeSelf);
            Assert.Equal("战斗的力量 - 0虔诚", GameTest.Read(Deity + "/Deities/Battle/Texts/Text"));
            Assert.Empty(GameTest.Errors());
        }

        /// <summary>
        /// The wonder section of the building panel; it swaps between BuildArea, BuildingArea and
        /// DoneArea as the wonder is started, built and finished.
        /// </summary>
        const string Wonder = "Canvas/BuildingPanel/Content/BuildingContent/Wonder";

        /// <summary>
        /// Masonry and architecture are set so the wonder tab shows, and two unemployed citizens
        /// give the labourer row someone to hire.
        /// </summary>
        [Fact]
        public void TheWonderIsBuiltByLabourersRushedWithDiamondsAndGivesTheBonusPicked()
        {
            GameTest.Start();
            DataStore d = DataStore.Instance;
            d.Upgrades["masonry"] = 1;
            d.Upgrades["architecture"] = 1;
            d.NewUnemployed(2);
            GameTest.OpenPanel(PanelType.Building);
            PlayerLoop.Step(2);
            Assert.True(GameTest.Get("Canvas/TopPanel/Buildings/Tabs/Wonder").activeSelf);
            Assert.False(GameTest.Get(Wonder + "/BuildingArea").activeSelf);

            GameTest.Tap(Wonder + "/BuildArea/BuildBtn");
            PlayerLoop.Step(2);
            Assert.False(GameTest.Get(Wonder + "/BuildArea").activeSelf);
            Assert.True(GameTest.Get(Wonder + "/BuildingArea").activeSelf);
            string limited = Wonder + "/BuildingArea/limited";
            // The limited label is only set by a tick; without one it would still show its state
            // from before BuildBtn was tapped.
            Tick();
            Assert.True(GameTest.Get(limited).activeSelf);
            Assert.Equal("受限于劳工", GameTest.Read(limited));

            // One labourer; the village has some of every good but herbs.
            d.Resources["herbs"] = 0f;
            GameTest.Tap(Wonder + "/BuildingArea/labourer" + Plus);
            Assert.Equal(1f, (float)d.Population["laboureres"]);
            Assert.Equal("1", GameTest.Read(Wonder + "/BuildingArea/labourer/Texts/Amount2"));
            Tick();
            Assert.Equal("受限于药草", GameTest.Read(limited));
            Assert.True(GameTest.Get(limited).activeSelf);
            Assert.Equal(0f, Convert.ToSingle(d.Wonder["progress"]));

            // With every good in stock each tick takes one of each per labourer and adds progress.
            foreach (string k in new[] { "food", "wood", "stone", "skins", "herbs", "ore", "leather", "metal", "piety" })
            {
                d.Resources[k] = 100f;
            }
            Tick();
            Tick();
            Assert.False(GameTest.Get(limited).activeSelf);
            // Two ticks with one labourer take one skin each, 100 to 98; the range leaves room for
            // fractional amounts.
            Assert.InRange((float)d.Resources["skins"], 97.5f, 98.5f);
            float built = Convert.ToSingle(d.Wonder["progress"]);
            Assert.True(built > 0f, "No progress.");

            // Ten diamonds a rush, one point each (no wonder built yet).
            GameObject rush = GameTest.Get(Wonder + "/BuildingArea/speedup");
            // Rushing is greyed out without diamonds; the tick after setting 1000 lets the button
            // refresh before the tap.
            Assert.False(rush.GetComponent<Button>().interactable);
            d.Resources["diamond"] = 1000f;
            Tick();
            GameTest.Tap(rush);
            Assert.Equal(built + 1f, Convert.ToSingle(d.Wonder["progress"]), 3);
            Assert.Equal(1000f - 10f + 10f, (float)d.Resources["diamond"], 1); // the "rushed" achievement pays 10
            Assert.Equal("1.00%", GameTest.Read(Wonder + "/BuildingArea/progress/Progress/Slider/ProgressTime"));
            // One point shows as 1.00% at 259, so about a hundred rushes finish the wonder; the
            // loop stops as soon as DoneArea shows and 110 bounds it if it never does.
            for (int i = 0; i < 110 && !GameTest.Get(Wonder + "/DoneArea").activeSelf; i++)
            {
                GameTest.Tap(rush);
            }
            Assert.True(GameTest.Get(Wonder + "/DoneArea").activeSelf);
            Assert.False(GameTest.Get(Wonder + "/BuildingArea").activeSelf);
            // Finishing the wonder releases its labourers, so the count drops back to 0.
            Assert.Equal(0f, (float)d.Population["laboureres"]);

            // The food bonus: +10% food, shown in the bonus labels and the statistics.
            GameTest.Tap(Wonder + "/DoneArea/grid/food");
            Tick();
            Assert.Equal(1, Convert.ToInt32(d.Wonder["food"]));
            Assert.False(GameTest.Get(Wonder + "/DoneArea").activeSelf);
            Assert.True(GameTest.Get(Wonder + "/BuildArea").activeSelf);
            string bonus = "Canvas/BuildingPanel/Content/BuildingContent/MyWonder";
            Assert.Equal("您所获得的生产效率加成", GameTest.Read(bonus + "/notfinished"));
            Assert.True(GameTest.Get(bonus + "/grid/food").activeSelf);
            Assert.False(GameTest.Get(bonus + "/grid/wood").activeSelf);
            Assert.Equal("+10%", GameTest.Read(bonus + "/grid/food/Text"));
            GameTest.OpenPanel(PanelType.Help);
            Assert.Equal("食物+10% ", GameTest.Read("Canvas/HelpPanel/Content/Statistics/Wonder/Value"));
            Assert.Equal(1, (int)d.Achievements["wonder"]);
            Assert.Empty(GameTest.Errors());
        }

        /// <summary>
        /// Rows of the trade list: the private trader's offer and the shop products share this
        /// parent.
        /// </summary>
        const string Trades = "Canvas/TradePanel/Content/TradeContent/ContentArea/Trades";

        [Fact]
        public void APrivateTraderComesOnItsTimerAndAcceptingExchangesTheGoods()
        {
            GameTest.Start();
            DataStore d = DataStore.Instance;
            // A village of 150 farmers with storage, three minutes after the last trader.
            d.Upgrades["masonry"] = 1;
            foreach (string b in new[] { "barn", "woodstock", "stonestock" })
            {
                d.NewBuilding(b, 3);
            }
            d.NewUnemployed(150);
            d.OccupyUnemploy("farmers", 150);
            // Three minutes of the trade counter make a trader possible from the first tick;
            // nothing in the loop below sets it again.
            d.TradeCounter = 180f;
            GameTest.OpenPanel(PanelType.Trade);
            GameObject offer = GameTest.Get(Trades + "/private_trade");
            Assert.False(offer.activeSelf);

            // One tick a second until the trader comes (1 in 180 each tick).
            for (int i = 0; i < 3000 && !offer.activeSelf; i++)
            {
                PlayerLoop.Step(1, 1f);
            }
            Assert.True(offer.activeSelf, "No trader came.");
            // requestkey names the resource the player gives and exchangekey the one received;
            // request and exchanges are their amounts, and the labels show them through
            // FormatNumber.
            string give = d.Trade["requestkey"].ToString(), get = d.Trade["exchangekey"].ToString();
            float request = Convert.ToSingle(d.Trade["request"]), exchanges = Convert.ToSingle(d.Trade["exchanges"]);
            string item = Trades + "/private_trade";
            Assert.Equal("+" + FormatNumber.Format((long)exchanges), GameTest.Read(item + "/Gain/Text"));
            Assert.Contains("-" + FormatNumber.Format((long)request), GameTest.Read(item + "/Cost/Text"));
            string timer = GameTest.Read(item + "/Texts/Timer");
            // The timer text is read before and after one tick; a change shows the offer's
            // countdown runs while it is open.
            Tick();
            Assert.NotEqual(timer, GameTest.Read(item + "/Texts/Timer"));

            // Nothing to give (a tick makes at most 30 food here): the tap changes nothing.
            SetStock(give, 0f);
            float had = d.Resources[give];
            PlayerLoop.Tap(GameTest.Get(item + Plus));
            Assert.Equal(had, (float)d.Resources[give]);
            PlayerLoop.Step(2);
            Assert.True(offer.activeSelf);

            // The given stock is set to exactly the request and the received one to 0, so after
            // the tap the received stock equals exchanges and the given one drops by request.
            SetStock(give, request);
            SetStock(get, 0f);
            had = d.Resources[give];
            PlayerLoop.Tap(GameTest.Get(item + Plus));
            Assert.Equal(had - request, (float)d.Resources[give], 1);
            Assert.Equal(exchanges, (float)d.Resources[get], 1);
            PlayerLoop.Step(2);
            Assert.False(offer.activeSelf);
            // TradeTimes counts accepted trades; one acceptance makes it 1 and hides the offer.
            Assert.Equal(1, (int)d.TradeTimes);
            Assert.Empty(GameTest.Errors());
        }

        [Fact]
        public void TheShopListsEachShownProductWithItsPriceAndReward()
        {
            GameTest.Start();
            GameTest.OpenPanel(PanelType.Trade);
            // Inactive rows are included, so the list covers every ShopTradeItem in hierarchy
            // order, whether shown or not.
            ShopTradeItem[] rows = GameTest.Get(Trades).GetComponentsInChildren<ShopTradeItem>(true);
            Assert.Equal(new[] { "product2", "product3", "product4", "product5" }, Array.ConvertAll(rows, r => r.name));
            Assert.Equal("Pouch of Gold", GameTest.Read(Trades + "/product2/Texts/Desc"));
            Assert.Equal("+200", GameTest.Read(Trades + "/product2/Gain/Text"));
            Assert.Equal("2元", GameTest.Read(Trades + "/product2/Cost/Text"));
            Assert.Equal("+100", GameTest.Read(Trades + "/product5/Gain/Text"));
            Assert.Equal("20元", GameTest.Read(Trades + "/product5/Cost/Text"));
            Assert.Empty(GameTest.Errors());
        }

        // Sets a stock the way a manual change does, so the rows follow it at the next frame.
        static void SetStock(string key, float amount)
        {
            DataStore d = DataStore.Instance;
            d.ResourceManualChanged(new List<string> { key }, new List<float> { amount - d.Resources[key] });
            PlayerLoop.Step();
        }

        // Taps an upgrade row's button, waits for the server to let the timer start, then taps again
        // to finish it with gold, as a player in a hurry does.
        static void BuyUpgrade(string row, string key)
        {
            DataStore.Instance.Resources["gold"] = 1000f;
            GameTest.Tap(row + Plus);
            GameTest.WaitFor(() => DataStore.Instance.UpgradeTimer.ContainsKey(key), "the " + key + " timer to start");
            GameTest.Tap(row + Plus);
            PlayerLoop.Step(2);
            Assert.Equal(1, (int)DataStore.Instance.Upgrades[key]);
        }


        // Runs frames through the next game tick and the frame that delivers its topics.
        static void Tick()
        {
            // OnLine is used as a tick counter: the wait ends on the first frame where it has
            // grown, with 60 as the bound before giving up.
            long online = DataStore.Instance.OnLine;
            GameTest.StepUntil(() => DataStore.Instance.OnLine > online, 60, "a game tick");
            PlayerLoop.Step(2);
        }
    }
}
