// Stand-in for Mono.Android (Android.App): the activity and intent-filter attribute settings the app's screens declare
// (the host reads MainLauncher/NoHistory; the others describe the window and are kept as declared), an activity's
// application and task position, and the UI thread's synchronization context.
using System;
using System.Linq;

namespace Android.App
{
    public partial class Activity
    {
        /// <summary>The application object the activity runs in.</summary>
        public Application Application => (Application)global::Android.App.Application.Context;

        /// <summary>True when the activity is the bottom of its task (the first on the stack).</summary>
        public bool IsTaskRoot => AndroidHost.Activities.FirstOrDefault() == this;
    }

    public partial class Application
    {
        /// <summary>Posts to the main looper (the UI thread).</summary>
        public static System.Threading.SynchronizationContext SynchronizationContext { get; } = new MainLooperContext();

        sealed class MainLooperContext : System.Threading.SynchronizationContext
        {
            public override void Post(System.Threading.SendOrPostCallback d, object state)
            {
                Android.OS.Looper.MainLooper.Post(() => d(state));
            }

            public override void Send(System.Threading.SendOrPostCallback d, object state)
            {
                if (Android.OS.Looper.MainLooper.IsCurrentThread)
                {
                    d(state);
                    return;
                }
                using (var done = new System.Threading.ManualResetEventSlim())
                {
                    Android.OS.Looper.MainLooper.Post(() => { try { d(state); } finally { done.Set(); } });
                    done.Wait();
                }
            }
        }
    }

    public partial class ActivityAttribute
    {
        public Android.Views.SoftInput WindowSoftInputMode { get; set; }

        public Android.Content.PM.ScreenOrientation ScreenOrientation { get; set; }

        public bool AlwaysRetainTaskState { get; set; }
    }

    /// <summary>The intents (action, categories, data scheme and host) an activity answers.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public partial class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        public string[] Actions { get; }

        public string[] Categories { get; set; }

        public string DataHost { get; set; }

        public string[] DataSchemes { get; set; }
    }
}
