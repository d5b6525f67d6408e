/*
 * Shows the data synchronisation screen, landscape only, registered under the view name
 * "DataSyncView". Its state and commands come from a DataSyncVL created by CreateViewLogic and
 * read back through the Logic property. The hooks set translated captions on the labels and
 * buttons, then bind visibility, texts, buttons and the sync area list to that logic and to the
 * application object. RenderItem builds each list row. It stacks three progress bars and lets the
 * area's counters decide which of them shows, plus a status text bound to the area's Status.
 */
using System;
using Android.Graphics;
using Android.Widget;
using Android.OS;
using Android.Views;
using Android.App;
using Android.Content.PM;
using Zendanix.Belmerel.Shared;
using Android.Graphics.Drawables;
using System.Collections.Generic;
using Android.Content;
using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;
using Zendanix.Belmerel.Android;
using Java.Lang;

namespace DORRIVIK.Droid
{
    [Activity(
        Label = "EDKMDroid.App",
        MainLauncher = false,
        Icon = "@drawable/applogo_icon",
        ScreenOrientation = ScreenOrientation.SensorLandscape,
        WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateUnchanged
	)]
    [ViewRegistration ("DataSyncView")]
    public class DataSyncActivity : EDKMActivityBase
    {
        private static SolidColorConverter _colorCnv = new SolidColorConverter();

        /// <summary>
        /// Supplies the logic object that the base class exposes; returning DataSyncVL here is what
        /// lets the cast in Logic succeed.
        /// </summary>
        protected override Zendanix.Belmerel.Shared.ViewLogicBase CreateViewLogic()
        {
            return new DataSyncVL();
        }

        /// <summary>
        /// Typed view of base.Logic; the as-cast yields null if the base holds a logic object of
        /// another type.
        /// </summary>
        protected DataSyncVL Logic
        {
            get
            {
                return base.Logic as DataSyncVL;
            }
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Every FindViewById in this class searches the DataSyncView layout set here, so each
            // looked-up id must exist in it.
            SetContentView(Resource.Layout.DataSyncView);
        }

        protected override void OnCustomizeControls()
        {
            base.OnCustomizeControls();

            // Each call passes a translation key and a default text; the logout button uses the
            // shared "Global_Logout" key rather than a screen-specific one.
            UICustMgr.CustomizeElement(this,
                FindViewById<TextView>(Resource.Id.DataSyncView_Caption),
                "DataSyncView_Caption", "Synchronisation", surroundingRowName: null);
            UICustMgr.CustomizeElement(this,
                FindViewById<TextView>(Resource.Id.DataSyncView_LblLastSync),
                "DataSyncView_LastSync", "Last synchronisation:", surroundingRowName: null);
            UICustMgr.CustomizeElement(this,
                FindViewById<TextView>(Resource.Id.DataSyncView_LblStatus),
                "DataSyncView_Status", "Status:", surroundingRowName: null);
            UICustMgr.CustomizeElement(this,
                FindViewById<TextView>(Resource.Id.DataSyncView_LblStatusAvailable),
                "DataSyncView_StatusAvailable", "Server available", surroundingRowName: null);
            UICustMgr.CustomizeElement(this,
                FindViewById<TextView>(Resource.Id.DataSyncView_LblStatusNotAvailable),
                "DataSyncView_StatusNotAvailable", "Server NOT available", surroundingRowName: null);
            UICustMgr.CustomizeElement(this,
                FindViewById<TextView>(Resource.Id.DataSyncView_LblSyncItems),
                "DataSyncView_SyncItems", "Prorgess:", surroundingRowName: null);
            UICustMgr.CustomizeElement(this,
                FindViewById<Button>(Resource.Id.DataSyncView_BtnDoSync),
                "DataSyncView_DoSync", "Sync now", surroundingRowName: null);
            UICustMgr.CustomizeElement(this,
                FindViewById<Button>(Resource.Id.DataSyncView_BtnCancel),
                "DataSyncView_Cancel", "Cancel", surroundingRowName: null);
            UICustMgr.CustomizeElement(this,
                FindViewById<Button>(Resource.Id.DataSyncView_BtnContinue),
                "DataSyncView_Continue", "Continue", surroundingRowName: null);
            UICustMgr.CustomizeElement(this,
                FindViewById<Button>(Resource.Id.DataSyncView_BtnLogout),
                "Global_Logout", "Logout", surroundingRowName: null);
            UICustMgr.CustomizeElement(this,
                FindViewById<Button>(Resource.Id.DataSyncView_BtnEmergencyMode),
                "DataSyncView_EmergencyMode", "Emergency mode", surroundingRowName: null);
        }

