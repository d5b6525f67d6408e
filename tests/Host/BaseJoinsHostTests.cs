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
            using var app = new AppSession(form);
            var host = app.Host;
            app.LogIn();
            app.OpenResident("Materialerfassung");
            host.Until(phone ? "fragment MatErfFragment_Phone" : "fragment MatErfFragment ");
            host.Do(phone ? "tap btnAddMatErf" : "tap btnAdd");
            host.Until(phone ? "btnSearchMat" : "btnBrowseMaterial");
            host.Do(phone ? "tap btnSearchMat" : "tap btnBrowseMaterial");
            host.Until("dialog BrowseSearchItemDialog");
            // row 0 chooses no material, row 1 is the first one found
            host.Until("[0] ...");
            host.ChooseSearchRow(1);
            host.Do(phone ? "type txtMErfMenge 3" : "type tbMenge 3");
            host.Do(phone ? "tap SaveButton" : "tap saveButton");
            host.Until(phone ? "lblMatErfMenge TextView \"3\"" : "tbMenge TextView \"3");

            app.UntilOnServer("Mandants/M1/Bewohners/3/MatErfs", "\"Menge\": 3");
            Assert.Matches("\"MaterialID\": [0-9]+,\\s*\"Menge\": 3", app.Api("Mandants/M1/Bewohners/3/MatErfs"));
        }

        [Fact]
        public void TabletKeepsTheStateOfAScreenLeftAndShowsALookupNotChosenAsEmpty()
        {
            using var app = new AppSession();
            var host = app.Host;
            app.LogIn();
            app.OpenResident("Wunddokumentation");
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
        }
    }
}
