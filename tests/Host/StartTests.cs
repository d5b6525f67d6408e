using Xunit;

namespace DORRIVIK.Tests.Host
{
    /// <summary>
    /// The start, used as a user does through stubs/DroidHost's commands, against stubs/Backend on a free port: a fresh
    /// device lands on the login of the app's demo account, makes an account for the server (finding its database),
    /// logs in as AMU and reaches the main menu and the resident list with the seeded residents.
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
    }
}
