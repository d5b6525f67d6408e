/*
 * Activity with one button that, when tapped, disables itself, shows a progress bar, runs a
 * CPU-bound loop on a thread-pool thread, then re-enables the button and hides the bar. It uses
 * AccountSelectVL as its view logic and leaves application-object creation empty.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using Android.App;
using Android.Views;
using Android.OS;
using Android.Content;
using Android.Widget;

using Zendanix.Belmerel.Android;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.VL;

namespace DORRIVIK.Droid
{
    [Activity(Label = "Activity1")]
    [ViewRegistration("XXX", DeviceFormEnum.All, DevicePlatformEnum.Android)]
    public class Activity1 : ActivityBase
    {
        private ProgressBar progressBar;
        private Button button;

        /// <summary>
        /// Left empty, so no application object is created by this activity.
        /// </summary>
        protected override void OnCreateApplicationObject()
        {
        }

        protected override ViewLogicBase CreateViewLogic()
        {
            return new AccountSelectVL();
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Set our view from the "main" layout resource
            SetContentView(Resource.Layout.XYZ_Activity1_Main);


            // The "as" casts give null when the found view has another type.
            progressBar = FindViewById(Resource.Id.AccountSelectView_ActionInProgressProgressBar) as ProgressBar;
            button = FindViewById(Resource.Id.AccountSelectView_ContinueButton) as Button;
            button.Click += Button_Click;

            progressBar.Visibility = ViewStates.Gone;
        }

        private void Button_Click(Object sender, EventArgs e) {
            Activity1_Click(sender,e);
        }

        /// <summary>
        /// The await resumes on the UI context, so the control updates after it run on the UI
        /// thread.
        /// </summary>
        private async void Activity1_Click(Object sender, EventArgs e) {
            button.Enabled = false;
            progressBar.Visibility = ViewStates.Visible;

            await RunLongTask();
            
            button.Enabled = true;
            progressBar.Visibility = ViewStates.Gone;
        }

        private async Task RunLongTask() {
            await Task.Run(() => {
                // The loop starts at 1, so the division never divides by zero; it runs 99,999,999
                // times.
                for(int i=1; i<100000000; i++) {
                    int j = 123546 / i;
                }
            });
        }
    }
}
