/*
 * Builds the Android edit screen for one Pflegebericht entry and ties each of its controls to the
 * shared PflegeberichtEditVL view logic. The base class first asks CreateViewLogic for the logic,
 * then inflates the layout through OnCreateRootView, and then calls OnCustomizeControls and
 * OnCreateBindings. Nearly every field is bound by a property path under CurrentPB or
 * CurrentPB.BO, so values move between widgets and the logic through those bindings rather than
 * through code here. The event date and time are the exception: their text boxes open native
 * picker dialogs whose callbacks write straight into CurrentPB.
 */
using System;
using System.Linq;
using System.Text;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.App;
using Zendanix.Belmerel.Android;
using DORRIVIK.Shared;
using Zendanix.Belmerel.Shared;
using AndroidX.Fragment.App;
using DORRIVIK.Localizations;

namespace DORRIVIK.Droid
{
	/// <summary>
	/// The view key passed here is how this screen is registered, for all device forms and
	/// platforms; SoftInput.AdjustPan pans the window rather than resizing it when the keyboard
	/// opens.
	/// </summary>
	[ViewRegistration("PFLEGEBERICHT_EDIT", (DeviceFormEnum.All), DevicePlatformEnum.All)]
	[Activity(Label = "DORRIVIKDroid.App", MainLauncher = false, Icon = "@drawable/applogo_icon"
, WindowSoftInputMode=Android.Views.SoftInput.StateUnchanged | Android.Views.SoftInput.AdjustPan
)]
	public class PflegeberichtEditFragment : DORRIVIKFragmentBase
	{
    /// <summary>
    /// Supplies the view logic that the base class stores and later hands back through base.Logic,
    /// which the Logic property below depends on.
    /// </summary>
    protected override ViewLogicBase CreateViewLogic()
		{
			return new DORRIVIK.Shared.VL.PflegeberichtEditVL();
		}

    /// <summary>
    /// Casts base.Logic to the concrete type; this works because CreateViewLogic above always
    /// returns a PflegeberichtEditVL.
    /// </summary>
    protected DORRIVIK.Shared.VL.PflegeberichtEditVL Logic
    {
      get { return (DORRIVIK.Shared.VL.PflegeberichtEditVL)base.Logic; }
    }

		/// <summary>
		/// Static, so one converter of each kind is shared by every instance of this fragment; the
		/// binding lambdas and calls below reuse them instead of creating new ones.
		/// </summary>
		private static Zendanix.Belmerel.Shared.DateTimeConverter _dateTimeCnv = new Zendanix.Belmerel.Shared.DateTimeConverter();
		private static Zendanix.Belmerel.Shared.DecimalToStringConverter _decimalCnv = new Zendanix.Belmerel.Shared.DecimalToStringConverter();
		private static Zendanix.Belmerel.Shared.IntToBoolConverter _intToBoolCnv = new Zendanix.Belmerel.Shared.IntToBoolConverter();

		/// <summary>
		/// Inflates with a null root, so the layout's own root parameters are not applied against a
		/// parent at this point.
		/// </summary>
		protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
		{
			return inflater.Inflate(Resource.Layout.PflegeberichtEditFragment, null);
		}

