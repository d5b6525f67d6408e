// Stand-in for Android.Content of Mono.Android: contexts, intents, broadcasts, the content resolver and resources.
// Services, folders and broadcasts come from AndroidHost, which a host program sets up.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Android.Content
{
    public abstract partial class Context : Java.Lang.Object
    {
        public const string ConnectivityService = "connectivity";
        public const string PowerService = "power";
        public const string WifiService = "wifi";
        public const string WindowService = "window";
        public const string ClipboardService = "clipboard";

        /// <summary>The service objects of the stand-in device, one of each per process.</summary>
        public virtual Java.Lang.Object GetSystemService(string name)
        {
            return Android.App.AndroidHost.GetSystemService(name);
        }

        /// <summary>Remembers the receiver for broadcasts matching the filter. For a sticky action
        /// (battery) it also returns the last broadcast; a null receiver only asks for that.</summary>
        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            return Android.App.AndroidHost.RegisterReceiver(this, receiver, filter);
        }

        public virtual void UnregisterReceiver(BroadcastReceiver receiver)
        {
            Android.App.AndroidHost.UnregisterReceiver(receiver);
        }

        /// <summary>Delivers the intent to the matching receivers when the looper runs.</summary>
        public virtual void SendBroadcast(Intent intent)
        {
            Android.App.AndroidHost.SendBroadcast(this, intent);
        }

        public virtual void StartActivity(Intent intent)
        {
            Android.App.AndroidHost.StartActivity(this, intent, -1);
        }

        public Android.Content.Res.Resources Resources
        {
            get { return Android.App.AndroidHost.Resources; }
        }

        public Java.IO.File FilesDir
        {
            get { return new Java.IO.File(Android.App.AndroidHost.GetFolder("files")); }
        }

        public Java.IO.File CacheDir
        {
            get { return new Java.IO.File(Android.App.AndroidHost.GetFolder("cache")); }
        }

        public ContentResolver ContentResolver
        {
            get { return ContentResolver.Instance; }
        }

        public string PackageName
        {
            get { return Android.App.AndroidHost.PackageName; }
        }

        public Context ApplicationContext
        {
            get { return Android.App.Application.Context; }
        }
    }

    [Flags]
    public enum ActivityFlags
    {
        NewTask = 0x10000000,
        ClearTask = 0x00008000,
    }

    public partial class Intent : Java.Lang.Object
    {
        public const string ActionBatteryChanged = "android.intent.action.BATTERY_CHANGED";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraStream = "android.intent.extra.STREAM";

        readonly Dictionary<string, object> _extras = new Dictionary<string, object>();

        public Intent()
        {
        }

        public Intent(string action)
        {
            Action = action;
        }

        /// <summary>An explicit intent for an activity class of the app.</summary>
        public Intent(Context packageContext, Type type)
        {
            // packageContext is ignored, and the class itself stands in for the ComponentName that
            // Android builds from the package and the class name.
            Component = type;
        }

        public string Action { get; set; }

        /// <summary>The activity class an explicit intent starts (stand-in for its ComponentName).</summary>
        public Type Component { get; set; }

        public Android.Net.Uri Data { get; set; }

        public string Type { get; set; }

        public ActivityFlags Flags { get; set; }

        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent SetType(string type)
        {
            Type = type;
            return this;
        }

        public Intent SetDataAndType(Android.Net.Uri data, string type)
        {
            Data = data;
            Type = type;
            return this;
        }

        /// <summary>The extras by name, for a host that answers or inspects an intent.</summary>
        public IReadOnlyDictionary<string, object> Extras
        {
            get { return _extras; }
        }

        public Intent PutExtra(string name, int value)
        {
            _extras[name] = value;
            return this;
        }

        public Intent PutExtra(string name, string value)
        {
            _extras[name] = value;
            return this;
        }

        public Intent PutExtra(string name, string[] value)
        {
            _extras[name] = value;
            return this;
        }

        public Intent PutExtra(string name, Java.Lang.Object value)
        {
            _extras[name] = value;
            return this;
        }

        public Intent PutStringArrayListExtra(string name, IList<string> value)
        {
            _extras[name] = value == null ? null : new List<string>(value);
            return this;
        }

        public int GetIntExtra(string name, int defaultValue)
        {
            return _extras.TryGetValue(name, out var v) && v is int i ? i : defaultValue;
        }

        public string GetStringExtra(string name)
        {
            return _extras.TryGetValue(name, out var v) ? v as string : null;
        }

        public IList<string> GetStringArrayListExtra(string name)
        {
            return _extras.TryGetValue(name, out var v) ? v as IList<string> : null;
        }
    }

    public partial class IntentFilter : Java.Lang.Object
    {
        public IntentFilter(string action)
        {
            Actions.Add(action);
        }

        /// <summary>
        /// Actions is a plain public list that the host reads; Android's IntentFilter keeps its
        /// actions behind AddAction, CountActions and the like.
        /// </summary>
        public List<string> Actions { get; } = new List<string>();
    }

    public abstract partial class BroadcastReceiver : Java.Lang.Object
    {
        protected BroadcastReceiver()
        {
        }

        public abstract void OnReceive(Context context, Intent intent);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public partial class BroadcastReceiverAttribute : Attribute
    {
    }

    public partial interface IDialogInterface : Android.Runtime.IJavaObject
    {
        void Cancel();

        void Dismiss();
    }

    public partial interface IDialogInterfaceOnCancelListener : Android.Runtime.IJavaObject
    {
        void OnCancel(IDialogInterface dialog);
    }

    public partial class ClipboardManager : Java.Lang.Object
    {
        /// <summary>
        /// The text lives only in this object, not on a clipboard that other apps can read.
        /// </summary>
        public string Text { get; set; }
    }

    /// <summary>Reads what a picker handed back: the stand-in's content uris are file uris.</summary>
    public partial class ContentResolver : Java.Lang.Object
    {
        internal static readonly ContentResolver Instance = new ContentResolver();

        /// <summary>One row with the file's display name.</summary>
        public Android.Database.ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            // Unlike Android, no content provider is asked: the uri's path is read as a local
            // file, projection, selection, arguments and sort order are ignored, and the single
            // row holds only the display name.
            var path = uri?.Path;
            if (string.IsNullOrEmpty(path) || !System.IO.File.Exists(path))
                return null;
            return new FileCursor(new[] { Android.Provider.IOpenableColumns.DisplayName },
                new[] { Path.GetFileName(path) });
        }

        public Stream OpenInputStream(Android.Net.Uri uri)
        {
            // The path is opened as a local file, not through a content provider.
            return System.IO.File.OpenRead(uri.Path);
        }

        sealed class FileCursor : Java.Lang.Object, Android.Database.ICursor
        {
            readonly string[] _columns;
            readonly string[] _values;
            bool _onRow;

            public FileCursor(string[] columns, string[] values)
            {
                _columns = columns;
                _values = values;
            }

            public bool MoveToFirst()
            {
                _onRow = true;
                return true;
            }

            public int GetColumnIndex(string columnName)
            {
                return Array.IndexOf(_columns, columnName);
            }

            public string GetString(int columnIndex)
            {
                if (!_onRow)
                    throw new InvalidOperationException("The cursor is not on a row.");
                return _values[columnIndex];
            }

            public void Close()
            {
                _onRow = false;
            }
        }
    }
}

namespace Android.Content.PM
{
    public enum Permission
    {
        Denied = -1,
        Granted = 0,
    }
}

namespace Android.Content.Res
{
    /// <summary>The app's resources: names come from its Resource class, values from its Resources/values/*.xml.</summary>
    public partial class Resources : Java.Lang.Object
    {
        internal Resources()
        {
        }

        public Android.Util.DisplayMetrics DisplayMetrics
        {
            get
            {
                // A fresh copy on each call, unlike Android, which hands out the Resources' own
                // DisplayMetrics, so changing the returned object here changes nothing.
                var m = new Android.Util.DisplayMetrics();
                m.CopyFrom(Android.App.AndroidHost.Screen);
                return m;
            }
        }

        /// <summary>The string resource with that id, or def when the app has none by its name.</summary>
        public string GetText(int id, string def)
        {
            return Android.App.AndroidHost.ResourceIndex.GetValue("string", id) ?? def;
        }

        public partial class NotFoundException : Exception
        {
            public NotFoundException(string message) : base(message)
            {
            }
        }
    }
}
