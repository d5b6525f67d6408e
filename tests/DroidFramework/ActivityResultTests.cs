/*
 * These tests drive a plain activity through AndroidHost to check that answers from outside the
 * app come back to its view logic. A file pick resolves to the chosen file's name and content, a
 * camera capture resolves to the written bytes, a permission answer runs the handler's granted or
 * denied action, and a message box resolves to the tapped button. Each test launches the activity
 * and runs pending host work first. Each request is answered by hand, and the returned task is
 * then pumped until it completes.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Xunit;
using Zendanix.Belmerel.Android;
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Tests.DroidFramework
{
    /// <summary>
    /// PlainVL adds nothing, so only the requests that ViewLogicBase itself offers are exercised.
    /// </summary>
    public class PlainVL : ViewLogicBase
    {
    }

    public class PlainActivity : ActivityBase
    {
        /// <summary>
        /// This exposes Logic so the tests can start the logic's requests directly on the launched
        /// activity.
        /// </summary>
        public ViewLogicBase VL => Logic;
        protected override ViewLogicBase CreateViewLogic() => new PlainVL();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(TestResource.Layout.page);
        }
    }

    /// <summary>
    /// A logic's requests that other apps answer (file picker, camera) and the permission answer
    /// reach the 001 result handlers through ActivityBase.
    /// </summary>
    [Collection("BelmerelApplication")]
    public class ActivityResultTests : DroidTest
    {
        /// <summary>
        /// RunPending carries out the launch before CurrentActivity is read. The cast throws if any
        /// other activity is current.
        /// </summary>
        static (DroidTestApp App, PlainActivity Activity) Open()
        {
            var app = DroidTestApp.Start();
            AndroidHost.Launch(typeof(PlainActivity));
            AndroidHost.RunPending();
            return (app, (PlainActivity)AndroidHost.CurrentActivity);
        }

        /// <summary>
        /// This pumps the host until the task completes or the 5000 limit passes, and fails the
        /// test in the latter case. When it returns, Result is already set and does not block.
        /// </summary>
        static T Await<T>(Task<T> task)
        {
            Assert.True(AndroidHost.RunUntil(() => task.IsCompleted, 5000));
            return task.Result;
        }

        [Fact]
        public void PickedFileAndTakenPhotoComeBackToTheLogic()
        {
            var (app, activity) = Open();
            var file = Path.Combine(AndroidHost.DataFolder, "report.txt");
            File.WriteAllText(file, "scan");

            // The pick request appears among ExternalRequests only after RunPending. Until it is
            // answered, the app reports that it is awaiting an activity result.
            var picking = activity.VL.PickFileAsync(FileTypeEnum.Document);
            AndroidHost.RunPending();
            Assert.True(app.IsAwaitingActivityResult);
            var pick = AndroidHost.ExternalRequests.Single();
            Assert.Equal(Intent.ActionGetContent, pick.Intent.Action);
            // The answer carries a file Uri to the file written above, so the logic must report
            // "report.txt" as the name and "scan" as the content.
            AndroidHost.Answer(pick, Result.Ok, new Intent { Data = global::Android.Net.Uri.FromFile(new Java.IO.File(file)) });
            var picked = Await(picking);
            Assert.Equal("report.txt", picked.Filename);
            Assert.Equal("scan", new StreamReader(picked.Filecontent).ReadToEnd());
            Assert.False(app.IsAwaitingActivityResult);

            var taking = activity.VL.CapturePhotoAsync();
            AndroidHost.RunPending();
            var camera = AndroidHost.ExternalRequests.Single();
            // The camera intent names its output Uri in ExtraOutput. The test writes the photo
            // bytes there, as a camera app would, before answering with no data. The logic then
            // returns those bytes as a MemoryStream and deletes the file.
            var output = ((global::Android.Net.Uri)camera.Intent.Extras[global::Android.Provider.MediaStore.ExtraOutput]).Path;
            File.WriteAllBytes(output, new byte[] { 1, 2, 3 });
            AndroidHost.Answer(camera, Result.Ok, null);
            var photo = Await(taking);
            Assert.Equal(new byte[] { 1, 2, 3 }, ((MemoryStream)photo).ToArray());
            Assert.False(File.Exists(output));
        }

        [Fact]
        public void PermissionAnswerRunsTheGrantedOrDeniedAction()
        {
            var (app, activity) = Open();
            string ran = null;
            app.RequestPermissionResultHandler.ActionAfterGranted = () => ran = "granted";
            app.RequestPermissionResultHandler.ActionAfterDenied = () => ran = "denied";
            // With AccessFineLocation denied, the first request (Wifi state plus fine location)
            // must run the denied action. The second request, for Wifi state only, must run the
            // granted action.
            AndroidHost.DeniedPermissions.Add(global::Android.Manifest.Permission.AccessFineLocation);
            try
            {
                activity.RequestPermissions(new[] { global::Android.Manifest.Permission.AccessWifiState, global::Android.Manifest.Permission.AccessFineLocation },
                    RequestPermissionResultHandler.RequestPermissionResultHandlerID);
                AndroidHost.RunPending();
                Assert.Equal("denied", ran);
                activity.RequestPermissions(new[] { global::Android.Manifest.Permission.AccessWifiState }, RequestPermissionResultHandler.RequestPermissionResultHandlerID);
                AndroidHost.RunPending();
                Assert.Equal("granted", ran);
            }
            finally
            {
                // The denied list is cleared even when an assertion fails, so it cannot leak into
                // other tests in the shared collection.
                AndroidHost.DeniedPermissions.Clear();
            }
        }

        [Fact]
        public void MessageBoxAnswersWithTheTappedButton()
        {
            var (app, activity) = Open();
            var asking = activity.VL.ShowMessageBoxAsync("Save?", "Note", MessageButton.YesNo);
            AndroidHost.RunPending();
            // Button2 is Android's negative dialog button, which a YesNo box is expected to label
            // No.
            var no = AndroidHost.CurrentScreen.FindViewById<Button>(global::Android.Resource.Id.Button2);
            Assert.True(AndroidHost.Tap(no));
            Assert.Equal(MessageResult.No, Await(asking));
            Assert.Empty(AndroidHost.Dialogs);
        }
    }
}
