using System;
using System.IO;
using Xunit;

namespace DORRIVIK.Tests.Host
{
    /// <summary>
    /// What the documentation screens rest on, used through stubs/DroidHost against stubs/Backend: the
    /// search picker, the phone's material list, a lookup spinner not chosen yet, the state of a screen
    /// left for another. Needs a material (LeiKat of Typ "Material" for M1) in the backend's seed.
    /// </summary>
    [Collection("Host")]
    public class BaseJoinsHostTests
    {
        [Theory]
        [InlineData("--phone")]
        [InlineData("--tablet")]
        public void MaterialPickedInTheSearchPickerReachesTheBackend(string form)
        {
            bool phone = form == "--phone";
            OnResidentScreen(form, app =>
            {
                var host = app.Host;
                host.Do("tap Materialerfassung");
                host.Until(phone ? "fragment MatErfFragment_Phone" : "fragment MatErfFragment ");
                host.Do(phone ? "tap btnAddMatErf" : "tap btnAdd");
                host.Until(phone ? "btnSearchMat" : "btnBrowseMaterial");
                host.Do(phone ? "tap btnSearchMat" : "tap btnBrowseMaterial");
                host.Until("dialog BrowseSearchItemDialog");
                // row 0 chooses no material, row 1 is the first one found
                host.Until("[0] ...");
                host.Do("pick wg_userlist 1");
                host.Do("tap bt_choose");
                host.Do(phone ? "type txtMErfMenge 3" : "type tbMenge 3");
                host.Do(phone ? "tap SaveButton" : "tap saveButton");
                host.Until(phone ? "lblMatErfMenge TextView \"3\"" : "tbMenge TextView \"3");

                app.UntilOnServer("Mandants/M1/Bewohners/3/MatErfs", "\"Menge\": 3");
                Assert.Matches("\"MaterialID\": [0-9]+,\\s*\"Menge\": 3", app.Api("Mandants/M1/Bewohners/3/MatErfs"));
            });
        }

        [Fact]
        public void TabletKeepsTheStateOfAScreenLeftAndShowsALookupNotChosenAsEmpty()
        {
            OnResidentScreen("--tablet", app =>
            {
                var host = app.Host;
                host.Do("tap Wunddokumentation");
                host.Until("fragment WunddokuFragment");
                host.Do("tap Pflegebericht");
                host.Until("fragment PflegeberichtFragment");
                host.Do("back");
                host.Until("fragment WunddokuFragment");
                Assert.DoesNotContain("Error retrieving fragment state", File.ReadAllText(Path.Combine(app.Data, "files", "unhandledexceptions.log")));

                host.Do("tap Vitalwerte");
                host.Until("fragment VitalwerteFragment");
                host.Do("tap AddButton");
                host.Until("btnCreateVW");
                host.Do("tap btnCreateVW");
                host.Do("tap Puls");
                var screen = host.Until("spPuls Spinner selected=0\n");
                Assert.Matches("spPuls Spinner selected=0\\s*\\[0\\] - LinearLayout\\s*GeneralItemField TextView \"\"", screen);
            });
        }

        /// <summary>
        /// A fresh device logged in against a backend of its own, on the first resident's screen
        /// (Brunner, ID 3) with its menu shown.
        /// </summary>
        static void OnResidentScreen(string form, Action<AppSession> job)
        {
            using var app = new AppSession(form);
            var host = app.Host;
            app.LogIn();
            host.Until("Brunner");
            host.Do(app.Phone ? "pick BewohnerListFragmentP_BewohnerList 0" : "pick BewohnerGridView 0");
            host.Until(app.Phone ? "fragment PersonalienFragment_Phone" : "fragment PersonalienFragment ");
            host.Do(app.Phone ? "tap TitleBarMenuButton" : "tap Button_Show_Expanded");
            job(app);
        }
    }
}
