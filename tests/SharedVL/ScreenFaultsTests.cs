/*
 * These tests check which queued writes the queue processor lists and counts as pending, and the
 * seizure list's full-text search and Reiter action. The seizure tests seed records, open
 * AnfallsLeidenVL for resident 7 and inspect its filtered list or the WebQueue items the Reiter
 * action and a later save produce.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading;
using Xunit;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;
using DORRIVIK.Shared.WebQueue;

namespace DORRIVIK.Tests.SharedVL
{
    /// <summary>
    /// What the queue dialog lists beside the header's up counter; the seizures list's search and Reiter.
    /// </summary>
    [Collection("BelmerelApplication")]
    public class ScreenFaultsTests
    {
        [Fact]
        public void QueueDialogListsTheWritesTheCounterCounts()
        {
            lock (VLTestHost.Gate)
            {
                var host = new VLTestHost();
                var queue = host.App.Object.WebQueue;
                // The four items cover a POST being processed, a waiting POST, a finished POST and
                // a waiting GET.
                queue.Add(new WebQueueItem { ID = 1, Method = HttpMethod.Post, Path = "/DACs/DAC/Mandants/M1/Pflegeberichts", State = QueueItemStateEnum.Processing });
                queue.Add(new WebQueueItem { ID = 2, Method = HttpMethod.Post, Path = "/DACs/DAC/Mandants/M1/OfflineData", State = QueueItemStateEnum.Waiting });
                queue.Add(new WebQueueItem { ID = 3, Method = HttpMethod.Post, Path = "/DACs/DAC/Mandants/M1/Vitalwertes", State = QueueItemStateEnum.Done });
                queue.Add(new WebQueueItem { ID = 4, Method = HttpMethod.Get, Path = "/DACs/DAC/Hauses", State = QueueItemStateEnum.Waiting });

                var listed = WebQueueProcessor.Current.GetPendingWriteItems().Select(x => x.ID);
                // Only the two unfinished POSTs, IDs 1 and 2, are listed and counted; the GET and
                // the finished POST are left out.
                Assert.Equal(new[] { 1, 2 }, listed);
                Assert.Equal(2, WebQueueProcessor.Current.GetPendingWritesCount());
            }
        }

        /// <summary>The seizures search set to null (no text) shows every record again.</summary>
        [Fact]
        public void SeizuresSearchClearedToNullShowsEveryRecord()
        {
            lock (VLTestHost.Gate)
            {
                var host = new VLTestHost();
                host.AddBewohner(7, "Muster");
                host.DB.Insert(new AnfallsLeidenDefBO { ID = 1, GlobalID = Guid.NewGuid(), BewohnerID = 7, AnfallsDatum = DateTimeOffset.Now.AddDays(-1), Ort = "Klinik", IsActive = true });
                host.DB.Insert(new AnfallsLeidenDefBO { ID = 2, GlobalID = Guid.NewGuid(), BewohnerID = 7, AnfallsDatum = DateTimeOffset.Now, Ort = "Zimmer", IsActive = true });

                var vl = host.Show(new AnfallsLeidenVL(), "BewohnerID=7");
                // The lowercase "kli" still matches "Klinik", so the search ignores case.
                vl.FullTextSearch = "kli";
                Assert.Equal("Klinik", Assert.Single(vl.FilteredAnfallsLeidenList).BO.Ort);
                vl.FullTextSearch = null;
                Assert.Equal(2, vl.FilteredAnfallsLeidenList.Count());
            }
        }

        /// <summary>
        /// A Reiter set on a seizure record with a save still queued joins that record's queue group, so a save made
        /// after it is sent after it and not beside it.
        /// </summary>
        [Fact]
        public void SeizureReiterSetIsQueuedInTheRecordsGroup()
        {
            lock (VLTestHost.Gate)
            {
                var host = new VLTestHost();
                host.AddBewohner(7, "Muster");
                var rights = new[] { new AccessRightDefBO { ItemName = "ANFALLSLEIDEN", Show = true, Insert = true, Update = true, Reiterset = true, IsActive = true } };
                host.App.SetupGet(a => a.CurrentUser).Returns(new UserBO(new UserDefBO { ID = 1, Login = "amu", Kuerzel = "AMU", IsActive = true }, rights));
                var app = host.App.Object;
                var anfall = app.CoreBackend.CreateAnfallsLeiden(app.CurrentAccount, app.CurrentMandant, 7).Result.Payload;
                anfall.BO.Ort = "Klinik";
                // The first save is queued in the serial group obtained from the record's
                // GlobalID.
                app.CoreBackend.WriteAnfallsLeiden(app.CurrentAccount, app.CurrentMandant, anfall, WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(anfall.GlobalID, anfall.GlobalID)).Wait();

                var vl = host.Show(new AnfallsLeidenVL(), "BewohnerID=7");
                vl.EnableDisable();
                var reiter = Guid.NewGuid();
                host.Answer = args => { if (args is BrowseReiterTypArgs r) { r.ReiterTypID = reiter; r.Chosen = true; } return true; };
                vl.ReiterCommand.Execute(anfall.GlobalID);
                // Two AnfallsLeidenUpdate items are expected: the first save and the one queued by
                // the Reiter action.
                Assert.True(SpinWait.SpinUntil(() => app.WebQueue.Count(x => x.OperationType == OperationTypeEnum.AnfallsLeidenUpdate) == 2, 5000));
                var reiterwrite = app.WebQueue.Last(x => x.OperationType == OperationTypeEnum.AnfallsLeidenUpdate);

                anfall.BO.ReiterTypID = reiter;
                anfall.BO.Ort = "Zimmer";
                app.CoreBackend.WriteAnfallsLeiden(app.CurrentAccount, app.CurrentMandant, anfall, WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(anfall.GlobalID, anfall.GlobalID)).Wait();
                // The later save names the Reiter write as its Predecessor, so it is sent after
                // that write.
                Assert.Equal(reiterwrite.ID, app.WebQueue.Last(x => x.OperationType == OperationTypeEnum.AnfallsLeidenUpdate).Predecessor);
            }
        }
    }
}
