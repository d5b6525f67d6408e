/*
 * Phone screen for a user's profile: default house, station and planning type, PIN with
 * confirmation, auto-lock and auto-mode switches, and a photo. It holds no profile logic itself.
 * CreateViewLogic supplies a UserProfileVL, and OnCreateBindings binds each widget to a property
 * path or command on it, so saving, locking, photo handling and going back all run through that
 * object's commands. The three Render methods draw the rows of the house, station and
 * planning-type spinners.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using ZXing.Mobile;
using Zendanix.Belmerel.Android;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;
using System;
using System.Collections.Generic;

namespace DORRIVIK.Droid
{

    /// <summary>
    /// AdjustPan pans the window instead of resizing it when the keyboard opens, and StateUnchanged
    /// keeps the keyboard's current visibility on entry.
    /// </summary>
    [Activity(Label = "EDKMDroid.App", 
              MainLauncher = false,
              WindowSoftInputMode = SoftInput.StateUnchanged | SoftInput.AdjustPan,
              Icon = "@drawable/applogo_icon")]
	[ViewRegistration("UserProfileView", DeviceFormEnum.Phone, DevicePlatformEnum.Android)]
    public class UserProfileActivity_Phone : EDKMActivityBase
    {
	    protected override ViewLogicBase CreateViewLogic()
	    {
		    return new UserProfileVL();
	    }
	    
		/// <summary>
		/// Casts the base Logic to the type returned by CreateViewLogic; the cast holds only as
		/// long as that method keeps returning a UserProfileVL.
		/// </summary>
		protected UserProfileVL Logic
		{
			get { return (UserProfileVL)base.Logic; }
		}

        protected override void OnCreate (Bundle bundle)
        {
			base.OnCreate (bundle);
			// Inflates the layout that every FindViewById in this class reads its widgets from.
			SetContentView (Resource.Layout.view_userprofile);
        }

        protected override void OnCustomizeControls()
        {
            base.OnCustomizeControls();
		    // Each call passes a widget, a text key and a default text.
		    this.CustomizeElement(FindViewById<TextView>(Resource.Id.userprofile_DefaultHaus_Label), "UserProfileView_DefaultHaus", "Default Haus:");
		    this.CustomizeElement(FindViewById<TextView>(Resource.Id.userprofile_DefaultStation_Label), "UserProfileView_DefaultStation", "Default Station:");
		    this.CustomizeElement(FindViewById<TextView>(Resource.Id.userprofile_DefaultPlanungstyp_Label), "UserProfileView_DefaultPlanungstyp", "Default Planungstyp:");
		    this.CustomizeElement(FindViewById<TextView>(Resource.Id.userprofile_Autolock_Label), "UserProfileView_Autolock", "Autolock:");
		    this.CustomizeElement(FindViewById<TextView>(Resource.Id.userprofile_Autolock_hint), "UserProfileView_AutolockHint", "(Automatically locks when leaving application)");
		    this.CustomizeElement(FindViewById<TextView>(Resource.Id.userprofile_AutoMode_Label), "UserProfileView_Automode", "Automode:");
		    this.CustomizeElement(FindViewById<TextView>(Resource.Id.userprofile_AutoMode_hint), "UserProfileView_AutomodeHint", "(Automatically switch between Offline to OTG modes depending on network availability)");
		    this.CustomizeElement(FindViewById<TextView>(Resource.Id.userprofile_Pin_Label), "UserProfileView_PIN", "PIN:");
		    this.CustomizeElement(FindViewById<TextView>(Resource.Id.userprofile_PinVerif_Label), "UserProfileView_PINVerify", "PIN Verify:");
		    this.CustomizeElement(FindViewById<Button>(Resource.Id.userprofile_assignphoto_Button), "UserProfileView_AssignPhoto", "Assign photo");
		    this.CustomizeElement(FindViewById<Button>(Resource.Id.userprofile_clearphoto_Button), "UserProfileView_RemovePhoto", "Remove photo");
		    this.CustomizeElement(FindViewById<Button>(Resource.Id.userprofile_save_Button), "Global_Save", "Save");
		    this.CustomizeElement(FindViewById<TextView>(Resource.Id.useritemview_Version_Label), "Global_Version", "Version:");
        }

		protected override void OnCreateBindings ()
		{
			base.OnCreateBindings ();
			
			SetupTextViewBinding (FindViewById<TextView>(Resource.Id.userprofile_textView1), Logic, "CurrentCaption");
			// Unlike the other user labels, this one binds directly to the application's current
			// user object, not to Logic.
			SetupTextViewBinding (FindViewById<TextView>(Resource.Id.userprofile_maabc_Label), EDKMApplication.Current.CurrentUser.BO, "Kuerzel");
			// The time and date labels share the CurrentDateTime source; "t" and "d" are the
			// standard .NET short time and short date format strings, passed through
			// FormatConverter.
			SetupTextViewBinding (FindViewById<TextView>(Resource.Id.userprofile_Time_Label), EDKMApplication.Current, "CurrentDateTime", new FormatConverter(), "t");
			SetupTextViewBinding (FindViewById<TextView>(Resource.Id.userprofile_Date_Label), EDKMApplication.Current, "CurrentDateTime", new FormatConverter(), "d");
			
			SetupButtonBinding (FindViewById<Button>(Resource.Id.userprofile_Back_Button), Logic.GoBackCommand);			
			SetupButtonBinding (FindViewById<Button>(Resource.Id.userprofile_Lock_Button), Logic.LockCommand);
			
			// Binding paths are plain strings resolved against Logic, so renaming a property in
			// UserProfileVL stops these bindings working without a compile error.
			SetupTextViewBinding (FindViewById<TextView>(Resource.Id.useritemview_UserKuerzel_Label), Logic, "CurrentUser.BO.Kuerzel");
			SetupTextViewBinding (FindViewById<TextView>(Resource.Id.useritemview_UserName_Label), Logic, "CurrentUser.BO.Name");
			SetupTextViewBinding (FindViewById<TextView>(Resource.Id.useritemview_UserVorname_Label), Logic, "CurrentUser.BO.Vorname");
			
			SetupTextViewBinding (FindViewById<TextView>(Resource.Id.userprofile_errorMessage_Label), Logic, "ErrorMessage");
						
			SetupButtonBinding (FindViewById<Button>(Resource.Id.userprofile_save_Button), Logic.SaveCommand);
			SetupButtonBinding (FindViewById<Button>(Resource.Id.userprofile_assignphoto_Button), Logic.AssignPhotoCommand);
			SetupButtonBinding (FindViewById<Button>(Resource.Id.userprofile_clearphoto_Button), Logic.ClearPhotoCommand);
			
			// Each spinner gets its item list from Logic, a render callback, and the Logic
			// property that holds the selected item.
			SetupSpinnerBinding<HausBO> (FindViewById<Spinner>(Resource.Id.userprofile_DefaultHaus_Picker), 
				Logic.HausList,
				RenderHausItem,
				Logic,
				"CurrentHaus");			

			// Station items come from FilteredStationList rather than from a full station list.
			SetupSpinnerBinding<StationBO> (FindViewById<Spinner>(Resource.Id.userprofile_DefaultStation_Picker), 
				Logic.FilteredStationList,
				RenderStationItem,
				Logic,
				"CurrentStation");			

			SetupSpinnerBinding<LookUpItemBO> (FindViewById<Spinner>(Resource.Id.userprofile_DefaultPlanungstyp_Picker), 
				Logic.PlanungTypList,
				RenderPPItem,
				Logic,
				"CurrentPT");
				
			// The PIN field binds into the user object's PIN, while the confirmation field binds
			// to PinVerify on Logic, not to the user object.
			SetupEditTextBinding(this.FindViewById <EditText>(Resource.Id.userprofile_Pin_Input), Logic, "CurrentUser.BO.PIN");			
			SetupEditTextBinding(this.FindViewById <EditText>(Resource.Id.userprofile_PinVerif_Input), Logic, "PinVerify");
			
			SetupSwitchBinding(this.FindViewById<Switch>(Resource.Id.switch_auto_lock), Logic, "CurrentUser.BO.AutoLock");
			SetupSwitchBinding(this.FindViewById<Switch>(Resource.Id.switch_auto_mode), Logic, "CurrentUser.BO.AutoMode");
			
			SetupStatusBarBinding();
			// The progress bar's visibility follows LongActionInProgress on Logic.
			SetupViewVisibilityBinding((View)FindViewById<ProgressBar>(Resource.Id.pb_long_action_indicator), Logic, "LongActionInProgress");
		}
		
		/// <summary>
		/// Reuses the recycled row view when the spinner supplies one and inflates
		/// ddl_spinner_dropdown only when convertView is null. A null item gets empty text, so a
		/// recycled row does not keep an earlier house name.
		/// </summary>
		View RenderHausItem(HausBO item, int position, IEnumerable<HausBO> items, View convertView, ViewGroup parent)
		{
			if(convertView == null) {
				convertView = LayoutInflater.Inflate(Resource.Layout.ddl_spinner_dropdown, null);
			}
			if (item != null)
			{
				convertView.FindViewById<TextView>(Resource.Id.tv_Value).Text = item.BO.Name;
			}
			else
			{
				convertView.FindViewById<TextView>(Resource.Id.tv_Value).Text = string.Empty;
			}
			return convertView;
		}
		
		/// <summary>
		/// Same pattern as RenderHausItem, showing the station's BO.Name.
		/// </summary>
		View RenderStationItem(StationBO item, int position, IEnumerable<StationBO> items, View convertView, ViewGroup parent)
		{
			if(convertView == null) {
				convertView = LayoutInflater.Inflate(Resource.Layout.ddl_spinner_dropdown, null);
			}
			if (item != null)
			{
				convertView.FindViewById<TextView>(Resource.Id.tv_Value).Text = item.BO.Name;
			}
			else
			{
				convertView.FindViewById<TextView>(Resource.Id.tv_Value).Text = string.Empty;
			}
			return convertView;
		}
        
		/// <summary>
		/// Same pattern, but planning-type lookup items show BO.Bezeichnung rather than a Name.
		/// </summary>
		View RenderPPItem(LookUpItemBO item, int position, IEnumerable<LookUpItemBO> items, View convertView, ViewGroup parent)
		{
			if(convertView == null) {
				convertView = LayoutInflater.Inflate(Resource.Layout.ddl_spinner_dropdown, null);
			}
			if (item != null)
			{
				convertView.FindViewById<TextView>(Resource.Id.tv_Value).Text = item.BO.Bezeichnung;
			}
			else
			{
				convertView.FindViewById<TextView>(Resource.Id.tv_Value).Text = string.Empty;
			}
			return convertView;
		}
    }
}
