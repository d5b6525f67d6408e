/*
 * Serves as the launcher screen and also opens for view links with the "lannolin" scheme and
 * "createaccount" host. OnCreate starts crash reporting with an error-log attachment and closes a
 * redundant launcher instance. It sets the application up once per process, hands link data to
 * HandleStartupParameters and shows the splash layout. A continuation on the UI scheduler then
 * checks permissions. Once the Wi-Fi and location step is done, ContinueInitialization wires the
 * buttons and navigates after one second. A tap on the logo sets _cancel, which stops that
 * automatic step and shows the device info and error log until Continue is pressed.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using Zendanix.Belmerel.Android;
using Zendanix.Belmerel.Mobile;
using Zendanix.Belmerel.Shared;

using DORRIVIK.Shared.VL;

namespace DORRIVIK.Droid
{
  [Activity(Label = "@string/ApplicationName", Icon = "@drawable/applogo_icon", MainLauncher = true, NoHistory = true, Theme = "@style/Theme.Splash", AlwaysRetainTaskState = true)]
  [IntentFilter(new[] { Intent.ActionView }, Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable }, DataHost = "createaccount", DataSchemes = new[] { "lannolin" })]

  public class SplashActivity : Activity
  {
    // Set by Logo_Click and read by the delayed step in ContinueInitialization, so automatic
    // navigation is skipped while the log is shown.
    private bool _cancel;

    protected override void OnCreate(Bundle bundle)
    {
      Microsoft.AppCenter.AppCenter.Start("<appcenter-app-secret>", typeof(Microsoft.AppCenter.Analytics.Analytics),
        typeof(Microsoft.AppCenter.Crashes.Crashes));

      // The crash attachment reads errorlog.txt from the temp folder and deletes it, so the log
      // goes with one report only; a missing file or any read error leaves log null and gives an
      // empty attachment array.
      Microsoft.AppCenter.Crashes.Crashes.GetErrorAttachments = (report) =>
      {
        string log = null;

        try
        {
          var path = Path.Combine(EDKMApplication.Current.TempFolderPath, "errorlog.txt");
          log = File.ReadAllText(path);
          File.Delete(path);
        }
        catch { };

        if (!string.IsNullOrEmpty(log))
          return new Microsoft.AppCenter.Crashes.ErrorAttachmentLog[] { Microsoft.AppCenter.Crashes.ErrorAttachmentLog.AttachmentWithText(log, "errorlog.txt") };
        else
          return new Microsoft.AppCenter.Crashes.ErrorAttachmentLog[0];
      };

      // A launcher intent reaching an instance that is not the task root means the task already
      // runs, so this instance finishes and the user returns to the current screen.
      if (!IsTaskRoot && Intent.HasCategory(Intent.CategoryLauncher) && Intent.Action == Intent.ActionMain)
      {
        base.OnCreate(bundle);
        Finish();
        return;
      }

      Syncfusion.Licensing.SyncfusionLicenseProvider.RegisterLicense("<syncfusion-license-key>");

      Xamarin.Essentials.Platform.Init(Application);

      // Application setup runs only once per process; a later launch of the splash screen skips
      // it. Nothing ran before in this process, so the application starts cold (settings and data
      // are loaded).
      if (!XDroidApplicationBase.ApplicationExists)
      {
        if (EDKMApplication.Current == null)
          throw new InvalidOperationException("Unable to create application object.");

        // The flag is set before Initialize and Activated, so a later splash in this process skips
        // both calls.
        XDroidApplicationBase.ApplicationExists = true;

        XDroidApplicationBase.Current.Initialize();
        XDroidApplicationBase.Current.Activated(ApplicationExecutionState.NotRunning);
      }

      base.OnCreate(bundle);

      // Intent.Data is null on a normal launch; for a link it holds the URI, and the handler is
      // awaited synchronously before the layout is set.
      string startupParameters = Intent.Data?.ToString();
      if (!string.IsNullOrEmpty(startupParameters))
        EDKMApplication.Current.HandleStartupParameters(startupParameters).Wait();

      SetContentView(Resource.Layout.SplashScreen);

      Task.Delay(100).ContinueWith(t =>
      {
        bool permissionRequested = false;
        // In debug mode this polls every second until storage writing is granted, asking only once
        // with request code 0, which OnRequestPermissionsResult does not act on.
        while (EDKMApplication.Current.IsDebugMode && CheckSelfPermission(Android.Manifest.Permission.WriteExternalStorage) == Permission.Denied)
        {
          if (!permissionRequested)
          {
            RequestPermissions(new string[] { Android.Manifest.Permission.WriteExternalStorage, Android.Manifest.Permission.ReadExternalStorage }, 0);
            permissionRequested = true;
          }
          BelmerelTask.Sync(() => Task.Delay(1000));
        }

        // If either permission is missing, the first launch shows an explanation dialog whose OK
        // or cancel both lead to the request; the saved PermissionAsked flag makes later launches
        // request directly.
        if (CheckSelfPermission(Android.Manifest.Permission.AccessWifiState) == Permission.Denied ||
            CheckSelfPermission(Android.Manifest.Permission.AccessFineLocation) == Permission.Denied)
        {
          if (!EDKMApplication.Current.Settings.PermissionAsked)
          {
            AlertDialog.Builder dialog = new AlertDialog.Builder(this);
            dialog.SetMessage(string.Format(EDKMApplication.Current.GetStringTranslation("EDKMApplication_PermissionsNote",
              "{0} can monitor if the device is connected to the proper wireless network." +
              "\r\n\r\n" +
              "To be able to find out which network is really connected, app needs a permission to access location of the device." +
              "\r\n\r\n" +
              "Grant or reject the permission by answering question which will come after this message."), EDKMApplication.Current.ApplicationName));
            dialog.SetTitle(EDKMApplication.Current.GetStringTranslation("Global_Permissions", "Permissions"));
            dialog.SetPositiveButton(XDroidApplicationBase.Current.GetStringTranslation("Global_Ok", "Ok"), (sender, args) =>
            {
              RequestPermissions();
            });
            dialog.SetOnCancelListener(new OnDialogCancelListener(() => RequestPermissions()));
            dialog.Show();
            EDKMApplication.Current.Settings.PermissionAsked = true;
            EDKMApplication.Current.ForceSaveSettings();
          }
          else
          {
            RequestPermissions();
          }
        }
        else
        {
          // With both permissions granted the flag is reset, so the explanation shows again if a
          // permission is revoked later.
          EDKMApplication.Current.Settings.PermissionAsked = false;
          EDKMApplication.Current.ForceSaveSettings();
          ContinueInitialization();
        }
      }, CancellationToken.None, TaskContinuationOptions.None, EDKMApplication.Current.UITaskScheduler);
    }

    public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
    {
      base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
      // Only code 1000, from RequestPermissions below, continues the start, and it does so whether
      // the user granted or refused.
      if (requestCode == 1000)
      {
        ContinueInitialization();
      }
    }

    private void RequestPermissions()
    {
      RequestPermissions(new string[] { Android.Manifest.Permission.AccessWifiState, Android.Manifest.Permission.AccessFineLocation }, 1000);
    }

    private void ContinueInitialization()
    {
      FindViewById<Button>(Resource.Id.btnContinue).Click += Continue_Click;
      FindViewById<Button>(Resource.Id.btnClear).Click += Clear_Click;
      FindViewById<ImageView>(Resource.Id.ivAppIcon).Click += Logo_Click;

      // After one second the initial screen opens unless the logo was tapped first.
      Task.Delay(1000).ContinueWith(t =>
      {
        if (!_cancel)
          ContinueToInitialScreen();
      });
    }

    private async void Logo_Click(object sender, EventArgs e)
    {
      _cancel = true;

      var log = string.Empty;
      using (var stream = await EDKMApplication.Current.GetErrorLog())
      {
        if (stream != null)
        {
          // At most 1,000,000 bytes are read and decoded as UTF-8; a 3 MB log shows only its first
          // 1,000,000 bytes.
          var len = (int)Math.Min(stream.Length, 1 * 1000 * 1000 * 1);
          var buf = new byte[len];
          stream.Read(buf, 0, len);
          log = new string(Encoding.UTF8.GetChars(buf));
        }
        else
          log = string.Empty;

        // The shown text is the device info, then an "Errorlog:" header, then the log.
        var info = new StringBuilder();
        info.AppendLine(EDKMApplication.Current.GetDeviceInfo());
        info.Append("Errorlog:\r\n");
        info.Append(log);
        log = info.ToString();
      }

      FindViewById<EditText>(Resource.Id.tbDeviceerrorlog).Text = log;
      FindViewById<LinearLayout>(Resource.Id.llLogView).Visibility = ViewStates.Visible;
    }

    private void Continue_Click(object sender, EventArgs e)
    {
      // This lets the user go on after reading the log, because the automatic step was cancelled.
      ContinueToInitialScreen();
    }

    private void Clear_Click(object sender, EventArgs e)
    {
      EDKMApplication.Current.ClearErrorLog();
    }

    /// <summary>
    /// The rest of the start is SplashVL's: it makes the remembered (or default) account current and
    /// then asks for the login (MandantSelectView), or for the account list (AccountSelectView) when no
    /// account could be made current. The request starts the activity registered under that view ID.
    /// </summary>
    private void ContinueToInitialScreen()
    {
      var logic = new SplashVL();
      // Navigation requests are resolved to an activity type by view ID in this assembly; marking
      // the request handled stops any further handling.
      logic.ViewActionRequested = async (e) =>
      {
        if (e is NavigateToRequestArgs target)
        {
          StartActivity(new Intent(this, await EDKMApplication.Current.FindViewTypeByID(target.ViewID, GetType().Assembly)));
          e.Handled = true;
        }
      };
      // The handler is assigned before NavigatedTo, so the logic's first navigation request is not
      // lost.
      logic.NavigatedTo(false);
    }
  }
}
