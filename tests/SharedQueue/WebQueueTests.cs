/*
 * Drives the WebQueueProcessor against an HttpListener on a free loopback port. The constructor
 * starts the listener thread and builds a mocked application with SQLite files and in-memory queue
 * state. Serve records every request and answers it through the replaceable _reply. Tests enqueue
 * items with Get and Post, usually while paused so that chains form first, then Run and poll item
 * states with WaitFor. Dispose stops the processor only if this test started it, then closes the
 * listener, which ends Serve.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using Moq;
using SQLite;
using Xunit;
using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Shared.REST;
using DORRIVIK.Shared;
using DORRIVIK.Shared.Backend.RR.V1_Level1;
using DORRIVIK.Shared.WebQueue;

namespace DORRIVIK.Tests.SharedQueue
{
    /// <summary>
    /// The offline queue through its own workers against a server on 127.0.0.1, with the
    /// application the shared code reaches through DORRIVIKApplicationSource.
    /// </summary>
    [Collection("BelmerelApplication")]
    public class WebQueueTests : IDisposable
    {
        const string ValidAtJson = "{\"DateTime\":\"\\/Date(1700000000000)\\/\",\"OffsetMinutes\":60}";

        readonly HttpListener _listener = new HttpListener();
        /// <summary>
        /// Written by the listener thread under a lock on the list itself.
        /// </summary>
        readonly List<(string Method, string Path, string Auth, string Language, string Body)> _requests = new List<(string, string, string, string, string)>();
        readonly Mock<IEDKMApplication> _app;
        /// <summary>
        /// Receives the path after ".svc" with its query string, and returns the status and body to
        /// send. The default is 200 with an empty body.
        /// </summary>
        Func<string, (int Status, string Body)> _reply = path => (200, string.Empty);
        /// <summary>
        /// Set once any Start returns true, so Dispose stops only a processor that this test
        /// started.
        /// </summary>
        bool _started;

        public WebQueueTests()
        {
            // Binding port 0 makes the OS pick a free port. The probe is stopped again so that
            // HttpListener can take that port.
            var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            _listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            _listener.Start();
            // A background thread, so that a GetContext still blocking doesn't keep the test
            // process alive.
            new Thread(Serve) { IsBackground = true }.Start();

            // The host has a UI context; the handlers post their change broadcasts to it.
            var previous = SynchronizationContext.Current;
            // The mock base is created while a plain SynchronizationContext is current. The
            // previous context is restored right after, leaving the test thread as it was.
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            var baseMock = new Mock<BelmerelApplicationBase>();
            _app = baseMock.As<IEDKMApplication>();
            BelmerelApplicationBase.Current = baseMock.Object;
            SynchronizationContext.SetSynchronizationContext(previous);

            var folder = Path.Combine(Path.GetTempPath(), "wq-" + Guid.NewGuid());
            Directory.CreateDirectory(folder);
            var db = new SQLiteConnection(Path.Combine(folder, "db.sqlite"));
            // Only the tables these tests touch are created: the mandant table for stored replies
            // and the queue table for persisted items.
            db.CreateTable<MandantDefBO>();
            var dbqueue = new SQLiteConnection(Path.Combine(folder, "queue.sqlite"));
            dbqueue.CreateTable<WebQueueItem>();
            var account = new AccountBO(new AccountDefBO { Name = "test", DAC = "demo", URL = $"http://127.0.0.1:{port}" });
            _app.SetupGet(a => a.UITaskScheduler).Returns(baseMock.Object.UITaskScheduler);
            _app.SetupGet(a => a.DB).Returns(db);
            _app.SetupGet(a => a.DBLock).Returns(new object());
            _app.SetupGet(a => a.DBQueue).Returns(dbqueue);
            _app.SetupGet(a => a.DBQueueLock).Returns(new object());
            // The in-memory queue list. Item reads it under WebQueueLock.
            _app.SetupGet(a => a.WebQueue).Returns(new List<WebQueueItem>());
            _app.SetupGet(a => a.WebQueueLock).Returns(new object());
            // IdenticalGets_AreMerged switches this to Offline.
            _app.SetupGet(a => a.WebQueueOperationMode).Returns(ConnectionModeEnum.OccasionallyConnected);
            _app.SetupGet(a => a.IsServerAvailable).Returns(true);
            _app.SetupGet(a => a.CurrentAccount).Returns(account);
            // Builds URIs as account URL + "MobileServiceV1.svc" + path + query. This is why Serve
            // cuts each path after ".svc".
            _app.Setup(a => a.BuildMobileUri(It.IsAny<string>(), It.IsAny<string>())).Returns((string p, string q) => RESTUtil.BuildUri(account.URL, "MobileServiceV1.svc", p, q));
            // Translations return their default text, so logged messages stay readable.
            _app.Setup(a => a.GetStringTranslation(It.IsAny<string>(), It.IsAny<string>())).Returns((string k, string d) => d);
        }

        public void Dispose()
        {
            if (_started)
                WebQueueProcessor.Current.Stop().Wait();
            // Closing makes GetContext throw, and Serve's catches end its loop quietly.
            _listener.Close();
        }

        void Serve()
        {
            try
            {
                while (true)
                {
                    var ctx = _listener.GetContext();
                    string body = new StreamReader(ctx.Request.InputStream).ReadToEnd();
                    // Keeps what follows ".svc" (4 characters) plus the query. For example,
                    // ".../MobileServiceV1.svc/DACs/demo/Mandants?OnlyActive=true" becomes
                    // "/DACs/demo/Mandants?OnlyActive=true".
                    string path = ctx.Request.Url.AbsolutePath.Substring(ctx.Request.Url.AbsolutePath.IndexOf(".svc") + 4) + ctx.Request.Url.Query;
                    lock (_requests)
                        _requests.Add((ctx.Request.HttpMethod, path, ctx.Request.Headers["Authorization"], ctx.Request.Headers["Accept-Language"], body));
                    var reply = _reply(path);
                    ctx.Response.StatusCode = reply.Status;
                    // Replies with a null body are sent as empty.
                    byte[] bytes = Encoding.UTF8.GetBytes(reply.Body ?? string.Empty);
                    ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    ctx.Response.Close();
                }
            }
            catch (HttpListenerException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        /// <summary>
        /// A GET with no credentials, language "de" and default priority 3, typed as a mandant
        /// list. It returns the ID of the queue item, which is an existing one when the request was
        /// merged.
        /// </summary>
        int Get(string path, bool mustbedone = false, DateTimeOffset? modifiedsince = null, int prio = 3, int? predecessor = null)
        {
            return WebQueueProcessor.Current.EnqueueItem(HttpMethod.Get, path, string.Empty, 1, null, null, modifiedsince, prio, "de", OperationTypeEnum.MandantList, typeof(MandantRR), true, mustbedone: mustbedone, predecessorid: predecessor);
        }

        int Post(string path, string content, int? predecessor = null, Guid? serialgroup = null)
        {
            // A POST with credentials AMU/pw at priority 1. A predecessor chains it, and a serial
            // group orders it with other writes of the group.
            return WebQueueProcessor.Current.EnqueueItem(HttpMethod.Post, path, string.Empty, 1, "AMU", "pw", null, 1, "de", OperationTypeEnum.MandantList, typeof(MandantRR), false, null, content, null, predecessor, null, serialgroup);
        }

        WebQueueItem Item(int id)
        {
            lock (_app.Object.WebQueueLock)
                return _app.Object.WebQueue.Single(x => x.ID == id);
        }

        void Run()
        {
            // The |= keeps _started true once any call has started the processor. Kick then has it
            // process the queue right away.
            _started |= WebQueueProcessor.Current.Start();
            WebQueueProcessor.Current.Kick();
        }

        static void WaitFor(Func<bool> condition)
        {
            // Polls up to 200 times at 50 ms, about 10 seconds. The final Assert re-checks, so a
            // timeout fails the test.
            for (int i = 0; i < 200 && !condition(); i++)
                Thread.Sleep(50);
            Assert.True(condition());
        }

        [Fact]
        public void ListReply_IsStoredByItsHandler_WithCredentialsAndTheServiceDateFormat()
        {
            _reply = path => (200, "[{\"ID\":1,\"MandID\":\"M1\",\"Name\":\"Haus am See\",\"IsActive\":true,\"GlobalID\":\"" + Guid.NewGuid() + "\",\"ValidAt\":" + ValidAtJson + "}]");
            int id = WebQueueProcessor.Current.EnqueueItem(HttpMethod.Get, "/DACs/demo/Mandants", "OnlyActive=true", 1, "AMU", "pw", null, 3, "de-CH", OperationTypeEnum.MandantList, typeof(MandantRR), true);
            Run();

            WaitFor(() => Item(id).State == QueueItemStateEnum.Done);
            var request = _requests.Single();
            Assert.Equal("/DACs/demo/Mandants?OnlyActive=true", request.Path);
            Assert.Equal("Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("AMU@demo:pw")), request.Auth);
            Assert.Equal("de-CH", request.Language);
            // The handler of the MandantList operation has stored the reply, and its ValidAt has
            // been parsed from the service date format.
            var stored = _app.Object.DB.Table<MandantDefBO>().Single();
            Assert.Equal("M1", stored.MandID);
            Assert.Equal(DateTimeOffset.FromUnixTimeMilliseconds(1700000000000), stored.ValidAt);
        }

        [Fact]
        public void StatusCodes_DecideDoneRejectedRetriedOrFailed()
        {
            // Maps /nm to 304, /nf to 404, /conflict to 409 with an ErrorMessage body, /refused to
            // 400, and everything else to 500.
            _reply = path => path.StartsWith("/nm") ? (304, null) : path.StartsWith("/nf") ? (404, null) : path.StartsWith("/conflict") ? (409, "{\"ErrorMessage\":\"changed meanwhile\"}") : path.StartsWith("/refused") ? (400, null) : (500, null);
            // Paused, so every item and its chain is in place before any is sent.
            WebQueueProcessor.Current.Pause();
            int notmodified = Get("/nm");
            int notfound = Get("/nf");
            int conflict = Post("/conflict", "{}");
            int successor = Post("/after-conflict", "{}", conflict);
            // A chain: third waits on successor, which waits on conflict.
            int third = Post("/after-conflict", "{}", successor);
            int refused = Post("/refused", "{}");
            // The inner POST is the middle link; refusedthird waits on it.
            int refusedthird = Post("/after-refused", "{}", Post("/after-refused", "{}", refused));
            Run();
            WaitFor(() => Item(conflict).State == QueueItemStateEnum.Rejected && Item(refused).State == QueueItemStateEnum.Rejected && Item(notmodified).State == QueueItemStateEnum.Done && Item(notfound).State == QueueItemStateEnum.Done);
            Assert.Equal(QueueItemStateEnum.Rejected, Item(successor).State);
            Assert.Equal(QueueItemStateEnum.Rejected, Item(third).State);
            Assert.Equal(QueueItemStateEnum.Rejected, Item(refusedthird).State);
            Assert.Contains("changed meanwhile", Item(conflict).Log);
            Assert.DoesNotContain(_requests, r => r.Path == "/after-conflict");

            // Any other code is a failure: retried with a lower priority up to the fifth one, after
            // which a plain GET fails and a must-be-done GET keeps going.
            WebQueueProcessor.Current.Pause();
            // The second batch, again enqueued while paused.
            int retried = Get("/err-a");
            int failing = Get("/err-b");
            int mustbedone = Get("/err-c", mustbedone: true);
            int withcredentials = WebQueueProcessor.Current.EnqueueItem(HttpMethod.Get, "/err-d", string.Empty, 1, "AMU", "pw", null, 3, "de", OperationTypeEnum.MandantList, typeof(MandantRR), true, mustbedone: true);
            // A RetryCount of 4 makes the next 500 the fifth failure.
            Item(failing).RetryCount = 4;
            Item(mustbedone).RetryCount = 4;
            Item(withcredentials).RetryCount = 4;
            Run();
            // The plain GET fails on its fifth failure, while both must-be-done GETs reach 5 and
            // stay open.
            WaitFor(() => Item(retried).RetryCount == 1 && Item(failing).State == QueueItemStateEnum.Failed && Item(mustbedone).RetryCount == 5 && Item(withcredentials).RetryCount == 5);
            // the report of the fifth failure, which can't parse a GET's empty body, leaves the item its credentials
            Assert.NotNull(Item(withcredentials).Password);
            // One failure lowered the priority from the default 3 to 4.
            Assert.Equal(4, Item(retried).Prio);
            Assert.NotEqual(QueueItemStateEnum.Failed, Item(retried).State);
            Assert.NotEqual(QueueItemStateEnum.Failed, Item(mustbedone).State);
        }

        [Fact]
        public void IdenticalGets_AreMerged()
        {
            // The processor is never run in this test, so every item stays waiting and merges can
            // be seen on the items themselves.
            _app.SetupGet(a => a.WebQueueOperationMode).Returns(ConnectionModeEnum.Offline);
            var later = DateTimeOffset.Now;
            int first = Get("/list", modifiedsince: later, prio: 3);

            // A waiting duplicate takes the new priority and the earlier point of the two.
            Assert.Equal(first, Get("/list", modifiedsince: later.AddHours(-1), prio: 1));
            Assert.Equal(1, Item(first).Prio);
            Assert.Equal(later.AddHours(-1), Item(first).ModifiedSince);
            // A duplicate without ModifiedSince clears it on the waiting item.
            Assert.Equal(first, Get("/list", modifiedsince: null));
            Assert.Null(Item(first).ModifiedSince);

            // Another predecessor is another request.
            Assert.NotEqual(first, Get("/list", predecessor: 99));

            // A done one is reused within the minimum age only.
            Item(first).State = QueueItemStateEnum.Done;
            // A done item whose Done time is now is still within DefaultMinAge, so it is reused.
            Item(first).Done = DateTimeOffset.Now;
            Assert.Equal(first, Get("/list"));
            // One second older than DefaultMinAge, and a new item is made.
            Item(first).Done = DateTimeOffset.Now - WebQueueProcessor.DefaultMinAge - TimeSpan.FromSeconds(1);
            Assert.NotEqual(first, Get("/list"));
        }

        [Fact]
        public void WritesOfOneSerialGroup_RunInOrder_AndCarryTheServiceDateFormat()
        {
            var group = Guid.NewGuid();
            var when = DateTimeOffset.FromUnixTimeMilliseconds(1700000000000).ToOffset(TimeSpan.FromHours(2));
            string content = RESTUtil.SerializeToJson(new PflegeberichtRR { BewohnerID = 7, EreignisDatum = when });
            WebQueueProcessor.Current.Pause();
            int first = Post("/Pflegeberichts", content, serialgroup: group);
            int second = Post("/Pflegeberichts/2", "{}", serialgroup: group);
            // Waits on the second write, so the refresh is sent only after both writes.
            int refresh = Get("/Bewohners/7/Pflegeberichts", mustbedone: true, predecessor: second);
            Assert.Equal(first, Item(second).Predecessor);
            Assert.Equal(QueueItemStateEnum.Postponed, Item(second).State);
            Assert.Equal(QueueItemStateEnum.Postponed, Item(refresh).State);
            // Both writes are persisted in the queue database.
            Assert.Equal(2, _app.Object.DBQueue.Table<WebQueueItem>().Count(x => x.MethodString == "POST"));

            Run();
            WaitFor(() => Item(refresh).State == QueueItemStateEnum.Done);
            // The requests arrive in chain order.
            Assert.Equal(new[] { "/Pflegeberichts", "/Pflegeberichts/2", "/Bewohners/7/Pflegeberichts" }, _requests.Select(r => r.Path));
            // Whitespace is removed first, so the check doesn't depend on how the serializer lays
            // out the JSON.
            Assert.Contains("\"EreignisDatum\":{\"DateTime\":\"\\/Date(1700000000000)\\/\",\"OffsetMinutes\":0}", _requests[0].Body.Replace(" ", "").Replace("\r", "").Replace("\n", ""));
            // Every finished item has been removed from the queue database.
            Assert.Equal(0, _app.Object.DBQueue.Table<WebQueueItem>().Count());
        }
    }
}
