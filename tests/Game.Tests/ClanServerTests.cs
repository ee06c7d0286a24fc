/*
 * Tests drive the game's clan, world rank, rename, offline-earnings and online-status features
 * through GameTest taps and reads against a GameServer that each test starts through the nested
 * Server wrapper. Most tests first put players and clans on the server, then start the game, and
 * sometimes restart it with keepPrefs so saved data such as the uid is loaded again. Assertions
 * check both what the screens show, often flattened by Rows into one string per row, and what the
 * server recorded: request counts, form fields and player or clan state. Disposing the wrapper
 * through using stops the server and clears GAME_SERVER_HOST, so each test ends with no server
 * running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Clans, world ranks, offline earnings and online status against the game's server stand-in,
    /// which each test starts on the ports the game's URL names (GAME_SERVER_HOST maps
    /// server.game.example to this machine).
    /// </summary>
    public class ClanServerTests
    {
        /// <summary>
        /// The screen paths are built from each other, so a change to the clan panel's hierarchy
        /// needs changing only here: My and Members both sit under Clans.
        /// </summary>
        const string Clans = "Canvas/ClansPanel/Content/ClanContent";
        const string My = Clans + "/MyClan/Clan";
        const string Members = My + "/Members/MemberContainer";
        const string Ranks = "Canvas/RankPanel/Content/RankContent";

        // The stand-in on 15100/20000; waits while another test run holds the ports.
        sealed class Server : IDisposable
        {
            /// <summary>
            /// The running server; tests use it both to build state before the game starts and to
            /// inspect the players and clans the game's requests changed.
            /// </summary>
            public readonly GameServer S;

            public Server()
            {
                S = GameTest.StartServer();
            }

            /// <summary>
            /// Reads Requests under S.Lock, the lock the server exposes, so a count taken while the
            /// game may still be sending stays consistent; the path must match exactly, e.g.
            /// "/add_skull".
            /// </summary>
            public int Count(string path) { lock (S.Lock) return S.Requests.Count(r => r.Path == path); }

            /// <summary>
            /// Returns the form of the newest request with this path; Enumerable.Last throws if
            /// there is none, which is why callers first wait for Count to reach the expected
            /// number.
            /// </summary>
            public Dictionary<string, string> Last(string path) { lock (S.Lock) return S.Requests.Last(r => r.Path == path).Form; }

            /// <summary>
            /// Calls the server's handler directly rather than going through the game, so the game
            /// only sees the new membership after a restart or a refresh.
            /// </summary>
            public void Join(GameServer.Player p, GameServer.Clan c)
            {
                S.Handle("/join_clan", new Dictionary<string, string> { { "uid", p.Uid }, { "clan_id", c.Id } });
            }

            public void Dispose()
            {
                S.Stop();
                // Clearing the variable after stopping the server means later tests no longer map
                // the game's host to this machine.
                Environment.SetEnvironmentVariable("GAME_SERVER_HOST", null);
            }
        }

        /// <summary>
        /// panel is the object name directly under Canvas, e.g. "ClansPanel"; the wait ends once
        /// that panel's Loading child is inactive.
        /// </summary>
        static void WaitLoaded(string panel)
        {
            GameTest.WaitFor(() => !GameTest.Get("Canvas/" + panel + "/Loading").activeSelf, panel);
        }

        // The shown texts of each shown row under path, one string per row.
        static List<string> Rows(string path)
        {
            // GetComponentsInChildren(false) returns only active transforms, the list itself
            // included, so the parent filter keeps just the direct, shown rows.
            Transform list = GameTest.Get(path).transform;
            // Each row joins its active, non-empty Text values with spaces, and rows left with no
            // text are dropped; a row with texts "Alpha", "6", "", "15" becomes "Alpha 6 15".
            return list.GetComponentsInChildren<Transform>(false).Where(t => t.parent == list)
                .Select(t => string.Join(" ", t.GetComponentsInChildren<Text>(false).Select(x => x.text).Where(x => x != "")))
                .Where(r => r != "").ToList();
        }

        static void OpenClans()
        {
            // The clans upgrade is set before the tap; the wait then needs both the content path
            // to exist and the panel's Loading overlay to be off.
            DataStore.Instance.Upgrades["clans"] = 1;
            GameTest.Tap("Canvas/PanelSwitcher/Clans");
            GameTest.WaitFor(() => GameTest.Find(Clans) != null && !GameTest.Get("Canvas/ClansPanel/Loading").activeSelf, "the clan screen");
        }

        // A player the server knows, as a saved game holds its uid.
        static GameServer.Player Known(Server server, string civName)
        {
            // Registers the player on the server, then writes its uid and civilisation name into
            // the running game's DataStore, so later requests carry a uid the server already has.
            GameServer.Player p = server.S.AddPlayer(civName);
            DataStore.Instance.Uid = p.Uid;
            DataStore.Instance.CivName = civName;
            return p;
        }

        static void Type(string path, string text)
        {
            // Sets the field's text directly, without simulating keystrokes.
            GameTest.Get(path).GetComponent<InputField>().text = text;
        }

        [Fact]
        public void TheClanScreenGivesANewPlayerAUidAndTheJoinListAndAMemberTheirClanAndRanks()
        {
            using Server server = new Server();
            // Each of Alpha's 3 members gets 5 trophies and 2 skulls, as the member rows show, so
            // Alpha totals 15 trophies and 6 skulls; Beta's single member gives 1 trophy and 0
            // skulls.
            GameServer.Clan alpha = server.S.AddClan("Alpha", 3, cups: 5, skulls: 2);
            server.S.AddClan("Beta", 1, cups: 1);
            GameTest.Start();

            OpenClans();
            // The fresh game had no uid; opening the clan screen got one from the server, and that
            // uid is the key to the player record here.
            GameServer.Player me = server.S.Players[DataStore.Instance.Uid];
            Assert.True(GameTest.Get(Clans + "/Creation").activeInHierarchy);
            // Name, skulls, trophies, members.
            Assert.Equal(new[] { "Alpha 6 15 3/20", "Beta 0 1 1/20" }, Rows(Clans + "/Creation/Join/RandomClans").OrderBy(r => r));
            // Each server answer reaches the log in its colour.
            lock (GameTest.Logs)
            {
                // The yellow log entry containing Beta is the join list reply, logged as JSON.
                Assert.Contains(GameTest.Logs, e => e.Type == LogType.Log && e.Message.StartsWith("<color=yellow>{") && e.Message.Contains("Beta") && e.Message.EndsWith("</color>"));
            }

            // The join happens only on the server; the restart with keepPrefs keeps the same uid,
            // so the game's next clan fetch finds the player in Alpha.
            server.Join(me, alpha);
            GameTest.Start(keepPrefs: true);
            OpenClans();

            Assert.True(GameTest.Get(Clans + "/MyClan").activeInHierarchy);
            Assert.Equal("Alpha", GameTest.Read(My + "/Name"));
            Assert.Equal("15", GameTest.Read(My + "/Trophy/Text"));
            Assert.Equal("6", GameTest.Read(My + "/Skull/Text"));
            // Rows are numbered, the owner first with the clanowner text in front; the fourth row
            // is this player, who has no civilisation name and so shows the defaultname text with
            // 0 trophies and 0 skulls.
            Assert.Equal(new[] { "1. " + LocalizedText.Texts["clanowner"] + "Alpha 1 5 2", "2. Alpha 2 5 2", "3. Alpha 3 5 2",
                "4. " + LocalizedText.Texts["defaultname"] + " 0 0" }, Rows(Members).Take(4));
            // Rank, name, value.
            Assert.Equal(new[] { "1 Alpha 6", "2 Beta 0" }, Rows(Clans + "/MyClan/Skulls/RankContainer"));
            // Both rank lists order clans by their totals: Alpha's 15 trophies above Beta's 1.
            Assert.Equal(new[] { "1 Alpha 15", "2 Beta 1" }, Rows(Clans + "/MyClan/Trophy/RankContainer"));
        }

        [Fact]
        public void CreatingAClanFiltersTheNameSendsFlagAndPrivacySpends90PietyAndRefusesADuplicate()
        {
            using Server server = new Server();
            server.S.AddClan("Alpha");
            GameTest.Start();
            GameServer.Player me = Known(server, "Rome");
            DataStore.Instance.Resources["piety"] = 200f;
            OpenClans();
            const string create = Clans + "/Creation/Create";

            // "GM club" is refused as illegal on the client: the final count of /create_clan
            // requests is 2, the duplicate attempt and Roma.
            Type(create + "/Name", "GM club");
            GameTest.Tap(create + "/Create");
            Assert.Equal(LocalizedText.Texts["illegal"], GameTest.Read(create + "/Error"));

            GameTest.Tap(create + "/Crest");
            Assert.True(GameTest.Get("Canvas/FlagPanel/Content").activeSelf);
            GameTest.Tap("Canvas/FlagPanel/Content/3");
            // One frame lets the flag panel close after the choice; the crest image then shows the
            // sprite named "3".
            PlayerLoop.Step();
            Assert.False(GameTest.Get("Canvas/FlagPanel/Content").activeSelf);
            Assert.Equal("3", GameTest.Get(create + "/Crest/Image").GetComponent<Image>().sprite.name);
            // Switches privacy on, which the create request carries to the server.
            GameTest.Tap(create + "/Private");

            Type(create + "/Name", "Alpha");
            GameTest.Tap(create + "/Create");
            WaitLoaded("ClansPanel");
            Assert.Equal(LocalizedText.Texts["duplicate"], GameTest.Read(create + "/Error"));
            // The duplicate refusal comes from the server and costs no piety.
            Assert.Equal(200f, (float)DataStore.Instance.Resources["piety"]);

            // The spaces around the name are trimmed, so the server stores "Roma".
            Type(create + "/Name", " Roma ");
            GameTest.Tap(create + "/Create");
            WaitLoaded("ClansPanel");
            PlayerLoop.Step();

            Assert.Equal(2, server.Count("/create_clan"));
            GameServer.Clan roma = server.S.ClanOf(me.Uid);
            Assert.Equal("Roma", roma.Name);
            Assert.Equal("3", roma.Flag);
            Assert.True(roma.Private);
            Assert.Equal("Roma", GameTest.Read(My + "/Name"));
            Assert.Equal(roma.InviteCode, GameTest.Read(My + "/Share/Code"));
            // A successful creation costs 90 piety: 200 - 90 = 110.
            Assert.Equal("110", GameTest.Read("Canvas/TopPanel/Goods/piety"));
        }

        [Fact]
        public void AnInviteCodeFindsAPrivateClanToJoinAndAnUnknownCodeShowsItsAlert()
        {
            using Server server = new Server();
            GameServer.Clan alpha = server.S.AddClan("Alpha", 2, isPrivate: true);
            GameTest.Start();
            GameServer.Player me = Known(server, "Rome");
            OpenClans();
            // A private clan is left out of the random join list, so it can only be reached by its
            // invite code.
            Assert.Empty(Rows(Clans + "/Creation/Join/RandomClans"));

            Type(Clans + "/Creation/Join/Invitation", "NOSUCH");
            GameTest.Tap(Clans + "/Creation/Join/Search");
            WaitLoaded("ClansPanel");
            Assert.True(GameTest.Get("Canvas/Dialog/Alert").activeSelf);
            // An unknown code answers with the noserial alert; its Confirm button closes it before
            // the next search.
            Assert.Equal(LocalizedText.Texts["noserial"], GameTest.Read("Canvas/Dialog/Alert/Container/Text"));
            GameTest.Tap("Canvas/Dialog/Alert/Container/Confirm");

            Type(Clans + "/Creation/Join/Invitation", alpha.InviteCode);
            GameTest.Tap(Clans + "/Creation/Join/Search");
            WaitLoaded("ClansPanel");
            // The result reads name, skulls, trophies, members: Alpha is found by its code with 2
            // of 20 places taken.
            Assert.Equal(new[] { "Alpha 0 0 2/20" }, Rows(Clans + "/Creation/Join/SearchResult"));
            GameTest.Tap(Clans + "/Creation/Join/SearchResult/join_clan_item(Clone)/IncreaseButton Group/IncreaseButton");
            WaitLoaded("ClansPanel");

            Assert.Same(alpha, server.S.ClanOf(me.Uid));
            Assert.Equal("Alpha", GameTest.Read(My + "/Name"));
            Assert.Equal("3. Rome 0 0", Rows(Members)[2]);
            // After the join the game's member count is 3: Alpha's 2 plus this player.
            Assert.Equal(3, (int)DataStore.Instance.ClanMembers);
        }

        [Fact]
        public void AMasterMakesTheClanPrivateAndPublicRefreshesItAndLeavesIt()
        {
            using Server server = new Server();
            GameTest.Start();
            GameServer.Player me = Known(server, "Rome");
            // The clan is created on the server directly, so this player is its master before the
            // screen opens.
            server.S.Handle("/create_clan", new Dictionary<string, string> { { "uid", me.Uid }, { "clan_name", "Roma" } });
            GameServer.Clan roma = server.S.ClanOf(me.Uid);
            OpenClans();
            Button privacy = GameTest.Get(My + "/Buttons/Private").GetComponent<Button>();

            GameTest.Tap(My + "/Buttons/Private");
            // The button is interactable again once the reply has arrived, and only then is the
            // clan's flag checked.
            GameTest.WaitFor(() => privacy.interactable, "the private reply");
            Assert.True(roma.Private);
            Assert.Equal(LocalizedText.Texts["public"], GameTest.Read(My + "/Buttons/Private/Text"));
            GameTest.Tap(My + "/Buttons/Private");
            GameTest.WaitFor(() => privacy.interactable, "the public reply");
            Assert.False(roma.Private);

            GameServer.Player carthage = server.S.AddPlayer("Carthage");
            server.Join(carthage, roma);
            GameTest.Tap(My + "/Buttons/Refresh");
            WaitLoaded("ClansPanel");
            // Carthage joined on the server only; Refresh fetches the clan again and with two
            // members shows a +2% production buff.
            Assert.Equal("+2%", GameTest.Read(My + "/Production/Buff"));
            Assert.Equal("2. Carthage 0 0", Rows(Members)[1]);

            GameTest.Tap(My + "/Buttons/Leave");
            WaitLoaded("ClansPanel");
            Assert.Null(server.S.ClanOf(me.Uid));
            // Leaving as master hands the clan to the remaining member.
            Assert.Equal(carthage.Uid, roma.Master);
            Assert.True(GameTest.Get(Clans + "/Creation").activeInHierarchy);
            // The clan, now public with one member, shows in the join list, and the game's member
            // count drops to 0.
            Assert.Equal(new[] { "Roma 0 0 1/20" }, Rows(Clans + "/Creation/Join/RandomClans"));
            Assert.Equal(0, (int)DataStore.Instance.ClanMembers);
        }

        [Fact]
        public void AWonRaidSendsTrophiesAndSkullsToTheServerAndTheClanRanksShowThem()
        {
            using Server server = new Server();
            // Alpha starts with 10 trophies and 6 skulls: 2 members with 5 trophies and 3 skulls
            // each.
            GameServer.Clan alpha = server.S.AddClan("Alpha", 2, cups: 5, skulls: 3);
            GameTest.Start();
            DataStore d = DataStore.Instance;
            GameServer.Player me = Known(server, "Rome");
            server.Join(me, alpha);
            OpenClans();

            d.Soldiers["melee"] = 100f;
            d.Soldiers["range"] = 100f;
            GameTest.OpenPanel(PanelType.Conquest);
            GameTest.Tap("Canvas/ConquestPanel/Content/ConquestContent/Conquest/ConquestArea/conquest1");
            // The raid must both be over and have sent its /add_skull, so both reports have
            // reached the server before the checks.
            GameTest.WaitFor(() => !d.Raiding && server.Count("/add_skull") == 1, "the won raid to reach the server");
            int cups = (int)(float)d.Resources["trophies"], skulls = (int)(float)d.Resources["skulls"];
            Assert.True(cups > 0 && skulls > 0);
            // cup_amt carries the player's trophy total, which the server stores as the player's
            // cups.
            Assert.Equal(cups.ToString(), server.Last("/add_cup")["cup_amt"]);
            Assert.Equal(cups, me.Cups);
            Assert.Equal(skulls, me.Skulls);

            GameTest.Tap("Canvas/PanelSwitcher/Clans");
            GameTest.Tap(My + "/Buttons/Refresh");
            WaitLoaded("ClansPanel");
            // The clan's trophy total is the two members' 10 plus this player's cups; the skull
            // rank likewise adds skulls to 6.
            Assert.Equal((10 + cups).ToString(), GameTest.Read(My + "/Trophy/Text"));
            Assert.Equal("3. Rome " + cups + " " + skulls, Rows(Members)[2]);
            Assert.Equal(new[] { "1 Alpha " + (6 + skulls) }, Rows(Clans + "/MyClan/Skulls/RankContainer"));
            Assert.Equal(new[] { "1 Alpha " + (10 + cups) }, Rows(Clans + "/MyClan/Trophy/RankContainer"));
        }

        [Fact]
        public void RenamingTheCivilisationReachesTheServer()
        {
            using Server server = new Server();
            GameTest.Start();
            // An empty civilisation name, so the rename starts from no name.
            GameServer.Player me = Known(server, "");

            GameTest.Tap("Canvas/Menu/RenameButton");
            Type("Canvas/RenamePanel/Content/Name", "Athens");
            GameTest.Tap("Canvas/RenamePanel/Content/Confirm");
            // The rename panel closes and a single /set_nickname carries this player's uid and the
            // new name.
            GameTest.WaitFor(() => server.Count("/set_nickname") == 1, "the new name to reach the server");

            Assert.False(GameTest.Get("Canvas/RenamePanel/Content").activeSelf);
            Assert.Equal(me.Uid, server.Last("/set_nickname")["uid"]);
            Assert.Equal("Athens", me.Nickname);
        }

        [Fact]
        public void WorldRankingFirstAsksARulerNameRefusingEmptyBannedAndTakenOnesThenPages()
        {
            using Server server = new Server();
            // 14 rulers King0 to King13 with i*10 trophies and development careers cycling 1 to 5;
            // with this player that makes 15.
            for (int i = 0; i < 14; i++) server.S.AddPlayer("p" + i, "King" + i, cups: i * 10, career: 1 + i % 5);
            GameTest.Start();
            // Known to the server, so the online status sent every ten ticks brings no new uid.
            Known(server, "Rome");
            GameTest.Tap("Canvas/PanelSwitcher/Rank");
            GameTest.WaitFor(() => GameTest.Find(Ranks) != null && !GameTest.Get("Canvas/RankPanel/Loading").activeSelf, "the rank screen");
            Assert.True(GameTest.Get(Ranks + "/FirstTime").activeInHierarchy);
            const string error = Ranks + "/FirstTime/Error";

            GameTest.Tap(Ranks + "/FirstTime/Confirm");
            Assert.Equal(LocalizedText.Texts["emptyname"], GameTest.Read(error));
            Type(Ranks + "/FirstTime/Name", "GM");
            GameTest.Tap(Ranks + "/FirstTime/Confirm");
            Assert.Equal(LocalizedText.Texts["illegal"], GameTest.Read(error));
            // Empty and illegal names are refused locally: no /set_real_name request has been
            // made.
            Assert.Equal(0, server.Count("/set_real_name"));
            Type(Ranks + "/FirstTime/Name", "King3");
            GameTest.Tap(Ranks + "/FirstTime/Confirm");
            // Taken names are refused by the server, so the test waits for the error to show
            // before reading it.
            GameTest.WaitFor(() => GameTest.Get(error).activeSelf, "the duplicate reply");
            Assert.Equal(LocalizedText.Texts["duplicate"], GameTest.Read(error));

            Type(Ranks + "/FirstTime/Name", "Pericles");
            GameTest.Tap(Ranks + "/FirstTime/Confirm");
            GameTest.WaitFor(() => GameTest.Get(Ranks + "/Rank").activeInHierarchy, "the ranks");
            // The accepted name is stored as the real name of the player behind the game's uid.
            Assert.Equal("Pericles", server.S.Players[DataStore.Instance.Uid].RealName);

            // 15 rulers, 10 rows a page: rank, ruler, trophies.
            List<string> page1 = Rows(Ranks + "/Rank/Trophy/RankItems");
            Assert.Equal(10, page1.Count);
            // King13's 130 trophies lead page 1; Pericles has 0 and ends the list after King0.
            Assert.Equal("1 King13 130", page1[0]);
            GameTest.Tap(Ranks + "/Rank/Trophy/Next");
            Assert.Equal(new[] { "11 King3 30", "12 King2 20", "13 King1 10", "14 King0 0", "15 Pericles 0" }, Rows(Ranks + "/Rank/Trophy/RankItems"));
            GameTest.Tap(Ranks + "/Rank/Trophy/Prev");
            // Prev shows the same first page again.
            Assert.Equal(page1, Rows(Ranks + "/Rank/Trophy/RankItems"));

            // Development: by civilisation type first.
            Assert.StartsWith("1 King4 " + LocalizedText.Texts["civtype5"], Rows(Ranks + "/Rank/Development/RankItems")[0]);
            GameTest.Tap(Ranks + "/Rank/Development/Next");
            // The development list's second page holds the remaining 5 of 15 rulers.
            Assert.Equal(5, Rows(Ranks + "/Rank/Development/RankItems").Count);

            // From the last pages, a refresh starts both lists again at page 1 with Next usable.
            GameTest.Tap(Ranks + "/Rank/Trophy/Next");
            // The count before the refresh lets the wait tell the new rank request from earlier
            // ones.
            int asked = server.Count("/on_click_personal_rank_button");
            GameTest.Tap(Ranks + "/Rank/Development/Refresh");
            GameTest.WaitFor(() => server.Count("/on_click_personal_rank_button") > asked && GameTest.Get(Ranks + "/Rank").activeInHierarchy
                && !GameTest.Get("Canvas/RankPanel/Loading").activeSelf, "the refreshed ranks");
            GameTest.Tap(Ranks + "/Rank/Trophy/Next");
            GameTest.Tap(Ranks + "/Rank/Development/Next");
            // After the refresh a single Next gives page 2 of each list, 5 rows each, so both had
            // returned to page 1.
            Assert.Equal(5, Rows(Ranks + "/Rank/Trophy/RankItems").Count);
            Assert.Equal(5, Rows(Ranks + "/Rank/Development/RankItems").Count);

            // An empty ranking has one blank page, and Next stays on it.
            var empty = new WorldRankData { WorldTrophyRankItemDatas = new List<WorldTrophyRankItemData>(), DevelopmentRankItemDatas = new List<DevelopmentRankItemData>() };
            // Apply is called directly with empty lists, without a server request.
            GameTest.Get(Ranks + "/Rank/Trophy").GetComponent<TrophiesRank>().Apply(empty);
            GameTest.Get(Ranks + "/Rank/Development").GetComponent<DevelopmentRank>().Apply(empty);
            GameTest.Tap(Ranks + "/Rank/Trophy/Next");
            GameTest.Tap(Ranks + "/Rank/Development/Next");
            Assert.Empty(Rows(Ranks + "/Rank/Trophy/RankItems"));
            Assert.Empty(Rows(Ranks + "/Rank/Development/RankItems"));
            // Neither list logged an error while paging through an empty ranking.
            Assert.Empty(GameTest.Errors());
        }

        [Fact]
        public void AStartAfterTimeAwayGrantsOfflineProductionAndWithTheServerDownCancelSkipsIt()
        {
            using Server server = new Server();
            GameTest.Start();
            DataStore d = DataStore.Instance;
            GameServer.Player me = Known(server, "Rome");
            // Two farmers: 0.4 food a second net; offline efficiency 0.1.
            d.NewUnemployed(2);
            // The two new citizens are put to work as farmers before the save, so the restart
            // loads them.
            d.OccupyUnemploy("farmers", 2);
            d.TutorialStep = 3;
            // Saved so the keepPrefs restart loads the farmers and the tutorial step.
            d.SaveData(false);
            float food = d.Resources["food"];
            // The server's last uptime for the player is moved 1200 s into the past, which the
            // next start reads as time away.
            me.LastUptime = server.S.UnixNow() - 1200;

            GameTest.Start(keepPrefs: true);
            // Earnings are done when the server time was asked for once and the offline overlay
            // has closed.
            GameTest.WaitFor(() => server.Count("/get_server_time") == 1 && !GameTest.Get("Canvas/OfflineManager/Content").activeSelf, "the offline earnings");
            PlayerLoop.StepSeconds(1f);
            // 1200 s x 0.4 x 0.1 = 48, plus the tick just run.
            Assert.Equal(((int)(food + 48.4f)).ToString(), GameTest.Read("Canvas/TopPanel/Resources/food"));
            food = DataStore.Instance.Resources["food"];
            DataStore.Instance.SaveData(false);
            // With the server stopped, the next start's time request fails and shows the
            // retry/cancel overlay.
            server.S.Stop();

            GameTest.Start(keepPrefs: true);
            GameTest.WaitFor(() => GameTest.Get("Canvas/OfflineManager/Content/Container").activeInHierarchy, "the retry/cancel overlay");
            Assert.Equal(LocalizedText.Texts["offlinegathererror"], GameTest.Read("Canvas/OfflineManager/Content/Container/Text"));
            // The tick counter before Cancel, so the last check can show ticks resume.
            int online = DataStore.Instance.OnLine;
            GameTest.Tap("Canvas/OfflineManager/Content/Container/Cancel");
            Assert.False(GameTest.Get("Canvas/OfflineManager/Content").activeSelf);
            // No earnings: at most the tick run in the tap's frame.
            Assert.InRange((float)DataStore.Instance.Resources["food"], food, food + 0.5f);
            PlayerLoop.StepSeconds(2f);
            Assert.True((int)DataStore.Instance.OnLine > online, "The game does not tick after cancel.");
        }

        [Fact]
        public void OnlineStatusGoesEveryTenTicksOnPauseAndQuitAResumeCreditsTheTimeAwayAndTheSaveIsPushedAtStart()
        {
            using Server server = new Server();
            GameTest.Start();
            DataStore d = DataStore.Instance;

            // No status after 9.5 s; one more second passes the tenth tick and sends the first,
            // whose reply gives the game its uid.
            PlayerLoop.StepSeconds(9.5f);
            Assert.Equal(0, server.Count("/set_online_status"));
            PlayerLoop.StepSeconds(1f);
            GameTest.WaitFor(() => d.Uid != "", "the uid from the first online status");
            GameServer.Player me = server.S.Players[d.Uid];
            Assert.NotNull(me.LastUptime);

            // Timers of 600 s a unit: back after 1200 s away, two of each come at once, then none
            // on the next tick.
            d.TutorialStep = 3;
            // 600 s per unit with 1200 s away gives 2 citizens and 2 tents.
            d.TimePerUnit = 600f;
            d.NewHumanTimer(5);
            d.NewBuildingTimer("tent", 5);
            // Pausing sends the second status; moving the server's uptime back 1200 s then stands
            // for the time away before resuming.
            PlayerLoop.Pause(true);
            GameTest.WaitFor(() => server.Count("/set_online_status") == 2, "the online status on pause");
            Assert.Equal(me.Uid, server.Last("/set_online_status")["uid"]);
            me.LastUptime -= 1200;
            PlayerLoop.Pause(false);
            GameTest.WaitFor(() => server.Count("/get_server_time") == 1 && !GameTest.Get("Canvas/OfflineManager/Content").activeSelf, "the offline earnings");
            PlayerLoop.StepSeconds(1f);
            Assert.Equal(2f, (float)d.Population["unemployed"]);
            Assert.Equal(2f, (float)d.Buildings["tent"]);

            // Escape opens the quit confirmation; confirming sets Quit and sends the third status.
            PlayerLoop.PressKey(KeyCode.Escape);
            PlayerLoop.Step();
            GameTest.Tap("Canvas/Dialog/Confirm/Container/Confirm");
            Assert.True(PlayerLoop.Quit);
            GameTest.WaitFor(() => server.Count("/set_online_status") == 3, "the online status on quit");
            // The save is not pushed on quit.
            Assert.Equal(0, server.Count("/Stat"));

            GameTest.Start(keepPrefs: true);
            // The next start pushes the save, a JSON object that begins with the player's uid.
            GameTest.WaitFor(() => server.Count("/Stat") == 1, "the save pushed at start");
            Assert.StartsWith("{\"uid\":\"" + me.Uid + "\"", server.S.Stats[me.Uid]);
            // The restart reused the saved uid, so the server still knows a single player.
            Assert.Single(server.S.Players);
        }
    }
}
