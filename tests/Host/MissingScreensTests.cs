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
            ChooseProfessional(host, "btnMedAnordPersonBrowse");
            host.Do("type tbMedikamentKomm vor dem Schlafen");
            host.Do("tap btnSave");
            // the time table without amounts and the medication already given are warnings only
            Confirm(host, "medikamentkommEditText TextView \"vor dem Schlafen\"");
            app.UntilOnServer("Mandants/M1/Bewohners/3/Medikations", "vor dem Schlafen");
        }

        /// <summary>The prescriptions list shows the server's rows; one added as needed reaches the server.</summary>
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
            host.Do("tap txtAnordnungButton");
            host.Until("dialog BrowseSearchItemDialog");
            host.Do("pick wg_userlist 1");
            host.Do("tap bt_choose");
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
            host.Do("tap lpFragen_Save");
            host.Until("txtFragen TextView \"Braucht Brunner neue Brillengläser?\"");
            app.UntilOnServer("Mandants/M1/Bewohners/3/Fragens", "Braucht Brunner neue Brillengläser?");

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

        /// <summary>Picks the second professional (Frei Anna) in the search picker the button opens.</summary>
        static void ChooseProfessional(DroidHostDriver host, string button)
        {
            host.Do("tap " + button);
            host.Until("dialog BrowseSearchItemDialog");
            host.Do("pick wg_userlist 1");
            host.Do("tap bt_choose");
        }

        /// <summary>Types the number into the number picker the field opens; its OK takes the number after a pause.</summary>
        static void EnterNumber(DroidHostDriver host, string field, string value)
        {
            host.Do("tap " + field);
            host.Until("dialog NumericValueDialog");
            host.Do("type editValue " + value);
            host.Until("okButton Button \"Ok\"\n");
            host.Do("tap okButton");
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
