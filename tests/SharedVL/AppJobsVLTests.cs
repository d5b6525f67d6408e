using System.Linq;
using Xunit;
using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;
using DORRIVIK.Shared.WebQueue;

namespace DORRIVIK.Tests.SharedVL
{
    /// <summary>
    /// Jobs of the app whose work is all in their view logic (the host only binds it).
    /// </summary>
    [Collection("BelmerelApplication")]
    public class AppJobsVLTests
    {
        [Fact]
        public void ResidentListSearchesOrdersByRoomAndFiltersByStatus()
        {
            lock (VLTestHost.Gate)
            {
                var host = new VLTestHost();
                host.App.SetupGet(a => a.HausCache).Returns(new HausCache());
                host.App.SetupGet(a => a.StationCache).Returns(new StationCache());
                foreach (var (id, name) in new[] { (1, "Anwesend"), (2, "Abwesend") })
                    host.DB.Insert(new LookUpItemDefBO { ID = id, GlobalID = System.Guid.NewGuid(), LookUpName = "BEWSTAT", Bezeichnung = name, KurzBezeichnung = name, MandIDs = "M1", IsActive = true });
                foreach (var (id, name, room, status) in new[] { (1, "Zeller", "101", 1), (2, "Adler", "203", 2), (3, "Muster", "102", 1) })
                {
                    var bewohner = host.AddBewohner(id, name).BO;
                    (bewohner.Zimmer, bewohner.Status) = (room, status);
                    host.DB.Update(bewohner);
                }
                var vl = host.Show(new BewohnerListVL());
                string Shown() => string.Join(",", vl.FilteredBewohnerList.Select(x => x.BO.Nachname));
                Assert.Equal("Adler,Muster,Zeller", Shown());

                vl.OrderByZimmerNr = true;
                Assert.Equal("Zeller,Muster,Adler", Shown());

                // The search matches names and rooms, in any case.
                vl.FullTextSearch = "MUST";
                Assert.Equal("Muster", Shown());
                vl.FullTextSearch = "10";
                Assert.Equal("Zeller,Muster", Shown());

                vl.FullTextSearch = string.Empty;
                vl.CurrentBewohnerStatus = vl.BewohnerStatusList.Single(x => x.BO.Bezeichnung == "Abwesend");
                Assert.Equal("Adler", Shown());
            }
        }

        /// <summary>
        /// The queue's undo dialog on an edit still waiting to be sent: it postpones the edit and undoes it, and the
        /// entry stands as it was before.
        /// </summary>
        [Fact]
        public void QueuedEditOfARestraintIsUndone()
        {
            lock (VLTestHost.Gate)
            {
                var host = new VLTestHost();
                var app = host.App.Object;
                var measure = app.CoreBackend.CreateFreiheitMassnahme(app.CurrentAccount, app.CurrentMandant, 7).Result.Payload;
                measure.BO.EinschrArtBemerkung = "Bettgitter";
                app.CoreBackend.WriteFreiheitMassnahme(app.CurrentAccount, app.CurrentMandant, measure).Wait();
                measure.BO.EinschrArtBemerkung = "Gurt";
                app.CoreBackend.WriteFreiheitMassnahme(app.CurrentAccount, app.CurrentMandant, measure).Wait();
                int edit = app.WebQueue.Last(x => x.OperationType == OperationTypeEnum.FreiheitMassnahmeUpdate).ID;

                Assert.True(WebQueueProcessor.Current.PostponeItemAsync(edit).Result);
                Assert.Equal(UndoResult.Done, WebQueueProcessor.Current.UndoItemChain(edit).Result);
                Assert.Equal("Bettgitter", host.DB.Table<FreiheitMassnahmeDefBO>().Single().EinschrArtBemerkung);
            }
        }

        /// <summary>
        /// A conversation saved against a server below API 5 is queued in the serial group the caller names, as on newer servers; an
        /// edit of it is queued with its earlier state in the same (older) shape as the change.
        /// </summary>
        [Fact]
        public void ConversationOnAnOlderServerIsQueuedInTheCallersSerialGroup()
        {
            lock (VLTestHost.Gate)
            {
                var host = new VLTestHost();
                var app = host.App.Object;
                host.App.SetupGet(a => a.CurrentAccount).Returns(new AccountBO(new AccountDefBO { Name = "test", DAC = "DAC", URL = "http://127.0.0.1:9", MaxApiVersion = 4 }));
                var talk = app.CoreBackend.CreateGesprache(app.CurrentAccount, app.CurrentMandant, 7).Result.Payload;
                var group = System.Guid.NewGuid();
                app.CoreBackend.WriteGesprache(app.CurrentAccount, app.CurrentMandant, talk, group).Wait();

                Assert.Equal(group, app.WebQueue.Single(x => x.OperationType == OperationTypeEnum.GespracheUpdate).SerialGroupID);

                talk.BO.Ist = "later";
                app.CoreBackend.WriteGesprache(app.CurrentAccount, app.CurrentMandant, talk, group).Wait();
                var edit = app.WebQueue.Last(x => x.OperationType == OperationTypeEnum.GespracheUpdate);
                System.Func<string, string[]> names = json => Newtonsoft.Json.Linq.JObject.Parse(json).Properties().Select(x => x.Name).OrderBy(x => x).ToArray();
                Assert.Equal(names(edit.Content), names(edit.ContentForUndo));
            }
        }

