/*
 * Shows an Android edit form for an external document record held in the view logic's
 * CurrentEXTDOK: a document date and time, an end ("Bis") date and time, a category, a disposition
 * type, a file reference and a remark. The overrides supply the base fragment with its logic
 * object and inflated layout, label customization, and data bindings. Each date-time value is
 * split across a date field and a time field. Tapping one opens a native picker, whose callback
 * writes only the date or time part back to the logic, and setter bindings reformat both fields
 * from the bound value. Save, cancel and the file buttons are bound to commands on the logic.
 */
#region Using directives

using System;

using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using Android.Views;
using Android.App;

using Zendanix.Belmerel.Shared;
using AndroidX.Fragment.App;
using DORRIVIK.Shared;
using Zendanix.Belmerel;
using System.Xml.Serialization;
using System.ComponentModel;

#endregion

namespace DORRIVIK.Droid
{
    [Activity(Label = "EDKMDroid.App", MainLauncher = false, Icon = "@drawable/applogo_icon", WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateUnchanged)]
    [ViewRegistration("EXTDOC_EDIT", Zendanix.Belmerel.Shared.DeviceFormEnum.All, Zendanix.Belmerel.Shared.DevicePlatformEnum.All)]
    public class ExtDokumentEditFragment : EDKMFragmentBase
    {
    		/// <summary>
    		/// Shared by the four date and time setter bindings below, which pass "date" or "time"
    		/// to choose which part of the value is shown.
    		/// </summary>
    		private static Zendanix.Belmerel.Shared.DateTimeConverter _dateTimeCnv = new Zendanix.Belmerel.Shared.DateTimeConverter();
    		private static Zendanix.Belmerel.Shared.DecimalToStringConverter _decimalCnv = new Zendanix.Belmerel.Shared.DecimalToStringConverter();
    		private static Zendanix.Belmerel.Shared.IntToBoolConverter _intToBoolCnv = new Zendanix.Belmerel.Shared.IntToBoolConverter();
    		private static DORRIVIK.Shared.FachPersonNameConverter _fachPersonNameCnv = new DORRIVIK.Shared.FachPersonNameConverter();

            /// <summary>
            /// The object returned here is what the Logic property casts base.Logic back to.
            /// </summary>
            protected override ViewLogicBase CreateViewLogic()
            {
                return new DORRIVIK.Shared.VL.ExtDokumentEditVL();
            }
            
    		/// <summary>
    		/// The cast throws InvalidCastException if base.Logic is not an ExtDokumentEditVL, so
    		/// it relies on CreateViewLogic returning that type.
    		/// </summary>
    		protected DORRIVIK.Shared.VL.ExtDokumentEditVL Logic
    		{
    			get { return (DORRIVIK.Shared.VL.ExtDokumentEditVL)base.Logic; }
    		}
    		
    		override protected View OnCreateRootView (LayoutInflater inflater, ViewGroup container)
    		{
    			// Passing null as the parent means the root view's layout parameters are not
    			// resolved against the container.
    			return inflater.Inflate (Resource.Layout.edit_ext_dokument_layout, null);
    		}
    		
