/*
 * These xUnit tests drive the view logics of a resident's documentation screens against a
 * VLTestHost. Each test holds VLTestHost.Gate, builds a fresh host, seeds records through the
 * host's database or the CoreBackend, and opens a logic with "Key=Value" parameter strings.
 * host.Answer scripts the replies to the logic's view requests, and the test then checks the
 * logic's state, the stored rows and the WebQueue. The Restore helper copies saved state from one
 * logic into another and records which properties announced a change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Xunit;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;

namespace DORRIVIK.Tests.SharedVL
{
    /// <summary>
    /// Documentation screens of a resident: a list and its edit screen through their view logics.
    /// </summary>
    [Collection("BelmerelApplication")]
    public class DocumentationScreensTests
    {
        [Fact]
        public void SupplementarySheetIsSavedOnlyWhenFilledAndAcceptedByTheView()
        {
            // Each test holds this lock for its whole run, so no two tests that take
            // VLTestHost.Gate use the host at the same time.
            lock (VLTestHost.Gate)
            {
                var host = new VLTestHost();
                host.AddBewohner(7, "Muster");
                var list = host.Show(new ZusatzblattVL(), "BewohnerID=7");
                Assert.Empty(list.ZusatzblattList);
                list.EnableDisable();
                list.AddCommand.Execute(null);
                // The add command raises a navigation request instead of opening the edit screen
                // itself; the last NavigateToRequestArgs carries the target view and its
                // parameters.
                var nav = host.Requests.OfType<NavigateToRequestArgs>().Last();
                Assert.Equal(("ZUSATZBLATT_EDIT", "7", "1"), (nav.ViewID, nav.Parameters["BewohnerID"], nav.Parameters["CreateNew"]));

                // The navigation parameters are turned back into the "Key=Value" strings that Show
                // takes, so the edit logic opens as the navigation would open it.
                var edit = host.Show(new ZusatzblattEditVL(), nav.Parameters.Select(x => x.Key + "=" + x.Value).ToArray());
                // Saving with nothing entered fails and shows a message box instead of writing
                // anything.
                Assert.False(edit.SaveDataAsync().Result);
                Assert.Equal("Enter the 'Zusatzblatt' please!", host.Requests.OfType<MessageBoxRequestArgs>().Last().Text);

                edit.CurrentZUSATZBLATT.BO.Bemerkung = "Schläft schlecht";
                // The view refuses its input (a field in error): nothing is saved.
                host.Answer = args => { if (args is EDKMViewLogicBase.ViewValidationRequest v) v.Validated = false; return true; };
                Assert.False(edit.SaveDataAsync().Result);
                // Reading resident 7's sheets back through the backend shows the refused save
                // stored nothing.
                Assert.Empty(host.App.Object.CoreBackend.GetZusatzblattList(host.App.Object.CurrentAccount, host.App.Object.CurrentMandant, 7, true).Result.Payload);

                // An answer that accepts every request leaves the validation request as it is, so
                // the save can go through.
                host.Answer = args => true;
                Assert.True(edit.SaveDataAsync().Result);
                // The list logic is reloaded explicitly so that the saved sheet appears in it.
                list.RefreshDataAsync().Wait();
                Assert.Equal("Schläft schlecht", Assert.Single(list.ZusatzblattList).BO.Bemerkung);
                // Exactly one POST is queued, so the two refused saves queued no upload.
                Assert.Single(host.App.Object.WebQueue, x => x.Method == System.Net.Http.HttpMethod.Post);
            }
        }
    
        [Fact]
        public void InjectionPlanIsListedUnderItsPlanTypeAndCanBeStopped()
        {
            lock (VLTestHost.Gate)
            {
                var host = new VLTestHost();
                host.AddBewohner(7, "Muster");
                var app = host.App.Object;
                // The injection is created and written through the backend before the screen
                // opens, so the list loads it as a stored plan.
                var injektion = app.CoreBackend.CreateInjektion(app.CurrentAccount, app.CurrentMandant, 7).Result.Payload;
                injektion.BO.MedikamentID = 12;
                Assert.False(app.CoreBackend.WriteInjektion(app.CurrentAccount, app.CurrentMandant, injektion, true).Result.HasError);

                var vl = host.Show(new InjektionVL(), "BewohnerID=7");
                var item = Assert.Single(vl.FilteredInjektionList);
                Assert.Single(vl.ZeittabelleInjektionList);
                Assert.Empty(vl.BedarfInjektionList);
                // With only a timetable injection stored, only the timetable plan type is shown.
                Assert.Equal((true, false, false), (vl.TimeTableOn, vl.OnDemandOn, vl.IntervalOn));
                // The last plan type shown cannot be switched off.
                vl.TimeTableOn = false;
                Assert.True(vl.TimeTableOn);
                Assert.True(item.AbsetzenEnabled);

                // The stop date is fixed in UTC so the stored Bis value can be compared exactly.
                var stop = new System.DateTimeOffset(2030, 1, 2, 8, 0, 0, System.TimeSpan.Zero);
                // The scripted browse dialog returns the stop date and a remark, and Chosen marks
                // it as confirmed.
                host.Answer = args => { if (args is BrowseAbsetzenArgs a) { a.AbsetzenDate = stop; a.Bemerkung = "Arzt"; a.Chosen = true; } return true; };
                vl.AbsetzenCommand.Execute(item);
                Assert.Equal(stop, app.CoreBackend.GetInjektion(app.CurrentAccount, app.CurrentMandant, injektion.GlobalID).Result.Payload.BO.Bis);
                // Once the plan is stopped, its item no longer offers the stop action.
                Assert.False(item.AbsetzenEnabled);
            }
        }

        [Fact]
        public void ConversationCopiedGetsTheCareReportItsSettingAsksFor()
        {
            lock (VLTestHost.Gate)
            {
                var host = new VLTestHost();
                host.AddBewohner(7, "Muster");
                // This active setting (domain PFLEGEBERICHT, group GESPR, attribute EintragPB,
                // value "1") is the one the test expects the copied conversation to follow.
                host.DB.Insert(new SettingsDefBO { ID = Guid.NewGuid(), Domain = "PFLEGEBERICHT", Group = "GESPR", Attribute = "EintragPB", Value = "1", IsActive = true });
                var gesprache = new GespracheDefBO { ID = 5, GlobalID = Guid.NewGuid(), BewohnerID = 7, GespracheDatum = DateTimeOffset.Now, ThemaBemerkung = "Eintritt", IsActive = true };
                host.DB.Insert(gesprache);

                // The conversation is opened by its GlobalID with EditMode=1, the case the test
                // calls a copy.
                var copy = host.Show(new GespracheEditVL(), "GespracheID=" + gesprache.GlobalID, "EditMode=1");
                // A care report is attached to the copy and its switch PBOn is on.
                Assert.NotNull(copy.CurrentGESP.Pflegebericht);
                Assert.True(copy.PBOn);
            }
        }

        [Fact]
        public void StoredMedicationShowsItsResidentsDrugAllergies()
        {
            lock (VLTestHost.Gate)
            {
                var host = new VLTestHost();
                var bewohner = host.AddBewohner(7, "Muster");
                bewohner.BO.MedikamentenAllergie = "Penicillin";
                // The allergy is written straight into the resident's row so the medication screen
                // reads it from storage.
                host.DB.Update(bewohner.BO);
                var rights = new[] { new AccessRightDefBO { ItemName = "MEDIKATION", Show = true, Insert = true, Update = true, IsActive = true } };
                // The mocked CurrentUser gets Show, Insert and Update rights on MEDIKATION for
                // this test.
                host.App.SetupGet(a => a.CurrentUser).Returns(new UserBO(new UserDefBO { ID = 1, Login = "amu", Kuerzel = "AMU", IsActive = true }, rights));
                var app = host.App.Object;
                var medikation = app.CoreBackend.CreateMedikation(app.CurrentAccount, app.CurrentMandant, 7).Result.Payload;
                medikation.BO.MedikamentID = 12;
                Assert.False(app.CoreBackend.WriteMedikation(app.CurrentAccount, app.CurrentMandant, medikation, true).Result.HasError);

                var vl = host.Show(new MedikationEditVL(), "MedikationID=" + medikation.GlobalID, "EditMode=1");
                vl.EnableDisable();
                vl.AllergyCommand.Execute(null);
                // The allergy command answers asynchronously, so the test waits up to 5 s for the
                // text request before checking it.
                Assert.True(SpinWait.SpinUntil(() => host.Requests.OfType<BrowseTextArgs>().Any(), 5000));
                Assert.Equal("Penicillin", host.Requests.OfType<BrowseTextArgs>().Single().Text);
            }
        }

        [Fact]
        public void ProofOfCareMarkedNotDoneTellsItsCareReportSo()
        {
            lock (VLTestHost.Gate)
            {
                var host = new VLTestHost();
                host.AddBewohner(7, "Muster");
                var app = host.App.Object;
                var pn = app.CoreBackend.CreatePflegenachweis(app.CurrentAccount, app.CurrentMandant, 7).Result.Payload;
                pn.BO.MassnahmeID = 3;
                // The care report is created for this entry: it references pn.GlobalID and starts
                // as a Pflegenachweis reference.
                pn.Pflegebericht = app.CoreBackend.CreatePflegeberichtForEntity(app.CurrentAccount, app.CurrentMandant, 7, DateTimeOffset.Now, pn.GlobalID, ReferenceFromEnum.Pflegenachweis).Result.Payload;
                pn.Pflegebericht.BO.EreignisCode = 1;
                Assert.False(app.CoreBackend.WritePflegenachweis(app.CurrentAccount, app.CurrentMandant, pn).Result.HasError);

                // The entry is handed over through CommunicationBag before Show, and the edit
                // logic works on that object.
                var vl = new PflegenachweisEditVL { CommunicationBag = pn };
                host.Show(vl, "BewohnerID=7", "EditMode=1");
                vl.CurrentPN.BO.VerlaufBemerkung = "Schlief";
                // not done, and not planned again
                host.Answer = args => { if (args is BrowsePNPlaningArgs p) p.Chosen = false; return true; };
                vl.EnableDisable();
                vl.NichtErledigtCommand.Execute(null);
                // saved, the entry is handed back
                Assert.True(SpinWait.SpinUntil(() => vl.CommunicationBag is PflegenachweisBO[], 10000));
                // Exactly one care report must reference the entry after the save.
                var bericht = Assert.Single(host.DB.Table<PflegeberichtDefBO>().ToList(), x => x.ReferenceGuid == pn.GlobalID);
                // The care report now records no measures done, and its reference type has changed
                // to the not-done variant.
                Assert.Equal((0, ReferenceFromEnum.PflegenachweisNichtErl.GetStringValue()), (bericht.MassnahmenErledigt, bericht.ReferenceFrom));
            }
        }

        [Fact]
        public void VitalSignTypeSwitchedShowsOrHidesItsValuesInTheRows()
        {
            lock (VLTestHost.Gate)
            {
                var host = new VLTestHost();
                host.AddBewohner(7, "Muster");
                var app = host.App.Object;
                var messung = app.CoreBackend.CreateVitalwerte(app.CurrentAccount, app.CurrentMandant, 7).Result.Payload;
                messung.BO.Puls = 72;
                messung.BO.Temperatur = 37.2m;
                Assert.False(app.CoreBackend.WriteVitalwerte(app.CurrentAccount, app.CurrentMandant, messung).Result.HasError);

                var vl = host.Show(new VitalwerteVL(), "BewohnerID=7");
                var row = Assert.Single(vl.VitalwerteList);
                // A freshly loaded row shows pulse but not temperature.
                Assert.Equal((true, false), (row.ShowPuls, row.ShowTemperatur));
                vl.TemperaturOn = true;
                // Switching the logic's flag changes rows that already exist at once, without a
                // reload.
                Assert.True(row.ShowTemperatur);
                vl.PulsOn = false;
                Assert.Equal((false, true), (row.ShowPuls, row.ShowTemperatur));
            }
        }

        /// <summary>Going back to a list makes a new logic, loads it and restores the state the old one saved.</summary>
        [Fact]
        public void ListsComeBackShowingTheirRestoredState()
        {
            lock (VLTestHost.Gate)
            {
                var host = new VLTestHost();
                host.AddBewohner(7, "Muster");
                var termine = host.Show(new TerminVL(), "BewohnerID=7");
                // The week is moved forward by 7 days and the day by 2 days, so the restored
                // captions differ from the defaults.
                termine.MondayDate = termine.MondayDate.AddDays(7);
                termine.TodayDate = termine.TodayDate.AddDays(2);
                // The state is restored into a second, freshly shown TerminVL for the same
                // resident.
                var (back, heard) = Restore(termine, host.Show(new TerminVL(), "BewohnerID=7"));
                Assert.Equal((termine.WeekCaption, termine.MondayCaption, termine.DayCaption), (back.WeekCaption, back.MondayCaption, back.DayCaption));
                // Assert.Subset requires every listed caption name to be among the notifications
                // heard while the state was loaded.
                Assert.Subset(heard, new HashSet<string> { "WeekCaption", "MondayCaption", "SundayCaption", "DayCaption" });
                // The test waits for both logics' long actions to end, so neither one is still
                // loading when the lock is released.
                SpinWait.SpinUntil(() => !termine.LongActionInProgress && !back.LongActionInProgress, 5000);

                // proof of care: the sections that had rows are told shown again
                var nachweis = new PflegenachweisVL { PflegeleistungOn = true, MedikationOn = false, VerordnungOn = true, InjektionOn = true };
                // The target here is a new PflegenachweisVL that is never shown; only OnLoadState
                // fills it.
                var (shown, told) = Restore(nachweis, new PflegenachweisVL());
                // PflegeleistungAdditionalOn is announced too, although it was never set on the
                // saved logic.
                Assert.Subset(told, new HashSet<string> { "PflegeleistungOn", "PflegeleistungAdditionalOn", "MedikationOn", "VerordnungOn", "InjektionOn" });
                // The false MedikationOn value is carried over as well, not only the sections that
                // are switched on.
                Assert.Equal((true, false, true, true), (shown.PflegeleistungOn, shown.MedikationOn, shown.VerordnungOn, shown.InjektionOn));
            }
        }

        /// <summary>The day view stepped past Sunday takes the week on with it, and back past Monday back again.</summary>
        [Fact]
        public void AppointmentsWeekFollowsTheDayStepped()
        {
            lock (VLTestHost.Gate)
            {
                var host = new VLTestHost();
                host.AddBewohner(7, "Muster");
                var vl = host.Show(new TerminVL(), "BewohnerID=7");
                var monday = vl.MondayDate;
                // Example: with Monday as M, the day is set to M+6 (Sunday); one step forward
                // gives day M+7 and Monday M+7; one step back gives day M+6 and Monday M again.
                vl.TodayDate = monday.AddDays(6);
                vl.PlusDayCommand.Execute(null);
                Assert.Equal((monday.AddDays(7), monday.AddDays(7)), (vl.TodayDate, vl.MondayDate));
                vl.MinusDayCommand.Execute(null);
                Assert.Equal((monday.AddDays(6), monday), (vl.TodayDate, vl.MondayDate));
                SpinWait.SpinUntil(() => !vl.LongActionInProgress, 5000);
            }
        }

        /// <summary>A multi-day entry covering the day shown offers its edit, tab and delete actions in the day view too.</summary>
        [Fact]
        public void AppointmentsDayListOffersTheMultiDayEntrysActions()
        {
            lock (VLTestHost.Gate)
            {
                var host = new VLTestHost();
                host.AddBewohner(7, "Muster");
                // The user is given the Reiterset right, so the tab action of an entry can be
                // enabled.
                var rights = new[] { new AccessRightDefBO { ItemName = "TERMIN", Show = true, Insert = true, Update = true, Reiterset = true, IsActive = true } };
                host.App.SetupGet(a => a.CurrentUser).Returns(new UserBO(new UserDefBO { ID = 1, Login = "amu", Kuerzel = "AMU", IsActive = true }, rights));
                var vl = host.Show(new TerminVL(), "BewohnerID=7");
                // the first load's date setters post filter updates (on the pool here): the entry comes with a second load
                Assert.True(SpinWait.SpinUntil(() => !vl.LongActionInProgress, 5000));
                Thread.Sleep(500);
                // The entry runs from yesterday to tomorrow, so it covers today on whatever day
                // the test runs.
                host.DB.Insert(new TerminDefBO { ID = 1, GlobalID = Guid.NewGuid(), BewohnerID = 7, TerminVon = DateTime.Today.AddDays(-1), TerminBis = DateTime.Today.AddDays(1), Bemerkung = "Kur", IsActive = true });
                // The entry is inserted after the first load, so this second load is what brings
                // it into the day list.
                vl.LoadDataAsync().Wait();
                Assert.NotEmpty(vl.TodayMDTerminList);
                vl.EnableDisable();
                // The list is copied with ToList before Assert.All walks it.
                Assert.All(vl.TodayMDTerminList.ToList(), entry => Assert.Equal(("Kur", true, true, true), (entry.BO.Bemerkung, entry.EditEnabled, entry.ReiterEnabled, entry.DeleteEnabled)));
            }
        }

        /// <summary>
        /// The source logic saves into a fresh dictionary. The handler is attached to the target
        /// before OnLoadState, so every PropertyChanged raised while loading is recorded. The
        /// target is returned with the set of property names it raised.
        /// </summary>
        static (T, HashSet<string>) Restore<T>(T left, T back) where T : ViewLogicBase
        {
            var state = new Dictionary<string, object>();
            left.OnSaveState(state);
            var heard = new HashSet<string>();
            back.PropertyChanged += (s, e) => heard.Add(e.PropertyName);
            back.OnLoadState(state);
            return (back, heard);
        }

        [Fact]
        public void ProofOfCareUndoneComesBackOpenAndActive()
        {
            lock (VLTestHost.Gate)
            {
                var host = new VLTestHost();
                // This logic is never shown; its requests go straight to the ViewActionRequested
                // handler set below.
                var vl = new PflegenachweisVL();
                vl.EnableDisable();
                // the undo is confirmed and given a remark
                vl.ViewActionRequested = args =>
                {
                    if (args is MessageBoxRequestArgs box) box.Result = MessageResult.Yes;
                    if (args is BrowseLoschBemerkungArgs b) { b.Bemerkung = "Falsch erfasst"; b.Chosen = true; }
                    // Each request is marked handled and completes at once, so the command never
                    // waits on a view.
                    args.Handled = true;
                    return System.Threading.Tasks.Task.CompletedTask;
                };
                // The item starts signed (Erledigt with a date), and its ErledigtEnabled is true
                // so the command acts on it.
                var item = new PflegenachweisBO(new PflegenachweisDefBO { BewohnerID = 7, GlobalID = Guid.NewGuid(), PflegeleistungID = 3, PlanungTyp = "STANDARD", Erledigt = true, ErledigtDatum = DateTimeOffset.Now, VerlaufBemerkung = "Erste", IsActive = true }, null) { ErledigtEnabled = true };
                vl.ErledigtCommand.Execute(item);
                // The undo runs asynchronously; a cleared ErledigtDatum on the item shows it has
                // finished.
                Assert.True(SpinWait.SpinUntil(() => item.BO.ErledigtDatum == null, 10000));

                // The database holds one row, the undone record: it is inactive and its delete
                // remark ends with the given text.
                var undone = Assert.Single(host.DB.Table<PflegenachweisDefBO>().ToList());
                Assert.False(undone.IsActive);
                Assert.EndsWith("Falsch erfasst", undone.LoschBemerkung);
                // the open entry signed again is uploaded as it stands: active, without the undo's remark, of its plan type
                Assert.Equal((0, true, null, "STANDARD"), (item.BO.ID, item.BO.IsActive, item.BO.LoschBemerkung, item.BO.PlanungTyp));
                // The reopened entry has a new GlobalID, distinct from the undone row.
                Assert.NotEqual(undone.GlobalID, item.GlobalID);
            }
        }

        /// <summary>
        /// New wounds are numbered on the device from 1; the server numbers them per resident, so a wound goes up without
        /// its number and so does a photo of it until the server has the wound.
        /// </summary>
        [Fact]
        public void NewWoundsAndTheirPhotosAreLeftToTheServerToNumber()
        {
            lock (VLTestHost.Gate)
            {
                var host = new VLTestHost();
                var app = host.App.Object;
                var first = app.CoreBackend.CreateWunddoku(app.CurrentAccount, app.CurrentMandant, 8).Result.Payload;
                // The first wound, for resident 8, is numbered 1.
                Assert.Equal(1, app.CoreBackend.WriteWunddoku(app.CurrentAccount, app.CurrentMandant, first).Result.Payload.BO.WundNr);

                var wound = app.CoreBackend.CreateWunddoku(app.CurrentAccount, app.CurrentMandant, 7).Result.Payload;
                wound.BO.Merge(app.CoreBackend.WriteWunddoku(app.CurrentAccount, app.CurrentMandant, wound).Result.Payload.BO);
                // The second wound, for resident 7, gets number 2, so the device count runs across
                // residents, not per resident.
                Assert.Equal(2, wound.BO.WundNr);
                var photo = new WundPhotoBO(new WundPhotoDefBO { GlobalID = Guid.NewGuid(), BewohnerID = 7, WundNr = wound.BO.WundNr.Value, WundGUID = wound.GlobalID, IsActive = true });
                app.CoreBackend.WriteWundPhoto(app.CurrentAccount, app.CurrentMandant, photo).Wait();
                // Each queued POST body is parsed as JSON to inspect the uploaded WundNr.
                var uploads = app.WebQueue.Where(x => x.Method == System.Net.Http.HttpMethod.Post).Select(x => Newtonsoft.Json.Linq.JObject.Parse(x.Content)).ToList();
                // Three uploads are expected: the two wounds and the photo.
                Assert.Equal(3, uploads.Count);
                // A missing or null WundNr gives null, which is not greater than 0, so only a
                // positive number fails the check.
                Assert.All(uploads, x => Assert.False(x.Value<int?>("WundNr") > 0));
            }
        }

        /// <summary>A plan asking for a Verlauf every second note: one is due where the note before has none.</summary>
        [Fact]
        public void ProofOfCareAsksForAVerlaufOnlyWhereTheNoteBeforeHasNone()
        {
            lock (VLTestHost.Gate)
            {
                var host = new VLTestHost();
                var app = host.App.Object;
                // The plan asks for a Verlauf at an interval of 2.
                host.DB.Insert(new PflegeleistungDefBO { ID = 3, GlobalID = Guid.NewGuid(), BewohnerID = 7, VerlaufIntervall = 2, IsActive = true });
                var today = new DateTimeOffset(DateTime.Today);
                var before = new PflegenachweisDefBO { ID = 1, GlobalID = Guid.NewGuid(), BewohnerID = 7, PflegeleistungID = 3, SollVon = today.AddHours(8), ErledigtDatum = today.AddHours(8), VerlaufBemerkung = "Gut gelaunt", IsActive = true };
                host.DB.Insert(before);
                var pn = new PflegenachweisBO(new PflegenachweisDefBO { GlobalID = Guid.NewGuid(), BewohnerID = 7, PflegeleistungID = 3, SollVon = today.AddHours(12), ErledigtDatum = today.AddHours(12), IsActive = true }, null);
                // The 8:00 note before has a remark, so the 12:00 note needs none.
                Assert.False(app.CoreBackend.GetPNVerlaufNeed(app.CurrentAccount, app.CurrentMandant, pn).Result.Payload);

                before.VerlaufBemerkung = null;
                host.DB.Update(before);
                // Once the earlier note's remark is cleared, a Verlauf is due for the 12:00 note.
                Assert.True(app.CoreBackend.GetPNVerlaufNeed(app.CurrentAccount, app.CurrentMandant, pn).Result.Payload);
            }
        }
    }
}
