using System.Runtime.InteropServices;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Purchases through the payment SDK's stand-in, which answers every pay request unpaid unless
    /// the test itself makes it answer paid; the gift bundle; the out-of-gold prompts; "more games".
    /// </summary>
    public class PaymentTests
    {
        // The SDK stand-in's test hook: 1 answers every pay request paid, 0 (the default) unpaid.
        [DllImport("sfunityoffline")]
        static extern void sfstub_answer_paid(int paid);

        const string Trades = "Canvas/TradePanel/Content/TradeContent/ContentArea/Trades";
        const string Alert = "Canvas/Dialog/Alert";
        const string Confirm = "Canvas/Dialog/Confirm";

        static float Stock(string key)
        {
            return DataStore.Instance.Resources[key];
        }

        // The purchases in buy answered paid, as only a test's own call makes the SDK stand-in do.
        static void Paid(System.Action buy)
        {
            try
            {
                sfstub_answer_paid(1);
                buy();
            }
            finally
            {
                sfstub_answer_paid(0);
            }
        }

        // Taps the buy button of a shop item and lets the SDK's answer arrive (a queued message).
        static void Buy(string product)
        {
            GameTest.Tap(Trades + "/" + product + "/IncreaseButton Group/IncreaseButton");
            PlayerLoop.Step(2);
        }

        [Fact]
        public void AnUnpaidGoldPackShowsBuyFailedAddsNothingCountsTheAttemptAndLetsASecondPurchaseStart()
        {
            GameTest.Start();
            GameTest.OpenPanel(PanelType.Trade);
            float gold = Stock("gold"), diamond = Stock("diamond");

            Buy("product2");

            Assert.True(GameTest.Get(Alert).activeSelf);
            Assert.Equal(LocalizedText.Texts["buyfailed"], GameTest.Read(Alert + "/Container/Text"));
            Assert.Equal(gold, Stock("gold"));
            Assert.Equal(diamond, Stock("diamond"));
            Assert.Equal(1, DataStore.Instance.PayingStats["product2"]);
            Assert.False(DataStore.Instance.PayStats.ContainsKey("product2"));

            GameTest.Tap(Alert + "/Container/Confirm");
            Buy("product2");
            Assert.Equal(2, DataStore.Instance.PayingStats["product2"]);
            Assert.True(GameTest.Get(Alert).activeSelf);
        }

        [Fact]
        public void PacksAnsweredPaidAddTheTradeTablesGoldAndDiamondsAndShowBuySuccess()
        {
            GameTest.Start();
            GameTest.OpenPanel(PanelType.Trade);
            float gold = Stock("gold");
            Paid(() => Buy("product2"));
            // product2: 200 gold; product5: 100 diamonds (trade table, mm columns).
            Assert.Equal(gold + 200f, Stock("gold"));
            Assert.Equal(LocalizedText.Texts["buysuccess"], GameTest.Read(Alert + "/Container/Text"));
            GameTest.Tap(Alert + "/Container/Confirm");
            float diamond = Stock("diamond");
            Paid(() => Buy("product5"));

            Assert.Equal(diamond + 100f, Stock("diamond"));
            Assert.Equal(1, DataStore.Instance.PayStats["product2"]);
            Assert.Equal(1, DataStore.Instance.PayStats["product5"]);
            Assert.Equal(((int)(gold + 200f)).ToString(), GameTest.Read("Canvas/TopPanel/Resources/gold"));
        }

        [Fact]
        public void TheGiftBundleUnpaidGivesNothingAndPaidGivesThePackageAndHidesTheGiftButtonForGood()
        {
            GameTest.Start();
            const string gift = "Canvas/Menu/GiftButton";
            float gold = Stock("gold"), wood = Stock("wood");

            GameTest.Tap(gift);
            Assert.True(GameTest.Get("Canvas/GiftPanel/Content").activeSelf);
            GameTest.Tap("Canvas/GiftPanel/Content/Container/Buy");
            PlayerLoop.Step(2);
            Assert.Equal(LocalizedText.Texts["buyfailed"], GameTest.Read(Alert + "/Container/Text"));
            Assert.Equal(gold, Stock("gold"));
            Assert.True(GameTest.Get(gift).activeSelf);
            GameTest.Tap(Alert + "/Container/Confirm");

            Paid(() => { GameTest.Tap("Canvas/GiftPanel/Content/Container/Buy"); PlayerLoop.Step(2); });

            // DataStore.BuyPackage: 1500 gold, 1000 of each good, offline efficiency doubled.
            Assert.Equal(LocalizedText.Texts["buysuccess"], GameTest.Read(Alert + "/Container/Text"));
            Assert.Equal(gold + 1500f, Stock("gold"));
            Assert.Equal(wood + 1000f, Stock("wood"));
            Assert.Equal(0.2f, (float)DataStore.Instance.OfflineEfficiency, 3);
            Assert.False(GameTest.Get("Canvas/GiftPanel/Content").activeSelf);
            Assert.False(GameTest.Get(gift).activeSelf);

            // A few ticks (each saves), then a restart: the button stays hidden.
            PlayerLoop.StepSeconds(2f);
            GameTest.Start(keepPrefs: true);
            Assert.False(GameTest.Get(gift).activeSelf);
        }

        [Fact]
        public void OutOfGoldPromptsAskToGoToTheShopAndTheFightFailedOneLeadsToAPurchase()
        {
            GameTest.Start();
            DataStore d = DataStore.Instance;

            // An exchange with no gold: the prompt opens and nothing is exchanged.
            GameTest.OpenPanel(PanelType.Trade);
            d.Resources["gold"] = 0f;
            float food = Stock("food");
            GameTest.Tap(GameTest.Get("Canvas/TradePanel/Content/TradeContent/ContentArea/Exchange/food"));
            Assert.True(GameTest.Get(Confirm).activeSelf);
            Assert.Equal(LocalizedText.Texts["insufficientgoldegame"], GameTest.Read(Confirm + "/Container/Text"));
            Assert.Equal(food, Stock("food"));
            GameTest.Tap(Confirm + "/Container/Cancel");

            // A lost raid (one soldier against a level 3 target): its prompt leads to the shop.
            d.Soldiers["melee"] = 1f;
            d.LastConquested = 3;
            GameTest.OpenPanel(PanelType.Conquest);
            GameTest.Tap("Canvas/ConquestPanel/Content/ConquestContent/Conquest/ConquestArea/conquest3");
            GameTest.StepUntil(() => GameTest.Get(Confirm).activeSelf, 600, "the fight-failed prompt");
            Assert.Equal(LocalizedText.Texts["fightfailedegame"], GameTest.Read(Confirm + "/Container/Text"));
            GameTest.Tap(Confirm + "/Container/Confirm");
            GameTest.StepUntil(() => GameTest.Get("Canvas/TradePanel/Content").activeInHierarchy, 30, "the shop");

            Buy("product4");
            Assert.Equal(1, d.PayingStats["product4"]);
            Assert.Equal(LocalizedText.Texts["buyfailed"], GameTest.Read(Alert + "/Container/Text"));
        }

        [Fact]
        public void MoreGamesReachesTheSdksMoreGamesCall()
        {
            GameTest.Start();
            // SdkManager.Start ran to its end: its YijieInit reached the SDK.
            Assert.Contains(GameTest.Logs, l => l.Message == "sfunityoffline: onInit");

            GameTest.Tap("Canvas/Menu/MoreGameButton");

            Assert.Contains(GameTest.Logs, l => l.Message.StartsWith("sfunityoffline: viewMoreGames"));
        }
    }
}
