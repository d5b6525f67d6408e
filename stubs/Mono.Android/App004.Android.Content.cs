// Stand-in for Mono.Android (Android.Content, Android.Content.PM): intent categories and the chooser intent, the package
// manager (the app's version: the running program's), and the screen orientations an activity can ask for.
namespace Android.Content
{
    public partial class Intent
    {
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";
        public const string CategoryLauncher = "android.intent.category.LAUNCHER";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraTitle = "android.intent.extra.TITLE";

        readonly System.Collections.Generic.HashSet<string> _categories = new System.Collections.Generic.HashSet<string>();

        public System.Collections.Generic.ICollection<string> Categories => _categories;

        public Intent AddCategory(string category)
        {
            _categories.Add(category);
            return this;
        }

        public bool HasCategory(string category)
        {
            return _categories.Contains(category);
        }

        /// <summary>An intent asking the user to pick the app that handles target (the host answers it).</summary>
        public static Intent CreateChooser(Intent target, string title)
        {
            var chooser = new Intent(ActionChooser);
            chooser.PutExtra(ExtraIntent, target);
            chooser.PutExtra(ExtraTitle, title);
            return chooser;
        }
    }

    public abstract partial class Context
    {
        public Android.Content.PM.PackageManager PackageManager => new Android.Content.PM.PackageManager();
    }
}

namespace Android.Content.PM
{
    /// <summary>What the system knows about installed packages; the stand-in knows the app's own.</summary>
    public partial class PackageManager : Java.Lang.Object
    {
        public PackageInfo GetPackageInfo(string packageName, int flags)
        {
            var version = System.Reflection.Assembly.GetEntryAssembly()?.GetName().Version;
            return new PackageInfo { PackageName = packageName, VersionName = version?.ToString() ?? "0.0.0.0" };
        }
    }

    public partial class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }

        public string VersionName { get; set; }
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1,
        User = 2,
        Behind = 3,
        Sensor = 4,
        Nosensor = 5,
        SensorLandscape = 6,
        SensorPortrait = 7,
        FullSensor = 10,
        Locked = 14,
    }
}
