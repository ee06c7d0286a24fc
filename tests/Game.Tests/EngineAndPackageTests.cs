/*
 * Runs game features end to end through GameTest and PlayerLoop. Each test starts a fresh game
 * with GameTest.Start, then drives it by taps, typing, or frames and seconds of PlayerLoop. It
 * then reads back scene objects, DataStore values or logged messages. An assertion placed after a
 * step sees whatever updates and timed work ran during that step. The save test restarts with
 * keepPrefs set and expects the values written before the restart to come back.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// What the engine and package stand-ins give the game, seen through the game's own code: the
    /// sound button, typing a name, a held button's pressed look, the amount selector, the ad
    /// service, the save game, the speed hack check, the building figures and the log ticker.
    /// </summary>
    public class EngineAndPackageTests
    {
        [Fact]
        public void TappingTheSoundButtonTurnsSoundOffAndOnWithItsImage()
        {
            GameTest.Start();
            const string button = "Canvas/Menu/SoundButton";
            Image image = GameTest.Get(button).GetComponent<Image>();
            AudioSource music = SoundManager.Instance.source;
            Assert.Equal("sound_on", image.sprite.name);
            Assert.True(music.isPlaying);

            // The first tap is expected to turn three things off together: the saved audio flag,
            // the button's sprite and the playing music. The second tap checks that the same
            // button turns all three back on.
            GameTest.Tap(button);
            Assert.False(LocalSave.GetAudioOn());
            Assert.Equal("sound_off", image.sprite.name);
            Assert.False(music.isPlaying);

            GameTest.Tap(button);
            Assert.True(LocalSave.GetAudioOn());
            Assert.Equal("sound_on", image.sprite.name);
            Assert.True(music.isPlaying);
        }

        [Fact]
        public void TheRulerNameFieldTakesNoMoreThanSixteenBytes()
        {
            GameTest.Start();
            GameTest.OpenPanel(PanelType.Rank);
            InputField name = GameTest.Get("Canvas/RankPanel/Content/RankContent/FirstTime/Name").GetComponent<InputField>();

            // Twenty-six single-byte letters are cut to sixteen bytes, which keeps a through p.
            name.Type("abcdefghijklmnopqrstuvwxyz");
            Assert.Equal("abcdefghijklmnop", name.text);

            // A full-width character counts two bytes.
            name.text = "";
            // Ten full-width characters at two bytes each would be twenty bytes. Only eight of
            // them, sixteen bytes, are expected to stay.
            name.Type("王国王国王国王国王国");
            Assert.Equal("王国王国王国王国", name.text);
        }

        [Fact]
        public void AHeldButtonFadesToItsPressedLookAndComesBackOnRelease()
        {
            GameTest.Start();
            ButtonInteraction press = null;
            // The Button is added before ButtonInteraction. The pressed look set afterwards is a
            // 0.9 scale, grey, and a 0.1 s fade.
            PlayerLoop.Build(() =>
            {
                GameObject go = new GameObject("Press");
                go.AddComponent<Button>();
                press = go.AddComponent<ButtonInteraction>();
            });
            press.DownScale = new Vector3(0.9f, 0.9f, 0.9f);
            press.DownColor = Color.grey;
            press.FadeDuration = 0.1f;

            // As the event system does: one pointer-down when the finger lands, held for 0.2 s.
            press.OnPointerDown(new PointerEventData());
            // 0.2 s is twice the 0.1 s fade, so both scale and colour must have reached their
            // pressed values, not a point part way through the fade.
            PlayerLoop.StepSeconds(0.2f);
            Assert.Equal(press.DownScale, press.ScaleTarget.localScale);
            Assert.Equal(Color.grey, press.ColorTarget.color);
            press.OnPointerUp(new PointerEventData());
            // One frame after release the scale is already back at one. Only the scale is checked
            // here, not the colour.
            PlayerLoop.Step();
            Assert.Equal(Vector3.one, press.ScaleTarget.localScale);
        }

        [Fact]
        public void AnAmountTapGreysThatButtonsLabelAndWhitensTheOthers()
        {
            GameTest.Start();
            // Room for ten people shows the 1x and 10x buttons.
            DataStore.Instance.NewBuilding("tent", 10);
            GameTest.OpenPanel(PanelType.Population);
            const string row = "Canvas/TopPanel/Population/Amount/";
            Assert.True(GameTest.Get(row + "10x").activeInHierarchy);
            // Before any tap, the 1x label is grey, marking it as the current amount.
            Assert.Equal(Color.grey, GameTest.Label(row + "1x/Text").color);

            GameTest.Tap(row + "10x");

            // The tap swaps the marks. The 10x label turns grey and its button stops taking taps,
            // while 1x turns white and tappable again. The populationcaps click amount becomes 10.
            Assert.Equal(Color.grey, GameTest.Label(row + "10x/Text").color);
            Assert.False(GameTest.Get(row + "10x").GetComponent<Button>().interactable);
            Assert.Equal(Color.white, GameTest.Label(row + "1x/Text").color);
            Assert.True(GameTest.Get(row + "1x").GetComponent<Button>().interactable);
            Assert.Equal(10, DataStore.Instance.ClickCaps["populationcaps"]);
        }

        [Fact]
        public void WithNoAdServiceTheVideoOpensTheNotReadyAlert()
        {
            GameTest.Start();
            AdManager ads = new GameObject("AdManager").AddComponent<AdManager>();
            // One frame lets the new AdManager run its start-up, which logs that the platform is
            // not supported.
            PlayerLoop.Step();
            Assert.Contains(GameTest.Logs, e => e.Message == "Platform not supported");

            // With no ad service available, ShowVideo is expected to open the general alert with
            // the not-ready text.
            ads.ShowVideo();

            Assert.True(GameTest.Get("Canvas/Dialog/Alert").activeInHierarchy);
            Assert.Equal("AD is not ready, please watch later.", GameTest.Read("Canvas/Dialog/Alert/Container/Text"));
        }

        [Fact]
        public void ASavedGameLoadsBackEqualAfterARestart()
        {
            GameTest.Start();
            DataStore store = DataStore.Instance;
            store.Resources["food"] = 150f;
            store.Resources["gold"] = 42f;
            store.Upgrades["masonry"] = 1;
            store.UpdateName("Avalon");
            store.KingName = "Arthur";
            // OnLine is used as a tick counter. Waiting until it grows makes sure at least one
            // save ran after the values were set.
            long tick = store.OnLine;
            // Each tick saves.
            GameTest.StepUntil(() => DataStore.Instance.OnLine > tick, 60, "a tick");

            GameTest.Start(keepPrefs: true);

            store = DataStore.Instance;
            Assert.Equal(150f, (float)store.Resources["food"]);
            Assert.Equal(42f, (float)store.Resources["gold"]);
            Assert.Equal(1, (int)store.Upgrades["masonry"]);
            // granaries was never set and is expected to load as 0.
            Assert.Equal(0, (int)store.Upgrades["granaries"]);
            Assert.Equal("Avalon", store.CivName);
            Assert.Equal("Arthur", store.KingName);
            // The top panel shows the reloaded food as the whole number 150.
            Assert.Equal("150", GameTest.Read("Canvas/TopPanel/Resources/food"));
        }

        [Fact]
        public void GameTimeRunningAheadOfTheClockOpensTheSpeedHackDialogWhoseButtonQuits()
        {
            GameTest.Start();
            // Three seconds of normal stepping, with no drift, leave the Confirm dialog hidden.
            PlayerLoop.StepSeconds(3);
            GameObject confirm = GameTest.Get("Canvas/Dialog/Confirm");
            Assert.False(confirm.activeSelf);

            // Game time is pushed 5 s ahead of the clock. The check is not expected on the same
            // frame, so the test steps until the dialog shows, bounded by 60.
            PlayerLoop.DriftGameClock(5f);
            GameTest.StepUntil(() => confirm.activeSelf, 60, "the speed hack dialog");

            Assert.Equal(LocalizedText.Texts["speedhack"], GameTest.Read("Canvas/Dialog/Confirm/Container/Text"));
            // The dialog's Confirm button is expected to ask the player loop to quit.
            GameTest.Tap("Canvas/Dialog/Confirm/Container/Confirm");
            Assert.True(PlayerLoop.Quit);
        }

        [Fact]
        public void NewBuildingsStandOnTheLandscapeAndGoBackToThePoolWhenScrolledAway()
        {
            GameTest.Start();
            DataStore.Instance.NewBuilding("tent", 3);
            PlayerLoop.Step();
            // Figures(false) counts only active figures, so these three are the ones just shown.
            List<BuildingUnit> shown = Figures(false);
            Assert.Equal(3, shown.Count);
            foreach (BuildingUnit unit in shown)
            {
                // Each figure is placed under a landscape object whose name starts with Plain.
                Assert.StartsWith("Plain", unit.transform.parent.name);
                Assert.Equal("tent", unit.transform.Find("image").GetComponent<SpriteRenderer>().sprite.name);
            }

            // The plains scroll 0.3 a second; a figure goes back once it is left of -3.9.
            PlayerLoop.StepSeconds(60f);
            // At 0.3 a second, 60 s moves the plains 18 units, far past -3.9, so every figure
            // should be parked by now.
            Assert.Empty(Figures(false));

            DataStore.Instance.NewBuilding("tent", 2);
            PlayerLoop.Step();
            Assert.Equal(2, Figures(false).Count);
            // Two active figures and three in all, counting inactive ones, means two parked
            // figures were reused and no new one was made.
            Assert.Equal(3, Figures(true).Count);
        }

        static List<BuildingUnit> Figures(bool parkedToo)
        {
            // GetComponentsInChildren with parkedToo set also returns inactive components, which
            // is how parked figures are counted.
            return new List<BuildingUnit>(GameTest.Get("World").transform.GetComponentsInChildren<BuildingUnit>(parkedToo));
        }

        [Fact]
        public void ALogMessageMovesIntoViewAndItsLabelIsReusedOnceItIsPushedOut()
        {
            GameTest.Start();
            LogBar bar = LogBar.Instance;
            // One second after GameLog, the new label should have slid into view at ShowPos.
            GameMaster.GameLog("first");
            PlayerLoop.StepSeconds(1f);
            Text first = null;
            foreach (Text t in bar.transform.GetComponentsInChildren<Text>(true))
            {
                if (t.text == "first") first = t;
            }
            Assert.NotNull(first);
            // The position is compared to one decimal place, since the slide ends on a float
            // value.
            Assert.Equal(bar.ShowPos, first.rectTransform.anchoredPosition.x, 1);

            GameMaster.GameLog("second");
            PlayerLoop.StepSeconds(1f);
            // A newer message pushes the earlier label to the right of ShowPos.
            Assert.True(first.rectTransform.anchoredPosition.x > bar.ShowPos);

            // At most ten more messages are logged. The loop stops as soon as the first label
            // holds other text, which shows it was recycled.
            for (int i = 0; i < 10 && first.text == "first"; i++)
            {
                GameMaster.GameLog("more " + i);
                PlayerLoop.StepSeconds(1f);
            }
            Assert.StartsWith("more", first.text);
            // The recycled label is back at ShowPos, now showing one of the newer messages.
            Assert.Equal(bar.ShowPos, first.rectTransform.anchoredPosition.x, 1);
        }
    }
}
