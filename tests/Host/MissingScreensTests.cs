using System;
using System.IO;
using Xunit;

namespace DORRIVIK.Tests.Host
{
    /// <summary>
    /// The resident's medication, prescriptions, questions and external documents, and the injection edit, used through
    /// stubs/DroidHost against stubs/Backend (the resident Brunner, ID 3, and his rows in the seed).
    /// </summary>
    [Collection("Host")]
    public class MissingScreensTests
    {
        /// <summary>The medication list shows the server's rows; a medication added there reaches the server.</summary>
        [Fact]
        public void PhoneMedicationListAndAdd()
        {
            using var app = new AppSession("--phone");
            var host = app.Host;
            app.LogIn();
            app.OpenResident("Medikation");
            host.Until("medikamentTextView TextView \"Paracetamol 500 mg Tabletten (Fixmedikation)\"");
            Assert.Contains("medikamentTextView TextView \"Ibuprofen 400 mg Tabletten (Reservemedikation)\"", host.Do("show"));

            host.Do("tap add_button");
            host.Until("fragment MedikationEditFragment_Phone");
            host.Do("tap btnClearMedFilter");
            host.Do("type searchEditText Para");
            host.Do("tap searchButton");
            host.Until("textview TextView \"Paracetamol 500 mg Tabletten\"");
            host.Do("pick items 0");
            host.Until("txtMedikament EditText \"Paracetamol 500 mg Tabletten\"");
            ChooseProfessional(host, "btnMedAnordPersonBrowse");
            host.Do("type tbMedikamentKomm vor dem Schlafen");
            host.Do("tap btnSave");
            // the time table without amounts and the medication already given are warnings only
            Confirm(host, "medikamentkommEditText TextView \"vor dem Schlafen\"");
            app.UntilOnServer("Mandants/M1/Bewohners/3/Medikations", "vor dem Schlafen");
        }

        /// <summary>
        /// The prescriptions list shows the server's rows; the pickers' empty row ("...") is no prescription and no
        /// doctor; one added as needed reaches the server.
        /// </summary>
        [Fact]
        public void TabletPrescriptionListAndAdd()
        {
            using var app = new AppSession();
            var host = app.Host;
            app.LogIn();
            app.OpenResident("Verordnungen");
            host.Until("VerordnungName TextView \"Verbandwechsel\"");
            Assert.Contains("VerordnungBemerkung TextView \"täglich morgens\"", host.Do("show"));

            host.Do("tap add_button");
            host.Until("fragment VerordnungEditFragment");
            Pick(host, "txtAnordnungButton", 0);
            host.Do("tap btnMedikationEditOk");
            host.Until("Message TextView \"Wirkstoff darf nicht leer sein\"");
            host.Do("tap Button1");
            Pick(host, "txtAnordnungButton", 1);
            Pick(host, "btnBrowseFachPerson", 0);
            host.Do("tap btnMedikationEditOk");
            host.Until("Message TextView \"Fachperson darf nicht leer sein\"");
            host.Do("tap Button1");
            ChooseProfessional(host, "btnBrowseFachPerson");
            EnterNumber(host, "txtBedarfMenge", "1");
            EnterNumber(host, "txtBedarfMax", "4");
            host.Do("tap btnMedikationEditOk");
            host.Until("VerordnungName TextView \"Blutdruckkontrolle\"", times: 2);
            app.UntilOnServer("Mandants/M1/Bewohners/3/Verordnungs", "\"BedarfMaxMenge\": 4.0");
        }

        /// <summary>The questions list shows the server's rows; a question asked on the tablet and a deletion's remark reach the server.</summary>
        [Fact]
        public void TabletQuestionsListAndAdd()
        {
            using var app = new AppSession();
            var host = app.Host;
            app.LogIn();
            app.OpenResident("Fragen");
            host.Until("txtFragen TextView \"Darf die Reservemedikation auf 3x täglich erhöht werden?\"");

            host.Do("tap add_button");
            host.Until("fragment FragenEditFragment");
            host.Do("type lpFragen_FragenTb Braucht Brunner neue Brillengläser?");
            ChooseProfessional(host, "lpFragen_FachpersonBrowse");
            host.Do("type lpFragen_AntwortTb Termin beim Optiker am Montag");
            host.Do("tap lpFragen_Save");
            host.Until("txtFragen TextView \"Braucht Brunner neue Brillengläser?\"");
            Assert.Contains("Termin beim Optiker am Montag", app.UntilOnServer("Mandants/M1/Bewohners/3/Fragens", "Braucht Brunner neue Brillengläser?"));

            // a question deleted with a remark: the remark reaches the server
            host.Do("tap btnLoschen");
            host.Until("dialog LoschBemerkungDialog");
            host.Do("type bemerkungEdit Doppelt erfasst");
            host.Do("tap okButton");
            app.UntilOnServer("Mandants/M1/Bewohners/3/Fragens", "Doppelt erfasst");
        }

