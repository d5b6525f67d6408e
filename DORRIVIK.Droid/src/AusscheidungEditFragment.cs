/*
 * A data-entry screen for one Ausscheidung record. It inflates a two-tab layout and applies
 * per-control text and settings. It then two-way binds the date, time, type, remark and
 * care-report fields to an AusscheidungEditVL. Date and time are chosen through Android picker
 * dialogs, whose callbacks write back into Logic.CurrentAUSSCH. Most inputs are enabled only while
 * SaveCommand is enabled. The care-report inputs also need PflegeberichtFS to be enabled.
 */
using System;
using System.Text;
using System.ComponentModel;
using AndroidX.Fragment;
using Android.Widget;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Graphics.Drawables;
using Android.Graphics;
using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Mobile;
using DORRIVIK.Shared.VL;
using DORRIVIK.Localizations;

namespace DORRIVIK.Droid
{
    /// <summary>
    /// Also registered under the view key "AUSSCHEIDUNG_EDIT" for every device form and platform
    /// value, so it can be resolved by key instead of by type.
    /// </summary>
    [Activity(Label = "DORRIVIKDroid.App",
        MainLauncher = false,
        Icon = "@drawable/applogo_icon",
        WindowSoftInputMode = Android.Views.SoftInput.AdjustPan | Android.Views.SoftInput.StateUnchanged)]
    [ViewRegistration("AUSSCHEIDUNG_EDIT", DeviceFormEnum.All, DevicePlatformEnum.All)]
    public class AusscheidungEditFragment : DORRIVIKFragmentBase
    {
        /// <summary>
        /// Supplies the view logic this fragment binds against; every binding path in
        /// OnCreateBindings is resolved on this object.
        /// </summary>
        protected override ViewLogicBase CreateViewLogic()
        {
            return new AusscheidungEditVL();
        }

        /// <summary>
        /// The cast relies on base.Logic being the instance created by CreateViewLogic; any other
        /// type would throw InvalidCastException on first access.
        /// </summary>
        protected AusscheidungEditVL Logic { get { return (AusscheidungEditVL)base.Logic; } }

        /// <summary>
        /// Shared by all instances; the "date" and "time" parameters passed in OnCreateBindings
        /// select which part of a DateTimeOffset it formats.
        /// </summary>
        private static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
        private static DecimalToStringConverter _decimalCnv = new DecimalToStringConverter();
        private static IntToBoolConverter _intToBoolCnv = new IntToBoolConverter();

        /// <summary>
        /// Set in OnCreateRootView and paired with the panels below, so each button shows its own
        /// tab panel.
        /// </summary>
        private Button _TabGeneralButton;
        private Button _TabOptionsButton;
        private View _vTabGeneral;
        private View _vTabOptions;

        protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
        {
            // Inflated without a parent, so layout parameters from container are not applied to
            // the root view.
            View view = inflater.Inflate(Resource.Layout.fragment_ausscheidung_edit, null);

            _TabGeneralButton = view.FindViewById<Button>(Resource.Id.buttonTabGeneral);
            _TabOptionsButton = view.FindViewById<Button>(Resource.Id.buttonTabOptions);

            _vTabGeneral = view.FindViewById<View>(Resource.Id.vTabGeneral);
            _vTabOptions = view.FindViewById<View>(Resource.Id.vTabOptions);

            // Each tuple links a tab button to the panel it reveals; order matches the on-screen
            // tab order.
            RegisterTabs(
                (_TabGeneralButton, _vTabGeneral),
                (_TabOptionsButton, _vTabOptions)
            );

            return view;
        }

