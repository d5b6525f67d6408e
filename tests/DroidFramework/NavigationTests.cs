/*
 * Drives navigation between fragments inside one host activity and between activities, reading
 * each screen's view logic for its parameters, load count, state and whether it was reached by
 * going back. Navigation calls return before anything changes on screen; AndroidHost.RunPending
 * runs the queued looper work, so every step is followed by it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Xunit;
using Zendanix.Belmerel.Android;
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Tests.DroidFramework
{
    public class HostActivity : ActivityBase
    {
        public FragmentNavigator Navigator;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // The content view is set first so the container FrameLayout exists when the navigator
            // is created over it.
            SetContentView(TestResource.Layout.host);
            Navigator = new FragmentNavigator(this, TestResource.Id.container, "Main");
            RegisterNavigator(Navigator);
        }
    }

    /// <summary>
    /// Loads counts calls of OnLoadDataAsync, and CameBack stays null until the logic is first
    /// navigated to; Note is kept as view logic state and raises PropertyChanged so the bound label
    /// follows it.
    /// </summary>
    public class PageVL : ViewLogicBase
    {
        string _note;
        public int Loads;
        public bool? CameBack;

        [ViewLogicState]
        public string Note { get => _note; set { _note = value; OnPropertyChanged(); } }

        protected override Task OnLoadDataAsync()
        {
            Loads++;
            return Task.CompletedTask;
        }

        protected override void OnNavigatedTo(bool navigatedBack) => CameBack = navigatedBack;
    }

    /// <summary>
    /// The registration ties the view ID to this fragment for phones and tablets on Android, which
    /// is how a logic's NavigateToAsync finds it by name.
    /// </summary>
    [ViewRegistration("PAGE", DeviceFormEnum.Phone | DeviceFormEnum.Tablet, DevicePlatformEnum.Android)]
    public class PageFragment : FragmentBase
    {
        public PageVL VL => (PageVL)Logic;
        protected override ViewLogicBase CreateViewLogic() => new PageVL();
        protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container) => inflater.Inflate(TestResource.Layout.page, null);
        protected override void OnCreateBindings() => SetupTextViewBinding(FindViewById<TextView>(TestResource.Id.label), Logic, "Note");
    }

    /// <summary>
    /// Reuses PageFragment's layout, logic and bindings under its own view ID, so a cast to
    /// PageFragment still works on it.
    /// </summary>
    [ViewRegistration("OTHER", DeviceFormEnum.Phone | DeviceFormEnum.Tablet, DevicePlatformEnum.Android)]
    public class OtherFragment : PageFragment
    {
    }

    [ViewRegistration("SECOND", DeviceFormEnum.All, DevicePlatformEnum.Android)]
    public class SecondActivity : ActivityBase
    {
        public PageVL VL => (PageVL)Logic;
        protected override ViewLogicBase CreateViewLogic() => new PageVL();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(TestResource.Layout.page);
        }
    }

    [Collection("BelmerelApplication")]
    public class NavigationTests : DroidTest
    {
        /// <summary>
        /// Returns null when the container holds no fragment; a fragment of another type makes the
        /// cast throw.
        /// </summary>
        static T Shown<T>(HostActivity activity) where T : FragmentBase
            => (T)activity.SupportFragmentManager.FindFragmentById(TestResource.Id.container);

        [Fact]
        public void FragmentsGoForwardWithParametersAndBackWithTheirState()
        {
            DroidTestApp.Start();
            AndroidHost.Launch(typeof(HostActivity));
            AndroidHost.RunPending();
            var activity = (HostActivity)AndroidHost.CurrentActivity;

            Assert.True(activity.Navigator.NavigateToAsync(typeof(PageFragment), new Dictionary<string, string> { { "id", "7" } }).Result);
            Assert.Null(Shown<PageFragment>(activity));   // the transaction waits for the looper
            AndroidHost.RunPending();
            var page = Shown<PageFragment>(activity);
            Assert.Equal("7", page.VL.Parameters["id"]);
            Assert.Equal(1, page.VL.Loads);
            Assert.False(page.VL.CameBack);
            page.VL.Note = "draft";
            Assert.Equal("draft", activity.FindViewById<TextView>(TestResource.Id.label).Text);

            // the logic asks for the next screen by its view id
            page.VL.NavigateToAsync("OTHER", page.VL.PrepareParams("id", 8));
            AndroidHost.RunPending();
            var other = Shown<OtherFragment>(activity);
            Assert.Equal("8", other.VL.Parameters["id"]);
            // The replaced fragment has lost its view while the navigator still has an entry to go
            // back to.
            Assert.Null(page.View);
            Assert.True(activity.Navigator.CanGoBack);

            // back: a new PageFragment with the parameters and the state it had
            other.VL.GoBackCommand.Execute(null);
            AndroidHost.RunPending();
            var again = Shown<PageFragment>(activity);
            // Going back builds a new fragment instance whose logic gets the old parameters and
            // Note restored and is told it came back; the container holds only that one child.
            Assert.NotSame(page, again);
            Assert.Equal("7", again.VL.Parameters["id"]);
            Assert.Equal("draft", again.VL.Note);
            Assert.True(again.VL.CameBack);
            Assert.Equal("draft", activity.FindViewById<TextView>(TestResource.Id.label).Text);
            Assert.Equal(1, activity.FindViewById<FrameLayout>(TestResource.Id.container).ChildCount);

            // nothing left to go back to: the back key leaves the activity
            AndroidHost.Back();
            AndroidHost.RunPending();
            // With nothing left to go back to, the back key finishes the host activity and none
            // remain.
            Assert.Empty(AndroidHost.Activities);
        }

        [Fact]
        public void ActivitiesGoForwardWithParametersAndBackToARefreshedLogic()
        {
            DroidTestApp.Start();
            AndroidHost.Launch(typeof(SecondActivity));
            AndroidHost.RunPending();
            var first = (SecondActivity)AndroidHost.CurrentActivity;
            Assert.False(first.VL.CameBack);

            first.VL.NavigateToAsync("SECOND", first.VL.PrepareParams("id", 9));
            AndroidHost.RunPending();
            var second = (SecondActivity)AndroidHost.CurrentActivity;
            Assert.NotSame(first, second);
            Assert.Equal("9", second.VL.Parameters["id"]);
            // A second SecondActivity is started on top of the first, since the view ID leads to
            // the same class.
            Assert.Equal(2, AndroidHost.Activities.Count);

            second.VL.NavigateBackAsync();
            AndroidHost.RunPending();
            Assert.Same(first, AndroidHost.CurrentActivity);
            Assert.True(first.VL.CameBack);
            // Going back reuses the first activity and its logic: it is told it came back but does
            // not load again, and the second activity is destroyed.
            Assert.Equal(1, first.VL.Loads);
            Assert.True(second.IsDestroyed);
        }
    }
}
