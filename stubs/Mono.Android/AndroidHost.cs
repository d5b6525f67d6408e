// Not an Android type: the host-facing side of the Android stand-in. A host program (or a test) sets the data and
// resource folders and the screen, runs the looper on its thread, drives the activity stack and reads what the app
// shows (activities' view trees, dialogs, toasts, requests to other apps). See notes/android-host-api.md.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public static partial class AndroidHost
    {
        static readonly object _lock = new object();
        static readonly List<Activity> _activities = new List<Activity>();
        static readonly List<Dialog> _dialogs = new List<Dialog>();
        static readonly List<ExternalRequest> _requests = new List<ExternalRequest>();
        static readonly List<(BroadcastReceiver Receiver, IntentFilter Filter, Context Context)> _receivers = new List<(BroadcastReceiver, IntentFilter, Context)>();
        static string _dataFolder = Path.Combine(Path.GetTempPath(), "android-standin");
        static string _resourceFolder;
        static Type _resourceType;
        static bool _networkConnected = true;
        static Android.Content.Res.ResourceIndex _resourceIndex;
        static readonly Android.Content.Res.Resources _resources = new Android.Content.Res.Resources();
        static readonly Android.Util.DisplayMetrics _screen = new Android.Util.DisplayMetrics();

        static AndroidHost()
        {
            SetScreen("phone");
        }

        // ---- folders and resources ----

        /// <summary>Root of the device's storage: files/ (FilesDir), cache/ (CacheDir), external/ under it.</summary>
        public static string DataFolder
        {
            get { return _dataFolder; }
            set { _dataFolder = value; }
        }

        /// <summary>The app's Resources folder (layout/NAME.xml, values/*.xml).</summary>
        public static string ResourceFolder
        {
            get { return _resourceFolder; }
            set { _resourceFolder = value; _resourceIndex = null; }
        }

        /// <summary>The app's Resource class (nested Id, Layout, String...). When unset, the loaded assemblies are
        /// searched for a class named Resource with such nested classes.</summary>
        public static Type ResourceType
        {
            get { return _resourceType; }
            set { _resourceType = value; _resourceIndex = null; }
        }

        public static string PackageName { get; set; } = "app.standin";

        internal static Android.Content.Res.Resources Resources
        {
            get { return _resources; }
        }

        internal static Android.Content.Res.ResourceIndex ResourceIndex
        {
            get { return _resourceIndex ?? (_resourceIndex = new Android.Content.Res.ResourceIndex(_resourceType, _resourceFolder)); }
        }

        internal static string GetFolder(string name)
        {
            var path = Path.Combine(DataFolder, name);
            Directory.CreateDirectory(path);
            return path;
        }

        // ---- device ----

        /// <summary>"phone" (1080x1920, 420 dpi, about 5.2 in) or "tablet" (1920x1200, 224 dpi, about 10.1 in).</summary>
        public static void SetScreen(string form)
        {
            bool tablet = string.Equals(form, "tablet", StringComparison.OrdinalIgnoreCase);
            if (!tablet && !string.Equals(form, "phone", StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("The screen form is phone or tablet.", nameof(form));
            ScreenForm = tablet ? "tablet" : "phone";
            _screen.WidthPixels = tablet ? 1920 : 1080;
            _screen.HeightPixels = tablet ? 1200 : 1920;
            _screen.Xdpi = _screen.Ydpi = tablet ? 224f : 420f;
            _screen.Density = _screen.ScaledDensity = tablet ? 1.5f : 2.625f;
            _screen.DensityDpi = (Android.Util.DisplayMetricsDensity)(tablet ? 240 : 420);
        }

        public static string ScreenForm { get; private set; }

        public static SurfaceOrientation Rotation { get; set; } = SurfaceOrientation.Rotation0;

        /// <summary>The display's metrics; a quarter turn swaps width and height.</summary>
        internal static Android.Util.DisplayMetrics Screen
        {
            get
            {
                var m = new Android.Util.DisplayMetrics();
                m.CopyFrom(_screen);
                if (Rotation == SurfaceOrientation.Rotation90 || Rotation == SurfaceOrientation.Rotation270)
                {
                    m.WidthPixels = _screen.HeightPixels;
                    m.HeightPixels = _screen.WidthPixels;
                }
                return m;
            }
        }

        /// <summary>Changing it broadcasts android.net.conn.CONNECTIVITY_CHANGE.</summary>
        public static bool NetworkConnected
        {
            get { return _networkConnected; }
            set
            {
                if (_networkConnected == value)
                    return;
                _networkConnected = value;
                SendBroadcast(Application.Context, new Intent(Android.Net.ConnectivityManager.ConnectivityAction));
            }
        }

        /// <summary>The Wi-Fi network's name, null when none.</summary>
        public static string WifiSsid { get; set; }

        public static int BatteryLevel { get; set; } = 80;

        public static int BatteryScale { get; set; } = 100;

        public static BatteryStatus BatteryStatus { get; set; } = BatteryStatus.Discharging;

        /// <summary>0 when unplugged, else a BatteryPlugged value.</summary>
        public static int BatteryPlugged { get; set; }

        /// <summary>Accounts on the device (AccountManager).</summary>
        public static List<Android.Accounts.Account> Accounts { get; } = new List<Android.Accounts.Account>();

        /// <summary>Permissions the user refuses; all others are granted.</summary>
        public static HashSet<string> DeniedPermissions { get; } = new HashSet<string>();

        internal static bool IsPermissionGranted(string permission)
        {
            lock (DeniedPermissions)
                return !DeniedPermissions.Contains(permission);
        }

        /// <summary>Wake locks held now.</summary>
        public static List<PowerManager.WakeLock> HeldWakeLocks { get; } = new List<PowerManager.WakeLock>();

        /// <summary>Set when the app asked to end the process (JavaSystem.Exit).</summary>
        public static int? ExitCode { get; internal set; }

        static readonly Dictionary<string, Java.Lang.Object> _services = new Dictionary<string, Java.Lang.Object>
        {
            { Context.ConnectivityService, new Android.Net.ConnectivityManager() },
            { Context.PowerService, new PowerManager() },
            { Context.WifiService, new Android.Net.Wifi.WifiManager() },
            { Context.WindowService, new WindowManager() },
            { Context.ClipboardService, new ClipboardManager() },
        };

        /// <summary>The system services by name (Context.GetSystemService); other stand-in files may add theirs.</summary>
        public static IDictionary<string, Java.Lang.Object> SystemServices
        {
            get { return _services; }
        }

        internal static Java.Lang.Object GetSystemService(string name)
        {
            lock (_services)
                return name != null && _services.TryGetValue(name, out var s) ? s : null;
        }

        // ---- broadcasts ----

        internal static Intent RegisterReceiver(Context context, BroadcastReceiver receiver, IntentFilter filter)
        {
            if (receiver != null)
                lock (_receivers)
                    _receivers.Add((receiver, filter, context));
            if (filter.Actions.Contains(Intent.ActionBatteryChanged))
            {
                return new Intent(Intent.ActionBatteryChanged)
                    .PutExtra(BatteryManager.ExtraLevel, BatteryLevel)
                    .PutExtra(BatteryManager.ExtraScale, BatteryScale)
                    .PutExtra(BatteryManager.ExtraStatus, (int)BatteryStatus)
                    .PutExtra(BatteryManager.ExtraPlugged, BatteryPlugged);
            }
            return null;
        }

        internal static void UnregisterReceiver(BroadcastReceiver receiver)
        {
            lock (_receivers)
            {
                if (_receivers.RemoveAll(r => r.Receiver == receiver) == 0)
                    throw new ArgumentException("Receiver not registered: " + receiver);
            }
        }

        internal static void SendBroadcast(Context context, Intent intent)
        {
            List<(BroadcastReceiver Receiver, IntentFilter Filter, Context Context)> targets;
            lock (_receivers)
                targets = _receivers.Where(r => r.Filter.Actions.Contains(intent.Action)).ToList();
            foreach (var t in targets)
                Post(() => t.Receiver.OnReceive(t.Context, intent));
        }

        // ---- looper ----

        /// <summary>Makes the calling thread the app's main (UI) thread: it runs the looper from now on.</summary>
        public static void Attach()
        {
            Looper.MainLooper.Prepare();
        }

        /// <summary>Queues an action for the looper (any thread).</summary>
        public static void Post(Action action)
        {
            Looper.MainLooper.Post(action);
        }

        /// <summary>Runs what is queued (and what that queues) until the queue is empty; returns how many ran.</summary>
        public static int RunPending()
        {
            return Looper.MainLooper.RunPending();
        }

        /// <summary>Runs the looper, waiting for posts from other threads, until the condition holds (true) or the
        /// time is up (false).</summary>
        public static bool RunUntil(Func<bool> condition, int timeoutMilliseconds)
        {
            var watch = Stopwatch.StartNew();
            while (true)
            {
                RunPending();
                if (condition())
                    return true;
                var left = timeoutMilliseconds - (int)watch.ElapsedMilliseconds;
                if (left <= 0)
                    return false;
                Looper.MainLooper.WaitForPost(Math.Min(left, 20));
            }
        }

        /// <summary>Forgets every activity, dialog, toast, request, launched file, receiver and queued message (a fresh
        /// process).</summary>
        public static void Reset()
        {
            Looper.MainLooper.Clear();
            lock (_lock)
            {
                _activities.Clear();
                _dialogs.Clear();
                _requests.Clear();
            }
            lock (_receivers)
                _receivers.Clear();
            lock (Toasts)
                Toasts.Clear();
            lock (LaunchedFiles)
                LaunchedFiles.Clear();
            ExitCode = null;
        }

        // ---- activities ----

        /// <summary>The activity stack, bottom first.</summary>
        public static IReadOnlyList<Activity> Activities
        {
            get { lock (_lock) return _activities.ToList(); }
        }

        /// <summary>The activity on top of the stack.</summary>
        public static Activity CurrentActivity
        {
            get { lock (_lock) return _activities.LastOrDefault(); }
        }

        /// <summary>Starts the app's activity as the launcher does (when the looper runs); with a link, as a link opens
        /// it: ActionView with the link as the intent's data.</summary>
        public static void Launch(Type activityType, Android.Net.Uri link = null)
        {
            var intent = new Intent(Application.Context, activityType);
            if (link != null)
            {
                intent.Action = Intent.ActionView;
                intent.Data = link;
            }
            StartActivity(Application.Context, intent, -1);
        }

        internal static void StartActivity(Context from, Intent intent, int requestCode)
        {
            Post(() =>
            {
                var caller = from as Activity;
                if (intent.Component == null)
                {
                    lock (_lock)
                        _requests.Add(new ExternalRequest(caller, intent, requestCode));
                    if (intent.Action == Intent.ActionView && intent.Data != null && File.Exists(intent.Data.Path))
                        lock (LaunchedFiles)
                            LaunchedFiles.Add((intent.Data.Path, intent.Type, new FileInfo(intent.Data.Path).Length));
                    return;
                }
                var activity = (Activity)Activator.CreateInstance(intent.Component);
                activity.Intent = intent;
                if (requestCode >= 0 && caller != null)
                {
                    activity.ResultTo = caller;
                    activity.RequestCode = requestCode;
                }
                // ClearTask: the activities there were go once the new one runs.
                var cleared = (intent.Flags & ActivityFlags.ClearTask) != 0 ? Activities.AsEnumerable().Reverse().ToList() : new List<Activity>();
                var previous = CurrentActivity;
                if (previous != null && previous.State == ActivityState.Resumed)
                    previous.PerformPause();
                lock (_lock)
                    _activities.Add(activity);
                activity.PerformCreate();
                if (activity.IsFinishing)
                {
                    Destroy(activity);
                    Resume(previous);
                    return;
                }
                activity.PerformStart();
                activity.PerformResume();
                if (previous != null && !previous.IsDestroyed)
                {
                    previous.PerformStop();
                    var attribute = (ActivityAttribute)Attribute.GetCustomAttribute(previous.GetType(), typeof(ActivityAttribute));
                    if (attribute != null && attribute.NoHistory)
                        Destroy(previous);
                }
                foreach (var old in cleared)
                    Destroy(old);
            });
        }

        internal static void Finish(Activity activity)
        {
            if (activity.IsFinishing)
                return;
            activity.IsFinishing = true;
            Post(() =>
            {
                bool wasTop = CurrentActivity == activity;
                lock (_lock)
                {
                    if (!_activities.Contains(activity))
                        return;
                }
                if (activity.State == ActivityState.Resumed)
                    activity.PerformPause();
                lock (_lock)
                    _activities.Remove(activity);
                if (activity.ResultTo != null && !activity.ResultTo.IsDestroyed)
                {
                    if (wasTop && activity.ResultTo == CurrentActivity && activity.ResultTo.State == ActivityState.Stopped)
                    {
                        activity.ResultTo.PerformRestart();
                        activity.ResultTo.PerformStart();
                    }
                    activity.ResultTo.PerformActivityResult(activity.RequestCode, activity.ResultCode, activity.ResultData);
                }
                if (wasTop)
                    Resume(CurrentActivity);
                Destroy(activity);
            });
        }

        internal static void FinishAffinity()
        {
            foreach (var a in Activities)
                a.Finish();
        }

        static void Resume(Activity activity)
        {
            if (activity == null || activity.IsDestroyed)
                return;
            if (activity.State == ActivityState.Stopped)
            {
                activity.PerformRestart();
                activity.PerformStart();
            }
            if (activity.State != ActivityState.Resumed)
                activity.PerformResume();
        }

        static void Destroy(Activity activity)
        {
            if (activity.IsDestroyed)
                return;
            activity.IsFinishing = true;
            lock (_lock)
                _activities.Remove(activity);
            if (activity.State == ActivityState.Resumed)
                activity.PerformPause();
            if (activity.State == ActivityState.Started)
                activity.PerformStop();
            activity.PerformDestroy();
        }

        internal static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            Post(() => activity.OnRequestPermissionsResult(requestCode, permissions,
                permissions.Select(p => IsPermissionGranted(p) ? Permission.Granted : Permission.Denied).ToArray()));
        }

        /// <summary>Intents the app sent to other apps (camera, file picker, viewer, mail), oldest first, until answered.</summary>
        public static IReadOnlyList<ExternalRequest> ExternalRequests
        {
            get { lock (_lock) return _requests.ToList(); }
        }

        /// <summary>Files the app handed to other apps to open (ACTION_VIEW), oldest first, as they were then: path,
        /// type, size in bytes.</summary>
        public static List<(string Path, string Type, long Size)> LaunchedFiles { get; } = new List<(string, string, long)>();

        /// <summary>Answers a request as the other app would: the caller gets OnActivityResult when the looper runs.</summary>
        public static void Answer(ExternalRequest request, Result result, Intent data)
        {
            lock (_lock)
            {
                if (!_requests.Remove(request))
                    throw new InvalidOperationException("The request is not pending.");
            }
            if (request.Caller != null && request.RequestCode >= 0)
                Post(() => request.Caller.PerformActivityResult(request.RequestCode, result, data));
        }

        public sealed class ExternalRequest
        {
            internal ExternalRequest(Activity caller, Intent intent, int requestCode)
            {
                Caller = caller;
                Intent = intent;
                RequestCode = requestCode;
            }

            public Activity Caller { get; }

            public Intent Intent { get; }

            /// <summary>-1 when no result is expected (StartActivity).</summary>
            public int RequestCode { get; }
        }

        // ---- what the app shows; user input ----

        /// <summary>Dialogs being shown, the top one last.</summary>
        public static IReadOnlyList<Dialog> Dialogs
        {
            get { lock (_lock) return _dialogs.ToList(); }
        }

        internal static void AddDialog(Dialog dialog)
        {
            lock (_lock)
                _dialogs.Add(dialog);
        }

        internal static void RemoveDialog(Dialog dialog)
        {
            lock (_lock)
                _dialogs.Remove(dialog);
        }

        /// <summary>Texts of the toasts shown, oldest first.</summary>
        public static List<string> Toasts { get; } = new List<string>();

        /// <summary>The view tree the user sees: the top dialog's, else the current activity's.</summary>
        public static View CurrentScreen
        {
            get
            {
                var dialog = Dialogs.LastOrDefault();
                if (dialog != null)
                    return dialog.Window.DecorView;
                return CurrentActivity?.Window.DecorView;
            }
        }

        /// <summary>A tap on the view: when it is shown and enabled, a text field takes the focus, then Click is raised;
        /// a view that takes touches and no clicks is touched at its centre. False when nothing took the tap (a text
        /// field that took the focus took it).</summary>
        public static bool Tap(View view)
        {
            if (view == null || !view.IsShown || !view.Enabled)
                return false;
            bool focused = view is EditText && view.RequestFocus();
            // As on a device, a view that takes no tap hands it to its parent, and a list's row
            // (or a view inside it) that takes none clicks the list's item.
            while (!view.TakesTap && !view.HasTouchListener && view.Parent is View parent)
            {
                if (parent is AdapterView list && !(list is Spinner))
                    return TapItem(list, Enumerable.Range(0, list.ChildCount).First(i => list.GetChildAt(i) == view));
                view = parent;
            }
            if (!view.TakesTap && view.HasTouchListener)
                return view.DispatchTouch(Math.Max(view.LayoutParameters.Width, view.Width) / 2f, Math.Max(view.LayoutParameters.Height, view.Height) / 2f);
            return view.PerformClick() || focused;
        }

        /// <summary>A touch at (x, y) dp in a shown, enabled view; false when nothing took it.</summary>
        public static bool Touch(View view, float x, float y)
        {
            if (view == null || !view.IsShown || !view.Enabled)
                return false;
            return view.DispatchTouch(x * Screen.Density, y * Screen.Density);
        }

        /// <summary>Picks a row of a list/grid (ItemClick) or an entry of a spinner (ItemSelected).</summary>
        public static bool TapItem(AdapterView view, int position)
        {
            if (view == null || !view.IsShown || !view.Enabled || position < 0 || position >= view.Count)
                return false;
            if (view is Spinner spinner)
                spinner.SetSelection(position);
            else
            {
                // The row's own click listener, when it has one, runs after the item click.
                var row = view.GetChildAt(position);
                view.PerformItemClick(row, position, position);
                if (row != null && row.HasClickListener)
                    row.PerformClick();
            }
            return true;
        }

        /// <summary>Typing: replaces the text of an enabled, shown text field.</summary>
        public static bool Type(TextView view, string text)
        {
            if (view == null || !view.IsShown || !view.Enabled)
                return false;
            view.Text = text;
            return true;
        }

        /// <summary>The user leaves the app (home key): the current activity is paused and stopped.</summary>
        public static void Leave()
        {
            var activity = CurrentActivity;
            if (activity != null && activity.State == ActivityState.Resumed)
                activity.PerformPause();
            if (activity != null && activity.State == ActivityState.Started)
                activity.PerformStop();
        }

        /// <summary>The back key: cancels the top dialog when it may be cancelled, else goes to the current activity.</summary>
        public static void Back()
        {
            var dialog = Dialogs.LastOrDefault();
            if (dialog != null)
            {
                if (dialog.Cancelable)
                    dialog.Cancel();
                return;
            }
            CurrentActivity?.OnBackPressed();
        }
    }
}
