using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DORRIVIK.Tests.Host
{
    /// <summary>
    /// Jobs that need the device's touch and file handling (stubs/DroidHost's touch, tap on a touch-only view, file),
    /// done for the first resident (Brunner, ID 3) and checked as rows of stubs/Backend.
    /// </summary>
    [Collection("Host")]
    public class HostJobsTests
    {
        [Fact]
        public void PainProtocolTakesItsPlaceFromATouchOnTheBodyMap()
        {
            using var app = new AppSession("--phone");
            var host = app.Host;
            app.LogIn();
            app.OpenResident("Schmerzprotokoll");
            host.Until("fragment SchmerzprotFragment_Phone");
            host.Do("tap schmerzprot_AddButton");
            host.Until("fragment SchmerzprotEditFragment_Phone");
            host.Do("tap tabWundMapButton");
            host.Do("touch llWund 50 60");
            host.Do("tap ctrEdit");
            host.Until("fragment SchmerzprotFragment_Phone");

            // the map is 370 x 500 dp and the protocol keeps the place in those units
            var rows = JArray.Parse(app.UntilOnServer("Mandants/M1/Bewohners/3/Schmerzprots", "WundX"));
            Assert.Contains(rows, r => (int?)r["WundX"] == 50 && (int?)r["WundY"] == 60);
            host.Do("quit");
        }

        [Fact]
        public void WoundSavedWithAPhotoFromTheFilePicker()
        {
            string photo = Path.Combine(Path.GetTempPath(), "wound-" + Guid.NewGuid().ToString("N") + ".png");
            File.WriteAllBytes(photo, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNk+M9QDwADhgGAWjR9awAAAABJRU5ErkJggg=="));
            try
            {
                using var app = new AppSession();
                var host = app.Host;
                app.LogIn();
                app.OpenResident("Wunddokumentation");
                host.Until("fragment WunddokuFragment");
                host.Do("tap newButton");
                host.Until("fragment WunddokuEditFragment");
                host.Do("tap TabWundMapButton");
                host.Do("tap llWund");
                // a depth without an area
                host.Do("type tbTiefe 2.5");
                host.Do("pick cbTiefeEinheit 1");
                host.Do("tap TabPhotosButton");
                host.Do("tap btnPictureChoose");
                host.Until("request android.intent.action.GET_CONTENT");
                host.Do("file " + photo);
                host.Until("lvWundphotos ListView rows=1");
                host.Do("tap btnSave");
                host.Until("fragment WunddokuFragment");

                // a tap touches the map's centre
                var wound = JArray.Parse(app.UntilOnServer("Mandants/M1/Bewohners/3/Wunddokus", "WundX")).Single();
                Assert.Equal((185, 250), ((int)wound["WundX"], (int)wound["WundY"]));
                var photos = JArray.Parse(app.UntilOnServer("Mandants/M1/Bewohners/3/WundPhotos", (string)wound["GlobalID"]));
                Assert.Contains(photos, p => (string)p["WundGUID"] == (string)wound["GlobalID"]);

                // the photo was taken before the wound's first save (no number yet): another device shows it with the wound
                host.Do("quit");
                Directory.Delete(app.Data, true);
                app.StartHost();
                host = app.Host;
                app.LogIn();
                app.OpenResident("Wunddokumentation");
                host.Until("rightList ListView rows=1");
                host.Do("pick rightList 0");
                host.Until("tbTiefe TextView \"2.5 cm ()\"");
                host.Tap("openButton");
                host.Until("lvWundphotos ListView rows=1");
                host.Do("quit");
            }
            finally
            {
                File.Delete(photo);
            }
        }
    }
}
