/*
 * Starts an XDroidApplicationBase subclass on AndroidHost with a fresh data folder, layout and
 * string files written into that folder, and a phone screen, and supplies the resource ID
 * constants those files refer to. DroidTest puts the thread's earlier SynchronizationContext back
 * once a test ends.
 */
using System;
using System.IO;
using System.Threading;
using Android.App;
using Zendanix.Belmerel.Android;
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Tests.DroidFramework
{
    /// <summary>
    /// A running 001 application on the Android stand-in: its own data folder, a phone screen,
    /// the looper on the test's thread, and a few layouts the tests inflate.
    /// </summary>
    public class DroidTestApp : XDroidApplicationBase
    {
        /// <summary>
        /// AndroidHost is reset and attached before anything is set on it, and DataFolder must be
        /// set before WriteLayouts, which builds the res folder under it; the new GUID keeps each
        /// start's files apart from those of earlier tests.
        /// </summary>
        public static DroidTestApp Start()
        {
            AndroidHost.Reset();
            AndroidHost.Attach();
            AndroidHost.DataFolder = Path.Combine(Path.GetTempPath(), "droid-tests", Guid.NewGuid().ToString("N"));
            AndroidHost.ResourceType = typeof(TestResource);
            AndroidHost.ResourceFolder = WriteLayouts();
            AndroidHost.SetScreen("phone");
            var app = new DroidTestApp();
            Current = app;
            app.Initialize();
            app.Activated(ApplicationExecutionState.NotRunning);
            return app;
        }

        /// <summary>
        /// String resources are looked up on TestResource.String, whose Ok constant matches the
        /// name written in strings.xml.
        /// </summary>
        protected override Type GetStringResourcesIDsType() => typeof(TestResource.String);
        public override string ApplicationName => "DroidTest";
        public override Version ApplicationVersion => new Version(1, 0);
        public override string ApplicationInstalationID => "droid-test";

        /// <summary>
        /// Each layout file name and android:id name matches a constant in TestResource.Layout or
        /// TestResource.Id, and the button's text refers to the Ok string; the returned res folder
        /// becomes AndroidHost.ResourceFolder.
        /// </summary>
        static string WriteLayouts()
        {
            var folder = Path.Combine(AndroidHost.DataFolder, "res");
            Directory.CreateDirectory(Path.Combine(folder, "layout"));
            Directory.CreateDirectory(Path.Combine(folder, "values"));
            const string a = "xmlns:android=\"http://schemas.android.com/apk/res/android\"";
            File.WriteAllText(Path.Combine(folder, "layout", "form.xml"),
                $"<LinearLayout {a} android:orientation=\"vertical\"><EditText android:id=\"@+id/name\"/><Switch android:id=\"@+id/active\"/>" +
                "<CheckBox android:id=\"@+id/check\"/><TextView android:id=\"@+id/label\"/><Spinner android:id=\"@+id/choice\"/>" +
                "<ListView android:id=\"@+id/list\"/><Button android:id=\"@+id/ok\" android:text=\"@string/Ok\"/></LinearLayout>");
            File.WriteAllText(Path.Combine(folder, "layout", "host.xml"), $"<LinearLayout {a}><FrameLayout android:id=\"@+id/container\"/></LinearLayout>");
            File.WriteAllText(Path.Combine(folder, "layout", "page.xml"), $"<LinearLayout {a}><TextView android:id=\"@+id/label\"/></LinearLayout>");
            File.WriteAllText(Path.Combine(folder, "values", "strings.xml"), "<resources><string name=\"Ok\">Fine</string></resources>");
            return folder;
        }
    }

    /// <summary>
    /// The looper's context stays on the test's thread only for the test.
    /// </summary>
    public abstract class DroidTest : IDisposable
    {
        /// <summary>
        /// xUnit builds a new test class instance for each test and disposes it afterwards, so this
        /// holds the context from before the test and Dispose restores it.
        /// </summary>
        readonly SynchronizationContext _previous = SynchronizationContext.Current;

        public void Dispose()
        {
            SynchronizationContext.SetSynchronizationContext(_previous);
        }
    }

    /// <summary>
    /// The three groups use separate thousands ranges, so an id, a layout and a string never share
    /// a value.
    /// </summary>
    public static class TestResource
    {
        public static class Id
        {
            public const int name = 1001, active = 1002, check = 1003, label = 1004, choice = 1005, list = 1006, ok = 1007, container = 1008;
        }

        public static class Layout
        {
            public const int form = 2001, host = 2002, page = 2003;
        }

        public static class String
        {
            public const int Ok = 3001;
        }
    }
}
