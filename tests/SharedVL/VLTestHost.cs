/*
 * Hosts a view logic outside the device. The application is a Moq mock over a real SQLite database
 * in a fresh temp folder, using the real CoreBackend, an in-memory WebQueue and offline mode. The
 * constructor wires every application member the screens read, publishes the mock as
 * BelmerelApplicationBase.Current, and then brings the database schema up to date. Show then runs
 * a logic through the same lifecycle a view uses and records every request the logic raises. Tests
 * add data through DB and AddBewohner and steer the view's answers through Answer.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Moq;
using SQLite;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared;
using DORRIVIK.Shared.Backend;
using DORRIVIK.Shared.WebQueue;

namespace DORRIVIK.Tests.SharedVL
{
    /// <summary>
    /// What the Android host gives a view logic: the application (a mock of the framework base that
    /// carries IEDKMApplication) over a local database brought to the current schema by
    /// DBUpdateBackend, with the real CoreBackend, offline; and a view that records the logic's
    /// requests and answers message boxes with Yes.
    /// </summary>
    internal class VLTestHost
    {
        /// <summary>
        /// Tests lock on this object because BelmerelApplicationBase.Current is process-wide and
        /// each host overwrites it.
        /// </summary>
        public static readonly object Gate = new object();

        /// <summary>
        /// This is the IEDKMApplication side of the base-class mock, so setups made here show up on
        /// the object placed in Current.
        /// </summary>
        public readonly Mock<IEDKMApplication> App;
        /// <summary>
        /// Every request the hosted logic raises is kept here in order, so tests can read them back
        /// with OfType.
        /// </summary>
        public readonly List<ViewRequestArgs> Requests = new List<ViewRequestArgs>();
        /// <summary>
        /// The return value becomes Handled on each request. The default marks every request as
        /// handled.
        /// </summary>
        public Func<ViewRequestArgs, bool> Answer = args => true;
        /// <summary>
        /// This backs CurrentBewohnerList, and its order decides which resident comes next or
        /// before.
        /// </summary>
        public readonly ObservableCollection<BewohnerBO> BewohnerList = new ObservableCollection<BewohnerBO>();

        public VLTestHost()
        {
            // A new folder per host keeps each test's databases and binary files apart from every
            // other test's.
            var folder = Path.Combine(Path.GetTempPath(), "vl-" + Guid.NewGuid());
            Directory.CreateDirectory(folder);
            // CallBase lets members that have no setup run the real base-class code.
            var baseMock = new Mock<BelmerelApplicationBase>() { CallBase = true };
            App = baseMock.As<IEDKMApplication>();
            var backend = new CoreBackend();
            var mandant = new MandantBO(new MandantDefBO { MandID = "M1", IsActive = true });
            // The user may document everything the tests touch.
            var rights = new[] { "ZUSATZBLATT", "INJEKTION", "PERSONALIEN", "LEISTUNGSNACHWEIS2" }.Select(x => new AccessRightDefBO { ItemName = x, Show = true, Insert = true, Update = true, IsActive = true });
            var user = new UserBO(new UserDefBO { ID = 1, Login = "amu", Kuerzel = "AMU", IsActive = true }, rights);
            var data = new DORRIVIKData();
            // Returns with a value hands back the same instance on every read, so each connection
            // and lock object is shared by all callers.
            App.SetupGet(a => a.DB).Returns(new SQLiteConnection(Path.Combine(folder, "db.sqlite")));
            App.SetupGet(a => a.DBQueue).Returns(new SQLiteConnection(Path.Combine(folder, "queue.sqlite")));
            App.SetupGet(a => a.DBLock).Returns(new object());
            App.SetupGet(a => a.DBQueueLock).Returns(new object());
            App.SetupGet(a => a.WebQueue).Returns(new List<WebQueueItem>());
            App.SetupGet(a => a.WebQueueLock).Returns(new object());
            // In offline mode queued web requests stay in WebQueue, so tests can inspect them.
            App.SetupGet(a => a.WebQueueOperationMode).Returns(ConnectionModeEnum.Offline);
            App.SetupGet(a => a.UITaskScheduler).Returns(TaskScheduler.Default);
            App.SetupGet(a => a.BinFolderPath).Returns(folder);
            App.SetupGet(a => a.CoreBackend).Returns(backend);
            App.SetupGet(a => a.DataContext).Returns(data);
            App.SetupGet(a => a.DataContextLock).Returns(new object());
            App.SetupGet(a => a.CurrentAccount).Returns(new AccountBO(new AccountDefBO { Name = "test", DAC = "DAC", URL = "http://127.0.0.1:9", MaxApiVersion = 12 }));
            App.SetupGet(a => a.CurrentMandant).Returns(mandant);
            App.SetupGet(a => a.CurrentUser).Returns(user);
            App.SetupGet(a => a.CurrentAccountSettings).Returns(new AccountSettings());
            App.SetupGet(a => a.CurrentBewohnerList).Returns(BewohnerList);
            App.SetupProperty(a => a.CurrentBewohner);
            var lookups = new Dictionary<LookUpTypeEnum, LookUpItemCache>();
            // One LookUpItemCache is created per type on first request and reused after that.
            App.Setup(a => a.GetLookUpItemCache(It.IsAny<LookUpTypeEnum>())).Returns((LookUpTypeEnum t) => lookups.TryGetValue(t, out var c) ? c : lookups[t] = new LookUpItemCache(t));
            App.SetupGet(a => a.ReiterTypCache).Returns(new ReiterTypCache());
            App.SetupGet(a => a.SchichtCache).Returns(new SchichtCache());
            App.SetupGet(a => a.LeiKatCache).Returns(new LeiKatCache());
            App.SetupGet(a => a.LogoutCommand).Returns(new PageCommand("LogoutCommand", () => { }));
            // Translations return the given default text, so tests can compare against the plain
            // text passed in.
            App.Setup(a => a.GetStringTranslation(It.IsAny<string>(), It.IsAny<string>())).Returns((string k, string d) => d);
            // Current is set before the schema update runs, so code that reaches the application
            // through the static sees this mock.
            BelmerelApplicationBase.Current = baseMock.Object;
            // If the schema update fails, the constructor throws at once rather than leaving tests
            // to run against a half-built database.
            if (new DBUpdateBackend().CheckAndUpdateDB(folder).Result.HasError)
                throw new InvalidOperationException("database not created");
        }

        public SQLiteConnection DB => App.Object.DB;

        /// <summary>
        /// Hosts the logic the way a view does: parameters, load, navigated to.
        /// </summary>
        public T Show<T>(T logic, params string[] parameters) where T : ViewLogicBase
        {
            // The handler records the request, then answers Yes to message boxes before Answer
            // runs, so a custom Answer still sees Yes.
            logic.ViewActionRequested = args =>
            {
                Requests.Add(args);
                if (args is MessageBoxRequestArgs box)
                    box.Result = MessageResult.Yes;
                args.Handled = Answer(args);
                return Task.CompletedTask;
            };
            // This order matters: parameters must be set before loading reads them, and
            // NavigatedTo runs only once the data has loaded.
            logic.InitializeParameters(parameters);
            logic.LoadDataAsync().Wait();
            logic.NavigatedTo(false);
            return logic;
        }

        public BewohnerBO AddBewohner(int id, string nachname)
        {
            // The same ID becomes the database row ID and the value that BewohnerID parameters
            // refer to. Every resident is named Anna.
            var def = new BewohnerDefBO { ID = id, GlobalID = Guid.NewGuid(), Nachname = nachname, Vorname = "Anna", IsActive = true };
            DB.Insert(def);
            var bewohner = new BewohnerBO(def);
            // Residents are appended, so the order in which tests add them is their left-to-right
            // order on screen.
            BewohnerList.Add(bewohner);
            return bewohner;
        }
    }
}