        protected override void OnCreateBindings()
        {
            base.OnCreateBindings();
            // Some views bind to the screen logic and others to EDKMApplication.Current, so server
            // availability and the version text come from the application object, not from
            // DataSyncVL.
            SetupViewVisibilityBinding (FindViewById<ProgressBar> (Resource.Id.DataSyncView_Progressbar), Logic, "LongActionInProgress");
            SetupTextViewBinding (FindViewById<TextView> (Resource.Id.DataSyncView_TextAppVersion), EDKMApplication.Current, "ApplicationVersionInfo");
            SetupViewVisibilityBinding (FindViewById<TextView> (Resource.Id.DataSyncView_LblStatusAvailable), EDKMApplication.Current, "IsServerAvailable");
            // Both status labels follow the same IsServerAvailable property; only the extra true
            // argument distinguishes this binding for the not-available label.
            SetupViewVisibilityBinding (FindViewById<TextView> (Resource.Id.DataSyncView_LblStatusNotAvailable), EDKMApplication.Current, "IsServerAvailable", true);
            SetupTextViewBinding (FindViewById<TextView> (Resource.Id.DataSyncView_TextLastSyncTime), Logic, "LastSyncDateName");
            SetupButtonBinding (FindViewById<Button> (Resource.Id.DataSyncView_BtnDoSync), Logic.DoSyncCommand);
            SetupButtonBinding (FindViewById<Button> (Resource.Id.DataSyncView_BtnCancel), Logic.CancelSyncCommand);
            SetupButtonBinding (FindViewById<Button> (Resource.Id.DataSyncView_BtnContinue), Logic.ContinueCommand);
            SetupButtonBinding (FindViewById<Button> (Resource.Id.DataSyncView_BtnLogout), Logic.LogoutCommand);
            SetupButtonBinding (FindViewById<Button> (Resource.Id.DataSyncView_BtnEmergencyMode), Logic.EmergencyModeCommand);
            // RenderItem produces the rows of SyncAreaList; the next line ties the list's
            // visibility to DataTransferInProgress.
            SetupListViewBinding<DataSyncVL.SyncArea> (FindViewById<ListView> (Resource.Id.DataSyncView_ListSyncArea), Logic.SyncAreaList, RenderItem);
            SetupViewVisibilityBinding (FindViewById<ListView> (Resource.Id.DataSyncView_ListSyncArea), Logic, "DataTransferInProgress");
            SetupTextViewBinding (FindViewById<TextView> (Resource.Id.DataSyncView_TextProgressMessage), Logic, "ProgressMessage");
            SetupViewVisibilityBinding (FindViewById<TextView> (Resource.Id.DataSyncView_TextProgressMessage), Logic, "SyncInProgress");
            SetupStatusBarBinding();
        }

        private View RenderItem(DataSyncVL.SyncArea item, int position, IEnumerable<DataSyncVL.SyncArea> items, View convertView, ViewGroup parent)
        {
            // A recycled row arrives as convertView and is reused; a new SyncView_ItemRow is
            // inflated, without a parent, only when there is none.
            var view = convertView ?? LayoutInflater.Inflate(Resource.Layout.SyncView_ItemRow, null);
            // Setup name
            var lblName = view.FindViewById<TextView>(Resource.Id.SyncView_ItemLblName);
            lblName.Text = item.AreaName;

            var syncpb = view.FindViewById<ProgressBar>(Resource.Id.SyncView_ItemPbSynced);
            // A recycled row still carries bindings made for the item it showed before. They are
            // removed before this bar is bound to the current item, otherwise the bar could keep
            // reacting to an older area.
            RemoveBindings(syncpb);
            // Binding on "Self" hands the whole area to the setter, so visibility can combine
            // several counters; a null Progress is shown as 0. Example: TotalCount 10, DoneCount
            // 4, FailedCount 0 shows this bar.
            SetupSetterBinding<DataSyncVL.SyncArea, ProgressBar>(syncpb, item, "Self", (area, pb) =>
                {
                    // Left side of bar shows the Synchronized number of items
                    pb.Progress = area.Progress ?? 0;
                    if(area.FailedCount == 0 && area.TotalCount > area.DoneCount) {
                        pb.Visibility = ViewStates.Visible;
                    }
                    else {
                        pb.Visibility = ViewStates.Invisible;
                    }
                });

            var donepb = view.FindViewById<ProgressBar>(Resource.Id.SyncView_ItemPbDone);
            RemoveBindings(donepb);
            SetupSetterBinding<DataSyncVL.SyncArea, ProgressBar>(donepb, item, "Self", (area, pb) =>
                {
                    // Right side of bar (right on top of left side) shows number of done items
                    // when sender is Pad
                    pb.Progress = area.Progress ?? 0;
                    // Example: TotalCount 10 and DoneCount 10 show this bar and hide the synced
                    // one, since TotalCount is no longer greater than DoneCount.
                    if(area.TotalCount == area.DoneCount) {
                        pb.Visibility = ViewStates.Visible;
                    }
                    else {
                        pb.Visibility = ViewStates.Invisible;
                    }
                });

            var faileditempb = view.FindViewById<ProgressBar>(Resource.Id.SyncView_ItemPbFailed);
            RemoveBindings(faileditempb);
            SetupSetterBinding<DataSyncVL.SyncArea, ProgressBar>(faileditempb, item, "Self", (area, pb) =>
                {
                    // Right side (right on top of left side) shows number of failed items
                    // when sender is Backend
                    pb.Progress = area.Progress ?? 0;
                    // This check ignores the other counters. With TotalCount 10, DoneCount 10 and
                    // FailedCount 2, both this bar and the done bar are visible, while the synced
                    // bar is hidden because FailedCount is not 0.
                    if(area.FailedCount > 0) {
                        // Items with failed synchronization available
                        pb.Visibility = ViewStates.Visible;
                    }
                    else {
                        // No faild items
                        pb.Visibility = ViewStates.Invisible;
                    }
                });


            // Show the status label with the status text as item
            var statusLabel = view.FindViewById<TextView>(Resource.Id.SyncView_ItemLblStatus);
            // will be removed on recyling of BelmerelList!
            statusLabel.Text = EDKMApplication.Current.GetStringTranslation("DataSyncView_Status", "Status:");

            // Clears bindings registered on the row view for a previous item before the status
            // text is bound for this one.
            RemoveBindings(view);
            // Status text has fixed presentation
            SetupSetterBinding<string, TextView>(view.FindViewById<TextView>(Resource.Id.SyncView_ItemValueStatus),
                item, "Status", (status, tv) =>
                {
                    // The setter writes item.Status from the captured area, which is the same
                    // object whose Status property the binding watches.
                    tv.Text = item.Status;
                });

            return view;
        }
    }
}
