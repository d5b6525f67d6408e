// Stand-in for Android's system-side classes (Manifest, android.R, Database, Provider, Accounts, Net, Wifi, OS, Util):
// they answer from the values a host sets on AndroidHost.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Android
{
    public static partial class Manifest
    {
        public static partial class Permission
        {
            public const string AccessWifiState = "android.permission.ACCESS_WIFI_STATE";
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
        }
    }

    /// <summary>android.R: the framework's own resources.</summary>
    public sealed partial class Resource
    {
        public static partial class Layout
        {
            public const int SimpleSpinnerItem = 17367048;
        }
    }
}

namespace Android.Database
{
    public partial interface ICursor : IDisposable
    {
        bool MoveToFirst();
        string GetString(int columnIndex);
        int GetColumnIndex(string columnName);
        void Close();
    }
}

namespace Android.Provider
{
    public static partial class MediaStore
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
        public const string ExtraOutput = "output";
    }

    public partial interface IOpenableColumns
    {
        public const string DisplayName = "_display_name";
    }
}

namespace Android.Accounts
{
    public partial class AccountManager : Java.Lang.Object
    {
        /// <summary>
        /// The context is ignored here, whereas Android obtains the manager from the context's
        /// system services.
        /// </summary>
        public static AccountManager Get(Android.Content.Context context)
        {
            return new AccountManager();
        }

        /// <summary>The accounts of that type the host put on the device (AndroidHost.Accounts).</summary>
        public Account[] GetAccountsByType(string type)
        {
            return Android.App.AndroidHost.Accounts.Where(x => x.Type == type).ToArray();
        }
    }

    public partial class Account : Java.Lang.Object
    {
        /// <summary>
        /// There are no checks here, whereas Android's Account constructor throws
        /// IllegalArgumentException when the name or the type is empty.
        /// </summary>
        public Account(string name, string type)
        {
            Name = name;
            Type = type;
        }

        public string Name { get; }

        public string Type { get; }
    }
}

namespace Android.Net
{
    public partial class Uri : Java.Lang.Object
    {
        readonly string _text;

        Uri(string text)
        {
            _text = text;
        }

        /// <summary>
        /// A null string is kept as it is here, whereas Android's Uri.parse throws a
        /// NullPointerException for null.
        /// </summary>
        public static Uri Parse(string uriString)
        {
            return new Uri(uriString);
        }

        public static Uri FromFile(Java.IO.File file)
        {
            return new Uri(new System.Uri(file.AbsolutePath).AbsoluteUri);
        }

        /// <summary>The decoded path; for file: uris the file's path.</summary>
        public string Path
        {
            get { return System.Uri.TryCreate(_text, UriKind.Absolute, out var u) ? (u.IsFile ? u.LocalPath : System.Uri.UnescapeDataString(u.AbsolutePath)) : _text; }
        }

        public override string ToString()
        {
            return _text;
        }
    }

    public partial class ConnectivityManager : Java.Lang.Object
    {
        public const string ConnectivityAction = "android.net.conn.CONNECTIVITY_CHANGE";

        public NetworkInfo[] GetAllNetworkInfo()
        {
            // This always gives exactly one entry, connected or not according to
            // AndroidHost.NetworkConnected, whereas Android lists one entry for each network the
            // device has.
            return new[] { new NetworkInfo(Android.App.AndroidHost.NetworkConnected) };
        }
    }

    public partial class NetworkInfo : Java.Lang.Object
    {
        internal NetworkInfo(bool connected)
        {
            IsConnected = connected;
        }

        public bool IsConnected { get; }
    }
}

namespace Android.Net.Wifi
{
    public partial class WifiManager : Java.Lang.Object
    {
        public WifiInfo ConnectionInfo
        {
            get { return new WifiInfo(Android.App.AndroidHost.WifiSsid); }
        }
    }

    public partial class WifiInfo : Java.Lang.Object
    {
        internal WifiInfo(string ssid)
        {
            // Android hands the name in double quotes, or "<unknown ssid>" when there is none.
            SSID = ssid == null ? "<unknown ssid>" : "\"" + ssid + "\"";
        }

        public string SSID { get; }
    }
}

namespace Android.OS
{
    public partial class Bundle : Java.Lang.Object
    {
    }

