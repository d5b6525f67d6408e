using Xunit;

namespace DORRIVIK.Tests.Host
{
    /// <summary>
    /// The start, used as a user does through stubs/DroidHost's commands, against stubs/Backend on a free port: a fresh
    /// device lands on the login of the app's demo account, makes an account for the server (finding its database),
    /// logs in as AMU and reaches the main menu and the resident list with the seeded residents.
    /// </summary>
    public class StartTests
    {
        [Theory]
        [InlineData("--phone")]
        [InlineData("--tablet")]
        [InlineData("--tablet", true)]
        public void FromSplashToResidentList(string form, bool document = false)
        {
            using var session = new HostSession(form);
            var host = session.Host;
            session.LogIn();

            host.Until("activity MainActivity");
            var screen = host.Until("Brunner");
            Assert.Contains("Meier", screen);
            Assert.Contains("Keller", screen);
            if (document)
            {
                // a care report for the first resident (Brunner, ID 3) reaches the backend through the upload queue
                host.Do("pick BewohnerGridView 0");
                host.Until("fragment PersonalienFragment");
                host.Do("tap Button_Show_Expanded");
                host.Do("tap Pflegebericht");
                host.Until("fragment PflegeberichtFragment");
                host.Do("tap btnAdd");
                host.Until("PflegeberichtEditView_SaveButton");
                host.Do("pick PflegeberichtEditView_Eventtb 4");
                host.Do("type PflegeberichtEditView_EventKommtb Testeintrag");
                host.Do("tap PflegeberichtEditView_SaveButton");
                host.Until("lblPB_EreignisKomment TextView \"Testeintrag\"");
                Assert.Contains("Testeintrag", session.Rows("Bewohners/3/Pflegeberichts", "Testeintrag"));
            }
            host.Do("quit");
        }
    }
}
