/*
 * Drives the game scene's panels, pop-ups and saving as a player would, through GameTest's paths,
 * taps and label reads, with DataStore values set directly where a case needs them. Small helpers
 * share the work: Active reads whether an object is shown in the hierarchy, Tick waits for the
 * next game tick plus one frame, ArrowOn and Path find which control the tutorial arrow marks,
 * TapIncrease presses a row's increase button, and TryName types into the rename field and
 * confirms. Tests that check a kept setting or a kept game call GameTest.Start(keepPrefs: true)
 * after the first start, so the second start reads the same PlayerPrefs file. Most tests end by
 * asserting that nothing was logged as an error.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The game scene's panels and pop-ups as the player uses them: the bottom tabs and their
    /// hints, the tutorial, achievements, help and the log, the statistics, sound, the dialogs,
    /// renaming, the about panel, and a quit and second start that keeps the game.
    /// </summary>
    public class PanelsAndSaveTests
    {
        const string Switcher = "Canvas/PanelSwitcher/";

        /// <summary>
        /// activeInHierarchy is false when any parent is hidden, so this is what the player sees;
        /// Get throws when the path does not exist.
        /// </summary>
        static bool Active(string path)
        {
            return GameTest.Get(path).activeInHierarchy;
        }

        static void Tick()
        {
            // The tick count is taken as an int and compared for any change.
            int online = (int)DataStore.Instance.OnLine;
            GameTest.StepUntil(() => (int)DataStore.Instance.OnLine != online, 60, "a game tick");
            // One more frame after the tick, so labels have caught up with the new values.
            PlayerLoop.Step();
        }

        [Fact]
        public void BottomTabsShowOnePanelDimTheirTabMoveTheTopBarAndClearAHintOnTap()
        {
            GameTest.Start();
            Assert.True(Active("Canvas/ProductionPanel/Content"));

            GameTest.OpenPanel(PanelType.Building);
            // Opening another panel hides the production content.
            Assert.False(Active("Canvas/ProductionPanel/Content"));
            // The open panel's tab is disabled and dimmed to alpha 0.4; the other tabs stay
            // tappable.
            Assert.False(GameTest.Get(Switcher + "Building").GetComponent<Button>().interactable);
            Assert.True(GameTest.Get(Switcher + "Production").GetComponent<Button>().interactable);
            Assert.Equal(0.4f, GameTest.Get(Switcher + "Building").GetComponent<Image>().color.a, 3);
            // The top bar swaps its group to match the open panel.
            Assert.True(Active("Canvas/TopPanel/Buildings"));
            Assert.False(Active("Canvas/TopPanel/Population"));

            GameTest.OpenPanel(PanelType.Population);
            Assert.False(Active("Canvas/BuildingPanel/Content"));
            Assert.True(Active("Canvas/TopPanel/Population"));
            Assert.False(Active("Canvas/TopPanel/Buildings"));
            Assert.True(GameTest.Get(Switcher + "Building").GetComponent<Button>().interactable);

            // Twenty citizens with too little food: the next tick starves some and the
            // population tab, not the open one, shows its hint.
            GameTest.OpenPanel(PanelType.Production);
            PlayerLoop.StepSeconds(0.5f);
            // Twenty citizens against 5 food, with production open, so the hint lands on the
            // population tab.
            DataStore.Instance.NewUnemployed(20);
            DataStore.Instance.Resources["food"] = 5f;
            Tick();
            Assert.True(Active(Switcher + "Population/Hint"));
            GameTest.Tap(Switcher + "Population");
            // Tapping the tab clears its hint.
            Assert.False(Active(Switcher + "Population/Hint"));
            Assert.Empty(GameTest.Errors());
        }

        const string Tutorial = "Canvas/TutorialPanel/Content";

        static string TutorialText()
        {
            return GameTest.Read(Tutorial + "/Container/Text");
        }

        // The arrow is parented to the control the tutorial lifts above its overlay.
        static string ArrowOn()
        {
            Transform arrow = GameObject.Find("Arrow").transform;
            Assert.True(arrow.gameObject.activeInHierarchy, "The tutorial arrow is hidden.");
            // The arrow's grandparent must be the tutorial content: its parent is the lifted
            // control, whose name is returned.
            Assert.Equal(Tutorial, Path(arrow.parent.parent));
            return arrow.parent.name;
        }

        static string Path(Transform t)
        {
            // Builds the full path from the root down, e.g. "Canvas/TutorialPanel/Content".
            return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
        }

        static void TapIncrease(Transform row)
        {
            GameTest.Tap(row.Find("IncreaseButton Group/IncreaseButton").gameObject);
            // Three frames after the tap, so the build or assignment and the tutorial step can
            // follow it.
            PlayerLoop.Step(3);
        }

        [Fact]
        public void TheTutorialLeadsFromTheFirstClicksToTheFirstFarmerAndKeepsItsStep()
        {
            GameTest.Start();
            Assert.Equal(LocalizedText.Texts["toustep0"], TutorialText());
            Assert.Equal("Food", ArrowOn());
            // Nine gathering taps move the tutorial from step 0 to step 1.
            for (int i = 0; i < 9; i++)
            {
                GameTest.Tap(ProductionPanel.GetClickResourceButton().gameObject);
            }
            PlayerLoop.Step(2);
            Assert.Equal(1, (int)DataStore.Instance.TutorialStep);
            Assert.Equal(LocalizedText.Texts["toustep1"], TutorialText());
            Assert.Equal("Building", ArrowOn());

            GameTest.Tap(PanelSwitcher.Instance.GetButtonTr(PanelType.Building).gameObject);
            // Opening the building tab shows the tent sub-step, with the arrow on the tent row.
            GameTest.StepUntil(() => TutorialText() == LocalizedText.Texts["toustep11"], 60, "the tent step");
            Assert.Equal("tent", ArrowOn());
            TapIncrease(BuildingPanel.Instance.GetTent());
            // Building the tent moves the tutorial to step 2 within 90 frames.
            GameTest.StepUntil(() => (int)DataStore.Instance.TutorialStep == 2, 90, "the tent to be built");
            Assert.Equal(LocalizedText.Texts["toustep2"], TutorialText());
            Assert.Equal("Population", ArrowOn());

            GameTest.Tap(PanelSwitcher.Instance.GetButtonTr(PanelType.Population).gameObject);
            GameTest.StepUntil(() => TutorialText() == LocalizedText.Texts["toustep21"], 60, "the citizen step");
            // Making a citizen, then a farmer, takes step 2 through its sub-steps to step 3, with
            // one farmer in the population.
            TapIncrease(PopulationPanel.Instance.GetCreateHumanItem());
            Assert.Equal(LocalizedText.Texts["toustep22"], TutorialText());
            TapIncrease(PopulationPanel.Instance.GetFarmer());
            Assert.Equal(3, (int)DataStore.Instance.TutorialStep);
            Assert.Equal(1f, (float)DataStore.Instance.Population["farmers"]);
            Assert.Equal(LocalizedText.Texts["toustep3"], TutorialText());
            // At step 3 the help panel opens under the tutorial, and Confirm1 closes the tutorial.
            GameTest.StepUntil(() => Active("Canvas/HelpPanel/Content"), 30, "the help panel");
            GameTest.Tap(Tutorial + "/Container/Confirm1");
            Assert.False(Active(Tutorial));

            // A second launch on the same prefs keeps step 3 and does not show the tutorial again.
            GameTest.Start(keepPrefs: true);
            Assert.Equal(3, (int)DataStore.Instance.TutorialStep);
            Assert.False(Active(Tutorial));
            Assert.Empty(GameTest.Errors());
        }

        [Fact]
        public void AReachedPopulationTierPopsUpItsAchievementPaysItsDiamondsAndListsIt()
        {
            GameTest.Start();
            const string popup = "Canvas/AchievementGetPanel/Content";
            Assert.False(Active(popup));

            // Twenty citizens make a hamlet. (A cat found on the way, 1 in 100, would pay its own
            // achievement: it is taken as earned.)
            DataStore.Instance.Achievements["cat"] = 1;
            DataStore.Instance.NewUnemployed(20);
            // One frame is enough for the hamlet pop-up to show.
            PlayerLoop.Step();
            Assert.True(Active(popup));
            Assert.Equal("Hamlet", GameTest.Read(popup + "/Container/Name"));
            Assert.Equal("+5", GameTest.Read(popup + "/Container/DiamondText"));
            // The +5 diamonds reach the top bar only after a tick.
            Tick();
            Assert.Equal("5", GameTest.Read("Canvas/TopPanel/Resources/diamond"));
            GameTest.Tap(popup + "/Container/Iknow");
            Assert.False(Active(popup));

            GameTest.OpenPanel(PanelType.Achievements);
            const string list = "Canvas/AchievementsPanel/Content/AchievementContent/AchievementContent/Content/";
            Assert.True(Active(list + "hamlet/Finished"));
            Assert.False(Active(list + "hamlet/Lock"));
            Assert.Equal("Hamlet", GameTest.Read(list + "hamlet/Text/Text"));
            // The next tier stays locked, its name hidden but its +10 reward shown.
            Assert.True(Active(list + "village/Lock"));
            Assert.Equal("???", GameTest.Read(list + "village/Text/Text"));
            Assert.Equal("+10", GameTest.Read(list + "village/Reward/Text"));
            Assert.Empty(GameTest.Errors());
        }

        [Fact]
        public void HelpTabsSwitchTheConsoleListsTheLogNewestFirstAndTheTickerShowsEachLine()
        {
            GameTest.Start();
            const string help = "Canvas/HelpPanel/Content/HelpContent/";
            GameTest.Tap("Canvas/Menu/HelpButton");
            GameTest.StepUntil(() => GameTest.Find(help + "Tabs") != null && !Active("Canvas/HelpPanel/Loading"), 60, "the help panel");
            PlayerLoop.Step();
            // Anchored positions tell the pages apart: the visible page sits where the help page
            // starts, the other elsewhere.
            Func<string, Vector2> at = p => ((RectTransform)GameTest.Get(help + p).transform).anchoredPosition;
            Vector2 shown = at("Help");
            Assert.NotEqual(shown, at("Console"));
            // The tab captions are compared as fixed literals, not through the localized table.
            Assert.Equal("帮助", GameTest.Read(help + "Tabs/Help/Text"));
            Assert.Equal("控制台", GameTest.Read(help + "Tabs/Console/Text"));
            string[] keys = { LocalizedKeys.HELP_HOME, LocalizedKeys.HELP_POPULATION, LocalizedKeys.HELP_BUILDING, LocalizedKeys.HELP_UPGRADE,
                LocalizedKeys.HELP_DEITY, LocalizedKeys.HELP_CONQUEST, LocalizedKeys.HELP_TRADE, LocalizedKeys.HELP_HELP,
                LocalizedKeys.HELP_ACHIEVEMENT, LocalizedKeys.HELP_CLAN, LocalizedKeys.HELP_CLICKCAP, LocalizedKeys.HELP_RESOURCE_STATUS,
                LocalizedKeys.HELP_TROPHY_AND_SKULLS, LocalizedKeys.HELP_SOLDIER, LocalizedKeys.HELP_MOB, LocalizedKeys.HELP_SICK,
                LocalizedKeys.HELP_HAPPINESS, LocalizedKeys.HELP_RANK };
            // Sequence equality compares element by element, so the eighteen shown texts must
            // match the keys in count and order.
            Assert.Equal(keys.Select(k => LocalizedText.Texts[k]),
                GameTest.Get(help + "Help").GetComponentsInChildren<Text>(false).Select(t => t.text));

            GameTest.Tap(help + "Tabs/Console");
            // The console tab moves the console page to the shown position and the help page away.
            Assert.Equal(shown, at("Console"));
            Assert.NotEqual(shown, at("Help"));

            GameMaster.GameLog("first");
            GameMaster.GameLog("second");
            // Thirty frames give the console and the ticker time to take in both lines.
            PlayerLoop.Step(30);
            // Each line is prefixed with "· " and ends in a newline, newest first.
            Assert.Equal("· second\n· first\n", GameTest.Read(help + "Console/Panel/Panel/Text"));
            // The ticker slides the newest line in and pushes the older one on to the right.
            Func<string, float> x = p => GameTest.Label("Canvas/LogBar/" + p).rectTransform.anchoredPosition.x;
            Assert.Equal("first", GameTest.Read("Canvas/LogBar/Log1"));
            Assert.Equal("second", GameTest.Read("Canvas/LogBar/Log2"));
            // The newest line rests at ShowPos, the older one further right.
            Assert.Equal(LogBar.Instance.ShowPos, x("Log2"));
            Assert.True(x("Log1") > x("Log2"));

            // The help button brings the help page back.
            GameTest.Tap("Canvas/Menu/HelpButton");
            Assert.Equal(shown, at("Help"));
            Assert.NotEqual(shown, at("Console"));
            Assert.Empty(GameTest.Errors());
        }

        [Fact]
        public void StatisticsAndLabelsShowTheCurrentValuesFormatted()
        {
            GameTest.Start();
            DataStore d = DataStore.Instance;
            d.Population["unemployed"] = 20f;
            d.Resources["skins"] = 12345f;
            // OnLine at 3661 s; after one tick it reads 3662 s, which is 1 hour, 1 minute, 2
            // seconds.
            d.OnLine = 3661;
            d.Wonder["progress"] = 12.5f;
            GameTest.OpenPanel(PanelType.Help);
            Tick();

            const string stats = "Canvas/HelpPanel/Content/Statistics/";
            Assert.Equal("20", GameTest.Read(stats + "Population/Value"));
            Assert.Equal("01时:01分:02秒", GameTest.Read(stats + "Online/Value"));
            // No time has passed offline in a fresh game.
            Assert.Equal("00秒", GameTest.Read(stats + "Offline/Value"));
            Assert.Equal(LocalizedText.Texts["defaultname"], GameTest.Read(stats + "CivName/Value"));
            Assert.Equal(LocalizedText.Texts["civtype2"], GameTest.Read(stats + "CivType/Value"));
            // After the tick the twenty citizens have earned one achievement, the hamlet.
            Assert.Equal(string.Format(LocalizedText.Texts["ge"], 1), GameTest.Read(stats + "Achievement/Value"));
            Assert.Equal(LocalizedText.Texts["normal"], GameTest.Read(stats + "Happiness/Value"));
            Assert.Equal(LocalizedText.Texts["nowonder"], GameTest.Read(stats + "Wonder/Value"));
            // One colon per caption, whether the text has its own or the label appends it.
            Assert.All(new[] { "CivName", "KingName", "CivType", "Population", "Land", "Happiness", "ClickLevels", "Achievement",
                "Online", "Offline", "Clan", "Deity", "Trade", "Wonder" },
                row => Assert.Single(GameTest.Read(stats + row + "/Label"), c => c == '：'));

            // 12345 skins are shown with one decimal and a "k": 12.3k.
            Assert.Equal("12.3k", GameTest.Read("Canvas/TopPanel/Goods/skins"));
            GameTest.OpenPanel(PanelType.Population);
            Assert.Equal("20", GameTest.Read("Canvas/TopPanel/Population/current"));
            Assert.Equal(string.Format(LocalizedText.Texts["unemployedlabel"], 20), GameTest.Read("Canvas/TopPanel/Population/Unemployed"));
            Assert.Equal(LocalizedText.Texts["normal"], GameTest.Read("Canvas/TopPanel/Population/Happiness"));
            GameTest.OpenPanel(PanelType.Building);
            // Progress 12.5 is shown with two decimals and a percent sign.
            Assert.Equal("12.50%", GameTest.Read("Canvas/TopPanel/Buildings/Wonder"));
            GameTest.OpenPanel(PanelType.Trade);
            Assert.Equal("0", GameTest.Read("Canvas/TradePanel/Content/TradeContent/ContentArea/Exchange/Times"));
            Assert.Empty(GameTest.Errors());
        }

        static string SoundIcon()
        {
            // The sound button's sprite name tells which choice is on.
            return GameTest.Get("Canvas/Menu/SoundButton").GetComponent<Image>().sprite.name;
        }

        static bool MusicPlaying()
        {
            return SoundManager.Instance.source.isPlaying;
        }

        [Fact]
        public void TheSoundChoiceAlsoSilencesEffectsAndOutlivesARestart()
        {
            GameTest.Start();
            GameTest.Tap("Canvas/Menu/SoundButton");
            Assert.Equal("sound_off", SoundIcon());
            // The effects stop with the music, and a tab tap plays none.
            Func<int> effects = () => GameTest.Get("SoundManager/sounds").GetComponentsInChildren<AudioSource>(false).Length;
            Assert.Equal(0, effects());
            GameTest.Tap("Canvas/PanelSwitcher/Help");
            Assert.Equal(0, effects());

            // The choice is read back from the kept prefs: the icon stays off and the music does
            // not start.
            GameTest.Start(keepPrefs: true);
            Assert.Equal("sound_off", SoundIcon());
            Assert.False(MusicPlaying());

            // Turning sound back on makes a tab tap play an effect, and the next start brings the
            // music back.
            GameTest.Tap("Canvas/Menu/SoundButton");
            GameTest.Tap("Canvas/PanelSwitcher/Help");
            Assert.True(effects() > 0, "Tapping a tab played no effect.");
            GameTest.Start(keepPrefs: true);
            Assert.Equal("sound_on", SoundIcon());
            Assert.True(MusicPlaying());
        }

        const string Confirm = "Canvas/Dialog/Confirm";

        [Fact]
        public void TheBackKeyAsksToQuitAndOnlyYesQuitsAlertsOpenAndClose()
        {
            GameTest.Start();
            // Both the Cancel and the Close button refuse the quit, each after its own back-key
            // press.
            foreach (string refuse in new[] { "Cancel", "Close" })
            {
                PlayerLoop.PressKey(KeyCode.Escape);
                PlayerLoop.Step();
                Assert.True(Active(Confirm));
                Assert.Equal(LocalizedText.Texts["quitconfirm"], GameTest.Read(Confirm + "/Container/Text"));
                GameTest.Tap(Confirm + "/Container/" + refuse);
                Assert.False(Active(Confirm));
                // The game only sets PlayerLoop.Quit on a confirmed quit.
                Assert.False(PlayerLoop.Quit);
            }

            Dialog.Instance.OpenAlert("alert text");
            Assert.True(Active("Canvas/Dialog/Alert"));
            Assert.Equal("alert text", GameTest.Read("Canvas/Dialog/Alert/Container/Text"));
            GameTest.Tap("Canvas/Dialog/Alert/Container/Confirm");
            Assert.False(Active("Canvas/Dialog/Alert"));
            // Closing the alert also clears the dialog's Opening flag.
            Assert.False(Dialog.Instance.Opening);

            PlayerLoop.PressKey(KeyCode.Escape);
            PlayerLoop.Step();
            GameTest.Tap(Confirm + "/Container/Confirm");
            Assert.True(PlayerLoop.Quit);
        }

        [Fact]
        public void TheSpeedHackDialogNamesBothButtonsAndTheSecondQuitsToo()
        {
            GameTest.Start();
            // Moving the game clock 5 s ahead of real time brings up the speed hack dialog within
            // 30 frames.
            PlayerLoop.DriftGameClock(5f);
            GameTest.StepUntil(() => Active(Confirm), 30, "the speed hack dialog");
            Assert.Equal(LocalizedText.Texts["nouse"], GameTest.Read(Confirm + "/Container/Confirm/Text"));
            Assert.Equal(LocalizedText.Texts["nouse1"], GameTest.Read(Confirm + "/Container/Cancel/Text"));
            Assert.False(PlayerLoop.Quit);
            // Unlike the quit dialog, its second button quits as well.
            GameTest.Tap(Confirm + "/Container/Cancel");
            Assert.True(PlayerLoop.Quit);
        }

        const string Rename = "Canvas/RenamePanel/Content";

        static void TryName(string name)
        {
            GameTest.Get(Rename + "/Name").GetComponent<InputField>().Type(name);
            GameTest.Tap(Rename + "/Confirm");
        }

        [Fact]
        public void RenamingShowsTheNewNameInTheTitleAndRefusesAnEmptyOrBannedName()
        {
            GameTest.Start();
            GameTest.Tap("Canvas/Menu/RenameButton");
            Assert.True(Active(Rename));

            // A name of spaces only is refused as empty.
            TryName("   ");
            Assert.True(Active(Rename + "/Error"));
            Assert.Equal(LocalizedText.Texts["emptyname"], GameTest.Read(Rename + "/Error"));
            // The field is emptied, so the next attempt starts from a blank field.
            GameTest.Get(Rename + "/Name").GetComponent<InputField>().text = "";
            // A name with a banned word is refused; the panel stays open and the title keeps the
            // default name and first civ type.
            TryName("fuck town");
            Assert.Equal(LocalizedText.Texts["illegal"], GameTest.Read(Rename + "/Error"));
            Assert.True(Active(Rename));
            Assert.Equal(LocalizedText.Texts["defaultname"] + "(" + LocalizedText.Texts["civtype1"] + ")",
                GameTest.Read("Canvas/TopPanel/Level/Name"));

            GameTest.Get(Rename + "/Name").GetComponent<InputField>().text = "";
            // The field takes 16 narrow characters at most.
            TryName("Stone Valley Kingdom");
            PlayerLoop.Step();
            Assert.False(Active(Rename));
            Assert.Equal("Stone Valley Kin(" + LocalizedText.Texts["civtype1"] + ")", GameTest.Read("Canvas/TopPanel/Level/Name"));
            Assert.Equal("Stone Valley Kin", DataStore.Instance.CivName);
            Assert.Empty(GameTest.Errors());
        }

        [Fact]
        public void TheAboutPanelOpensAndCloses()
        {
            GameTest.Start();
            Assert.False(Active("Canvas/AboutPanel/Content"));
            GameTest.Tap("Canvas/Menu/AboutButton");
            Assert.True(Active("Canvas/AboutPanel/Content"));
            GameTest.Tap("Canvas/AboutPanel/Content/Container/Confirm");
            Assert.False(Active("Canvas/AboutPanel/Content"));
        }

        [Fact]
        public void QuittingAndStartingAgainKeepsTheWholeGame()
        {
            GameTest.Start();
            DataStore d = DataStore.Instance;
            // Nine gathering taps take the tutorial to the building step, as in the tutorial test.
            for (int i = 0; i < 9; i++)
            {
                GameTest.Tap(ProductionPanel.GetClickResourceButton().gameObject);
            }
            GameTest.Tap("Canvas/Menu/RenameButton");
            TryName("Stone Valley");
            d.Achievements["cat"] = 1;
            // Twenty citizens earn the hamlet and raise the civ type shown in the title to the
            // second.
            d.NewUnemployed(20);
            // The tutorial has lifted the building tab above its overlay.
            GameTest.Tap(PanelSwitcher.Instance.GetButtonTr(PanelType.Building).gameObject);
            GameTest.StepUntil(() => TutorialText() == LocalizedText.Texts["toustep11"], 60, "the tent step");
            TapIncrease(BuildingPanel.Instance.GetTent());
            GameTest.StepUntil(() => (int)d.TutorialStep == 2, 90, "the tent to be built");
            // A one-tick skinning timer finishes on the next tick, so the upgrade is saved as
            // done.
            d.NewUpgradeTimer("skinning", 1);
            Tick();
            Assert.Equal(1, (int)d.Upgrades["skinning"]);

            // A snapshot of goods and population to compare after the restart.
            string[] goods = { "food", "wood", "stone", "skins", "gold", "diamond", "freeland" };
            var before = new float[goods.Length];
            for (int i = 0; i < goods.Length; i++) before[i] = d.Resources[goods[i]];
            float population = d.Population["current"];
            Assert.Empty(GameTest.Errors());
            // The back key and Confirm quit the same way the player does, before the game starts
            // again on the kept prefs.
            PlayerLoop.PressKey(KeyCode.Escape);
            PlayerLoop.Step();
            GameTest.Tap(Confirm + "/Container/Confirm");
            Assert.True(PlayerLoop.Quit);

            GameTest.Start(keepPrefs: true);
            d = DataStore.Instance;
            // Every good and the population must come back equal to the snapshot.
            for (int i = 0; i < goods.Length; i++) Assert.Equal(before[i], (float)d.Resources[goods[i]]);
            Assert.Equal(population, (float)d.Population["current"]);
            Assert.Equal(1L, (long)d.Buildings["tent"]);
            Assert.Equal(1, (int)d.Upgrades["skinning"]);
            Assert.Equal(1, (int)d.Achievements["hamlet"]);
            // The next tier is not earned, so only what was reached is kept.
            Assert.Equal(0, (int)d.Achievements["village"]);
            Assert.Equal(2, (int)d.TutorialStep);
            Assert.Equal("Stone Valley(" + LocalizedText.Texts["civtype2"] + ")", GameTest.Read("Canvas/TopPanel/Level/Name"));
            // The food label must show the saved amount formatted as the top bar formats it.
            Assert.Equal(FormatNumber.Format(before[0]), GameTest.Read("Canvas/TopPanel/Resources/food"));
            // The tutorial resumes at step 2, with the arrow on the population tab.
            Assert.Equal(LocalizedText.Texts["toustep2"], TutorialText());
            Assert.Equal("Population", ArrowOn());
            Assert.Empty(GameTest.Errors());
        }
    }
}
