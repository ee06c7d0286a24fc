/*
 * Exercises the YJ managers through their Instance singletons after GameTest.Start, with time
 * driven by PlayerLoop steps. Schedules, topics and asset loads are checked for the frame or
 * second in which their callbacks arrive. Pool and effect tests check what is parked, reused or
 * destroyed, and the save test checks values across a restart. The net tests use real loopback TCP
 * and HTTP listeners, waiting in real time with GameTest.WaitFor. The last tests route taps
 * through YJUIEventManager, including the partial-click filter that AlertDialog answers to.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The game's YJ framework as the loading scene's YJEngine sets it up: schedules, topics, UI
    /// roots, pools, effects, saves, server time, the TCP and HTTP clients, the click routing and
    /// the dialogs built on YJPanel. The objects a call needs are made by the test.
    /// </summary>
    public class FrameworkTests
    {
        // The tests' own prefab view (tests/Game.Tests/Resources/TestEffects/Spark.prefab).
        const string Spark = "TestEffects/Spark.prefab";

        [Fact]
        public void SchedulesFireOnlyOnceDueAndRemovedOrClearedOnesNever()
        {
            GameTest.Start();
            YJScheduleManager schedules = YJScheduleManager.Instance;
            var fired = new List<object>();
            // The last argument is handed back to the callback, which is why fired collects the
            // strings time and frame.
            schedules.RunAfterTime(1f, o => fired.Add(o), "time");
            schedules.RunAfterFrame(2, o => fired.Add(o), "frame");
            // The Run calls return the schedule they create. That handle is what the matching
            // Remove call takes, so these two never fire.
            schedules.RemoveTimeSchedule(schedules.RunAfterTime(0.5f, o => fired.Add("removed")));
            schedules.RemoveFrameSchedule(schedules.RunAfterFrame(1, o => fired.Add("removed")));

            // After one step the two-frame schedule has not run yet, and the removed one-frame
            // schedule stays silent.
            PlayerLoop.Step();
            Assert.Empty(fired);
            PlayerLoop.Step();
            Assert.Equal(new object[] { "frame" }, fired);
            // At 0.8 s the 1 s schedule is still waiting. The next 0.2 s brings it due, and it
            // runs once.
            PlayerLoop.StepSeconds(0.8f);
            Assert.Equal(new object[] { "frame" }, fired);
            PlayerLoop.StepSeconds(0.2f);
            Assert.Equal(new object[] { "frame", "time" }, fired);

            schedules.RunAfterTime(0.1f, o => fired.Add("cleared"));
            schedules.RunAfterFrame(1, o => fired.Add("cleared"));
            // Clearing drops both pending schedules, so the count stays at the two already fired.
            schedules.ClearAllSchedules();
            PlayerLoop.StepSeconds(0.5f);
            Assert.Equal(2, fired.Count);

            // Due ones run in the order they were set, each once; one that a callback removes or
            // clears meanwhile does not run.
            YJFrameSchedule dropped = null;
            // The first frame callback removes the next one before it runs. b still runs, so the
            // removal skips only that one schedule.
            schedules.RunAfterFrame(1, o => { fired.Add("a"); schedules.RemoveFrameSchedule(dropped); });
            dropped = schedules.RunAfterFrame(1, o => fired.Add("dropped"));
            schedules.RunAfterFrame(1, o => fired.Add("b"));
            // The first time callback clears everything. The second 0.1 s schedule, due in the
            // same step, therefore never runs.
            schedules.RunAfterTime(0.1f, o => { fired.Add("c"); schedules.ClearAllSchedules(); });
            schedules.RunAfterTime(0.1f, o => fired.Add("cleared"));
            PlayerLoop.StepSeconds(0.5f);
            Assert.Equal(new object[] { "frame", "time", "a", "b", "c" }, fired);
        }

        [Fact]
        public void TopicsArriveOnTheNextFrameUntilUnsubscribedCancelledOrCleared()
        {
            GameTest.Start();
            YJTopicManager topics = YJTopicManager.Instance;
            var got = new List<object>();
            Action<object> handler = o => got.Add(o);
            // As TutorialManager's handlers do: it unsubscribes itself when called.
            Action<object> once = null;
            once = o => { got.Add("once" + o); topics.Unsubscribe("test.topic", once); };

            topics.Subscribe("test.topic", handler);
            topics.Subscribe("test.topic", once);
            // Publish only queues the message, and nothing is delivered until the next frame.
            topics.Publish("test.topic", 1);
            Assert.Empty(got);
            PlayerLoop.Step();
            // Both subscribers got 1, in the order they subscribed. once has now unsubscribed
            // itself, so it gets nothing later.
            Assert.Equal(new object[] { 1, "once1" }, got);

            topics.Unsubscribe("test.topic", handler);
            PlayerLoop.Step();
            // With both handlers gone, publishing 2 reaches nobody.
            topics.Publish("test.topic", 2);
            PlayerLoop.Step(2);
            Assert.Equal(2, got.Count);

            topics.Subscribe("test.topic", handler);
            topics.Publish("test.topic", 3);
            // Cancel leaves the queued 3 undelivered.
            topics.Cancel("test.topic");
            topics.Subscribe("other.topic", handler);
            topics.Clear();
            // Clear dropped the other.topic subscription made just before, so 4 is not heard
            // either.
            topics.Publish("other.topic", 4);
            PlayerLoop.Step(2);
            Assert.Equal(2, got.Count);

            // A publish just before an unsubscribe still arrives, and a handler that subscribes
            // during the delivery leaves the rest of it whole.
            topics.Subscribe("late.topic", o => topics.Subscribe("late.topic", handler));
            topics.Subscribe("late.topic", handler);
            topics.Publish("late.topic", 5);
            topics.Unsubscribe("late.topic", handler);
            PlayerLoop.Step(2);
            // A single 5 shows two things. The unsubscribed handler still got the message
            // published before it left, and the copy added during delivery did not get it a second
            // time.
            Assert.Equal(new object[] { 1, "once1", 5 }, got);
        }

        [Fact]
        public void UIRootsAreLookedUpAgainOnceTheCachedOnesAreDestroyed()
        {
            GameTest.Start();
            // The Normal root resolves to the Transform at YJUI/UI/Normal.
            Transform normal = YJUIManager.Instance.GetUIRoot(YJUIType.Normal);
            Assert.Same(GameTest.Get("YJUI/UI/Normal").transform, normal);

            UnityEngine.Object.Destroy(GameObject.Find("YJUI"));
            PlayerLoop.Step();
            // The destroy takes effect on the step, after which the cached Transform compares
            // equal to null through Unity's overloaded equality.
            Assert.True(normal == null);
            // A new YJUI/UI/Normal chain is built by hand. GetUIRoot must find it by looking it up
            // again, not by returning the destroyed cache.
            Transform ui = new GameObject("UI").transform;
            ui.SetParent(new GameObject("YJUI").transform, false);
            Transform fresh = new GameObject("Normal").transform;
            fresh.SetParent(ui, false);

            Assert.Same(fresh, YJUIManager.Instance.GetUIRoot(YJUIType.Normal));
        }

        [Fact]
        public void PoolReusesParkedInstancesUpToItsCapacityAndDropsDestroyedExpiredOrClearedOnes()
        {
            GameTest.Start();
            YJPoolManager pool = YJPoolManager.Instance;
            // With nothing parked, each Get makes a new active instance, so a and b differ.
            Transform a = pool.Get(Spark);
            Transform b = pool.Get(Spark);
            Assert.True(a.gameObject.activeInHierarchy);
            Assert.NotSame(a, b);

            // The last two arguments are used here as a life time in seconds and a capacity. With
            // capacity 1, a is parked, and b, past the capacity, is destroyed on the next step.
            pool.Put(Spark, a, 100f, 1);
            pool.Put(Spark, b, 100f, 1);
            PlayerLoop.Step();
            Assert.False(a.gameObject.activeSelf);
            Assert.Same(pool.transform, a.parent);
            Assert.True(b == null, "A Put past the capacity keeps nothing.");
            // Get hands back the parked a and makes it active again.
            Assert.Same(a, pool.Get(Spark));
            Assert.True(a.gameObject.activeSelf);
            pool.Put(Spark, a, 100f, 1);
            PlayerLoop.Step();
            Assert.True(a != null, "A Put within the capacity destroyed the instance.");

            // a is destroyed while parked. The next Get must skip that dead entry and make a fresh
            // instance.
            UnityEngine.Object.Destroy(a.gameObject);
            PlayerLoop.Step();
            Transform c = pool.Get(Spark);
            Assert.True(c != null && c != a, "A parked entry destroyed meanwhile was handed out.");

            // With a 0.5 s life time, the parked c is expected to be destroyed within 0.6 s.
            pool.Put(Spark, c, 0.5f, 5);
            PlayerLoop.StepSeconds(0.6f);
            Assert.True(c == null, "A parked instance outlived its life time.");

            Transform d = pool.Get(Spark);
            pool.Put(Spark, d, 100f, 5);
            // Clear destroys the parked d, and Get still works afterwards by making a new
            // instance.
            pool.Clear();
            PlayerLoop.Step();
            Assert.True(d == null);
            Assert.NotNull(pool.Get(Spark));
        }

        [Fact]
        public void EffectsArePlacedFromTheirViewAndGoAfterTheirTimeOrBackToThePool()
        {
            GameTest.Start();
            YJEffectManager effects = YJEffectManager.Instance;
            Transform spot = new GameObject("Spot").transform;
            spot.position = new Vector3(3f, 4f, 0f);
            Transform parent = new GameObject("Parent").transform;
            parent.position = new Vector3(10f, 0f, 0f);
            // The parent is turned 30 degrees about z so the test can show that the child's local
            // rotation is set to zero.
            parent.localEulerAngles = new Vector3(0f, 0f, 30f);

            // The last argument is the time before the effect is destroyed: 1 s for atSpot and 2 s
            // for onParent.
            GameObject atSpot = effects.CreateToLocation(spot, Spark, 1f);
            GameObject onParent = effects.CreateToParent(parent, Spark, 2f);
            Assert.Equal(spot.position, atSpot.transform.position);
            Assert.Same(parent, onParent.transform.parent);
            Assert.Equal(parent.position, onParent.transform.position);
            Assert.Equal(Vector3.zero, onParent.transform.localEulerAngles);
            // A path with no prefab behind it gives null, not an object.
            Assert.Null(effects.CreateToLocation(spot, "TestEffects/Missing.prefab"));
            // At 1.1 s only the 1 s effect is gone. One more second passes the 2 s one.
            PlayerLoop.StepSeconds(1.1f);
            Assert.True(atSpot == null);
            Assert.True(onParent != null);
            PlayerLoop.StepSeconds(1f);
            Assert.True(onParent == null);

            // The expected (11, 2, 0) is the parent's (10, 0, 0) plus the offset (1, 2, 0)
            // unturned, so the offset is not rotated by the parent's 30 degrees. After 0.5 s the
            // effect goes back to the pool.
            GameObject played = effects.PlayEffectFromPool(Spark, parent, new Vector3(1f, 2f, 0f), Quaternion.identity, 0.5f, true);
            Assert.Equal(new Vector3(11f, 2f, 0f), played.transform.position);
            Assert.True(played.activeInHierarchy);
            PlayerLoop.StepSeconds(0.6f);
            // The returned effect is inactive and parented under the pool's transform.
            Assert.False(played.activeSelf);
            Assert.Same(YJPoolManager.Instance.transform, played.transform.parent);
            // The next play reuses that same parked object.
            Assert.Same(played, effects.PlayEffectFromPool(Spark, parent, Vector3.zero, Quaternion.identity));

            // The asset loader answers on a later frame, handing back the args.
            var answers = new List<object>();
            YJAssetManager.Instance.LoadAsync(Spark, (asset, args) => answers.Add(((GameObject)asset).name + args), "!");
            Assert.Empty(answers);
            PlayerLoop.Step();
            Assert.Equal(new object[] { "Spark!" }, answers);
        }

        [Fact]
        public void SavesKeepIntFloatAndStringAcrossARestartAndRefuseOtherTypes()
        {
            GameTest.Start();
            YJSaveManager save = YJSaveManager.Instance;
            save.Set("test.int", 7);
            save.Set("test.float", 1.5f);
            save.Set("test.string", "abc");
            // A long is refused: an error is logged and the key is not written.
            save.Set("test.long", 5L);
            Assert.Contains(GameTest.Errors(), e => e.Message.Contains("unsupport save type when set"));
            Assert.False(save.HasKey("test.long"));

            GameTest.Start(keepPrefs: true);
            save = YJSaveManager.Instance;
            Assert.Equal(7, save.Get<int>("test.int"));
            Assert.Equal(1.5f, save.Get<float>("test.float"));
            Assert.Equal("abc", save.Get<string>("test.string"));
            // Reading an int key as long gives the default 0 and logs the get error.
            Assert.Equal(0L, save.Get<long>("test.int"));
            Assert.Contains(GameTest.Errors(), e => e.Message.Contains("unsupport save type when get"));

            save.DeleteKey("test.int");
            Assert.False(save.HasKey("test.int"));
            // Once the key is deleted, Get<int> falls back to 0.
            Assert.Equal(0, save.Get<int>("test.int"));
            save.DeleteAll();
            Assert.False(save.HasKey("test.string"));
        }

        [Fact]
        public void ServerTimeRunsOnFromTheLastSyncWithRealTime()
        {
            GameTest.Start();
            // The sync sets server time to 1000. After 2.3 s the result is 1002, so only whole
            // seconds are counted.
            YJTimeManager.Instance.OnSyncServerTime(1000, 500);
            PlayerLoop.StepSeconds(2.3f);
            Assert.Equal(1002, YJTimeManager.Instance.GetServerTime());
            PlayerLoop.AdvanceClock(60f);
            // Server time follows the 60 s clock advance: 1002 + 60 = 1062.
            Assert.Equal(1062, YJTimeManager.Instance.GetServerTime());
        }

        /// <summary>
        /// Records the decoded bodies and errors the net manager reports, so tests can wait on
        /// their counts.
        /// </summary>
        class RpcRecorder : YJRpcHandler
        {
            public readonly List<string> Bodies = new List<string>();
            public readonly List<YJNetError> Errors = new List<YJNetError>();
            public override void OnCall(byte[] body) { Bodies.Add(Encoding.UTF8.GetString(body)); }
            public override void OnNetError(YJNetError error) { Errors.Add(error); }
        }

        // A frame: the body's length in 4 bytes, network byte order, then the body.
        static byte[] Frame(string body)
        {
            // For hello the prefix is 00 00 00 05, and for 300 bytes it is 00 00 01 2C.
            byte[] b = Encoding.UTF8.GetBytes(body);
            return new byte[] { (byte)(b.Length >> 24), (byte)(b.Length >> 16), (byte)(b.Length >> 8), (byte)b.Length }.Concat(b).ToArray();
        }

        [Fact]
        public void TcpClientDeliversFramedMessagesSentInOneWriteSendsAndReportsAFailedConnect()
        {
            GameTest.Start();
            YJNetManager net = YJNetManager.Instance;
            var handler = new RpcRecorder();
            // Port 0 lets the OS pick a free port, which is read back from LocalEndpoint.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            string host = IPAddress.Loopback.ToString();

            net.InitTcpClient(host, port, handler);
            using (TcpClient server = listener.AcceptTcpClient())
            {
                // Both frames go in one write. The client must split what it reads by the length
                // prefixes, including a body longer than 255 bytes.
                byte[] two = Frame("hello").Concat(Frame(new string('x', 300))).ToArray();
                server.GetStream().Write(two, 0, two.Length);
                GameTest.WaitFor(() => handler.Bodies.Count == 2, "two messages");
                Assert.Equal(new[] { "hello", new string('x', 300) }, handler.Bodies);

                // SendTcp takes an already framed message. The step lets the client send it, and
                // ping framed is 4 + 4 = 8 bytes, the size of the read buffer.
                net.SendTcp(Frame("ping"));
                PlayerLoop.Step();
                server.ReceiveTimeout = 5000;
                var got = new byte[8];
                int n = 0;
                while (n < got.Length) n += server.GetStream().Read(got, n, got.Length - n);
                Assert.Equal(Frame("ping"), got);
            }
            // With the listener stopped and the client cleared, a new connect to the same port is
            // refused and reported as one ConnectError.
            listener.Stop();
            net.Clear();

            net.InitTcpClient(host, port, handler);
            GameTest.WaitFor(() => handler.Errors.Count > 0, "the connect error");
            Assert.Equal(new[] { YJNetError.ConnectError }, handler.Errors);
            Assert.False(net.HasConnected());
            net.Clear();

            // A connect still pending (the server's queue is full) when Clear closes it leaves
            // the next connection alone.
            var busy = new TcpListener(IPAddress.Loopback, 0);
            // A backlog of 1 plus four queued sockets fills the server's queue, so the client's
            // connect stays pending.
            busy.Start(1);
            int busyPort = ((IPEndPoint)busy.LocalEndpoint).Port;
            var queued = new List<Socket>();
            for (int i = 0; i < 4; i++)
            {
                queued.Add(new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp));
                queued[i].BeginConnect(host, busyPort, null, null);
            }
            Thread.Sleep(200);
            net.InitTcpClient(host, busyPort, handler);
            Thread.Sleep(200);
            Assert.False(net.HasConnected());
            net.Clear();
            listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            net.InitTcpClient(host, ((IPEndPoint)listener.LocalEndpoint).Port, handler);
            GameTest.WaitFor(() => net.HasConnected(), "the new connection");
            // The sleep and step give any late result of the abandoned connect time to arrive. The
            // single error is still only the earlier ConnectError, and the new connection stays
            // up.
            Thread.Sleep(200);
            PlayerLoop.Step();
            Assert.Single(handler.Errors);
            Assert.True(net.HasConnected());
            net.Clear();
            listener.Stop();
            busy.Stop();
            // The queued sockets are closed last, after the listeners stop.
            queued.ForEach(s => s.Close());
        }

        [Fact]
        public void HttpPostsTheFormWithItsHeadersAndCallsBackWithTheAnswer()
        {
            GameTest.Start();
            var probe = new TcpListener(IPAddress.Loopback, 0);
            // A free port is found by opening and stopping a TCP listener, then HTTP is served on
            // it.
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string prefix = "http://localhost:" + port + "/";
            using (var http = new HttpListener())
            {
                http.Prefixes.Add(prefix);
                http.Start();
                string request = null;
                // The background task answers a single request and records its method, X-Test
                // header and body.
                Task.Run(() =>
                {
                    HttpListenerContext ctx = http.GetContext();
                    string body = new StreamReader(ctx.Request.InputStream).ReadToEnd();
                    request = ctx.Request.HttpMethod + " " + ctx.Request.Headers["X-Test"] + " " + body;
                    byte[] answer = Encoding.UTF8.GetBytes("pong");
                    ctx.Response.OutputStream.Write(answer, 0, answer.Length);
                    ctx.Response.Close();
                });
                var form = new WWWForm();
                form.AddField("name", "Stone Valley");
                string answered = null;
                // The trailing "!" is handed back as args, so the answer reads pong!.
                YJNetManager.Instance.SendHttp(prefix + "ping", new Dictionary<string, string> { { "X-Test", "yes" } }, form,
                    (www, args) => answered = www.text + args, "!");

                GameTest.WaitFor(() => answered != null, "the HTTP answer");
                Assert.Equal("pong!", answered);
                // The form is URL-encoded, so the space in the name becomes +.
                Assert.Equal("POST yes name=Stone+Valley", request);
            }
        }

        [Fact]
        public void TapsReachTheCallbackOfTheSendersPathUnlessOnlyOtherClicksAreAllowed()
        {
            GameTest.Start();
            YJUIEventManager events = YJUIEventManager.Instance;
            Transform panel = new GameObject("TestPanel").transform;
            YJUIEventSender sender = Sender(panel, "Ok");
            // FullPath joins the parent's name and the sender's with a slash.
            Assert.Equal("TestPanel/Ok", sender.FullPath);
            var calls = new List<object>();
            var heard = new List<object>();
            Action<object> observer = o => heard.Add(o);
            // OnClick registers a callback by path with its args. RegisterUiClickedEvent observes
            // every click and receives the sender itself.
            events.OnClick(sender.FullPath, o => calls.Add(o), "args");
            events.RegisterUiClickedEvent(observer);

            PlayerLoop.Tap(sender.gameObject);
            Assert.Equal(new object[] { "args" }, calls);
            Assert.Equal(new object[] { sender }, heard);

            // Only TestPanel/Other is allowed, so a tap on Ok reaches neither the callback nor the
            // observer.
            events.AllowPartialClicks(new List<string> { "TestPanel/Other" });
            PlayerLoop.Tap(sender.gameObject);
            Assert.Single(calls);
            Assert.Single(heard);

            // After AllowAllClicks the callback runs again, but the unregistered observer no
            // longer hears the click.
            events.AllowAllClicks();
            events.UnregisterUiClickedEvent(observer);
            PlayerLoop.Tap(sender.gameObject);
            Assert.Equal(2, calls.Count);
            Assert.Single(heard);

            // A destroyed sender takes its registration with it.
            UnityEngine.Object.Destroy(sender.gameObject);
            PlayerLoop.Step();
            // A new sender with the same path gets no callback, because the registration went with
            // the destroyed one.
            PlayerLoop.Tap(Sender(panel, "Ok").gameObject);
            Assert.Equal(2, calls.Count);
        }

        static YJUIEventSender Sender(Transform parent, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            return go.AddComponent<YJUIEventSender>();
        }

        [Fact]
        public void ABubbleTipShowsItsMessageFadesAndIsGoneAfterItsTime()
        {
            GameTest.Start();
            PlayerLoop.Build(() =>
            {
                GameObject template = new GameObject("Template");
                template.AddComponent<Text>();
                // The Template text sits inactive under the BubbleTips component, which clones it
                // for each tip.
                template.transform.SetParent(new GameObject("BubbleTips").AddComponent<BubbleTips>().transform, false);
                template.SetActive(false);
            });

            // The list's first item is the message. The tip appears as an active Template(Clone).
            BubbleTips.S2CBubbleTips(new List<object> { "Saved" });
            Text tip = GameTest.Label("BubbleTips/Template(Clone)");
            Assert.Equal("Saved", tip.text);
            Assert.True(tip.gameObject.activeInHierarchy);
            // Shortly after SHOW_TIME the cloned tip is destroyed.
            PlayerLoop.StepSeconds(BubbleTips.SHOW_TIME + 0.1f);
            Assert.True(tip == null, "A faded tip stays in the scene.");
        }

        [Fact]
        public void AlertDialogShowsItsMessageAndAnswersConfirmTrueCloseFalseAndOnlyAllowedTaps()
        {
            GameTest.Start();
            AlertDialog dialog = null;
            PlayerLoop.Build(() => dialog = new GameObject("AlertDialog").AddComponent<AlertDialog>());
            // One frame lets the new dialog finish its set-up before it is opened.
            PlayerLoop.Step();
            var answers = new List<bool>();
            Action<bool, object> answer = (ok, args) => answers.Add(ok);

            dialog.Open("Leave the village?", answer);
            Assert.True(GameTest.Get("AlertDialog/Contents").activeInHierarchy);
            Assert.Equal("Leave the village?", GameTest.Read("AlertDialog/Contents/Desc"));
            // Confirm answers true and hides Contents.
            GameTest.Tap("AlertDialog/Contents/Confirm");
            Assert.Equal(new[] { true }, answers);
            Assert.False(GameTest.Get("AlertDialog/Contents").activeSelf);

            dialog.Open("Again?", answer);
            GameTest.Tap("AlertDialog/Contents/Close");
            Assert.Equal(new[] { true, false }, answers);

            // As the tutorial does: only the allowed button answers.
            YJUIEventManager.Instance.AllowPartialClicks(new List<string> { "AlertDialog/Contents/Close" });
            dialog.Open("Only close", answer);
            // Confirm is not in the allowed list, so there is no answer and the dialog stays open
            // until Close is tapped.
            GameTest.Tap("AlertDialog/Contents/Confirm");
            Assert.Equal(2, answers.Count);
            Assert.True(GameTest.Get("AlertDialog/Contents").activeSelf);
            GameTest.Tap("AlertDialog/Contents/Close");
            Assert.Equal(new[] { true, false, false }, answers);
        }
    }
}
