using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DORRIVIK.Tests.Host
{
    /// <summary>
    /// The documentation kinds of the first resident (Brunner, ID 3) used as a user does, on the tablet or the phone:
    /// an item added and one edited show in the list and reach stubs/Backend, and the screen refuses what it must.
    /// </summary>
    [Collection("Host")]
    public class DocumentationKindsTests
    {
        /// <summary>
        /// Each script is host commands split by ';', with "until TEXT" (waits for the text on the screen) and "refused
        /// MESSAGE" (the screen's error message, confirmed); the text typed last is then looked for on the server. @today
        /// and @week are typed into a date picker, @shownToday and @shownWeek are those dates as a field shows them.
        /// </summary>
        [Theory]
        // pulse: the edit screen's range, and the list's warning past the resident's limit (100)
        [InlineData("--tablet", "Vitalwerte",
            "tap AddButton;until fragment VitalwerteEditFragment;tap btnSave;refused Mindestens ein Vitalwert muss angegeben werden;tap btnCreateVW;tap Puls;until edtPuls EditText \"70\"\n;type edtPuls 1200;tap btnSave;refused 'Puls' muss im Bereich von 0 bis 1000 liegen.;type edtPuls 130;tap btnSave;until fragment VitalwerteFragment;tap listviewButton;until pulsWarning TextView \"Out of range !!!!\"",
            "tap editButton;until edtPuls EditText \"130\";type edtPuls 88;tap btnSave;until TextView \"88/min\"", "Vitalwertes")]
        [InlineData("--tablet", "Combur-Test",
            "tap btnAdd;until fragment ComburTestEditFragment;tap SaveButton;refused Choose at least one value please.;pick PHList 1;type Bemerkung Morgenurin;tap SaveButton;until comburTest_lbl_bemerkungValue TextView \"Morgenurin\"",
            "tap comburTest_btn_edit;until Bemerkung EditText \"Morgenurin\";type Bemerkung Abendurin;tap SaveButton;until comburTest_lbl_bemerkungValue TextView \"Abendurin\"", "ComburTests")]
        [InlineData("--phone", "Ausscheidung",
            "tap AddCommand;until fragment AusscheidungEditFragment_Phone;tap btnSave;refused Please select a type of withdrawal.;pick sBemerkung 1;type tbArtKomm klar;tap btnSave;until AusscheidungsartBemerkung TextView \"klar\"",
            "tap EditCommand;until tbArtKomm EditText \"klar\";type tbArtKomm trueb;tap btnSave;until AusscheidungsartBemerkung TextView \"trueb\"", "Ausscheidungs")]
        [InlineData("--tablet", "Anfallsleiden",
            "tap AddAnfall;until fragment AnfallsLeidenEditFragment;tap AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_btnSave;refused Please select an element from the drop-down menu.;pick AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_cbAnfallsArt 1;type AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_tbAnfallsOrt Flur;tap AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_btnSave;until OrtField TextView \"Flur\"",
            "tap EditAnfallRow;until AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_tbAnfallsOrt EditText \"Flur\";type AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_tbAnfallsOrt Zimmer;tap AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_btnSave;until OrtField TextView \"Zimmer\"", "AnfallsLeidens")]
        // the fall protocol has no field of its own that must be filled: the server makes its place comment mandatory
        [InlineData("--phone", "Sturzprotokoll",
            "tap buttonNew;until fragment SturzProtokollEditFragment_Phone;type dtSturzartbemText Glatteis;tap BtnSaveButton;type dtSturzorbemText Flur;tap BtnSaveButton;until SturzProtokollView_Phone_SturzArtKommentar TextView \"Glatteis\"",
            "tap SturzProtokollView_Phone_btnUpdate;until dtSturzartbemText EditText \"Glatteis\";type dtSturzorbemText Treppe;tap BtnSaveButton;until SturzProtokollView_Phone_SturzOrtKommentar TextView \"Treppe\"", "SturzProtokolls")]
        // a measure's dates have defaults and can't be emptied: its review must lie ahead; it is edited by a review
        [InlineData("--tablet", "Freiheitsbeschränkende Massnahmen",
            "tap addBtn;until fragment FreiheitMassnahmeEditFragment;tap idEinschrMassnCtr_dtUberprufung;type Input @today;tap OK;until idEinschrMassnCtr_dtUberprufung EditText \"@shownToday\";tap FreiheitMassnahmeEditView_btnSave;refused Nähste Überprüfung nicht vor dem nächsten Tag;tap idEinschrMassnCtr_dtUberprufung;type Input @week;tap OK;until idEinschrMassnCtr_dtUberprufung EditText \"@shownWeek\";type idEinschrMassnCtr_tbArtKomm Bettgitter;tap FreiheitMassnahmeEditView_btnSave;until tbArtKomment TextView \"Bettgitter\"",
            "tap moreBtn;tap Überprüfung;until dialog FreiheitMassnahmeDetailDialog;type wasGepruftEdit Gurt;tap okButton;until wasGepruftLbl TextView \"Gurt\"", "FreiheitMassnahmes")]
        // a directive's list row shows its remark in the directive remark's slot (the intensity remark has its own)
        [InlineData("--tablet", "Verfügungen",
            "tap Editbutton;until fragment VerfugungEditFragment;pick cbReanimation 1;pick cbIntensitaet 1;pick cbPatienten 1;type tbIntensitaet Intensiv;type tbPatienten Sonde;tap btnSave;until tvVPBem TextView \"Sonde\"",
            "tap Editbutton;until tbPatienten EditText \"Sonde\";type tbPatienten Magensonde;tap btnSave;until tvVPBem TextView \"Magensonde\"", "Verfugungs")]
        [InlineData("--phone", "Verfügungen",
            "tap VerfuFrag_Edit_btn;until fragment VerfugungEditFragment_Phone;pick cbReanimation 1;pick cbIntensitaet 1;pick cbPatienten 1;type etIntensitaetBemerkung Intensiv;type etPatUntersBemerkung Sonde;tap btnSave;until verfugungitem_patientenverfuegung_tb TextView \"Sonde\"",
            "tap VerfuFrag_Edit_btn;until etPatUntersBemerkung EditText \"Sonde\";type etPatUntersBemerkung Magensonde;tap btnSave;until verfugungitem_patientenverfuegung_tb TextView \"Magensonde\"", "Verfugungs")]
        [InlineData("--phone", "Gespräche",
            "tap btnAdd;until fragment GespracheEditFragment_Phone;tap ButtonPlusDlg;refused | Gesprächsthema;pick spinner_thema 1;type TB_15 Besuch;tap ButtonPlusDlg;until comp_ThemaBemerkung TextView \"Besuch\"",
            "tap comp_Edit;until TB_15 EditText \"Besuch\";type TB_8 Tochter;tap ButtonPlusDlg;until comp_Teilnehmende TextView \"Tochter\"", "Gespraches")]
        public void KindIsAddedEditedAndRefusedWhereItMust(string form, string entry, string add, string edit, string collection)
        {
            using var app = new AppSession(form);
            app.Api("Mandants/M1/Customizations", "{\"MandID\": \"M1\", \"UIItemCustomizations\": [{\"MandID\": \"M1\", \"EditorParentName\": \"SturzDialogNew\", \"EditorItemName\": \"tbSturzOrtKomm\", \"Visible\": true, \"Mandatory\": true, \"IsActive\": true}], \"EntityCustomizations\": []}");
            app.LogIn();
            app.OpenResident(entry);
            foreach (var script in new[] { add, edit })
            {
                foreach (var step in script.Replace("@today", DateTime.Today.ToString("yyyy-MM-dd")).Replace("@week", DateTime.Today.AddDays(7).ToString("yyyy-MM-dd"))
                    .Replace("@shownToday", DateTime.Today.ToString("d", CultureInfo.InvariantCulture)).Replace("@shownWeek", DateTime.Today.AddDays(7).ToString("d", CultureInfo.InvariantCulture)).Split(';'))
                {
                    if (step.StartsWith("until "))
                        app.Host.Until(step.Substring(6));
                    else if (step.StartsWith("refused "))
                    {
                        app.Host.Until("Message TextView \"" + step.Substring(8) + "\"");
                        app.Host.Do("tap Button1");
                    }
                    else
                        app.Host.Do(step);
                }
                string typed = script.Split(';').Last(x => x.StartsWith("type ")).Split(' ').Last();
                UntilActiveOnServer(app, collection, typed);
            }
        }

        /// <summary>The phone's restraint row reviews and ends a measure early through its More menu, and shows no other buttons for it.</summary>
        [Fact]
        public void PhoneRestraintReviewedAndEndedThroughTheRowMenu()
        {
            using var app = new AppSession("--phone");
            var host = app.Host;
            app.LogIn();
            app.OpenResident("Freiheitsbeschränkende Massnahmen");
            host.Until("fragment FreiheitMassnahmeFragment_Phone");
            host.Do("tap btFreiheitmassnahmeViewAdd");
            host.Until("fragment FreiheitMassnahmeEditFragment_Phone");
            host.Do("type tbEinschrArtKommentar Bettgitter");
            host.Do("tap btnSave");
            var screen = host.Until("tbFreiheitmassnahmeDetailArtKomm TextView \"Bettgitter\"");
            Assert.DoesNotContain("btFreiheitmassnahmeMasterUberprufung", screen);
            Assert.DoesNotContain("btFreiheitmassnahmeMasterVorzeitigAbsetzen", screen);

            host.Do("tap btMore");
            host.Do("tap Überprüfung");
            host.Until("dialog FreiheitMassnahmeDetailDialog_Phone");
            host.Do("type wasGepruftEdit Gurt");
            host.Do("tap okButton");
            host.Until("lblFreiheitmassnahmeDetailWasGepruft TextView \"Gurt\"");
            host.Do("tap btMore");
            host.Do("tap Vorzeitiges Absetzen der Massnahme");
            host.Until("dialog VorzeitigAbsetzenDialog");
            host.Do("type bemerkungEdit Entlassen");
            host.Do("tap okButton");
            UntilActiveOnServer(app, "FreiheitMassnahmes", "Entlassen");
        }

        /// <summary>The tablet's vital signs list labels a measurement's blood pressure and blood sugar each with its own label, shown with its value.</summary>
        [Fact]
        public void TabletVitalSignsListLabelsBloodPressureAndSugar()
        {
            using var app = new AppSession();
            var host = app.Host;
            string now = "{\"DateTime\": \"/Date(" + DateTimeOffset.Now.ToUnixTimeMilliseconds() + ")/\", \"OffsetMinutes\": 0}";
            app.Api("Mandants/M1/Vitalwertes", "{\"ID\": 0, \"BewohnerID\": 3, \"VitalwerteDatum\": " + now + ", \"MessungDatum\": " + now + ", \"BlutdruckSys\": 120, \"BlutdruckDia\": 80, \"Blutzucker\": 6, \"IsActive\": true}");
            app.LogIn();
            app.OpenResident("Vitalwerte");
            host.Until("fragment VitalwerteFragment");
            host.Do("tap listviewButton");
            host.Until("blutdruck ListView rows=1");
            host.Do("tap blutdruck_btn");
            string screen = host.Until("blutdruckText TextView \"120/80 mmHg\"\n");
            Assert.Contains("blutdruckDiaLabel TextView \"Blutdruck\"\n", screen);
            Assert.Contains("blutzuckerLabel TextView \"Blutzucker\" hidden", screen);
            host.Do("tap blutzucker_btn");
            Assert.Contains("blutzuckerLabel TextView \"Blutzucker\"\n", host.Until("blutzuckerText TextView \"6.00 mmol/l\"\n"));
        }

        /// <summary>Waits until an active row of the resident's collection on the server holds the value.</summary>
        static void UntilActiveOnServer(AppSession app, string collection, string value)
        {
            for (int i = 0; i < 100; i++)
            {
                if (JArray.Parse(app.Api("Mandants/M1/Bewohners/3/" + collection)).OfType<JObject>().Any(r => (bool)r["IsActive"] && r.Descendants().OfType<JValue>().Any(v => v.ToString() == value)))
                    return;
                Thread.Sleep(200);
            }
            Assert.Fail(value + " not stored in " + collection);
        }
    }
}
