using Xunit;

namespace DORRIVIK.Tests.Host
{
    /// <summary>
    /// The start, used as a user does through stubs/DroidHost's commands, against stubs/Backend on a free port: a fresh
    /// device lands on the login of the app's demo account, makes an account for the server (finding its database),
    /// logs in as AMU and reaches the main menu and the resident list with the seeded residents; a start with a link
    /// makes or updates the account it names.
    /// </summary>
    [Collection("Host")]
    public class StartTests
    {
        [Theory]
        [InlineData("--phone")]
        [InlineData("--tablet")]
        [InlineData("--tablet", true)]
        public void FromSplashToResidentList(string form, bool document = false)
        {
            using var app = new AppSession(form);
            app.LogIn();

            app.Host.Until("activity MainActivity");
            var screen = app.Host.Until("Brunner");
            Assert.Contains("Meier", screen);
            Assert.Contains("Keller", screen);
            if (document)
            {
                // a care report for the first resident (Brunner, ID 3) reaches the backend through the upload queue
                app.OpenCareReports();
                app.AddCareReport("Testeintrag");
                app.UntilOnServer("Mandants/M1/Bewohners/3/Pflegeberichts", "Testeintrag");
            }
            app.Host.Do("quit");
        }

        [Theory]
        [InlineData("--phone")]
        [InlineData("--tablet")]
        public void ALinkMakesItsAccountAndUpdatesItByName(string form)
        {
            using var app = new AppSession(form);
            string link = AppLinks.StartScheme + "://createaccount?accountname=Heim&address=http://127.0.0.1:" + app.Port + "&dac=demo";
            // the link's account is the default one: the start opens its login with the server's mandant
            app.StartHost("\"M1 - ", link);
            app.Host.Do("tap Password");
            app.ChooseUser();
            app.Login("demo");
            app.Host.Until("activity MainActivity");

            app.StartHost("AccountEditView_ConnectionModeOffline ToggleButton \"Offline\" checked", link + "&conmode=offline");
            app.Host.Do("tap DifferentAccountButton");
            var list = app.Host.Until("\"Heim\"");
            Assert.Equal(2, list.Split("\"Heim\"").Length);
            Assert.Contains("\"Demo\"", list);

            // the account's edit reads only a createaccount link
            app.Host.Do(app.Phone ? "pick AccountSelectView_AccountListView 1" : "pick AccountSelectView_GridView 1");
            app.Host.Do(app.Phone ? "tap AccountSelectView_EditAccount" : "tap AccountSelectView_Edit");
            app.Host.Until("activity AccountEditActivity");
            app.Host.Do("tap AccountEditView_ScanQR");
            app.Host.Until("scanner open");
            app.Host.Do("scan Brunner?Zimmer 103");
            Assert.Contains("AccountEditView_Db_Edit EditText \"demo\"", app.Host.Until("\"QR Code was not possible to read.\""));
        }
    }
}
