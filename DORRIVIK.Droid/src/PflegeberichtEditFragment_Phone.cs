/*
 * Provides the phone edit screen for one care-report entry, backed by a PflegeberichtEditVL. The
 * screen inflates its layout and applies label texts and customization entries to each control. It
 * then binds every input to a property path under CurrentPB on that view logic, and wires buttons
 * to its commands. The event date and time are set with Android picker dialogs, whose callbacks
 * write straight back into CurrentPB. The converters used by the bindings are static fields,
 * shared by every instance of this screen.
 */
using System;
using System.ComponentModel;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.OS;

using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;

using AlertDialog = AndroidX.AppCompat.App.AlertDialog;


namespace DORRIVIK.Droid
{
    /// <summary>
    /// WindowSoftInputMode AdjustPan pans the window instead of resizing it when the keyboard
    /// opens, and StateUnchanged leaves the keyboard shown or hidden as it was. The
    /// ViewRegistration below files this class under the key PFLEGEBERICHT_EDIT for the phone form
    /// on Android.
    /// </summary>
    [Activity(Label = "EDKMDroid.App"
                    , Icon = "@drawable/applogo_icon"
                    , MainLauncher = false
                    , WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateUnchanged
        )]

    [ViewRegistration("PFLEGEBERICHT_EDIT", DeviceFormEnum.Phone, DevicePlatformEnum.Android)]
    public class PflegeberichtEditFragment_Phone : EDKMFragmentBase
    {
        /// <summary>
        /// Each call returns a fresh view-logic object. The Logic property below casts base.Logic
        /// to this exact type.
        /// </summary>
        protected override ViewLogicBase CreateViewLogic()
        {
            return new PflegeberichtEditVL();
        }

        /// <summary>
        /// The explicit cast throws InvalidCastException if base.Logic holds a different
        /// ViewLogicBase subtype. It must therefore stay in step with the type that CreateViewLogic
        /// returns.
        /// </summary>
        protected PflegeberichtEditVL Logic
        {
            get { return (PflegeberichtEditVL)base.Logic; }
        }

        protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)

        {
            // With a null root, the layout's top-level layout_* attributes have no parent to apply
            // to, and the view is returned unattached for the base class to place.
            return inflater.Inflate(DORRIVIK.Droid.Resource.Layout.PflegeberichtEditView_Phone, null);
        }