    		override protected void OnCustomizeControls()
    		{
    			base.OnCustomizeControls();
    			
    			// Each call takes a text key and a fallback label (or null for input controls),
    			// the "DokumentDialog" group and an element name. The date and time fields of one
    			// value share an element name ("dtVon" or "dteBis").
    			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblVon), "ExtDokumentEditView_Datum", "Date:", "DokumentDialog", "lblVon", null, false, false);
    			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.btnVon), null, null, "DokumentDialog", "dtVon", null, false, false);
    			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.dtVon), null, null, "DokumentDialog", "dtVon", null, false, false);
    			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.cdotLabel1), "ExtDokumentEditView_Bis", "Bis:", "DokumentDialog", "cdotLabel1", null, false, false);
    			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.btnBis), null, null, "DokumentDialog", "dteBis", null, false, false);
    			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.dteBis), null, null, "DokumentDialog", "dteBis", null, false, false);

    			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.doktyp), "ExtDokumentEditView_Doktyp", "Doktyp:", "DokumentDialog", "lblTerminkat", null, false, false);
    			UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.spnDoktyp), null, null, "DokumentDialog", "cbDokumentTyp", null, false, false);
    			// The category spinner is made non-interactive in three ways, so it only displays
    			// the category bound below. It is also left out of the ReadOnlyFS enabled
    			// bindings, so it stays disabled in every state.
    			FindViewById<Spinner>(Resource.Id.spnDoktyp).Enabled = false;
    			FindViewById<Spinner>(Resource.Id.spnDoktyp).Clickable = false;
    			FindViewById<Spinner>(Resource.Id.spnDoktyp).Focusable = false;

    			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.verfugung), "ExtDokumentEditView_Verfugungstyp", "Verfugungstyp:", "DokumentDialog", "_lblVerfugung", null, false, false);
    			UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.verfugungspinner), null, null, "DokumentDialog", "_cbVerfigungtyp", null, false, false);

    			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.edokument), "ExtDokumentEditView_Dokument", "Datei:", "DokumentDialog", "lblVorname", null, false, false);
    			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbDateiReferenz), null, null, "DokumentDialog", "tbDateiReferenz", null, false, false);
    			UICustMgr.CustomizeElement(this, FindViewById<Button>(Resource.Id.btnSelecteDokument), null, null, "DokumentDialog", "tbDateiReferenz", null, false, false);

    			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblReanimation), "ExtDokumentEditView_DokumentUrsprung", "Bemerkung:", "DokumentDialog", "tbReanimation", null, false, false);
    			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbReanimation), null, null, "DokumentDialog", "tbReanimation", null, false, false);
    		}
    		
    		override protected void OnCreateBindings()
    		{
    			base.OnCreateBindings();
    			
    			// The progress bar is visible while the logic reports LongActionInProgress.
    			SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.pbLongAction), Logic, "LongActionInProgress");
    			
    			SetupButtonBinding(FindViewById<Button>(Resource.Id.btnCancelUpdate), Logic.GoBackCommand);
    			SetupButtonBinding(FindViewById<Button>(Resource.Id.btnUpdate), Logic.SaveCommand);
    			
    			EditText datumEditText = FindViewById<EditText>(Resource.Id.btnVon);
    			
    			datumEditText.Click += delegate
                {
    				// Android's DatePickerDialog uses zero-based months, hence Month - 1 (March,
    				// 3, opens as 2). DokumentDatum.Value throws if the date is null, so this
    				// handler expects the record to already carry a document date.
    				new DatePickerDialog(Activity, OnDateSet, Logic.CurrentEXTDOK.DokumentDatum.Value.Year, Logic.CurrentEXTDOK.DokumentDatum.Value.Month - 1, Logic.CurrentEXTDOK.DokumentDatum.Value.Day).Show();
                }; 
    			
    			// The date field and the time field both bind to DokumentDatum, so any change to
    			// it refreshes both texts, each formatted for its own part.
    			SetupSetterBinding<DateTimeOffset?, EditText>(datumEditText, Logic, "CurrentEXTDOK.BO.DokumentDatum", delegate(DateTimeOffset? datum, EditText et)
    			                                              {
    			                                              	et.Text = _dateTimeCnv.Convert(datum, "date", null);
    			                                              });
    			
    			EditText planerTimeEditText = FindViewById<EditText>(Resource.Id.dtVon);
    			
    			planerTimeEditText.Click += delegate
                {
    				// The final true argument opens the picker in 24-hour mode. Like the date
    				// handler, it reads DokumentDatum.Value without a null check.
    				new TimePickerDialog(Activity, OnTimeSet, Logic.CurrentEXTDOK.DokumentDatum.Value.Hour, Logic.CurrentEXTDOK.DokumentDatum.Value.Minute, true).Show();
                }; 
    			
    			SetupSetterBinding<DateTimeOffset?, EditText>(planerTimeEditText, Logic, "CurrentEXTDOK.BO.DokumentDatum", delegate(DateTimeOffset? datum, EditText et)
    			                                              {
    			                                              	et.Text = _dateTimeCnv.Convert(datum, "time", null);
    			                                              });
    			
    			EditText bisdatumEditText = FindViewById<EditText>(Resource.Id.btnBis);
    			
    			bisdatumEditText.Click += delegate
                {
    				// When no end date is set, the picker opens on the current local date and time
    				// instead of failing.
    				DateTime tmpDate= new DateTime(DateTime.Now.Ticks);
    				if(Logic.CurrentEXTDOK.BisDatum != null)
    				{
    					tmpDate = Logic.CurrentEXTDOK.BisDatum.Value.DateTime;
    				}
    				// Same zero-based month adjustment as the document date picker.
    				new DatePickerDialog(Activity, OnErledigtDateSet, tmpDate.Year, tmpDate.Month - 1, tmpDate.Day).Show();
                }; 
    			
    			// Both end fields bind to BO.Bis, so picking either part refreshes both displayed
    			// texts.
    			SetupSetterBinding<DateTimeOffset?, EditText>(bisdatumEditText, Logic, "CurrentEXTDOK.BO.Bis", delegate(DateTimeOffset? datum, EditText et)
    			                                              {
    			                                              	et.Text = _dateTimeCnv.Convert(datum, "date", null);
    			                                              });
    			
    			EditText erledigtTimeEditText = FindViewById<EditText>(Resource.Id.dteBis);
    			
    			erledigtTimeEditText.Click += delegate
                {
    				// This handler checks BO.Bis, while the end-date handler checks BisDatum, and
    				// it falls back to the current time when BO.Bis is null.
    				DateTime tmpDate= new DateTime(DateTime.Now.Ticks);
    				if(Logic.CurrentEXTDOK.BO.Bis != null)
    				{
    					tmpDate = Logic.CurrentEXTDOK.BO.Bis.Value.DateTime;
    				}
    				new TimePickerDialog(Activity, OnErledigtTimeSet, tmpDate.Hour, tmpDate.Minute, true).Show();
                }; 
    			
    			SetupSetterBinding<DateTimeOffset?, EditText>(erledigtTimeEditText, Logic, "CurrentEXTDOK.BO.Bis", delegate(DateTimeOffset? datum, EditText et)
    			                                              {
    			                                              	et.Text = _dateTimeCnv.Convert(datum, "time", null);
    			                                              });
    			
    			// The trailing true is passed to both spinner lookups. The selected item maps to
    			// the category or disposition type ID on the business object.
    			SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.spnDoktyp), Logic.DokumentKategorieList, Logic, "CurrentEXTDOK.BO.DokumentKategorieID", true);
    			SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.verfugungspinner), Logic.VerfugungTypList, Logic, "CurrentEXTDOK.BO.VerfugungTypID", true);
    			
    			// Two-way text binding of the file reference name. The pick, capture and launch
    			// buttons below act on it through logic commands.
    			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbDateiReferenz), Logic, "CurrentEXTDOK.BO.DokumentName");
    			
    			SetupButtonBinding(FindViewById<Button>(Resource.Id.btnSelecteDokument), Logic.PickFileCommand);
    			SetupButtonBinding(FindViewById<Button>(Resource.Id.btnCaptureDokumentPhoto), Logic.CapturePhotoCommand);
    			SetupButtonBinding(FindViewById<Button>(Resource.Id.btnLaunchDocumentFile), Logic.LaunchFileCommand);
    			
    			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbReanimation), Logic, "CurrentEXTDOK.BO.DokumentUrsprung");
    			
    			// The date, time, disposition and remark controls follow ReadOnlyFS.Enabled. The
    			// file reference field and the category spinner are not bound here.
    			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.btnVon), Logic, "ReadOnlyFS.Enabled", true);  
    			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.dtVon), Logic, "ReadOnlyFS.Enabled", true);
    			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.btnBis), Logic, "ReadOnlyFS.Enabled", true);
    			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.dteBis), Logic, "ReadOnlyFS.Enabled", true); 
    			SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.verfugungspinner), Logic, "ReadOnlyFS.Enabled", true);
    			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbReanimation), Logic, "ReadOnlyFS.Enabled", true);
    			
    			// The disposition spinner and its label share one visibility source, so they are
    			// hidden or shown together.
    			SetupViewVisibilityBinding(FindViewById<Spinner>(Resource.Id.verfugungspinner), Logic, "VerfugungFS.Visible");
    			SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.verfugung), Logic, "VerfugungFS.Visible");
    			
    		}
    		
    		/// <summary>
    		/// Writes only the date part. How it merges with the existing time is up to the
    		/// DokumentDate setter in the logic.
    		/// </summary>
    		private void OnDateSet(Object sender, DatePickerDialog.DateSetEventArgs e)
    		{
    			Logic.CurrentEXTDOK.DokumentDate=e.Date;
    		}
    		
    		/// <summary>
    		/// Seconds are always set to zero, so picking 14:30 stores 14:30:00.
    		/// </summary>
    		private void OnTimeSet(Object sender, TimePickerDialog.TimeSetEventArgs e)
    		{
    			Logic.CurrentEXTDOK.DokumentTime =new TimeSpan(e.HourOfDay, e.Minute, 0);
    		}
    		
    		/// <summary>
    		/// The end-date counterpart of OnDateSet, writing BisDate.
    		/// </summary>
    		private void OnErledigtDateSet(Object sender, DatePickerDialog.DateSetEventArgs e)
    		{
    			Logic.CurrentEXTDOK.BisDate=e.Date;
    		}
    		
    		/// <summary>
    		/// Builds the end time the same way as OnTimeSet, with seconds zeroed, and writes it to
    		/// BisTime.
    		/// </summary>
    		private void OnErledigtTimeSet(Object sender, TimePickerDialog.TimeSetEventArgs e)
    		{
    			Logic.CurrentEXTDOK.BisTime =new TimeSpan(e.HourOfDay, e.Minute, 0);
    		}
    		
    }
}
