/*
 * Builds the mocked application that the shared code finds through
 * BelmerelApplicationBase.Current. It has fresh SQLite files in a new temp folder, its own lock
 * objects, the given mandant and an account, and it runs in Offline mode.
 */
using System;
using Moq;
using SQLite;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared;

namespace DORRIVIK.Tests.SharedBO
{
    /// <summary>
    /// The application the shared code reaches through DORRIVIKApplicationSource: a mock of the
    /// framework base that also carries IEDKMApplication, over real SQLite files.
    /// </summary>
    internal static class TestApp
    {
        public static Mock<IEDKMApplication> Create(MandantBO mandant, int maxApiVersion = 6)
        {
            // A new GUID folder per call, so tests never share database files.
            var folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "bo-" + Guid.NewGuid());
            System.IO.Directory.CreateDirectory(folder);
            var baseMock = new Mock<BelmerelApplicationBase>();
            // The mock of the framework base also implements IEDKMApplication, so one object
            // serves both the static Current and the interface.
            var app = baseMock.As<IEDKMApplication>();
            app.SetupGet(a => a.DB).Returns(new SQLiteConnection(System.IO.Path.Combine(folder, "db.sqlite")));
            app.SetupGet(a => a.DBQueue).Returns(new SQLiteConnection(System.IO.Path.Combine(folder, "queue.sqlite")));
            app.SetupGet(a => a.DBLock).Returns(new object());
            app.SetupGet(a => a.DBQueueLock).Returns(new object());
            app.SetupGet(a => a.CurrentMandant).Returns(mandant);
            // maxApiVersion defaults to 6, and callers may lower it to test older levels.
            app.SetupGet(a => a.CurrentAccount).Returns(new AccountBO(new AccountDefBO { MaxApiVersion = maxApiVersion, DAC = "DAC" }));
            app.SetupGet(a => a.WebQueueOperationMode).Returns(ConnectionModeEnum.Offline);
            // Each call replaces the static Current. Tests that use it therefore share the xUnit
            // collection "BelmerelApplication", which keeps them from running in parallel.
            BelmerelApplicationBase.Current = baseMock.Object;
            return app;
        }

        /// <summary>
        /// Builds an active mandant from its MandID alone.
        /// </summary>
        public static MandantBO Mandant(string mandid) => new MandantBO(new MandantDefBO { MandID = mandid, IsActive = true });
    }
}
