/*
 * Implements an Android edit screen with two tabs for a single SOZBETREU record held by a
 * SozBetreuEditVL logic object. OnCreateRootView inflates the layout and stores the tab buttons
 * and panes. OnCustomizeControls reuses those fields, so the layout must be inflated first or the
 * tab lookups would be null. OnCustomizeControls applies labels and customization identifiers to
 * each control. OnCreateBindings links controls to property paths on the logic object and opens
 * native date and time pickers, whose callbacks write the chosen values back into
 * Logic.CurrentSOZBETREU.
 */
using System;
using System.Text;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using Zendanix.Belmerel.Mobile;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Droid.PlatformHelpers;
using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;

namespace DORRIVIK.Droid
{
    [ViewRegistration("SOZBETREU_EDIT")]
    [Activity(Label = "EDKMDroid.App"
            , MainLauncher = false
            , Icon = "@drawable/applogo_icon"
            , WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateUnchanged)]
    public class SozBetreuEditFragment : EDKMFragmentBase
    {
        #region Converter ----------------------------------------------------------
        /// <summary>
        /// Converters are static, so one instance is shared by every fragment; the date/time and
        /// int converters format values for the bindings below.
        /// </summary>
        static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
        static DecimalToStringConverter _decimalCnv = new DecimalToStringConverter();
        static IntToBoolConverter _intToBoolCnv = new IntToBoolConverter();
        static IntToStringConverter _intCnv = new IntToStringConverter();
        #endregion

        #region Tab definitions ----------------------------------------------------
        /// <summary>
        /// Filled in OnCreateRootView and read again in OnCustomizeControls to give the tab buttons
        /// their captions.
        /// </summary>
        Button _TabGeneralButton, _TabOptionsButton;
        View _vTabGeneral, _vTabOptions;
        #endregion

        #region Create views and customize it ----------------------------------
        /// <summary>
        /// Supplies the logic object that the typed Logic property below casts back to
        /// SozBetreuEditVL.
        /// </summary>
        protected override ViewLogicBase CreateViewLogic() => new SozBetreuEditVL();

        /// <summary>
        /// Hides the base property with a typed cast; the cast holds only while CreateViewLogic
        /// returns a SozBetreuEditVL, otherwise it throws InvalidCastException.
        /// </summary>
        protected new SozBetreuEditVL Logic => (SozBetreuEditVL)base.Logic;

        protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
        {
            View rv = inflater.Inflate(Resource.Layout.SozBetreuEditFragment, null);

            #region -- tabs defition ------
            _TabGeneralButton = rv.FindViewById<Button>(Resource.Id.tabGeneralButton);
            _TabOptionsButton = rv.FindViewById<Button>(Resource.Id.tabOptionsButton);
            _vTabGeneral = rv.FindViewById<View>(Resource.Id.vTabGeneral);
            _vTabOptions = rv.FindViewById<View>(Resource.Id.vTabOptions);
            // Each tuple pairs a tab button with the pane it controls, in display order.
            RegisterTabs(
                (_TabGeneralButton, _vTabGeneral),
                (_TabOptionsButton, _vTabOptions)
                );
            #endregion

            return rv;

        }

