/*
 * Drives the phone layout of the data synchronisation screen. DataSyncVL holds the state and
 * commands, and this activity only wires views to it. OnCreate sets the layout,
 * OnCustomizeControls gives captions and buttons their translated texts, and OnCreateBindings
 * links views to properties of the view logic and of the running application. RenderItem builds
 * one list row per sync area and rebinds it whenever a view is reused.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using AndroidX.Fragment.App;

using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Android;

using DORRIVIK.Localizations;
using DORRIVIK.Shared.VL;


namespace DORRIVIK.Droid
{
	[Activity(Label="DORRIVIKDroid.App", MainLauncher = false, Icon = "@drawable/applogo_icon", WindowSoftInputMode = SoftInput.StateUnchanged | SoftInput.AdjustPan)]
	[ViewRegistration("DataSyncView", DeviceFormEnum.Phone, DevicePlatformEnum.Android)]
	public partial class DataSyncActivity_Phone : DORRIVIKActivityBase
	{
		private static SolidColorConverter _colorCnv = new SolidColorConverter();

		protected override ViewLogicBase CreateViewLogic()
		{
			return new DataSyncVL();
		}
		
		/// <summary>
		/// The cast throws if base.Logic is not a DataSyncVL, so it depends on CreateViewLogic
		/// returning that type.
		/// </summary>
		protected DataSyncVL Logic
		{
			get
			{
				return (DataSyncVL) base.Logic;
			}
		}
		
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			
			// The FindViewById lookups in the other overrides can only find controls from this
			// layout once it has been set here.
			SetContentView(Resource.Layout.DataSyncView_Phone);
		}

		protected override void OnCustomizeControls()
		{
			base.OnCustomizeControls();
			
			// Each call passes a control, a translation key and a fallback text; RenderItem reuses
			// the key "DataSyncView_Status" with the same fallback for its row label.
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.DataSyncView_Caption), 
				"DataSyncView_Caption", 
				"Synchronisation");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.DataSyncView_LastSyncCaption), 
				"DataSyncView_LastSync", 
				"Last synchronisation:");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.DataSyncView_StatusCaption), 
				"DataSyncView_Status", 
				"Status:");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.DataSyncView_StatusAvailableCaption), 
				"DataSyncView_StatusAvailable", 
				"Server available");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.DataSyncView_StatusNotAvailableCaption), 
				"DataSyncView_StatusNotAvailable", 
				"Server NOT available");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.DataSyncView_SyncItemsCaption), 
				"DataSyncView_SyncItems", 
				"Prorgess:");
			UICustMgr.CustomizeElement(this, FindViewById<Button>(Resource.Id.DataSyncView_DoSyncButton), 
				"DataSyncView_DoSync", 
				"Sync now");
			UICustMgr.CustomizeElement(this, FindViewById<Button>(Resource.Id.DataSyncView_CancelButton), 
				"DataSyncView_Cancel", 
				"Cancel");
			UICustMgr.CustomizeElement(this, FindViewById<Button>(Resource.Id.DataSyncView_ContinueButton), 
				"DataSyncView_Continue", 
				"Continue");
			UICustMgr.CustomizeElement(this, FindViewById<Button>(Resource.Id.DataSyncView_LogoutButton), 
				"Global_Logout", 
				"Logout");
			UICustMgr.CustomizeElement(this, FindViewById<Button>(Resource.Id.DataSyncView_EmergencyModeButton), 
				"DataSyncView_EmergencyMode", 
				"Emergency mode");
		}
		
		protected override void OnCreateBindings()
		{
			base.OnCreateBindings();
			
			SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.DataSyncView_LongActionProgress), Logic, 
				DataSyncVL.Property_LongActionInProgress);
			SetupTextViewBinding(FindViewById<TextView>(Resource.Id.DataSyncView_ApplicationVersionInfo), 
				DORRIVIKApplication.Current, nameof(BelmerelApplicationBase.ApplicationVersionInfo));
			// Server status comes from DORRIVIKApplication.Current rather than Logic; both status
			// captions watch the same IsServerAvailable flag, and the second call adds a true
			// argument.
			SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.DataSyncView_StatusAvailableCaption), 
				DORRIVIKApplication.Current, nameof(EDKMApplication.IsServerAvailable));
			SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.DataSyncView_StatusNotAvailableCaption), 
				DORRIVIKApplication.Current, nameof(EDKMApplication.IsServerAvailable), true);
			SetupTextViewBinding(FindViewById<TextView>(Resource.Id.DataSyncView_LastSyncDate), 
				Logic, DataSyncVL.Property_LastSyncDateName);
			SetupButtonBinding(FindViewById<Button>(Resource.Id.DataSyncView_DoSyncButton), Logic.DoSyncCommand);
			SetupButtonBinding(FindViewById<Button>(Resource.Id.DataSyncView_CancelButton), Logic.CancelSyncCommand);
			SetupButtonBinding(FindViewById<Button>(Resource.Id.DataSyncView_ContinueButton), Logic.ContinueCommand);
			SetupButtonBinding(FindViewById<Button>(Resource.Id.DataSyncView_LogoutButton), Logic.LogoutCommand);
			SetupButtonBinding(FindViewById<Button>(Resource.Id.DataSyncView_EmergencyModeButton), Logic.EmergencyModeCommand);
			// RenderItem is called per entry of SyncAreaList, while the list itself is shown
			// according to DataTransferInProgress.
			SetupListViewBinding(FindViewById<ListView>(Resource.Id.DataSyncView_SyncItems), 
				Logic.SyncAreaList, RenderItem);
			SetupViewVisibilityBinding(FindViewById<ListView>(Resource.Id.DataSyncView_SyncItems), Logic, 
				DataSyncVL.Property_DataTransferInProgress);
			// The progress caption follows SyncInProgress, not DataTransferInProgress, so it can
			// be visible while the list is hidden.
			SetupTextViewBinding(FindViewById<TextView>(Resource.Id.DataSyncView_SyncItemsCaption), Logic, 
				DataSyncVL.Property_ProgressMessage);
			SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.DataSyncView_SyncItemsCaption), 
				Logic, DataSyncVL.Property_SyncInProgress);
			
			SetupStatusBarBinding();
			
		}

		/// <summary>
		/// Builds or reuses a row view for one sync area; convertView may be a row that last showed
		/// another item, so every bound control drops its old bindings before new ones are set.
		/// </summary>
		private View RenderItem(DataSyncVL.SyncArea item, int position, IEnumerable<DataSyncVL.SyncArea> items, 
			View convertView, ViewGroup parent)
		{
			// A null convertView means no row is available for reuse, so a fresh one is inflated
			// without a parent.
			var view = convertView ?? LayoutInflater.Inflate(Resource.Layout.DataSyncView_AreaItem, null);
			view.FindViewById<TextView>(Resource.Id.DataSyncView_AreaItemName).Text = item.AreaName;
				
			// Three stacked bars share the same Progress value and differ only in when they are
			// visible; Invisible keeps their layout space, unlike Gone.
			var pb = view.FindViewById<ProgressBar>(Resource.Id.DataSyncView_AreaItemSuccessProgress);
			RemoveBindings(pb);
			SetupSetterBinding(pb, item, DataSyncVL.SyncArea.Property_Self, (DataSyncVL.SyncArea area, ProgressBar pb) => 
			{
				pb.Progress = area.Progress ?? 0;
				// With TotalCount 10, DoneCount 4 and FailedCount 0 only this bar shows; with
				// FailedCount 1 it hides.
				if (area.FailedCount == 0 && area.TotalCount > area.DoneCount)
				{
					pb.Visibility = ViewStates.Visible;
				}
				else
				{
					pb.Visibility = ViewStates.Invisible;
				}
			});

			pb = view.FindViewById<ProgressBar>(Resource.Id.DataSyncView_AreaItemDoneProgress);
			RemoveBindings(pb);
			SetupSetterBinding(pb, item, DataSyncVL.SyncArea.Property_Self, (DataSyncVL.SyncArea area, ProgressBar pb) => 
			{
				pb.Progress = area.Progress ?? 0;
				// With DoneCount 10 of 10 this bar shows even if FailedCount is 2, in which case
				// the failed bar also shows.
				if (area.TotalCount == area.DoneCount)
				{
					pb.Visibility = ViewStates.Visible;
				}
				else
				{
					pb.Visibility = ViewStates.Invisible;
				}
			});

			pb = view.FindViewById<ProgressBar>(Resource.Id.DataSyncView_AreaItemFailedProgress);
			RemoveBindings(pb);
			SetupSetterBinding(pb, item, DataSyncVL.SyncArea.Property_Self, (DataSyncVL.SyncArea area, ProgressBar pb) => 
			{
				// A null Progress is drawn as 0.
				pb.Progress = area.Progress ?? 0;
				if (area.FailedCount > 0)
				{
					pb.Visibility = ViewStates.Visible;
				}
				else
				{
					pb.Visibility = ViewStates.Invisible;
				}
			});

			var tv = view.FindViewById<TextView>(Resource.Id.DataSyncView_AreaItemStatus);
			// The label is set once from the translation, with the same key and fallback as the
			// status caption in OnCustomizeControls.
			tv.Text = DORRIVIKApplication.Current.GetStringTranslation("DataSyncView_Status", "Status:");
			RemoveBindings(view);
			// The setter fires on Property_Status changes; it reads Status from the captured item
			// rather than from its status argument.
			SetupSetterBinding(view.FindViewById<TextView>(Resource.Id.DataSyncView_AreaItemStatusValue), 
				item, DataSyncVL.SyncArea.Property_Status, (string status, TextView tv) => 
				{
					tv.Text = item.Status;
				});

			return view;
		}
	}
}