        /// <summary>
        /// The medication's external documents (the phone's list, on the tablet too): the server's document opens, one
        /// whose file is not on the device cannot; a document added from a file reaches the server and opens.
        /// </summary>
        [Fact]
        public void TabletExternalDocumentsOpenAndAdd()
        {
            using var app = new AppSession();
            var host = app.Host;
            app.Api("Mandants/M1/ExtDokuments", "{\"ID\": 0, \"BewohnerID\": 3, \"DokumentDatum\": {\"DateTime\": \"/Date(" + DateTimeOffset.Now.AddDays(-10).ToUnixTimeMilliseconds()
                + ")/\", \"OffsetMinutes\": 0}, \"DokumentName\": \"Ohne Datei.txt\", \"DokumentKategorieID\": 311, \"IsActive\": true}");
            app.LogIn();
            app.OpenResident("Medikation");
            host.Until("fragment MedikationFragment");
            host.Do("tap ExtDoc_btn");
            host.Until("textView16 TextView \"Ohne Datei.txt\"");
            // the rows are the newest first; the first one's file arrives
            string screen = host.Until("btnOpen Button \"\"\n");
            Assert.Contains("btnOpen Button \"\" disabled", screen);
            host.Do("tap btnOpen#0");
            host.Until("launched file \"Medikamentenplan.txt\"");

            string file = Path.Combine(app.Data, "Befund.txt");
            File.WriteAllText(file, "Befund vom Labor\n");
            host.Do("tap btnNew");
            host.Until("fragment ExtDokumentEditFragment");
            host.Do("tap btnSelecteDokument");
            host.Until("request android.intent.action.GET_CONTENT");
            host.Do("file " + file);
            host.Until("tbDateiReferenz EditText \"Befund.txt\"");
            host.Do("tap btnUpdate");
            host.Until("textView16 TextView \"Befund.txt\"");
            app.UntilOnServer("Mandants/M1/ExtDokuments", "Befund.txt");
            host.Do("tap btnOpen#0");
            host.Until("launched file \"Befund.txt\" type */*, 17 bytes");
        }

        /// <summary>A new injection's edit screen shows the time table of the seeded shifts.</summary>
        [Fact]
        public void TabletInjectionEditWithShifts()
        {
            using var app = new AppSession();
            var host = app.Host;
            app.LogIn();
            app.OpenResident("Injektionen");
            host.Until("fragment InjektionFragment");
            host.Do("tap add_button");
            host.Until("fragment InjektionEditFragment");
            host.Until("tvAmount EditText \"0.00\"", times: 3);
        }

        /// <summary>
        /// An injection added on the phone with amounts in its time table is listed with them and its weekdays (marked
        /// under the day headers); a second device (a fresh install) lists it and an on-demand injection of the server.
        /// </summary>
        [Fact]
        public void PhoneInjectionsListedHereAndOnASecondDevice()
        {
            using var app = new AppSession("--phone");
            var host = app.Host;
            app.LogIn();
            app.OpenResident("Injektionen");
            host.Until("fragment InjektionFragment_Phone");
            host.Do("tap injektion_add_button");
            host.Until("fragment InjektionEditFragment_Phone");
            host.Do("tap btnBrowseMedikament");
            host.Do("tap searchButton");
            host.Until("textview TextView \"Ibuprofen 400 mg Tabletten\"");
            host.Do("pick items 1");
            host.Until("txtMedikamentName EditText \"Ibuprofen 400 mg Tabletten\"");
            EnterNumber(host, "tblItemAmount#0", "1");
            EnterNumber(host, "tblItemAmount#2", "2");
            host.Do("tap InjektionEditView_TableDi");
            ChooseProfessional(host, "btnFachPersonBrowse");
            host.Do("tap InjektionEditView_Save");
            string screen = host.Until("tag3menge TextView \"2\"");
            Assert.Contains("zeittabelle1 TextView \"x\"", screen);
            Assert.Contains("zeittabelle2 TextView \"\"", screen);
            Assert.Contains("zeittabelle1_header TextView \"Mo.\"", screen);
            app.UntilOnServer("Mandants/M1/Bewohners/3/Injektions", "\"Menge\": 2.0");

            string now = "{\"DateTime\": \"/Date(" + DateTimeOffset.Now.AddDays(-1).ToUnixTimeMilliseconds() + ")/\", \"OffsetMinutes\": 0}";
            app.Api("Mandants/M1/Injektions", "{\"ID\": 0, \"BewohnerID\": 3, \"InjektionDatum\": " + now + ", \"Von\": " + now + ", \"MedikamentID\": 1, \"FachPersonID\": 1, \"IsActive\": true, \"PlaningDescription\": {\"PlaningType\": 1, \"BedarfMenge\": 2, \"BedarfBemerkung\": \"bei Fieber\"}}");
            app.StartHost(fresh: true);
            host = app.Host;
            app.LogIn();
            app.OpenResident("Injektionen");
            host.Until("tag3menge TextView \"2\"");
            Assert.Contains("bedarfemerkung TextView \"bei Fieber\"", host.Do("show"));
        }

