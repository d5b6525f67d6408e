/*
 * Drives the app through the host's text commands: each test opens one of resident 3's screens,
 * then taps, types and picks values. It waits until the screen text shows the result, then polls
 * the backend collection under Rows until the saved JSON holds the value. Open logs in, opens the
 * named entry and waits for a marker, and disposes the session if any of those steps throws. Pick
 * sets a date or time field through its picker dialog and waits until the field shows the value.
 * The expected list contents rely on the plans and findings the backend already holds for that
 * resident.
 */
using System;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DORRIVIK.Tests.Host
{
    /// <summary>
    /// Documentation kinds of the resident Brunner (ID 3) used through stubs/DroidHost against stubs/Backend: an item
    /// added and one edited reach the backend and show in the list, a required field left empty is refused with the
    /// screen's message; the proof of care lists the day's plans and is done with a note, care planning shows its plans by the plan-type filters.
    /// </summary>
    [Collection("Host")]
    public class PlanningAndContactsTests
    {
        /// <summary>
        /// Backend path of resident 3's collections under mandant M1; each server check appends a
        /// collection name such as "ArztBefunds" or "Termins".
        /// </summary>
        const string Rows = "Mandants/M1/Bewohners/3/";

        /// <summary>Doctor findings have no required field of their own; the date and time come from the pickers.</summary>
        [Fact]
        public void PhoneDoctorFindingIsAddedOnThePickedDateAndEdited()
        {
            using var app = Open("--phone", "Arztbefunde", "fragment ArztBefundFragment_Phone");
            var host = app.Host;
            // Yesterday's date: Pick types it as yyyy-MM-dd, while the list row shows it as
            // invariant MM/dd/yyyy followed by the picked time.
            DateTime day = DateTime.Today.AddDays(-1);
            host.Do("tap ArztBefund_Phone_AddBtn");
            host.Until("buttonSave");
            Pick(host, "tbDate", day.ToString("yyyy-MM-dd"));
            Pick(host, "tbTime", "07:45");
            host.Do("pick cbBefund 1");
            host.Do("type tbBefundKomm Neu befundet");
            host.Do("tap buttonSave");
            host.Until("ArztBefund_Phone_List_Date TextView \"" + day.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) + " 07:45\"");
            host.Until("ArztBefund_Phone_List_UntersuchungVal TextView \"Neu befundet\"");
            // Waiting for the upload before editing ensures the edit works on a record the backend
            // already has.
            app.UntilOnServer(Rows + "ArztBefunds", "Neu befundet");

            // the newest finding comes first

            host.Do("tap ArztBefund_Phone_List_EditBefundBtn");
            host.Until("buttonSave");
            host.Do("type tbBefundKomm Kontrolle in einer Woche");
            host.Do("tap buttonSave");
            host.Until("ArztBefund_Phone_List_UntersuchungVal TextView \"Kontrolle in einer Woche\"");
            // The server must still hold the first remark, followed within the same JSON object
            // (no closing brace between) by an AbgesetztDatum object, while a record with the new
            // remark also exists.
            Assert.Matches("\"BefundBemerkung\": \"Neu befundet\",[^}]*\"AbgesetztDatum\": \\{", app.UntilOnServer(Rows + "ArztBefunds", "Kontrolle in einer Woche"));
        }

        [Fact]
        public void TabletRelativeNeedsItsRelationIsAddedAndEdited()
        {
            using var app = Open("--tablet", "Bezugspersonen", "fragment BezugsPersonFragment ");
            var host = app.Host;
            host.Do("tap bezugsPersonFragment_buttonAdd");
            host.Until("btnBezPerOk");
            host.Do("type tbBezPerName Huber");
            // Saving with only the name set provokes the required-relation message; Ok closes it
            // before the relation is picked.
            host.Do("tap btnBezPerOk");
            host.Until("Message TextView \"Choose 'Verhältnis/Funktion' please.\"");
            host.Do("tap Ok");
            host.Do("pick cbBezPerFunktion 1");
            host.Do("type tbBezPerVorname Eva");
            host.Do("tap btnBezPerOk");
            // The list's first label joins the last name and the first name with a space.
            host.Until("bezugsPersonListItem_lblText0 TextView \"Huber Eva\"");
            app.UntilOnServer(Rows + "BezugsPersons", "\"Vorname\": \"Eva\"");

            host.Do("tap bezugsPersonListItem_btnEdit");
            host.Until("btnBezPerOk");
            host.Do("type tbBezPerMobTel 079 555 12 34");
            host.Do("tap btnBezPerOk");
            // The fourth label of the row (lblText3) shows the mobile number typed in the edit.
            host.Until("bezugsPersonListItem_lblText3 TextView \"079 555 12 34\"");
            app.UntilOnServer(Rows + "BezugsPersons", "\"Mobiltelefon\": \"079 555 12 34\"");

            // the search by name finds her
            host.Do("type bezugsPersonFragment_editTextFilterBYNAME Meier");
            // A name that matches nobody empties the list; "hub" in lower case then finds Huber
            // again, so the filter ignores case.
            host.Until("bezugsPersonFragment_list ListView rows=0");
            host.Do("type bezugsPersonFragment_editTextFilterBYNAME hub");
            host.Until("bezugsPersonListItem_lblText0 TextView \"Huber Eva\"");
        }

        [Fact]
        public void PhoneExternalProfessionalNeedsItsRelationIsAddedAndEdited()
        {
            using var app = Open("--phone", "Fachpersonen", "fragment BwFachpersonFragment_Phone");
            var host = app.Host;
            host.Do("tap btnAdd_Droid");
            host.Until("buttonClose_Droid");
            host.Do("tap btnsearchFachperson");
            // The search dialog lists professionals with a bracketed row number; row 2 is chosen
            // by that number.
            host.Until("[2] Weber | Peter");
            host.ChooseSearchRow(2);
            host.Do("tap buttonClose_Droid");
            host.Until("Message TextView \"Choose 'Verhältnis / Funktion' please.\"");
            host.Do("tap Ok");
            // Relation entry 2 is the one the list then shows as "Hausarzt".
            host.Do("pick pickerFachpBezug 2");
            host.Do("type tbBemerkung seit 2020");
            host.Do("tap buttonClose_Droid");
            host.Until("lblFachpBezug TextView \"Hausarzt\"");
            // The expected name label ends with a space after the first name.
            host.Until("lblFachPersonName TextView \"Weber Peter \"");
            app.UntilOnServer(Rows + "BwFachpersons", "\"Bemerkung\": \"seit 2020\"");

            host.Do("tap btnEdit");
            host.Until("buttonClose_Droid");
            host.Do("type tbBemerkung seit 2021");
            host.Do("tap buttonClose_Droid");
            // After saving the edit the remark is checked on the tbBemerkung view itself, not on a
            // list label.
            host.Until("tbBemerkung TextView \"seit 2021\"");
            app.UntilOnServer(Rows + "BwFachpersons", "\"Bemerkung\": \"seit 2021\"");
        }

        /// <summary>Appointments have no required field of their own; the date and times come from the pickers.</summary>
        [Fact]
        public void TabletAppointmentIsAddedOnThePickedTimeAndEdited()
        {
            using var app = Open("--tablet", "Termine", "fragment TerminFragment");
            var host = app.Host;
            host.Do("tap global_add_btn");
            host.Until("fragment TerminEditFragment");
            Pick(host, "DatumVon", DateTime.Today.ToString("yyyy-MM-dd"));
            Pick(host, "InputTimeFrom", "09:15");
            host.Do("pick cboTerminkat 1");
            host.Do("type Bemerkung Zahnarzt");
            host.Do("tap save");
            // the day's list of the week shown
            host.Until("td_fromto_lbl TextView \"09:15 - 09:45\"\n");
            app.UntilOnServer(Rows + "Termins", "\"Bemerkung\": \"Zahnarzt\"");

            host.Do("tap td_edit_btn");
            host.Until("fragment TerminEditFragment");
            // Only the end is changed, so the label becomes 09:15 - 10:00 with the start kept.
            Pick(host, "InputTimeTo", "10:00");
            host.Do("type Bemerkung Zahnarzt Kontrolle");
            host.Do("tap save");
            host.Until("td_fromto_lbl TextView \"09:15 - 10:00\"\n");
            host.Until("td_remark_lbl TextView \"Zahnarzt Kontrolle\"\n");
            app.UntilOnServer(Rows + "Termins", "\"Bemerkung\": \"Zahnarzt Kontrolle\"");

            // a daily series of three: its appointments upload one after another, so the third reaches the backend only
            // when the ones before were taken back without error (the series is chosen first: the screen doesn't show it,
            // and the dialog's answer reaches it from a waiting thread)
            host.Do("tap global_add_btn");
            host.Until("fragment TerminEditFragment");
            host.Do("tap Wiederholung");
            host.Until("dialog TerminViederholungDialog");
            // A count of 3 makes the daily series today, tomorrow and the day after.
            host.Do("type countEdit 3");
            host.Do("tap okButton");
            Pick(host, "DatumVon", DateTime.Today.ToString("yyyy-MM-dd"));
            Pick(host, "InputTimeFrom", "11:00");
            host.Do("tap save");
            // Today plus two days plus 11 hours is the third appointment's start; DateTimeOffset
            // of that local time gives the Unix milliseconds written in the JSON as Date(...).
            app.UntilOnServer(Rows + "Termins", "Date(" + new DateTimeOffset(DateTime.Today.AddDays(2).AddHours(11)).ToUnixTimeMilliseconds() + ")");
        }

        [Fact]
        public void PhoneMaterialEditNeedsItsAmount()
        {
            // Opened by hand because the material record must be posted before login so the screen
            // loads it.
            using var app = new AppSession("--phone");
            // One material entry for resident 3: material 8, amount 3, dated now in the backend's
            // Date(milliseconds) shape with a zero offset.
            app.Api("Mandants/M1/MatErfs", "{\"ID\": 0, \"BewohnerID\": 3, \"MatErfDatum\": {\"DateTime\": \"/Date(" + DateTimeOffset.Now.ToUnixTimeMilliseconds() + ")/\", \"OffsetMinutes\": 0}, \"MaterialID\": 8, \"Menge\": 3, \"IsActive\": true}");
            var host = app.Host;
            app.LogIn();
            app.OpenResident("Materialerfassung");
            host.Until("lblMatErfMenge TextView \"3\"");
            host.Do("tap btnEditMatErf");
            // The edit field shows the amount with two decimals, while the list label shows it
            // without them.
            host.Until("txtMErfMenge EditText \"3.00\"");
            // Typing nothing clears the amount, so saving shows the required-amount message.
            host.Do("type txtMErfMenge ");
            host.Do("tap SaveButton");
            host.Until("Message TextView \"Es muss eine Menge ausgewählt sein.\"");
            host.Do("tap Ok");
            host.Do("type txtMErfMenge 7");
            host.Do("tap SaveButton");
            host.Until("lblMatErfMenge TextView \"7\"");
            // Alongside the new 7.0 row, the server keeps the 3.0 row with IsActive false later in
            // the same object.
            Assert.Matches("\"Menge\": 3.0,[^}]*\"IsActive\": false", app.UntilOnServer(Rows + "MatErfs", "\"Menge\": 7.0"));
        }

        /// <summary>Brunner's day: the time table's 07:00 and 19:00 and the daily interval plan's 08:00.</summary>
        [Fact]
        public void TabletProofOfCareIsDoneOnlyWithANote()
        {
            using var app = Open("--tablet", "Leistungsnachweis", "PN_PL_ListView ListView rows=3");
            var host = app.Host;
            // The expected text leaves its closing quote open, so the time label only has to begin
            // with "08:00 - 09:00"; the returned screen must also hold the description.
            Assert.Contains("Beschreibung_TextView TextView \"Gehtraining im Gang\"", host.Until("TimeSollIst_TextView TextView \"08:00 - 09:00"));
            host.Do("tap ErledigtText_TextView");
            host.Until("dialog BrowseTextDialog");
            // Confirming the dialog with no text is refused with the message; after Ok the dialog
            // is shown again for the note.
            host.Do("tap okButton");
            host.Until("Message TextView \"Für Nachträge bzw. Warnungen ist ein Verlauf einzutragen\"");
            host.Do("tap Ok");
            host.Until("dialog BrowseTextDialog");
            host.Do("type textEdit Gut gelaunt");
            host.Do("tap okButton");
            // Once done, the button's text turns to "Rückgängig" and the note shows in the row's
            // detail.
            host.Until("ErledigtText_TextView Button \"Rückgängig\"");
            host.Until("VERLAUFkommentarDetail_TextView TextView \"Gut gelaunt\"");
            Assert.Contains("\"Erledigt\": true", app.UntilOnServer(Rows + "Pflegenachweiss", "\"VerlaufBemerkung\": \"Gut gelaunt\""));
        }

        /// <summary>A proof of care added for the day before keeps its times there: start and end move by that day.</summary>
        [Fact]
        public void TabletProofOfCareIsAddedForTheDayBefore()
        {
            using var app = Open("--tablet", "Leistungsnachweis", "PN_PL_ListView ListView rows=3");
            var host = app.Host;
            host.Do("tap AddButton");
            host.Until("fragment PflegenachweisCreateFragment");
            // Both times are picked before the date so the date change then moves the start and
            // the end.
            Pick(host, "VonTime", "08:00");
            Pick(host, "ZeitBisTime", "08:30");
            Pick(host, "VonDate", DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd"));
            host.Do("tap MassnahmeBrowse");
            host.Until("dialog BrowseSearchItemDialog");
            host.ChooseSearchRow(1);
            host.Do("type Beschreibung Nachtrag");
            host.Do("tap SaveButton");
            host.Until("fragment PflegenachweisFragment");
            // Parses the collection as a JSON array; Single throws unless exactly one row has the
            // description "Nachtrag".
            var row = JArray.Parse(app.UntilOnServer(Rows + "Pflegenachweiss", "\"Beschreibung\": \"Nachtrag\"")).OfType<JObject>().Single(r => (string)r["Beschreibung"] == "Nachtrag");
            // 08:00 to 08:30 is 30 minutes; the difference holds only if both times moved to the
            // same day.
            Assert.Equal(TimeSpan.FromMinutes(30), (DateTime)row["ZeitBis"]["DateTime"] - (DateTime)row["ZeitVon"]["DateTime"]);
        }

        /// <summary>A column customized without a text (only its visibility) leaves the doctor findings' list as it is.</summary>
        [Fact]
        public void PhoneDoctorFindingsShowWithAColumnCustomizedWithoutText()
        {
            using var app = new AppSession("--phone");
            // The customization names a grid with only its visibility and no text, and is posted
            // before login so the app receives it.
            app.Api("Mandants/M1/Customizations", "{\"MandID\": \"M1\", \"UIItemCustomizations\": [{\"MandID\": \"M1\", \"EditorParentName\": \"ArztDiagForm\", \"EditorItemName\": \"cdotGrid1\", \"Visible\": true, \"IsActive\": true}], \"EntityCustomizations\": []}");
            app.LogIn();
            app.OpenResident("Arztbefunde");
            app.Host.Until("ArztBefund_Phone_List_UntersuchungVal TextView \"Blutdruck wöchentlich kontrollieren\"");
        }

        /// <summary>Brunner's plans: one on demand, one by interval, one by time table (at 07:00 and 19:00).</summary>
        [Fact]
        public void TabletCarePlanningShowsThePlansOfTheTypesChosen()
        {
            using var app = Open("--tablet", "Leistungsplanung", "pflegeleistung_table ListView rows=3");
            var host = app.Host;
            // "show" returns the current screen text without waiting for anything.
            string screen = host.Do("show");
            Assert.Contains("bemerkung_in_liste TextView \"Mobilisation bei Bedarf\"", screen);
            Assert.Contains("bemerkung_in_liste TextView \"Gehtraining im Gang\"", screen);
            Assert.Contains("v_in_liste TextView \"19:00\"", screen);
            // Hiding on-demand plans drops the list from 3 rows to 2.
            host.Do("tap onDemand");
            Assert.DoesNotContain("Mobilisation bei Bedarf", host.Until("pflegeleistung_table ListView rows=2"));
            host.Do("tap onInterval");
            // the last plan type shown stays
            host.Do("tap onTimeTable");
            // On-demand and interval are now hidden, so hiding the time table as well would leave
            // nothing; it stays, and one row, the time-table plan, remains.
            Assert.Contains("bemerkung_in_liste TextView \"Körperpflege am Lavabo\"", host.Until("pflegeleistung_table ListView rows=1"));
            host.Do("tap onDemand");
            // Showing on-demand plans again brings the list back to 2 rows.
            Assert.Contains("Mobilisation bei Bedarf", host.Until("pflegeleistung_table ListView rows=2"));
        }

        /// <summary>
        /// Runs login, resident entry and the marker wait in order. If any step throws, the session
        /// is disposed and the error rethrown; on success the caller owns the session and disposes
        /// it with using.
        /// </summary>
        static AppSession Open(string form, string entry, string shown)
        {
            var app = new AppSession(form);
            try
            {
                app.LogIn();
                app.OpenResident(entry);
                app.Host.Until(shown);
                return app;
            }
            catch
            {
                app.Dispose();
                throw;
            }
        }

        /// <summary>Sets a date (yyyy-MM-dd) or time (HH:mm) field through its picker; waits until the field shows it.</summary>
        static void Pick(DroidHostDriver host, string field, string value)
        {
            // Tapping the field opens a picker whose text input is named Input; the typed value is
            // confirmed with OK.
            host.Do("tap " + field);
            host.Until("Input EditText");
            host.Do("type Input " + value);
            host.Do("tap OK");
            // A value with ':' is a time and is expected as typed; a yyyy-MM-dd date is expected
            // in invariant short form "d", that is MM/dd/yyyy.
            host.Until(field + " EditText \"" + (value.Contains(':') ? value : DateTime.ParseExact(value, "yyyy-MM-dd", CultureInfo.InvariantCulture).ToString("d", CultureInfo.InvariantCulture)) + "\"");
        }
    }
}