    public enum WakeLockFlags
    {
        ScreenDim = 6,
    }

    public partial class PowerManager : Java.Lang.Object
    {
        /// <summary>
        /// This ignores levelAndFlags and accepts a null tag, whereas Android throws
        /// IllegalArgumentException for an invalid wake lock level or a null tag.
        /// </summary>
        public WakeLock NewWakeLock(WakeLockFlags levelAndFlags, string tag)
        {
            return new WakeLock(tag);
        }

        public partial class WakeLock : Java.Lang.Object
        {
            internal WakeLock(string tag)
            {
                Tag = tag;
            }

            public string Tag { get; }

            public bool IsHeld { get; private set; }

            /// <summary>
            /// Not reference-counted here: a second Acquire only sets IsHeld again and one Release
            /// clears it. Android's default wake lock needs one Release for each Acquire.
            /// </summary>
            public void Acquire()
            {
                IsHeld = true;
                lock (Android.App.AndroidHost.HeldWakeLocks)
                    Android.App.AndroidHost.HeldWakeLocks.Add(this);
            }

            public void Release()
            {
                if (!IsHeld)
                    throw new InvalidOperationException("WakeLock under-locked " + Tag);
                IsHeld = false;
                lock (Android.App.AndroidHost.HeldWakeLocks)
                    Android.App.AndroidHost.HeldWakeLocks.Remove(this);
            }
        }
    }

    public static partial class Environment
    {
        /// <summary>DataFolder/external: the shared storage of the stand-in device.</summary>
        public static Java.IO.File ExternalStorageDirectory
        {
            get { return new Java.IO.File(Android.App.AndroidHost.GetFolder("external")); }
        }
    }

    public enum BuildVersionCodes
    {
        P = 28,
        Q = 29,
        R = 30,
        S = 31,
        Tiramisu = 33,
    }

    public static partial class Build
    {
        /// <summary>
        /// These are settable here so a host can describe the device; on Android these values are
        /// read-only.
        /// </summary>
        public static string Serial { get; set; } = "unknown";
        public static string Host { get; set; } = System.Environment.MachineName;
        public static string Manufacturer { get; set; } = "Standin";
        public static string Model { get; set; } = "DroidHost";

        public static partial class VERSION
        {
            public static BuildVersionCodes SdkInt { get; set; } = BuildVersionCodes.Tiramisu;
        }
    }

    public static partial class BatteryManager
    {
        public const string ExtraLevel = "level";
        public const string ExtraScale = "scale";
        public const string ExtraStatus = "status";
        public const string ExtraPlugged = "plugged";
    }

    public enum BatteryPlugged
    {
        Ac = 1,
        Usb = 2,
        Wireless = 4,
    }

    public enum BatteryStatus
    {
        Unknown = 1,
        Charging = 2,
        Discharging = 3,
        NotCharging = 4,
        Full = 5,
    }
}

namespace Android.Util
{
    public enum DisplayMetricsDensity
    {
        Medium = 160,
        High = 240,
        Xhigh = 320,
        Xxhigh = 480,
    }

    public partial class DisplayMetrics : Java.Lang.Object
    {
        public int WidthPixels;
        public int HeightPixels;
        public float Xdpi;
        public float Ydpi;
        public float Density;
        public float ScaledDensity;
        public DisplayMetricsDensity DensityDpi;

        internal void CopyFrom(DisplayMetrics other)
        {
            WidthPixels = other.WidthPixels;
            HeightPixels = other.HeightPixels;
            Xdpi = other.Xdpi;
            Ydpi = other.Ydpi;
            Density = other.Density;
            ScaledDensity = other.ScaledDensity;
            DensityDpi = other.DensityDpi;
        }
    }

    public static partial class Patterns
    {
        /// <summary>Android's e-mail address pattern.</summary>
        public static Java.Util.Regex.Pattern EmailAddress { get; } = Java.Util.Regex.Pattern.Compile(
            "[a-zA-Z0-9+._%\\-]{1,256}@[a-zA-Z0-9][a-zA-Z0-9\\-]{0,64}(\\.[a-zA-Z0-9][a-zA-Z0-9\\-]{0,25})+");
    }
}