    /// <summary>
    /// Calls the base customization first, then registers each label and input with UICustMgr under
    /// the same screen name, PflegeberichtReserveMedDialog.
    /// </summary>
    protected override void OnCustomizeControls()
		{
			base.OnCustomizeControls();

            // Label entries pass a text key plus a fallback text, while input entries pass null
            // for both and only name their element.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.PflegeberichtEditView_Datumlbl), "InjektionEditView_Datum", "Date:", "PflegeberichtReserveMedDialog", "lblDatum");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.PflegeberichtEditView_Datumtb), null, null, "PflegeberichtReserveMedDialog", "dtDatum");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.TextView3), "PflegeberichtEditView_EreignisDatum", "Event date:", "PflegeberichtReserveMedDialog", "cdotLabel2");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.PflegeberichtEditView_EreignisDatumDatec), null, null, "PflegeberichtReserveMedDialog", "_datumEreignis");
            // The date box above and this time box share the element name _datumEreignis, so both
            // are customized as one element.
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.PflegeberichtEditView_EreignisTimetb), null, null, "PflegeberichtReserveMedDialog", "_datumEreignis");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.TextView10), "PflegeberichtEditView_Event", "Event:", "PflegeberichtReserveMedDialog", "lblEreignis");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.PflegeberichtEditView_Eventtb), null, null, "PflegeberichtReserveMedDialog", "cbEreignis");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.TextView8), "PflegeberichtEditView_EventKomment", "Event comment:", "PflegeberichtReserveMedDialog", "lblEreignisKomm");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.PflegeberichtEditView_EventKommtb), null, null, "PflegeberichtReserveMedDialog", "tbEreignisKomm");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.PflegeberichtEditView_Aktionlbl), "PflegeberichtEditView_Aktion", "Action:", "PflegeberichtReserveMedDialog", "lblAktion");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.PflegeberichtEditView_Aktiontb), null, null, "PflegeberichtReserveMedDialog", "cbAktion");
            // The action edit button shares the element name cbAktion with its spinner; the same
            // sharing happens for the remedy box and its edit and clear buttons.
            UICustMgr.CustomizeElement(this, FindViewById<Button>(Resource.Id.PflegeberichtEditView_AktiontbEdit), null, null, "PflegeberichtReserveMedDialog", "cbAktion");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.PflegeberichtEditView_AktionKommlbl), "PflegeberichtEditView_AktionKomment", "Action comment:", "PflegeberichtReserveMedDialog", "lblAktionKomm");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.PflegeberichtEditView_AktionKommtb), null, null, "PflegeberichtReserveMedDialog", "tbAktionKomm");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.TextView27), "PflegeberichtEditView_Pflegemass", "Remedy:", "PflegeberichtReserveMedDialog", "label1");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.PflegeberichtEditView_Pflegemasstb), null, null, "PflegeberichtReserveMedDialog", "cbPflegemassnahme");
            UICustMgr.CustomizeElement(this, FindViewById<Button>(Resource.Id.PflegeberichtEditView_PflegemasstbEdit), null, null, "PflegeberichtReserveMedDialog", "cbPflegemassnahme");
            UICustMgr.CustomizeElement(this, FindViewById<Button>(Resource.Id.cbAbwesendReason_btnClear), null, null, "PflegeberichtReserveMedDialog", "cbPflegemassnahme");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.PflegeberichtEditView_Massnahmelbl), "PflegeberichtEditView_PflegemassMins", "Min:", "PflegeberichtReserveMedDialog", "label2");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.PflegeberichtEditView_Massnahmetb), null, null, "PflegeberichtReserveMedDialog", "numMassnahme");
            // The minutes field is given the numbers 0, 300, 1 and 0 together with the same label
            // key and element name as its label on the line above.
            SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.PflegeberichtEditView_Massnahmetb),0, 300, 1, 0, "PflegeberichtEditView_PflegemassMins", "Min", "PflegeberichtReserveMedDialog", "label2");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.PflegeberichtEditView_MassnErledigtlbl), "PflegeberichtEditView_PflegemassErledigt", "Erledigt:", "PflegeberichtReserveMedDialog", "chkMassnahme");
            UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.PflegeberichtEditView_MassnErledigttb), null, null, "PflegeberichtReserveMedDialog", "chkMassnahme");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.PflegeberichtEditView_Massnkommlbl), "PflegeberichtEditView_PflegemassKomment", "Remedy comment:", "PflegeberichtReserveMedDialog", "cdotLabel1");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.PflegeberichtEditView_Massnkommtb), null, null, "PflegeberichtReserveMedDialog", "tbMassnahme");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblInjektionEditView_Injektion), "PflegeberichtEditView_Besonderes", "Specials:", "PflegeberichtReserveMedDialog", "lblBesond");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.PflegeberichtEditView_Besondtb), null, null, "PflegeberichtReserveMedDialog", "cbBesond");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblPflegeberichtEditView_Bemerkung), "PflegeberichtEditView_BesonderesKomment", "Specials comment:", "PflegeberichtReserveMedDialog", "lblBesondKomm");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.PflegeberichtEditView_Bemerkungtb), null, null, "PflegeberichtReserveMedDialog", "tbBesondKomm");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.PflegeberichtEditView_Medikamentlbl), "PflegeberichtEditView_Medikament", "Drug:", "PflegeberichtReserveMedDialog", "lblMedikament");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.PflegeberichtEditView_Medikamenttb), null, null, "PflegeberichtReserveMedDialog", "cbMedikament");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.PflegeberichtEditView_MedMengelbl), "PflegeberichtEditView_PflegemassAmount", "Amount:", "PflegeberichtReserveMedDialog", "cdotLabel3");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.PflegeberichtEditView_MedMengetb), null, null, "PflegeberichtReserveMedDialog", "numMedikament");
            // The drug amount field gets 0, 100, 1 and 0, so it differs from the minutes field
            // only in the second number.
            SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.PflegeberichtEditView_MedMengetb),0, 100, 1, 0, "PflegeberichtEditView_PflegemassAmount", "Amount:", "PflegeberichtReserveMedDialog", "cdotLabel3");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.PflegeberichtEditView_MedikamentKommlbl), "PflegeberichtEditView_MedikamentKomment", "Drug comment:", "PflegeberichtReserveMedDialog", "lblMedikamentKomm");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.PflegeberichtEditView_MedikamentKommtb), null, null, "PflegeberichtReserveMedDialog", "tbMedikamentBem");
        }

    /// <summary>
    /// Calls the base bindings first, then wires progress, commands, field values and enabled
    /// states, in that order.
    /// </summary>
    protected override void OnCreateBindings()
		{
			base.OnCreateBindings();

			// Shows or hides the progress bar according to LongActionInProgress on the logic.
			SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.TreatmentView_ProgressBar), Logic, "LongActionInProgress");
			SetupButtonBinding(FindViewById<Button>(Resource.Id.PflegeberichtEditView_CancelButton), Logic.GoBackCommand);
			SetupButtonBinding(FindViewById<Button>(Resource.Id.PflegeberichtEditView_SaveButton), Logic.SaveCommand);
			// A setter binding only pushes values into the box: each time EreignisDatum changes,
			// the converter formats it into the text, with no format parameter.
			SetupSetterBinding(FindViewById<EditText>(Resource.Id.PflegeberichtEditView_Datumtb), Logic, "CurrentPB.BO.EreignisDatum", new Action<DateTimeOffset, EditText>((ereignisdatum, et) => et.Text = _dateTimeCnv.Convert(ereignisdatum, null, null)));
			EditText ereignisEdit = FindViewById<EditText>(Resource.Id.PflegeberichtEditView_EreignisDatumDatec);
			// The click handler is attached before the binding on the same box; the box shows
			// EreignisDatum2 only as its date part, formatted with the "date" parameter.
			ereignisEdit.Click += OnEreignisDatumClick;
			// Both the date and the time boxes bind to the same EreignisDatum2 path and differ
			// only in the converter parameter, "date" here and "time" below.
			SetupSetterBinding(ereignisEdit, Logic, "CurrentPB.BO.EreignisDatum2",
         new Action<DateTimeOffset, EditText>((ereignisdatum2, et) => et.Text = _dateTimeCnv.Convert(ereignisdatum2, "date", null))
        );
			// The local variable is reused for the time box once the date box has been wired.
			ereignisEdit = FindViewById<EditText>(Resource.Id.PflegeberichtEditView_EreignisTimetb);
			ereignisEdit.Click += OnEreignisTimeClick;
            SetupSetterBinding(ereignisEdit, Logic, "CurrentPB.BO.EreignisDatum2",
         new Action<DateTimeOffset, EditText>((ereignisdatum2, et) => et.Text = _dateTimeCnv.Convert(ereignisdatum2, "time", null))
        );
            // Spinners for event, action and specials are filled from lists on the logic and store
            // the chosen code in the matching BO property.
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.PflegeberichtEditView_Eventtb), Logic.EreignisList, Logic, "CurrentPB.BO.EreignisCode", true);
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.PflegeberichtEditView_EventKommtb), Logic, "CurrentPB.BO.EreignisBemerkung");
			SetupClickBinding(FindViewById<Button>(Resource.Id.PflegeberichtEditView_EreignisClear), Logic.BrowseEreignisCommand);
			SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.PflegeberichtEditView_Aktiontb), Logic.AktionList, Logic, "CurrentPB.BO.AktionCode", true);
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.PflegeberichtEditView_AktionKommtb), Logic, "CurrentPB.BO.AktionBemerkung");
			SetupClickBinding(FindViewById<Button>(Resource.Id.PflegeberichtEditView_AktiontbEdit), Logic.BrowseAktionCommand);
			// The remedy text binds to CurrentPB.MassnahmeName, not to a BO path like the other
			// fields; the edit button browses and the clear button clears through logic commands.
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.PflegeberichtEditView_Pflegemasstb), Logic, "CurrentPB.MassnahmeName");
			SetupButtonBinding(FindViewById<Button>(Resource.Id.PflegeberichtEditView_PflegemasstbEdit), Logic.BrowseMassnahmeCommand);
			SetupClickBinding(FindViewById<Button>(Resource.Id.cbAbwesendReason_btnClear), Logic.ClearMassnahmeCommand);
			// Minutes go through the decimal-to-string converter.
			SetupEditTextBinding<object>(FindViewById<EditText>(Resource.Id.PflegeberichtEditView_Massnahmetb), Logic, "CurrentPB.BO.MassnahmenDauer", _decimalCnv);
			// MassnahmenErledigt is converted between int and bool for the switch, with 1 as the
			// extra argument.
			SetupSwitchBinding<object>(FindViewById<Switch>(Resource.Id.PflegeberichtEditView_MassnErledigttb), Logic, "CurrentPB.BO.MassnahmenErledigt", _intToBoolCnv, 1);
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.PflegeberichtEditView_Massnkommtb), Logic, "CurrentPB.BO.MassnahmenBemerkung");
			SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.PflegeberichtEditView_Besondtb), Logic.BesonderesList, Logic, "CurrentPB.BO.BesondCode", true);
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.PflegeberichtEditView_Bemerkungtb), Logic, "CurrentPB.BO.BesondBemerkung");
			// The drug spinner uses the LeiKat binding instead of the lookup binding and stores
			// MedikamentID.
			SetupSpinnerLeiKatBinding(FindViewById<Spinner>(Resource.Id.PflegeberichtEditView_Medikamenttb), Logic.MedikamentList, Logic, "CurrentPB.BO.MedikamentID", true);
			// The drug amount uses the same decimal converter as the minutes but also passes the
			// type text "decimal?".
			SetupEditTextBinding<object>(FindViewById<EditText>(Resource.Id.PflegeberichtEditView_MedMengetb), Logic, "CurrentPB.BO.MedikamentDauer", _decimalCnv, "decimal?");
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.PflegeberichtEditView_MedikamentKommtb), Logic, "CurrentPB.BO.MedikamentBemerkung");
			// Ties the enabled state of each input, from here to the end of the method, to
			// SaveCommand.Enabled; the save, cancel, browse and clear buttons are not in this
			// list.
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.PflegeberichtEditView_Datumtb), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.PflegeberichtEditView_EreignisDatumDatec), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.PflegeberichtEditView_EreignisTimetb), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.PflegeberichtEditView_Eventtb), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.PflegeberichtEditView_EventKommtb), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.PflegeberichtEditView_Aktiontb), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.PflegeberichtEditView_AktionKommtb), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.PflegeberichtEditView_Pflegemasstb), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.PflegeberichtEditView_Massnahmetb), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.PflegeberichtEditView_MassnErledigttb), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.PflegeberichtEditView_Massnkommtb), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.PflegeberichtEditView_Besondtb), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.PflegeberichtEditView_Bemerkungtb), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.PflegeberichtEditView_Medikamenttb), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.PflegeberichtEditView_MedMengetb), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.PflegeberichtEditView_MedikamentKommtb), Logic, "SaveCommand.Enabled", false);
		}

		/// <summary>
		/// Opens a date picker preset to the current event date, read from CurrentPB.EreignisDate2;
		/// calling .Value on an empty nullable throws InvalidOperationException, so an event date
		/// must already be set.
		/// </summary>
		private void OnEreignisDatumClick(object sender, EventArgs e)
		{
			DateTimeOffset date = Logic.CurrentPB.EreignisDate2.Value;
			// Android's date picker counts months from zero, so a date in March (month 3) is
			// passed as 2.
			new DatePickerDialog(Activity, OnDateSet, date.Year, date.Month - 1, date.Day).Show();
		}

		/// <summary>
		/// Opens a time picker preset from CurrentPB.BO.EreignisDatum2, not from the EreignisDate2
		/// property used by the date handler above.
		/// </summary>
		private void OnEreignisTimeClick(object sender, EventArgs e)
		{
			DateTimeOffset time = Logic.CurrentPB.BO.EreignisDatum2.Value;
			// The final true asks for a 24-hour view.
			new TimePickerDialog(Activity, OnTimeSet, time.Hour, time.Minute, true).Show();
		}

		/// <summary>
		/// Receives the picked date and reads it from e.Date rather than from the zero-based month
		/// field the dialog was opened with.
		/// </summary>
		private void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
		{
			// Only the date is written here; the time is written separately by OnTimeSet, so
			// picking one never goes through the other dialog.
			Logic.CurrentPB.EreignisDate2 = e.Date;
		}

		/// <summary>
		/// Receives the picked hour and minute from the time dialog.
		/// </summary>
		private void OnTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
		{
			// The seconds are always set to zero; for example, 14:05 becomes a TimeSpan of
			// 14:05:00 and is written to EreignisTime2.
			Logic.CurrentPB.EreignisTime2 = new TimeSpan(e.HourOfDay, e.Minute, 0);
		}
	}
}