        /// <summary>
        /// Each CustomizeElement call pairs a control with a text key, a fallback text, the dialog
        /// name PflegeberichtReserveMedDialog and an element name. Label TextViews pass a key and
        /// fallback text, while input controls pass null for both.
        /// </summary>
        protected override void OnCustomizeControls()
        {
            // The base customizations run first, so the calls below come after whatever the base
            // class applies.
            base.OnCustomizeControls();

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.textView1), "InjektionEditView_Datum", "Date:", "PflegeberichtReserveMedDialog", "lblDatum");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.datum), null, null, "PflegeberichtReserveMedDialog", "dtDatum");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.textView13), "PflegeberichtEditView_EreignisDatum", "Event date:", "PflegeberichtReserveMedDialog", "cdotLabel2");
            // The date field edit4 and the time field edit3 are both registered under the same
            // element name _datumEreignis, because they show two parts of one value.
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.edit4), null, null, "PflegeberichtReserveMedDialog", "_datumEreignis");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.edit3), null, null, "PflegeberichtReserveMedDialog", "_datumEreignis");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.textView21), "PflegeberichtEditView_Event", "Event:", "PflegeberichtReserveMedDialog", "lblEreignis");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.eventSpinner), null, null, "PflegeberichtReserveMedDialog", "cbEreignis");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.textView37), "PflegeberichtEditView_EventKomment", "Event comment:", "PflegeberichtReserveMedDialog", "lblEreignisKomm");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.eventcomment), null, null, "PflegeberichtReserveMedDialog", "tbEreignisKomm");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.textView22), "PflegeberichtEditView_Aktion", "Action:", "PflegeberichtReserveMedDialog", "lblAktion");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.actionSpinner), null, null, "PflegeberichtReserveMedDialog", "cbAktion");
            // The action browse button is registered under cbAktion, the same element name as the
            // action spinner it sits beside. The remedy edit and clear buttons below share
            // cbPflegemassnahme with the remedy name field in the same way.
            UICustMgr.CustomizeElement(this, FindViewById<Button>(Resource.Id.button2), null, null, "PflegeberichtReserveMedDialog", "cbAktion");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.textView24), "PflegeberichtEditView_AktionKomment", "Action comment:", "PflegeberichtReserveMedDialog", "lblAktionKomm");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.actioncomment), null, null, "PflegeberichtReserveMedDialog", "tbAktionKomm");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.textView23), "PflegeberichtEditView_Pflegemass", "Remedy:", "PflegeberichtReserveMedDialog", "label1");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.remadyNameEdit), null, null, "PflegeberichtReserveMedDialog", "cbPflegemassnahme");
            UICustMgr.CustomizeElement(this, FindViewById<Button>(Resource.Id.clearRemedyButton), null, null, "PflegeberichtReserveMedDialog", "cbPflegemassnahme");
            UICustMgr.CustomizeElement(this, FindViewById<Button>(Resource.Id.editRemedyButton), null, null, "PflegeberichtReserveMedDialog", "cbPflegemassnahme");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.textView26), "PflegeberichtEditView_PflegemassMins", "Min:", "PflegeberichtReserveMedDialog", "label2");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.remedyMinEdit), null, null, "PflegeberichtReserveMedDialog", "numMassnahme");
            // The numeric browser for the minutes field reuses the label's key, dialog and element
            // name. Its fallback text is "Min" without the colon that the label's text has.
            SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.remedyMinEdit), 0, 300, 1, 0, "PflegeberichtEditView_PflegemassMins", "Min", "PflegeberichtReserveMedDialog", "label2");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.textView27), "PflegeberichtEditView_PflegemassErledigt", "Erledigt:", "PflegeberichtReserveMedDialog", "chkMassnahme");
            UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.remedyDone), null, null, "PflegeberichtReserveMedDialog", "chkMassnahme");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.textView25), "PflegeberichtEditView_PflegemassKomment", "Remedy comment:", "PflegeberichtReserveMedDialog", "cdotLabel1");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.remedy_comment), null, null, "PflegeberichtReserveMedDialog", "tbMassnahme");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.textView41), "PflegeberichtEditView_Besonderes", "Specials:", "PflegeberichtReserveMedDialog", "lblBesond");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.spinner2), null, null, "PflegeberichtReserveMedDialog", "cbBesond");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.textView38), "PflegeberichtEditView_BesonderesKomment", "Specials comment:", "PflegeberichtReserveMedDialog", "lblBesondKomm");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.edit15), null, null, "PflegeberichtReserveMedDialog", "tbBesondKomm");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.textView51), "PflegeberichtEditView_Medikament", "Drug:", "PflegeberichtReserveMedDialog", "lblMedikament");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.spinner3), null, null, "PflegeberichtReserveMedDialog", "cbMedikament");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.textView50), "PflegeberichtEditView_PflegemassAmount", "Amount:", "PflegeberichtReserveMedDialog", "cdotLabel3");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.edit17), null, null, "PflegeberichtReserveMedDialog", "numMedikament");
            // The amount field gets the same kind of numeric browser, built from the amount
            // label's key, text and element name.
            SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.edit17), 0, 100, 1, 0, "PflegeberichtEditView_PflegemassAmount", "Amount:", "PflegeberichtReserveMedDialog", "cdotLabel3");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.textView36), "PflegeberichtEditView_MedikamentKomment", "Drug comment:", "PflegeberichtReserveMedDialog", "lblMedikamentKomm");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.edit14), null, null, "PflegeberichtReserveMedDialog", "tbMedikamentBem");
        }

        /// <summary>
        /// All bindings below point at property paths on Logic, so they rely on Logic already
        /// holding the object created by CreateViewLogic.
        /// </summary>
        protected override void OnCreateBindings()
        {
            base.OnCreateBindings();

            // The busy ProgressBar's visibility follows LongActionInProgress on the view logic.
            SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.busyPanel), Logic, "LongActionInProgress");

            SetupButtonBinding(FindViewById<Button>(Resource.Id.backButton), Logic.GoBackCommand);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.saveButton), Logic.SaveCommand);

            // The datum field shows EreignisDatum through the converter's default format. It is
            // display-only here, because no click handler or edit binding is attached to it.
            SetupSetterBinding<DateTimeOffset, EditText>(FindViewById<EditText>(Resource.Id.datum), Logic, "CurrentPB.BO.EreignisDatum", (ereignisdatum, et) => 
            {
                et.Text = _dateTimeCnv.Convert(ereignisdatum);
            });

            // Tapping edit4 opens a date picker seeded from CurrentPB.EreignisDate2. EreignisDate2
            // must hold a value at that point, since .Value on an empty nullable throws
            // InvalidOperationException.
            this.FindViewById<EditText>(Resource.Id.edit4).Click += (sender, e) =>
            {                
                // Android's DatePicker counts months from zero, so Month - 1 is needed; for
                // example, a stored March (3) is passed as 2.
                global::Android.App.Dialog dialog = new global::Android.App.DatePickerDialog(base.Activity, new EventHandler<DatePickerDialog.DateSetEventArgs>(OnDateSet), Logic.CurrentPB.EreignisDate2.Value.Year, Logic.CurrentPB.EreignisDate2.Value.Month - 1, Logic.CurrentPB.EreignisDate2.Value.Day);
                dialog.Show();
            };

            // edit4 and edit3 both bind to EreignisDatum2; edit4 formats it as a date and edit3 as
            // a time. A change to that one property therefore refreshes both fields.
            SetupSetterBinding<DateTimeOffset, EditText>(FindViewById<EditText>(Resource.Id.edit4), Logic, "CurrentPB.BO.EreignisDatum2", (ereignisdatum2, et) =>
            {
                et.Text = _dateTimeCnv.Convert(ereignisdatum2, "date");
            });
            this.FindViewById<EditText>(Resource.Id.edit3).Click += (sender, e) =>
            {
                // The time picker is seeded from CurrentPB.BO.EreignisDatum2, not from
                // EreignisDate2 as the date picker is. The final true selects the 24-hour clock.
                global::Android.App.Dialog dialog = new global::Android.App.TimePickerDialog(this.Activity, new EventHandler<Android.App.TimePickerDialog.TimeSetEventArgs>(OnTimeSet), Logic.CurrentPB.BO.EreignisDatum2.Value.Hour, Logic.CurrentPB.BO.EreignisDatum2.Value.Minute, true);
                dialog.Show();
            };
            SetupSetterBinding<DateTimeOffset, EditText>(FindViewById<EditText>(Resource.Id.edit3), Logic, "CurrentPB.BO.EreignisDatum2", (ereignisdatum2, et) => 
            { 
                et.Text = _dateTimeCnv.Convert(ereignisdatum2, "time"); 
            });

            // Each lookup spinner is filled from its list on the view logic and writes the chosen
            // code back to the bound BO property.
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.eventSpinner), Logic.EreignisList, Logic, "CurrentPB.BO.EreignisCode", true);
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.eventcomment), Logic, "CurrentPB.BO.EreignisBemerkung");
            SetupClickBinding(FindViewById<Button>(Resource.Id.eventBrowseButton), Logic.BrowseEreignisCommand);

            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.actionSpinner), Logic.AktionList, Logic, "CurrentPB.BO.AktionCode", true);
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.actioncomment), Logic, "CurrentPB.BO.AktionBemerkung");
            SetupClickBinding(FindViewById<Button>(Resource.Id.button2), Logic.BrowseAktionCommand);

            // The remedy name is a text field bound to CurrentPB.MassnahmeName rather than a
            // property on BO. It is filled or emptied through the browse and clear commands below.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.remadyNameEdit), Logic, "CurrentPB.MassnahmeName");
            SetupButtonBinding(FindViewById<Button>(Resource.Id.editRemedyButton), Logic.BrowseMassnahmeCommand);
            SetupClickBinding(FindViewById<Button>(Resource.Id.clearRemedyButton), Logic.ClearMassnahmeCommand);
            // The minutes value goes through the decimal-to-string converter, so the text field
            // and the numeric property can convert between text and number.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.remedyMinEdit), Logic, "CurrentPB.BO.MassnahmenDauer", _decimalCnv);
            // The switch maps the integer MassnahmenErledigt to a checked state through the
            // int-to-bool converter.
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.remedyDone), Logic, "CurrentPB.BO.MassnahmenErledigt", _intToBoolCnv, 1);
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.remedy_comment), Logic, "CurrentPB.BO.MassnahmenBemerkung");

            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.spinner2), Logic.BesonderesList, Logic, "CurrentPB.BO.BesondCode", true);
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.edit15), Logic, "CurrentPB.BO.BesondBemerkung");

            // The medication spinner uses a separate binding helper from the lookup spinners and
            // writes to MedikamentID.
            SetupSpinnerLeiKatBinding(FindViewById<Spinner>(Resource.Id.spinner3), Logic.MedikamentList, Logic, "CurrentPB.BO.MedikamentID", true);
            // Unlike the minutes field, this binding also passes the type name "decimal?" along
            // with the decimal converter.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.edit17), Logic, "CurrentPB.BO.MedikamentDauer", _decimalCnv, "decimal?");
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.edit14), Logic, "CurrentPB.BO.MedikamentBemerkung");


            // Each input's enabled state is bound to SaveCommand.Enabled, so the fields follow
            // whether saving is available. The browse, clear, back and save buttons are not in
            // this list.
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.datum), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.edit4), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.edit3), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.eventSpinner), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.eventcomment), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.actionSpinner), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.actioncomment), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.remadyNameEdit), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.remedyMinEdit), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.remedyDone), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.remedy_comment), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.spinner2), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.edit15), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.spinner3), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.edit17), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.edit14), Logic, "SaveCommand.Enabled", false);
        }

        /// <summary>
        /// The picked date is stored in EreignisDate2, the same property the date dialog reads from
        /// when it opens.
        /// </summary>
        private void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            this.Logic.CurrentPB.EreignisDate2 = e.Date;
        }

        /// <summary>
        /// The hour and minute come from the picker, and seconds are fixed at zero; for example,
        /// picking 14:05 stores a TimeSpan of 14:05:00. The value is written to EreignisTime2,
        /// while the dialog was seeded from BO.EreignisDatum2.
        /// </summary>
        private void OnTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            this.Logic.CurrentPB.EreignisTime2 = new TimeSpan((int)e.HourOfDay, (int)e.Minute, 0);
        }

        /// <summary>
        /// These converters are static, so one instance of each is created per type and shared by
        /// every instance of this fragment.
        /// </summary>
        private static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
        private static DecimalToStringConverter _decimalCnv = new DecimalToStringConverter();
        private static IntToBoolConverter _intToBoolCnv = new IntToBoolConverter();
    }
}
