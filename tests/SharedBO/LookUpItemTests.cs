/*
 * Checks that lookup records from several RR levels are stored locally and read back per mandant.
 * It also checks that records referring to a lookup entry the device lacks queue a fetch of that
 * entry. Each test builds a mocked app through TestApp and runs the DB update on the temp path
 * before any handler writes. It also sets up the app members that the caches, backend and handlers
 * read.
 */
using System.Linq;
using DORRIVIK.Shared;
using DORRIVIK.Shared.Backend;
using DORRIVIK.Shared.WebQueue;
using Xunit;
using L1 = DORRIVIK.Shared.Backend.RR.V1_Level1;
using L2 = DORRIVIK.Shared.Backend.RR.V1_Level2;
using L4 = DORRIVIK.Shared.Backend.RR.V1_Level4;
using L6 = DORRIVIK.Shared.Backend.RR.V1_Level6;

namespace DORRIVIK.Tests.SharedBO
{
    [Collection("BelmerelApplication")]
    public class LookUpItemTests
    {
        /// <summary>
        /// Lookups arrive in four RR levels, are stored by the handler in the table the DB update
        /// creates (key ID + LookUpName) and are read back through the cache per lookup list and
        /// mandant.
        /// </summary>
        [Fact]
        public void LookUpsFromEveryLevelAreStoredAndShownPerMandant()
        {
            var m1 = TestApp.Mandant("M1");
            var app = TestApp.Create(m1);
            // The update must succeed first because it creates the lookup table the handler writes
            // into.
            Assert.False(new DBUpdateBackend().CheckAndUpdateDB(System.IO.Path.GetTempPath()).Result.HasError);

            var handler = new LookUpHandler();
            // The level-1 item has no mandant list and a trailing space in its name, yet the
            // PlanungTyp check below lists it for M1.
            handler.ProcessObject(new L1.LookupItemRR { LookUpName = "PLANTYP ", ValueID = 1, Bezeichnung = "all (L1)", IsActive = true }, "u", "p");
            handler.ProcessObject(new L2.LookupItemRR { LookUpName = "ANREDE", ValueID = 1, Bezeichnung = "Frau", MandIDs = "M1", IsActive = true }, "u", "p");
            // Meant only for M2, so it must not appear in M1's list.
            handler.ProcessObject(new L4.LookupItemRR { LookUpName = "PLANTYP", ValueID = 2, Bezeichnung = "other mandant", MandIDs = "M2", IsActive = true }, "u", "p");
            var l6 = new L6.LookupItemRR { LookUpName = "PLANTYP", ValueID = 3, Bezeichnung = "old", MandIDs = "M3, M1", Color = 5, IsActive = true };
            handler.ProcessObject(l6, "u", "p");
            l6.Bezeichnung = "M1 and M3";
            // Processing the same ValueID again with a new text leaves one item "3 M1 and M3", not
            // two; "M3, M1" with a space still matches M1.
            handler.ProcessObject(l6, "u", "p");

            var backend = new CoreBackend();
            // The caches read through CoreBackend, so it is set before they are built.
            app.SetupGet(a => a.CoreBackend).Returns(backend);
            var plantyp = new LookUpItemCache(LookUpTypeEnum.PlanungTyp).ActiveItems;
            Assert.Equal(new[] { "1 all (L1)", "3 M1 and M3" }, plantyp.Select(x => $"{x.ID} {x.BO.Bezeichnung}").OrderBy(x => x));
            Assert.Equal("Frau", Assert.Single(new LookUpItemCache(LookUpTypeEnum.Anrede).ActiveItems).BO.Bezeichnung);
            // Mandant M9 has no Anrede items at all.
            Assert.Empty(backend.GetLookUpItems(app.Object.CurrentAccount, TestApp.Mandant("M9"), LookUpTypeEnum.Anrede, true).Result.Payload);
        }

        /// <summary>
        /// A record arriving with a lookup entry the device lacks asks for that entry of the list
        /// its name is shown from: a contact person's relation, a vital sign's oxygen remark, a
        /// social service entry's kind.
        /// </summary>
        [Fact]
        public void MissingLookUpIsFetchedFromTheListItIsShownFrom()
        {
            var app = TestApp.Create(TestApp.Mandant("M1"));
            Assert.False(new DBUpdateBackend().CheckAndUpdateDB(System.IO.Path.GetTempPath()).Result.HasError);
            app.SetupGet(a => a.CoreBackend).Returns(new CoreBackend());
            // Occasionally-connected mode and a plain list as the web queue give the handlers a
            // queue to add fetch requests to, with the lock and scheduler set alongside.
            app.SetupGet(a => a.WebQueueOperationMode).Returns(ConnectionModeEnum.OccasionallyConnected);
            app.SetupGet(a => a.WebQueue).Returns(new System.Collections.Generic.List<WebQueueItem>());
            app.SetupGet(a => a.WebQueueLock).Returns(new object());
            app.SetupGet(a => a.UITaskScheduler).Returns(System.Threading.Tasks.TaskScheduler.Default);

            // Lookup 149 is not stored locally, so a fetch of BEWBEZUG with ID=149 is expected.
            new BezugsPersonHandler().ProcessObject(new L1.BezugsPersonRR { ID = 4, BewohnerID = 3, BezugID = 149, Name = "Huber", GlobalID = System.Guid.NewGuid(), IsActive = true }, "u", "p");
            new VitalwerteHandler().ProcessObject(new L1.VitalwerteRR { ID = 5, BewohnerID = 3, O2ID = 7, GlobalID = System.Guid.NewGuid(), IsActive = true }, "u", "p");
            new SozDienstHandler().ProcessObject(new L1.SozDienstRR { ID = 6, BewohnerID = 3, SozDienstID = 8, GlobalID = System.Guid.NewGuid(), IsActive = true }, "u", "p");
            // Keeps the path's last segment and the query, so a lookup path ending in BEWBEZUG
            // with query ID=149 becomes "BEWBEZUG?ID=149", in queue order.
            var gets = app.Object.WebQueue.Where(x => x.Path.Contains("/LookUps/")).Select(x => x.Path.Substring(x.Path.LastIndexOf('/') + 1) + "?" + x.Query);
            Assert.Equal(new[] { "BEWBEZUG?ID=149", "VITAL_O2?ID=7", "SOZDIENST?ID=8" }, gets);
        }
    }
}
