using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using Xunit;

namespace DORRIVIK.Tests.Host
{
    /// <summary>
    /// Screens that failed on their own layout or logic, used through stubs/DroidHost against stubs/Backend, which holds
    /// the documents they read for the resident Brunner (ID 3), posted by the test.
    /// </summary>
    [Collection("Host")]
    public class ScreenFaultsHostTests
    {
        /// <summary>The splash shows its log only on a tap of the logo; care planning lists a row of each planning kind, marked with its icon, and a filtered list shows no other kind's values.</summary>
        [Fact]
        public void PhoneSplashLogAndCarePlanning()
        {
            using var app = new AppSession("--phone", "llLogView LinearLayout hidden");
            var host = app.Host;
            Action<string, string> post = (collection, json) => app.Api("Mandants/M1/" + collection, json);
            string now = Date(DateTimeOffset.Now);
            string row = "{\"ID\": 0, \"BewohnerID\": 3, \"Zeitpunkt\": " + now + ", \"Von\": " + now + ", \"AufDauer\": true, \"Gultig\": true, \"PlanungTyp\": \"STANDARD\", \"PlanungTypID\": 1, \"IsActive\": true, ";
            post("Pflegeleistungs", row + "\"Beschreibung\": \"Salbe\", \"PlaningDescription\": {\"PlaningType\": 1, \"BedarfBemerkung\": \"bei Juckreiz\"}}");
            post("Pflegeleistungs", row + "\"Beschreibung\": \"Lagern\", \"PlaningDescription\": {\"PlaningType\": 2, \"Intervall\": 3, \"IntervallMenge\": 7}}");
            post("Pflegeleistungs", row + "\"Beschreibung\": \"Duschen\", \"PlaningDescription\": {\"PlaningType\": 3, \"TabelleMo\": true}}");

            host.Until("llLogView LinearLayout hidden");
            // the logo takes taps once the splash has its permissions
            string screen;
            do
                host.Do("tap ivAppIcon", errorIsAnswer: true);
            while ((screen = host.Do("show")).Contains("llLogView LinearLayout hidden"));
            Assert.Contains("btnClear Button \"Clear log\"", screen);
            host.Do("tap Continue");

            host.Until("activity MandantSelectActivity");
            app.LogIn();
            app.OpenResident("Leistungsplanung");
            host.Until("txtpflegeTab_mo TextView \"x\"");
            // each row is marked with the icon of its own planning kind
            string list = host.Until("txtdesc TextView \"Lagern\"");
            Assert.Matches("interval View hidden\n *ondemand View\n[^\\[]*txtdesc TextView \"Salbe\"", list);
            Assert.Matches("interval View\n *ondemand View hidden\n[^\\[]*txtdesc TextView \"Lagern\"", list);
            Assert.Contains("txtbedarf_bemerk TextView \"bei Juckreiz\"", list);
            Assert.Contains("txtintervall_menge TextView \"7\"", list);
            // with the on-demand and interval plans filtered out, the timetable rows show none of their values
            host.Do("tap OnDemandButton");
            host.Do("tap OnIntervalButton");
            list = host.Until("pflegeleistungenList ListView rows=2");
            Assert.DoesNotContain("bei Juckreiz", list);
            Assert.DoesNotContain("txtintervall_menge TextView \"7\"", list);
        }

        /// <summary>
        /// The first sync of an offline login brings the residents' documents: the falls list shows the fall (and hides
        /// its "no data"); the vital signs' list/chart toggle hides the charts with their wrapper.
        /// </summary>
        [Fact]
        public void TabletFirstSyncFallsAndVitalSigns()
        {
            using var app = new AppSession();
            var host = app.Host;
            Action<string, string> post = (collection, json) => app.Api("Mandants/M1/" + collection, json);
            post("SturzProtokolls", "{\"ID\": 0, \"BewohnerID\": 3, \"SturzProtokollDatum\": " + Date(DateTimeOffset.Now) + ", \"SturzBeschreibung\": \"Im Zimmer\", \"IsActive\": true}");

            app.AddAccount();
            app.ChooseAccount(1);
            app.ChooseUser();
            host.Do("tap AccountEditView_ConnectionModeOffline");
            app.Login("demo");
            host.Until("activity DataSyncActivity");
            host.Do("tap DataSyncView_BtnDoSync");
            string screen = host.Until("DataSyncView_BtnContinue Button \"Continue\"\n", seconds: 120);
            Assert.DoesNotContain("Fehler", screen);
            host.Do("tap DataSyncView_BtnContinue");

            app.OpenResident("Sturzprotokoll");
            screen = host.Until("fragment SturzProtokollFragment");
            Assert.Contains("lvSavedSturzProtokoll ListView rows=1\n", screen);
            Assert.Contains("txtNoData TextView \"Keine Daten.\" hidden", screen);

            host.Do("tap Vitalwerte");
            host.Until("fragment VitalwerteFragment");
            host.Do("tap listviewButton");
            Assert.Contains("pulse_chart RelativeLayout hidden", host.Do("show"));
            host.Do("tap overviewButton");
            Assert.Contains("pulse_chart RelativeLayout\n", host.Do("show"));
        }

        /// <summary>The resident list shows the due items of a resident whose birth date is not recorded.</summary>
        [Theory]
        [InlineData("--phone")]
        [InlineData("--tablet")]
        public void ResidentListShowsTheDueItemsOfAResidentWithoutBirthDate(string form)
        {
            using var app = new AppSession(form);
            app.Api("Mandants/M1/Bewohners", "{\"ID\": 0, \"Nachname\": \"Huber\", \"Vorname\": \"Anna\", \"Geburtsdatum\": null, \"Zimmer\": \"104\", \"Bett\": \"1\", \"IsActive\": true, \"HausID\": 1, \"StationID\": 1, \"Faelligkeiten\": \"Verbandwechsel\", \"Status\": 100}");
            app.LogIn();
            app.Host.Until("Huber Anna");
            app.Host.Until("FaelligkeitenText TextView \"Verbandwechsel\"");
        }

        static string Date(DateTimeOffset date)
        {
            return "{\"DateTime\": \"/Date(" + date.ToUnixTimeMilliseconds() + ")/\", \"OffsetMinutes\": 0}";
        }
    }
}
