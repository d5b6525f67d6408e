using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Moq;
using Xunit;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared;
using DORRIVIK.Shared.Backend;
using DORRIVIK.Shared.VL;

namespace DORRIVIK.Tests.SharedVL
{
    /// <summary>
    /// The reports the server renders for a resident, through their view logic.
    /// </summary>
    [Collection("BelmerelApplication")]
    public class MissingScreensVLTests
    {
        /// <summary>
        /// The resident list fetches the medication report with the other reports of the menu; one that arrives after its
        /// screen opened can be opened.
        /// </summary>
        [Fact]
        public void MedicationReportIsFetchedAheadAndOpensOnceItArrives()
        {
            lock (VLTestHost.Gate)
            {
                var host = new VLTestHost();
                var app = host.App.Object;
                var bewohner = host.AddBewohner(7, "Muster");
                host.App.Object.CurrentBewohner = bewohner;
                var rights = new[] { new AccessRightDefBO { ItemName = "MEDIKATION_RPT", Show = true, IsActive = true } };
                host.App.SetupGet(a => a.CurrentUser).Returns(new UserBO(new UserDefBO { ID = 1, Login = "amu", Kuerzel = "AMU", IsActive = true }, rights));
                var files = new Mock<IPlatformDependentHelpers>();
                files.Setup(x => x.GetBinData(bewohner.GlobalID, EnumBinaryDataType.MedikationRpt, false)).Returns(() => new MemoryStream(new byte[] { 37, 80, 68, 70 }));
                host.App.SetupGet(a => a.PlatformDependentHelpers).Returns(files.Object);
                host.DB.Insert(new MenuItemDefBO { ViewID = "MEDIKATION_RPT", MenuType = "MAIN", Caption = "Medikation (Bericht)", IsActive = true });

                app.CoreBackend.ScheduleDownloadedReportsRefresh(app.CurrentAccount, app.CurrentMandant, "amu", "demo", new List<Guid> { bewohner.GlobalID }).Wait();
                Assert.Contains(app.WebQueue, x => x.Path.EndsWith("/BinaryData") && x.Query.EndsWith("DataType=MedikationRpt"));

                var vl = host.Show(new MedikationRptVL());
                Assert.False(vl.OpenCommand.Enabled);
                // the download arrives: the queue stores it and tells the screens
                host.DB.Insert(new BinaryDataDefBO { GlobalID = bewohner.GlobalID, DataType = EnumBinaryDataType.MedikationRpt, LastResponseAt = DateTimeOffset.Now, ValidAt = DateTimeOffset.Now, IsActive = true });
                EventBroadcaster.Current.FireEventAsync(new LocalBOListChangedEventArgs { BOType = typeof(BinaryDataBO) }, TaskScheduler.Default);
                for (int i = 0; i < 50 && vl.CurrentReportData == null; i++)
                    Thread.Sleep(100);
                Assert.Equal("JVBERg==", vl.CurrentReportData);
                Assert.True(vl.OpenCommand.Enabled);
            }
        }

        /// <summary>A professional's link edited keeps who created it and when; only the modified stamps are the editor's.</summary>
        [Fact]
        public void ProfessionalLinkEditedKeepsItsCreator()
        {
            lock (VLTestHost.Gate)
            {
                var host = new VLTestHost();
                var created = new DateTimeOffset(2024, 3, 1, 9, 0, 0, TimeSpan.Zero);
                var link = new BwFachpersonDefBO { ID = 4, GlobalID = Guid.NewGuid(), BewohnerID = 7, FachPersonID = 1, FachpBezugID = 2, Bemerkung = "seit 2020", IsActive = true, CreatedBy = 5, CreatedOn = created, ModifiedBy = 5, ModifiedOn = created };
                host.DB.Insert(link);

                var vl = host.Show(new BwFachpersonEditVL(), "BwFachpersonID=" + link.GlobalID, "EditMode=1");
                vl.CurrentBWFP.BO.Bemerkung = "seit 2021";
                Assert.True(vl.SaveDataAsync().Result);

                var stored = Assert.Single(host.DB.Table<BwFachpersonDefBO>().ToList());
                Assert.Equal(("seit 2021", (int?)5, (DateTimeOffset?)created, (int?)1), (stored.Bemerkung, stored.CreatedBy, stored.CreatedOn, stored.ModifiedBy));
            }
        }

        /// <summary>
        /// A day step on the proof of care builds the new day off the UI thread; the list the screen reads is changed
        /// only on the UI thread, where it is enumerated and edited, and holds the day's entry afterwards.
        /// </summary>
        [Fact]
        public void ProofOfCareDayStepChangesItsListOnlyOnTheUIThread()
        {
            lock (VLTestHost.Gate)
            {
                var host = new VLTestHost();
                var ui = new ConcurrentExclusiveSchedulerPair().ExclusiveScheduler;
                host.App.SetupGet(a => a.UITaskScheduler).Returns(ui);
                host.App.SetupGet(a => a.CurrentPlanungTyp).Returns(new LookUpItemBO(new LookUpItemDefBO { ValueName = "STANDARD", IsActive = true }));
                var tomorrow = new DateTimeOffset(DateTime.Today.AddDays(1));
                var entry = new PflegenachweisDefBO { ID = 1, GlobalID = Guid.NewGuid(), BewohnerID = 7, PflegeleistungID = 3, PlanungTyp = "STANDARD", SollVon = tomorrow.AddHours(8), SollBis = tomorrow.AddHours(9), CreatedOn = DateTimeOffset.Now, IsActive = true };
                host.DB.Insert(entry);

                var vl = host.Show(new PflegenachweisVL(), "BewohnerID=7");
                Assert.True(SpinWait.SpinUntil(() => vl.RightCommand.Enabled, 10000));
                var offUI = new List<NotifyCollectionChangedAction>();
                vl.PNList.CollectionChanged += (s, e) => { if (TaskScheduler.Current != ui) offUI.Add(e.Action); };

                Task.Factory.StartNew(() => vl.RightCommand.Execute(null), CancellationToken.None, TaskCreationOptions.None, ui).Wait();
                Assert.True(SpinWait.SpinUntil(() => vl.RightCommand.Enabled, 10000));
                Assert.Empty(offUI);
                Assert.Equal(entry.GlobalID, Assert.Single(vl.PNList).GlobalID);
            }
        }
    }
}