        /// <summary>A medication's edit shows its drug form and its drug's type.</summary>
        [Theory]
        [InlineData("--phone")]
        [InlineData("--tablet")]
        public void MedicationEditShowsTheDrugFormAndType(string form)
        {
            using var app = new AppSession(form);
            var host = app.Host;
            app.LogIn();
            app.OpenResident("Medikation");
            host.Until("medikamentTextView TextView \"Ibuprofen 400 mg Tabletten (Reservemedikation)\"");
            host.Do("tap more_button#0");
            host.Do("tap Ändern");
            string screen = host.Until("EditText \"Ibuprofen 400 mg Tabletten\"");
            Assert.Equal("Reservemedikation", DroidHostDriver.Picked(screen, app.Phone ? "txt_ArtMedigable" : "MedikationEditView_medikationArt"));
            Assert.Equal("Original", DroidHostDriver.Picked(screen, app.Phone ? "txt_EinnahmeMedigable" : "MedikationEditView_medikationTyp"));
        }

        /// <summary>A medication's custom slot moved past midnight and back within the day ends on its own day on the server.</summary>
        [Fact]
        public void TabletMedicationCustomSlotEditedBackWithinItsDay()
        {
            using var app = new AppSession();
            var host = app.Host;
            app.LogIn();
            app.OpenResident("Medikation");
            host.Until("medikamentTextView TextView \"Ibuprofen 400 mg Tabletten (Reservemedikation)\"");
            host.Do("tap more_button#0");
            host.Do("tap Ändern");
            host.Until("MedikationEditView_Medikament EditText \"Ibuprofen 400 mg Tabletten\"");
            host.Do("tap Medika__tabButton_Planning");
            host.Do("tap MedikationEditView_TabButtonTaglich");
            // today's Morgen (06:00 to 11:00) ends at 05:00, the next day, then at 10:00
            foreach (string end in new[] { "05:00", "10:00" })
            {
                host.Do("tap CustomEdit#0");
                host.Until("dialog PlaningCustomEntryDialog");
                host.Do("tap bisEdit#0");
                host.Do("type Input " + end);
                host.Do("tap OK");
                host.Do("type mengeEdit#0 1");
                host.Do("tap okButton");
                host.Until("MedikationPlanningZeitTabelleItemd_bis TextView \"" + end + "\"");
            }
            host.Do("tap MedikationEditView_buttonSave");
            app.UntilOnServer("Mandants/M1/Bewohners/3/Medikations", "Date(" + new DateTimeOffset(DateTime.Today.AddHours(10)).ToUnixTimeMilliseconds() + ")");
        }

        /// <summary>After a medication's edit the medication report (on a device installed since) lists the new version and not the closed one.</summary>
        [Fact]
        public void TabletMedicationReportListsTheVersionInForce()
        {
            using var app = new AppSession();
            var host = app.Host;
            app.LogIn();
            app.OpenResident("Medikation");
            host.Until("medikamentTextView TextView \"Ibuprofen 400 mg Tabletten (Reservemedikation)\"");
            host.Do("tap more_button#0");
            host.Do("tap Ändern");
            host.Until("MedikationEditView_Medikament EditText \"Ibuprofen 400 mg Tabletten\"");
            host.Do("type MedikationEditView_zusatzBemerkung bei starken Schmerzen");
            host.Do("tap MedikationEditView_buttonSave");
            app.UntilOnServer("Mandants/M1/Bewohners/3/Medikations", "bei starken Schmerzen");

            app.StartHost(fresh: true);
            host = app.Host;
            app.LogIn();
            app.OpenResident("Medikation (Bericht)");
            host.Tap("OpenButton");
            string name = host.Until("launched file \"").Split("launched file \"")[1].Split('"')[0];
            string pdf = File.ReadAllText(Path.Combine(app.Data, "cache", name), System.Text.Encoding.Latin1);
            Assert.Contains("bei starken Schmerzen", pdf);
            Assert.DoesNotContain("bei Schmerzen)", pdf);
        }

        /// <summary>Picks the second professional (Frei Anna) in the search picker the button opens.</summary>
        static void ChooseProfessional(DroidHostDriver host, string button)
        {
            Pick(host, button, 1);
        }

        /// <summary>Chooses that row (0: the empty row) in the search picker the button opens; waits until it shows.</summary>
        static void Pick(DroidHostDriver host, string button, int row)
        {
            host.Do("tap " + button);
            host.Until("dialog BrowseSearchItemDialog");
            host.ChooseSearchRow(row);
        }

        /// <summary>
        /// Types the number into the number picker the field opens; its OK takes the number after a pause, and the field
        /// (one of that id for FIELD#N) shows it as typed once it reaches the view logic.
        /// </summary>
        static void EnterNumber(DroidHostDriver host, string field, string value)
        {
            host.Do("tap " + field);
            host.Until("dialog NumericValueDialog");
            host.Do("type editValue " + value);
            host.Until("okButton Button \"Ok\"\n");
            host.Do("tap okButton");
            host.Until(field.Split('#')[0] + " EditText \"" + value + "\"");
        }

        /// <summary>Confirms the message boxes until the screen shows the text.</summary>
        static void Confirm(DroidHostDriver host, string text)
        {
            for (int i = 0; i < 100 && !host.Do("show").Contains(text); i++)
                host.Do("tap Button1", errorIsAnswer: true);
            host.Until(text);
        }
    }
}