        /// <summary>
        /// A daily appointment series saved with neither an end date nor a count, as the repeat dialog starts, is laid out over the days
        /// ahead that the app looks at, and the series stays open-ended.
        /// </summary>
        [Fact]
        public void OpenEndedSeriesIsLaidOutOverTheDaysAhead()
        {
            lock (VLTestHost.Gate)
            {
                var host = new VLTestHost();
                var app = host.App.Object;
                var termin = app.CoreBackend.CreateTermin(app.CurrentAccount, app.CurrentMandant, 7).Result.Payload;
                termin.Serie = new TerminSerieBO(new TerminSerieDefBO { GlobalID = System.Guid.NewGuid(), BeginnDatum = termin.TerminVon.Date, Wiederholung = TerminWiederholungTypeEnum.T, T_Alle_N_Tage = 1, IsActive = true });
                var first = termin.TerminVon;
                app.CoreBackend.WriteTermin(app.CurrentAccount, app.CurrentMandant, termin, false, false).Wait();

                var days = host.DB.Table<TerminDefBO>().ToList().Select(x => x.TerminVon.Date).OrderBy(x => x).ToList();
                Assert.Equal(Enumerable.Range(0, app.CurrentAccountSettings.MOB_DaysGeneralFuture + 1).Select(x => first.Date.AddDays(x)), days);
                Assert.Null(host.DB.Table<TerminSerieDefBO>().Single().EndDatum);
            }
        }

        /// <summary>
        /// A series that no date can follow is saved as the one appointment: weekly with a count and no weekday ticked, monthly on a
        /// day that no month has (32).
        /// </summary>
        [Theory]
        [InlineData(TerminWiederholungTypeEnum.W)]
        [InlineData(TerminWiederholungTypeEnum.M)]
        public void SeriesWithNoDateToFollowIsSavedAsTheOneAppointment(TerminWiederholungTypeEnum kind)
        {
            lock (VLTestHost.Gate)
            {
                var host = new VLTestHost();
                var app = host.App.Object;
                var termin = app.CoreBackend.CreateTermin(app.CurrentAccount, app.CurrentMandant, 7).Result.Payload;
                termin.Serie = new TerminSerieBO(new TerminSerieDefBO { GlobalID = System.Guid.NewGuid(), BeginnDatum = termin.TerminVon.Date, Wiederholung = kind, W_Alle_N_Wochen = 1, M_Jedes_N_Monat = 1, M_Am_N_Tag = 32, Serienanzahl = 3, IsActive = true });

                Assert.True(System.Threading.Tasks.Task.Run(() => app.CoreBackend.WriteTermin(app.CurrentAccount, app.CurrentMandant, termin, false, false)).Wait(System.TimeSpan.FromSeconds(30)));
                Assert.Single(host.DB.Table<TerminDefBO>().ToList());
            }
        }

        /// <summary>
        /// The wound list for a period holds the wounds that start by its end and, unless open-ended, end no earlier than its start,
        /// and the wounds not yet on the server.
        /// </summary>
        [Fact]
        public void WoundListForAPeriodHoldsOnlyTheWoundsOverlappingIt()
        {
            lock (VLTestHost.Gate)
            {
                var host = new VLTestHost();
                var app = host.App.Object;
                var day = new System.DateTimeOffset(2026, 6, 10, 0, 0, 0, System.TimeSpan.Zero);
                foreach (var (nr, from, to) in new (int, int, int?)[] { (1, -5, 5), (2, -5, null), (3, 3, 20), (4, -20, -10), (-1, 3, 20) })
                    host.DB.Insert(new WunddokuDefBO { ID = nr, GlobalID = System.Guid.NewGuid(), BewohnerID = 7, WundNr = nr, WunddokuDatum = day.AddDays(from), GultigVonDatum = day.AddDays(from), GultigBisDatum = to == null ? (System.DateTimeOffset?)null : day.AddDays(to.Value), IsActive = true });

                var shown = app.CoreBackend.GetWunddokuList(app.CurrentAccount, app.CurrentMandant, 7, true, false, day.AddDays(-1), day.AddDays(1)).Result.Payload;
                Assert.Equal(new int?[] { -1, 1, 2 }, shown.Select(x => x.BO.WundNr).OrderBy(x => x));
            }
        }

        /// <summary>
        /// A contact that a downloaded row refers to and that the device lacks is fetched as a contact, whatever residents it holds.
        /// </summary>
        [Fact]
        public void MissingContactIsFetchedAsAContact()
        {
            lock (VLTestHost.Gate)
            {
                var host = new VLTestHost();
                var app = host.App.Object;
                host.App.SetupGet(a => a.WebQueueOperationMode).Returns(ConnectionModeEnum.OccasionallyConnected);
                host.AddBewohner(5, "Brunner");
                app.CoreBackend.ScheduleBezugsPersonUpdateIfNotPresent(app.CurrentAccount, "amu", "demo", 5);

                var fetch = app.WebQueue.Single();
                Assert.Equal((OperationTypeEnum.BezugsPersonList, "/DACs/DAC/BezugsPersons", "ID=5"), (fetch.OperationType, fetch.Path, fetch.Query));
            }
        }
    }
}
