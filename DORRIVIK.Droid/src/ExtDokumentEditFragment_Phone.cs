/*
 * Builds the phone edit screen for one external document and binds its date and time fields, two
 * lookup spinners, the file name and the remark text to the document held by ExtDokumentEditVL.
 * Tapping a date or time field opens an Android picker. The picker's callback writes only the date
 * part or only the time part back to Logic.CurrentEXTDOK. Setter bindings on the BO's
 * DokumentDatum and Bis paths fill the text of each pair of fields through the shared
 * DateTimeConverter. ReadOnlyFS.Enabled switches the editable controls on and off, and
 * VerfugungFS.Visible shows or hides the Verfugung label and spinner together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Zendanix.Belmerel.Mobile;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Droid;
using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;
using Java.Util;
namespace DORRIVIK.Droid
{
	/// <summary>
	/// Registered under the key EXTDOC_EDIT for phone-form Android devices; AdjustPan pans the
	/// window to keep the focused field visible when the soft keyboard opens instead of resizing
	/// the layout.
	/// </summary>
	[Activity(Label = "EDKMDroid.App", Icon = "@drawable/applogo_icon", MainLauncher=false, WindowSoftInputMode= Android.Views.SoftInput.AdjustPan | Android.Views.SoftInput.StateUnchanged)]
	[ViewRegistration("EXTDOC_EDIT", DeviceFormEnum.Phone, DevicePlatformEnum.Android)]
	public class ExtDokumentEditFragment_Phone : EDKMFragmentBase
	{
    
		#region (CreateViewLogic) CreateViewLogic
		/// <summary>
		/// Supplies the view logic instance that the Logic property below casts back to its
		/// concrete type.
		/// </summary>
		protected override ViewLogicBase CreateViewLogic()
		{
		
        return new ExtDokumentEditVL();
    
	}
		#endregion
		
 
 
  protected new ExtDokumentEditVL Logic {
	get
	{
	  
	  // Going through object lets the cast compile for any base type; it throws
	  // InvalidCastException if base.Logic is not an ExtDokumentEditVL, which CreateViewLogic
	  // provides.
	  return (ExtDokumentEditVL) (object)base.Logic;
    
	}
	
  }
		#region (CreateConvertersForPropRefs) CreateConvertersForPropRefs
		/// <summary>
		/// Static, so one converter is shared by every instance of this fragment; the bindings
		/// below pass "date" or "time" to pick which half of a value to show.
		/// </summary>
		private static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
		private static DecimalToStringConverter _decimalCnv = new DecimalToStringConverter();
		private static IntToBoolConverter _intToBoolCnv = new IntToBoolConverter();
		private static FachPersonNameConverter _fachPersonNameCnv = new FachPersonNameConverter();

		#endregion
		#region (CreateView) CreateView
        /// <summary>
        /// create the actually bound view (derived from DroidFragmenBE)
        /// </summary>
        /// <param name="inflater"></param>
        /// <param name="container"></param>
        /// <returns></returns>
        protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
        {
	        // With a null root the view comes back unattached, and the layout_ attributes of the
	        // layout's root element are dropped because they need a parent to resolve.
	        return inflater.Inflate(Resource.Layout.ExtDokumentEditFragment_Phone, null);
        }
		#endregion
		#region (CreateBindings) CreateBindings

    /// <summary>
    /// customize all UI controls
    /// </summary>
    protected override void OnCustomizeControls()
    {
      base.OnCustomizeControls();
      
          // Labels pass a text key and a fallback caption; the input controls pass null for both
          // and carry only the form and element names.
          UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblVon), "ExtDokumentEditView_Datum", "Date:", "DokumentDialog", "lblVon", null, false, false);
          UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.dtVon), null, null, "DokumentDialog", "dtVon", null, false, false);
          
          // The time half of the start value is registered under the date field's element name, as
          // dtTime2 is under dteBis.
          UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.dtTime1), null, null, "DokumentDialog", "dtVon", null, false, false);
          
          UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.cdotLabel1), "ExtDokumentEditView_Bis", "Bis:", "DokumentDialog", "cdotLabel1", null, false, false);
          UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.dteBis), null, null, "DokumentDialog", "dteBis", null, false, false);
          
          UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.dtTime2), null, null, "DokumentDialog", "dteBis", null, false, false);
          
          UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblTerminkat), "ExtDokumentEditView_Doktyp", "Doktyp:", "DokumentDialog", "lblTerminkat", null, false, false);
          UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbDokumentTyp), null, null, "DokumentDialog", "cbDokumentTyp", null, false, false);
          // The document type can be shown but never changed here; unlike the Verfugung spinner,
          // it has no binding to ReadOnlyFS.
          FindViewById<Spinner>(Resource.Id.cbDokumentTyp).Enabled = false;
          FindViewById<Spinner>(Resource.Id.cbDokumentTyp).Clickable = false;
          FindViewById<Spinner>(Resource.Id.cbDokumentTyp).Focusable = false;

          UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id._lblVerfugung), "ExtDokumentEditView_Verfugungstyp", "Verfugungstyp:", "DokumentDialog", "_lblVerfugung", null, false, false);
          UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id._cbVerfigungtyp), null, null, "DokumentDialog", "_cbVerfigungtyp", null, false, false);

          UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblVorname), "ExtDokumentEditView_Dokument", "Datei:", "DokumentDialog", "lblVorname", null, false, false);
          UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbDateiReferenz), null, null, "DokumentDialog", "tbDateiReferenz", null, false, false);
          // The file picker button is registered under the file name field's element name, so it
          // is customized together with that field.
          UICustMgr.CustomizeElement(this, FindViewById<Button>(Resource.Id.btnStaff), null, null, "DokumentDialog", "tbDateiReferenz", null, false, false);

          // Caption and remark field share the element name tbReanimation.
          UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.cdotCaption3), "ExtDokumentEditView_DokumentUrsprung", "Bemerkung:", "DokumentDialog", "tbReanimation", null, false, false);
          UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbCrewRestricted), null, null, "DokumentDialog", "tbReanimation", null, false, false);
    }

    protected override void OnCreateBindings()
    {
      base.OnCreateBindings();
      

          SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.ctlLongActionOverlay), Logic, "LongActionInProgress");
          SetupButtonBinding(FindViewById<Button>(Resource.Id.btnCancel), Logic.GoBackCommand);
          SetupButtonBinding(FindViewById<Button>(Resource.Id.btnSave), Logic.SaveCommand);
          // DatePickerDialog counts months from zero, so a document dated in March (Month 3) opens
          // the picker at index 2; DokumentDatum must hold a value when the field is tapped, since
          // .Value is read without a check.
          FindViewById<EditText>(Resource.Id.dtVon).Click += (sender, e) => { new DatePickerDialog((Activity as Context), OnDateSet, Logic.CurrentEXTDOK.DokumentDatum.Value.Year, Logic.CurrentEXTDOK.DokumentDatum.Value.Month - 1, Logic.CurrentEXTDOK.DokumentDatum.Value.Day).Show(); };
          // This field and dtTime1 are bound to the same DokumentDatum value and differ only in
          // the converter parameter, so each shows its own half of one DateTimeOffset.
          SetupSetterBinding(FindViewById<EditText>(Resource.Id.dtVon), Logic, "CurrentEXTDOK.BO.DokumentDatum", (DateTimeOffset? datum, EditText et) => et.Text = _dateTimeCnv.Convert(datum, "date", null));
          
          // The final true selects the 24-hour picker layout.
          FindViewById<EditText>(Resource.Id.dtTime1).Click += (sender, e) => { new TimePickerDialog((Activity as Context), OnTimeSet, Logic.CurrentEXTDOK.DokumentDatum.Value.Hour, Logic.CurrentEXTDOK.DokumentDatum.Value.Minute, true).Show(); };
          SetupSetterBinding(FindViewById<EditText>(Resource.Id.dtTime1), Logic, "CurrentEXTDOK.BO.DokumentDatum", (DateTimeOffset? datum, EditText et) => et.Text = _dateTimeCnv.Convert(datum, "time", null));
          
          // Unlike the start date, the end date is optional: when BisDatum is null the picker
          // opens on today.
          FindViewById<EditText>(Resource.Id.dteBis).Click += (sender, e) => { var currentTime = DateTime.Now; if (Logic.CurrentEXTDOK.BisDatum != null) currentTime = Logic.CurrentEXTDOK.BisDatum.Value.DateTime; new DatePickerDialog((Activity as Context), OnErledigtDateSet, currentTime.Year, currentTime.Month - 1, currentTime.Day).Show(); };
          SetupSetterBinding(FindViewById<EditText>(Resource.Id.dteBis), Logic, "CurrentEXTDOK.BO.Bis", (DateTimeOffset? datum, EditText et) => et.Text = _dateTimeCnv.Convert(datum, "date", null));
          
          // Falls back to the current clock time when no end value is set yet.
          FindViewById<EditText>(Resource.Id.dtTime2).Click += (sender, e) => { var currentTime = DateTime.Now; if (Logic.CurrentEXTDOK.BO.Bis != null) currentTime = Logic.CurrentEXTDOK.BO.Bis.Value.DateTime; new TimePickerDialog((Activity as Context), OnErledigtTimeSet, currentTime.Hour, currentTime.Minute, true).Show(); };
          SetupSetterBinding(FindViewById<EditText>(Resource.Id.dtTime2), Logic, "CurrentEXTDOK.BO.Bis", (DateTimeOffset? datum, EditText et) => et.Text = _dateTimeCnv.Convert(datum, "time", null));
          
          // Each spinner lists the entries of a lookup list and writes the selected entry's ID
          // into the BO.
          SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbDokumentTyp), Logic.DokumentKategorieList, Logic, "CurrentEXTDOK.BO.DokumentKategorieID");
          SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id._cbVerfigungtyp), Logic.VerfugungTypList, Logic, "CurrentEXTDOK.BO.VerfugungTypID");

          SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbDateiReferenz), Logic, "CurrentEXTDOK.BO.DokumentName");
          SetupButtonBinding(FindViewById<Button>(Resource.Id.btnStaff), Logic.PickFileCommand);
          SetupButtonBinding(FindViewById<Button>(Resource.Id.btnCamera), Logic.CapturePhotoCommand);
          SetupButtonBinding(FindViewById<Button>(Resource.Id.btnHinzufugen), Logic.LaunchFileCommand);
          SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbCrewRestricted), Logic, "CurrentEXTDOK.BO.DokumentUrsprung");

          // Only these six editors follow ReadOnlyFS; the file name field and the read-only type
          // spinner are not bound to it.
          SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.dtVon), Logic, "ReadOnlyFS.Enabled", true);
          SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.dtTime1), Logic, "ReadOnlyFS.Enabled", true);
          SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.dteBis), Logic, "ReadOnlyFS.Enabled", true);
          SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.dtTime2), Logic, "ReadOnlyFS.Enabled", true);
          SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id._cbVerfigungtyp), Logic, "ReadOnlyFS.Enabled", true);
          SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbCrewRestricted), Logic, "ReadOnlyFS.Enabled", true);

          // Label and spinner are bound to the same flag so they appear and disappear as a pair.
          SetupViewVisibilityBinding(FindViewById<Spinner>(Resource.Id._cbVerfigungtyp), Logic, "VerfugungFS.Visible");
          SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id._lblVerfugung), Logic, "VerfugungFS.Visible");
    }
    
    private void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
    {
          // e.Date already turns the picker's zero-based month back into a DateTime; only the date
          // part is handed over, and the time part is set separately through DokumentTime.
          Logic.CurrentEXTDOK.DokumentDate = e.Date;
    }
    
    private void OnTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
    {
          // Seconds are set to zero because the picker only offers hours and minutes.
          Logic.CurrentEXTDOK.DokumentTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
    }
    
    private void OnErledigtDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
    {
          // Same split as the start value, applied to the end value.
          Logic.CurrentEXTDOK.BisDate = e.Date;
    }
    
    private void OnErledigtTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
    {
          Logic.CurrentEXTDOK.BisTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
    }
    
    private View RenderComboItem(object item, int position, IEnumerable<object> items, View convertView, ViewGroup parent)
    {
      var text = String.Empty;
      // A recycled row view is reused when the list passes one, so the layout is inflated only for
      // new rows.
      View ret = convertView ?? Activity.LayoutInflater.Inflate(Resource.Layout.ListViewItem_ComboBoxContent, null);
      if (item != null)
      {
        if(item.GetType() == typeof(LookUpItemBO))
          text = ((LookUpItemBO)item).BO.Bezeichnung;
        if(item.GetType() == typeof(LookUpItemBO))
          text = ((LookUpItemBO)item).BO.Bezeichnung;
      }
      // A null item, or any item that is not a LookUpItemBO, renders as empty text.
      ret.FindViewById<TextView>(Resource.Id.cdotGrid1).Text = text;

      return ret;
    }
		#endregion
	}
}