        protected override void OnCustomizeControls()
        {
            base.OnCustomizeControls();

            // Labels pass a text key plus a fallback caption, while input controls pass null for
            // both and only carry the two trailing identifiers, so the date and time boxes can
            // share the pair "SozialbetrDialog"/"dtDatum".
            UICustMgr.CustomizeElement(this, _TabGeneralButton, "SozBetreuEditView_Allgemeine", "General");
            UICustMgr.CustomizeElement(this, _TabOptionsButton, "SozBetreuEditView_Optionen", "Options");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.txtDate), "SozBetreuEditView_SozBetreuDatum", "Datum:", "SozialbetrDialog", "lblDatum");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.etDatum), null, null, "SozialbetrDialog", "dtDatum");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.etTime), null, null, "SozialbetrDialog", "dtDatum");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.txtDauer), "SozBetreuEditView_Dauer", "Dauer / Wert:", "SozialbetrDialog", "lblDauerWert");

            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.numEditDauer), null, null, "SozialbetrDialog", "numDauerWert");
            // Also attaches a numeric value browser to the duration box, using the same caption
            // key and identifiers as its label.
            SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.numEditDauer), 0, 300, 1, 0, "SozBetreuEditView_Dauer", "Dauer / Wert:", "SozialbetrDialog", "numDauerWert");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.txtMin), "Global_Min", "Min", "SozialbetrDialog", "lblMin");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.txtEreignis), "SozBetreuEditView_Betreuung", "Betreuung:", "SozialbetrDialog", "lblEreignis");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.spinnerEreignis), null, null, "SozialbetrDialog", "cbEreignis");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.txtEreignisKomm), "SozBetreuEditView_SozBetreuBemerkung", "Kommentar zur Bemerkung:", "SozialbetrDialog", "lblEreignisKomm");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.eteditEreignisKomm), null, null, "SozialbetrDialog", "tbEreignisKomm");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.txtEintragPB), "SozBetreuEditView_EintragPB", "Entry in Pflegebericht:", "EintragPflegeberichtUserControl", "lblEintragPflegebericht");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.twPBEreingnis), "SozBetreuEditView_Ereignis", "Event:", "EintragPflegeberichtUserControl", "tbPflegebericht");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.twPBEreingnisKomment), "SozBetreuEditView_EreignisKomment", "Event comment:", "EintragPflegeberichtUserControl", "tbPflegebericht");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.txtReiterTyp), "SozBetreuEditView_ReiterTyp", "Reitertyp:", "SozialbetrDialog", "btnSaveReiterType", includeQM: true);

            UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.swEintragPB), null, null, "EintragPflegeberichtUserControl", "lblEintragPflegebericht");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.spinnerPBEreignis), null, null, "EintragPflegeberichtUserControl", "tbPflegebericht");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.spinnerTyp), null, null, "SozialbetrDialog", "btnSaveReiterType");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.eteditPBEreingnisKomment), null, null, "EintragPflegeberichtUserControl", "tbPflegebericht");
        }
        #endregion

        #region Define Bindings ------------------------------------------------
        protected override void OnCreateBindings()
        {
            base.OnCreateBindings();

            // The save progress bar is shown only while LongActionInProgress is true on the logic
            // object.
            SetupViewVisibilityBinding(FindViewById<ProgressBar>(
                Resource.Id.progressBarSave), Logic, "LongActionInProgress");

            // Cancel and Save run the logic object's commands, so their enabled state follows
            // those commands.
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btn_Cancel), Logic.GoBackCommand);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btn_Save), Logic.SaveCommand);


            #region SOZBETREU Date and time ------
            EditText etDatum = FindViewById<EditText>(Resource.Id.etDatum);
            etDatum.Click += (sender, e) =>
            {
                // Android's DatePickerDialog counts months from zero, so a March date (Month 3)
                // opens the picker at index 2.
                new DatePickerDialog(Activity, OnDateSet, Logic.CurrentSOZBETREU.SozBetreuDatum.Year, Logic.CurrentSOZBETREU.SozBetreuDatum.Month - 1, Logic.CurrentSOZBETREU.SozBetreuDatum.Day).Show();
            };
            // The date and time boxes bind to the same SozBetreuDatum value and differ only in the
            // format passed to the converter, "date" versus "time".
            SetupSetterBinding(etDatum, Logic, "CurrentSOZBETREU.BO.SozBetreuDatum",
               (DateTimeOffset datum, EditText et) =>
               {
                   et.Text = _dateTimeCnv.Convert(datum, "date");
               }
           );
            EditText etTime = FindViewById<EditText>(Resource.Id.etTime);
            // The final true argument opens the time picker in 24-hour mode.
            etTime.Click += (sender, e) => { new TimePickerDialog(Activity, OnTimeSet,
                Logic.CurrentSOZBETREU.BO.SozBetreuDatum.Hour, 
                Logic.CurrentSOZBETREU.BO.SozBetreuDatum.Minute, true).Show(); };
            SetupSetterBinding(etTime, Logic, "CurrentSOZBETREU.BO.SozBetreuDatum",
                   (DateTimeOffset datum, EditText et) =>
                   {
                       et.Text = _dateTimeCnv.Convert(datum, "time");
                   }
               );
            #endregion

            // Dauer
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.numEditDauer), Logic, "CurrentSOZBETREU.BO.Dauer",
                    _intCnv, "int?");

            //SozialbetrEreignis
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.spinnerEreignis), Logic.SozBetreuList, Logic,
               "CurrentSOZBETREU.BO.SozBetreuID", true);
            // Besides choosing from the spinner, the user can pick an entry through
            // BrowseSozBetreuCommand.
            SetupClickBinding(FindViewById<Button>(Resource.Id.btn_Ereignis), Logic.BrowseSozBetreuCommand);

            //Bemerkung
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.eteditEreignisKomm), Logic, "CurrentSOZBETREU.BO.SozBetreuBemerkung");

            // Date, time, duration, entry and remark controls are enabled only while SaveCommand
            // is enabled, so the form becomes read-only whenever saving is not allowed.
            SetupViewEnabledBinding(FindViewById<EditText>(
                Resource.Id.etDatum), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<EditText>(
                Resource.Id.etTime), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<EditText>(
                Resource.Id.numEditDauer), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<Spinner>(
                Resource.Id.spinnerEreignis), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<EditText>(
                Resource.Id.eteditEreignisKomm), Logic, "SaveCommand.Enabled", false);

            //Entry in Pflegebericht
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.swEintragPB), Logic, "PBOn");

            //SozialbetrEreignis im Pflegebriech
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.spinnerPBEreignis), Logic.EreignisList, Logic,
               "CurrentSOZBETREU.Pflegebericht.BO.EreignisCode", true);

            //Bemerkung im Pflegebriech
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.eteditPBEreingnisKomment), Logic, "CurrentSOZBETREU.Pflegebericht.BO.EreignisBemerkung");

            //SozialbetrEreignis im Reitertyp
            SetupSpinnerReiterTypBinding(FindViewById<Spinner>(Resource.Id.spinnerTyp), Logic.ReiterTypList, Logic,
               "CurrentSOZBETREU.BO.ReiterTypID", true);

            // The report switch follows the same read-only rule as the other inputs.
            SetupViewEnabledBinding(FindViewById<Switch>(
                Resource.Id.swEintragPB), Logic, "SaveCommand.Enabled", false);

            // The report-event spinner depends on two flags, so two setters are registered: this
            // one fires when PflegeberichtFS.Enabled changes and reads the current SaveCommand
            // state. Together they keep Enabled = both flags. For example, with Save enabled and
            // the report flag off, the spinner stays disabled until the flag turns on.
            SetupSetterBinding(FindViewById<Spinner>(Resource.Id.spinnerPBEreignis), Logic, "PflegeberichtFS.Enabled",
                (bool pfs, Spinner et) =>
                {
                    et.Enabled = pfs && Logic.SaveCommand.Enabled;
                }
            );

            // Counterpart of the previous setter: it fires on SaveCommand changes and reads
            // PflegeberichtFS. Without it, disabling Save would leave the spinner enabled.
            SetupSetterBinding(FindViewById<Spinner>(Resource.Id.spinnerPBEreignis), Logic, "SaveCommand.Enabled",
                (bool se, Spinner et) =>
                {
                    et.Enabled = se && Logic.PflegeberichtFS.Enabled;
                }
            );

            // The spinner and its caption share the PBEreignisFS.Visible flag, so they are hidden
            // or shown together.
            SetupViewVisibilityBinding(FindViewById<Spinner>(
                Resource.Id.spinnerPBEreignis), Logic, "PBEreignisFS.Visible", false);

            SetupViewVisibilityBinding(FindViewById<TextView>(
                Resource.Id.twPBEreingnis), Logic, "PBEreignisFS.Visible", false);

            // Same two-flag pattern as the report-event spinner, applied to the report comment
            // box.
            SetupSetterBinding(FindViewById<EditText>(Resource.Id.eteditPBEreingnisKomment), Logic, "PflegeberichtFS.Enabled",
                (bool pfs, EditText et) =>
                {
                    et.Enabled = pfs && Logic.SaveCommand.Enabled;
                }
            );

            // Recomputes the comment box state when SaveCommand changes, reading the report flag.
            SetupSetterBinding(FindViewById<EditText>(Resource.Id.eteditPBEreingnisKomment), Logic, "SaveCommand.Enabled",
                (bool se, EditText et) =>
                {
                    et.Enabled = se && Logic.PflegeberichtFS.Enabled;
                }
            );

            // The tab-type spinner also follows the read-only rule tied to SaveCommand.
            SetupViewEnabledBinding(FindViewById<Spinner>(
                Resource.Id.spinnerTyp), Logic, "SaveCommand.Enabled", false);
        }

        #endregion



        #region Private methods ------------------------------------------------

        /// <summary>
        /// Callback of the date picker opened from etDatum.
        /// </summary>
        private void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            // e.Date is already a DateTime, so no month correction is needed here, unlike the
            // zero-based month passed when the dialog opens.
            Logic.CurrentSOZBETREU.SozBetreuDate = e.Date;
        }

        /// <summary>
        /// Callback of the 24-hour time picker opened from etTime.
        /// </summary>
        private void OnTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            // Seconds are always set to zero, so picking 14:05 stores 14:05:00.
            Logic.CurrentSOZBETREU.SozBetreuTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
        }
        #endregion

    }
}