        /// <summary>
        /// Runs base customization first, then overrides tab captions, label texts and input
        /// settings for this screen.
        /// </summary>
        protected override void OnCustomizeControls()
        {
            base.OnCustomizeControls();

            UICustMgr.CustomizeElement(this, _TabGeneralButton, "AusscheidungEditView_Allgemeine", "General");
            UICustMgr.CustomizeElement(this, _TabOptionsButton, "AusscheidungEditView_Optionen", "Options");

            // Labels pass a text key and a fallback text, followed by a dialog name and control
            // name; input controls below pass null for both texts.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblDatum), "AusscheidungEditView_Datum", "Datum:", "AusscheidungDialog", "lblDatum");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblArt), "AusscheidungEditView_Ausscheidungsart", "Ausscheidungsart:", "AusscheidungDialog", "lblArt");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblArtKomm), "AusscheidungEditView_KommentarZurAusscheidungsart", "Kommentar zur Ausscheidungsart:", "AusscheidungDialog", "lblArtKomm");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblBemerkung), "AusscheidungEditView_Bemerkung", "Bemerkung:", "AusscheidungDialog", "lblBemerkung");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblBemerkungKomm), "AusscheidungEditView_KommentarZurBemerkung", "Kommentar zur Bemerkung:", "AusscheidungDialog", "lblBemerkungKomm");

            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.dtDatum), (string)null, (string)null, "AusscheidungDialog", "dtDatum");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.dtUhrzeit), (string)null, (string)null, "AusscheidungDialog", "dtDatum");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbArtKomm), (string)null, (string)null, "AusscheidungDialog", "tbArtKomm");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbBermKomm), (string)null, (string)null, "AusscheidungDialog", "tbBemerkungKomm");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbArt), (string)null, (string)null, "AusscheidungDialog", "cbArt");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbBremkg), (string)null, (string)null, "AusscheidungDialog", "cbBemerkung");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblEintragPflegeberichtUserControl), "AusscheidungEditView_EintragPB", "Entry in Pflegebericht:", "EintragPflegeberichtUserControl", "lblEintragPflegebericht");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.btnTimer), "AusscheidungEditView_Ereignis", "Event:", "EintragPflegeberichtUserControl", "tbPflegebericht");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.btnTimer2), "AusscheidungEditView_EreignisKomment", "Event comment:", "EintragPflegeberichtUserControl", "tbPflegebericht");      

            // Only this call asks for focus, so the rider-type label's element receives it when
            // customization runs.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblRadStark), "AusscheidungEditView_ReiterTyp", "Reitertyp:", "AusscheidungDialog", "btnSaveReiterType", null, requestFocus: true);


            UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.btnAktiv), (string)null, (string)null, "EintragPflegeberichtUserControl", "lblEintragPflegebericht");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.btnTimerRem), (string)null, (string)null, "EintragPflegeberichtUserControl", "tbPflegebericht");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbRadStark), (string)null, (string)null, "AusscheidungDialog", "btnSaveReiterType");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbPflegebericht), (string)null, (string)null, "EintragPflegeberichtUserControl", "tbPflegebericht");
        }
        
        protected override void OnCreateBindings()
        {
            base.OnCreateBindings();

            // The progress bar is shown only while LongActionInProgress is true.
            SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.progressBarAusscheidungEdit), Logic, "LongActionInProgress");
            SetupButtonBinding(FindViewById<Button>(Resource.Id.butBack), Logic.GoBackCommand);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnSave), Logic.SaveCommand);

            var ausscheidungDatumET = FindViewById<EditText>(Resource.Id.dtDatum);
            ausscheidungDatumET.Click += (sender, e) =>
            {
                // DatePickerDialog uses zero-based months while DateTimeOffset.Month is 1 to 12,
                // hence the -1: a date in March (3) opens the picker at month 2.
                var dialog = new DatePickerDialog(Activity,OnDateSet, Logic.CurrentAUSSCH.AusscheidungDate.Year, Logic.CurrentAUSSCH.AusscheidungDate.Month -1, Logic.CurrentAUSSCH.AusscheidungDate.Day);

                dialog.Show();
            };
            // One-way display: whenever AusscheidungDate changes, the text is reformatted as a
            // date; typing in the field does not write back.
            SetupSetterBinding(ausscheidungDatumET, Logic, "CurrentAUSSCH.AusscheidungDate", (DateTimeOffset Aussdatum, EditText et) => { et.Text = (string)_dateTimeCnv.Convert(Aussdatum, "date", null); });


            var ausscheidungUhrzeitET = FindViewById<EditText>(Resource.Id.dtUhrzeit);
            ausscheidungUhrzeitET.Click += (sender, e) =>
            {
                // The last argument selects 24-hour mode. The dialog is seeded from
                // AusscheidungDatum, but OnTimeSet writes AusscheidungTime.
                var dialog = new TimePickerDialog(Activity, OnTimeSet, Logic.CurrentAUSSCH.AusscheidungDatum.Hour, Logic.CurrentAUSSCH.AusscheidungDatum.Minute, true);

                dialog.Show();
            };
            // Shows AusscheidungDatum formatted as a time; the change raised after a pick
            // refreshes this text.
            SetupSetterBinding(ausscheidungUhrzeitET, Logic, "CurrentAUSSCH.AusscheidungDatum", (DateTimeOffset Aussdatum, EditText et) => { et.Text = (string)_dateTimeCnv.Convert(Aussdatum, "time", null); });

            // Binds the selected list entry to the ID property; the trailing true is passed the
            // same way for every lookup spinner here.
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbArt), Logic.AusscheidungartList, Logic, "CurrentAUSSCH.BO.AusscheidungartID", true);
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbArtKomm), Logic, "CurrentAUSSCH.BO.AusscheidungartBemerkung");
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbBremkg), Logic.AusscheidungbemerkungList, Logic, "CurrentAUSSCH.BO.AusscheidungBemerkungID", true);
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbBermKomm), Logic, "CurrentAUSSCH.BO.AusscheidungBemerkung");

            // While SaveCommand is disabled, these inputs are disabled too, so the record is shown
            // without being editable.
            SetupViewEnabledBinding(ausscheidungDatumET, Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(ausscheidungUhrzeitET, Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbArt), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbArtKomm), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbBremkg), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbBermKomm), Logic, "SaveCommand.Enabled");

            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.btnAktiv), Logic, "PBOn");


            // Care-report event and comment bind through CurrentAUSSCH.Pflegebericht, so they edit
            // the report attached to the current record.
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.btnTimerRem), Logic.EreignisList, Logic, "CurrentAUSSCH.Pflegebericht.BO.EreignisCode", true);
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbPflegebericht), Logic, "CurrentAUSSCH.Pflegebericht.BO.EreignisBemerkung");

            SetupSpinnerReiterTypBinding(FindViewById<Spinner>(Resource.Id.cbRadStark), Logic.ReiterTypList, Logic, "CurrentAUSSCH.BO.ReiterTypID", true);


            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.btnAktiv), Logic, "SaveCommand.Enabled");

            // Two bindings form an AND. Each handler reads the other property's current value, so
            // whichever changes last recomputes the state. Example: SaveCommand.Enabled true and
            // PflegeberichtFS.Enabled false leaves the spinner disabled.
            SetupSetterBinding(FindViewById<Spinner>(Resource.Id.btnTimerRem), Logic, "PflegeberichtFS.Enabled", (bool pfs, Spinner et) => { et.Enabled = pfs && Logic.SaveCommand.Enabled; });
            SetupSetterBinding(FindViewById<Spinner>(Resource.Id.btnTimerRem), Logic, "SaveCommand.Enabled", (bool se, Spinner et) => { et.Enabled = se && Logic.PflegeberichtFS.Enabled; });
            // The event spinner and its label are shown or hidden together by
            // PBEreignisFS.Visible.
            SetupViewVisibilityBinding(FindViewById<Spinner>(Resource.Id.btnTimerRem), Logic, "PBEreignisFS.Visible", false);
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.btnTimer), Logic, "PBEreignisFS.Visible", false);


            // Same AND rule as the event spinner, applied to the care-report comment field.
            SetupSetterBinding(FindViewById<EditText>(Resource.Id.tbPflegebericht), Logic, "PflegeberichtFS.Enabled", (bool pfs, EditText et) => { et.Enabled = pfs && Logic.SaveCommand.Enabled; });
            SetupSetterBinding(FindViewById<EditText>(Resource.Id.tbPflegebericht), Logic, "SaveCommand.Enabled", (bool se, EditText et) => { et.Enabled = se && Logic.PflegeberichtFS.Enabled; });

            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbRadStark), Logic, "SaveCommand.Enabled");

        }
     

        private void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            // The picker reports a normal one-based month in e.Date, so no correction is needed
            // here. The setter's change notification refreshes the date text.
            Logic.CurrentAUSSCH.AusscheidungDate = e.Date;

        }
        private void OnTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            // Only hour and minute come from the picker; seconds are always set to zero, e.g.
            // 14:05 becomes 14:05:00.
            Logic.CurrentAUSSCH.AusscheidungTime = new TimeSpan(e.HourOfDay, e.Minute, 00);
        }

    }
}
