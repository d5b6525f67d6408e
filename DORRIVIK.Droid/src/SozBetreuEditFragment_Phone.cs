/*
 * Builds the phone edit screen for one SozBetreu record, with a General tab and an Options tab,
 * and binds its controls to a SozBetreuEditVL. CreateViewLogic supplies that logic object, and the
 * Logic property reads it back with its concrete type. OnCreateRootView inflates the layout and
 * pairs each tab button with its content view. OnCustomizeControls and OnCreateBindings then find
 * controls in that layout to label them and wire them to logic properties and commands. The date
 * and time pickers write back through OnDateSet and OnTimeSet.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using System.ComponentModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;

namespace DORRIVIK.Droid
{
    /// <summary>
    /// The registration ties this fragment to the "SOZBETREU_EDIT" key, the Phone form factor and
    /// every platform.
    /// </summary>
    [ViewRegistration("SOZBETREU_EDIT", DeviceFormEnum.Phone, DevicePlatformEnum.All)]
    [Activity(Label = "DORRIVIKDroid.App", Icon = "@drawable/applogo_icon", WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateUnchanged, MainLauncher = false)]
    public class SozBetreuEditFragment_Phone : DORRIVIKFragmentBase
    {
        /// <summary>
        /// These are set in OnCreateRootView and handed to RegisterTabs as button and content
        /// pairs.
        /// </summary>
        private Button _TabGeneralButton;
        private Button _TabOptionsButton;
        /// <summary>
        /// _vTabOptions is not found under a vTab id but under Options_Fragment.
        /// </summary>
        private View _vTabGeneral;
        private View _vTabOptions;
        /// <summary>
        /// The converters are static, so every instance of this fragment shares them. _dateTimeCnv
        /// turns one DateTimeOffset into either date text or time text, depending on the parameter
        /// it is passed.
        /// </summary>
        private static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
        private static DecimalToStringConverter _decimalCnv = new DecimalToStringConverter();
        private static IntToBoolConverter _intToBoolCnv = new IntToBoolConverter();
        /// <summary>
        /// _intCnv converts between the duration text box and the nullable int Dauer.
        /// </summary>
        private static IntToStringConverter _intCnv = new IntToStringConverter();

        /// <summary>
        /// The object returned here is the one the Logic property casts. Returning any other type
        /// would make every Logic access throw InvalidCastException.
        /// </summary>
        protected override ViewLogicBase CreateViewLogic()
        {
            return new SozBetreuEditVL();
        }

        /// <summary>
        /// The property narrows base.Logic to SozBetreuEditVL so the bindings can reach its
        /// commands and lists without casting.
        /// </summary>
        protected SozBetreuEditVL Logic
        {
            get { return (SozBetreuEditVL)base.Logic; }
        }

        protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
        {
            // Passing null as the parent means the container's layout parameters are not applied
            // to the inflated root view.
            View rootView = inflater.Inflate(Resource.Layout.SozBetreuEditPage_Phone, null);

            this._TabGeneralButton = rootView.FindViewById<Button>(Resource.Id.TabGeneralButton);
            this._TabOptionsButton = rootView.FindViewById<Button>(Resource.Id.TabOptionsButton);
            this._vTabGeneral = rootView.FindViewById<View>(Resource.Id.vTabGeneral);
            // The tuple order is button first, then content view. Both pairs must be registered
            // for switching between the two tabs to work.
            this._vTabOptions = rootView.FindViewById<View>(Resource.Id.Options_Fragment);            RegisterTabs(
            (_TabGeneralButton, _vTabGeneral),
            (_TabOptionsButton, _vTabOptions));
            return rootView;
        }

        protected override void OnCustomizeControls()
        {
            // The base customization runs first, and the controls of this screen are labelled
            // after it.
            base.OnCustomizeControls();
            // Each call passes a UIKey with a default text. Most calls also pass a
            // DevObjTyp/DevObjName pair that identifies the control by that pair.
            UICustMgr.CustomizeElement(this, _TabGeneralButton, UIKey: "SozBetreuEditView_Allgemeine", UIText: "General");
            UICustMgr.CustomizeElement(this, _TabOptionsButton, UIKey: "SozBetreuEditView_Optionen", UIText: "Options");
            UICustMgr.CustomizeElement(this, this.FindViewById<TextView>(Resource.Id.lblDatum), UIKey: "SozBetreuEditView_SozBetreuDatum", UIText: "Datum:", DevObjTyp: "SozialbetrDialog", DevObjName: "lblDatum");
            UICustMgr.CustomizeElement(this, this.FindViewById<EditText>(Resource.Id.tbDatum), DevObjTyp: "SozialbetrDialog", DevObjName: "dtDatum");
            // tbZeit uses the same DevObjName, "dtDatum", as tbDatum, because both edit the one
            // SozBetreuDatum value.
            UICustMgr.CustomizeElement(this, this.FindViewById<EditText>(Resource.Id.tbZeit), DevObjTyp: "SozialbetrDialog", DevObjName: "dtDatum");
            UICustMgr.CustomizeElement(this, this.FindViewById<TextView>(Resource.Id.lblDauer), UIKey: "SozBetreuEditView_Dauer", UIText: "Dauer / Wert:", DevObjTyp: "SozialbetrDialog", DevObjName: "lblDauerWert");
            UICustMgr.CustomizeElement(this, this.FindViewById<EditText>(Resource.Id.tbDauer), DevObjTyp: "SozialbetrDialog", DevObjName: "numDauerWert");
            // tbDauer is customized above and also gets a numeric value browser. The browser is
            // set up with the arguments zero, 300, one and 0, and reuses the label's UIKey and
            // text.
            SetupNumericValueBrowser(this.FindViewById<EditText>(Resource.Id.tbDauer), decimal.Zero, 300, decimal.One, 0, UIKey: "SozBetreuEditView_Dauer", UIText: "Dauer / Wert:", DevObjTyp: "SozialbetrDialog", DevObjName: "numDauerWert");
            // The unit label uses the shared "Global_Min" key rather than a key specific to this
            // screen.
            UICustMgr.CustomizeElement(this, this.FindViewById<TextView>(Resource.Id.lblDauerType), UIKey: "Global_Min", UIText: "Min", DevObjTyp: "SozialbetrDialog", DevObjName: "lblMin");
            UICustMgr.CustomizeElement(this, this.FindViewById<TextView>(Resource.Id.lblBetreuung), UIKey: "SozBetreuEditView_Betreuung", UIText: "Betreuung:", DevObjTyp: "SozialbetrDialog", DevObjName: "lblEreignis");
            UICustMgr.CustomizeElement(this, this.FindViewById<Spinner>(Resource.Id.cbBetreuung), DevObjTyp: "SozialbetrDialog", DevObjName: "cbEreignis");
            UICustMgr.CustomizeElement(this, this.FindViewById<TextView>(Resource.Id.lblSozBetreuEventComment), UIKey: "SozBetreuEditView_SozBetreuBemerkung", UIText: "Kommentar zur Bemerkung:", DevObjTyp: "SozialbetrDialog", DevObjName: "lblEreignisKomm");
            UICustMgr.CustomizeElement(this, this.FindViewById<EditText>(Resource.Id.tbSozBetreuEventComment), DevObjTyp: "SozialbetrDialog", DevObjName: "tbEreignisKomm");
            UICustMgr.CustomizeElement(this, this.FindViewById<TextView>(Resource.Id.lblAddBericht), UIKey: "SozBetreuEditView_EintragPB", UIText: "Entry in Pflegebericht:", DevObjTyp: "EintragPflegeberichtUserControl", DevObjName: "lblEintragPflegebericht");
            UICustMgr.CustomizeElement(this, this.FindViewById<TextView>(Resource.Id.tbPflegeberichtKategorie), UIKey: "SozBetreuEditView_Ereignis", UIText: "Event:", DevObjTyp: "EintragPflegeberichtUserControl", DevObjName: "tbPflegebericht");
            UICustMgr.CustomizeElement(this, this.FindViewById<TextView>(Resource.Id.lblPflegeberichtKategoriekommentar), UIKey: "SozBetreuEditView_EreignisKomment", UIText: "Event comment:", DevObjTyp: "EintragPflegeberichtUserControl", DevObjName: "tbPflegebericht");
            // Only the reiter type label passes HighInfo: true.
            UICustMgr.CustomizeElement(this, this.FindViewById<TextView>(Resource.Id.lblReiterType), UIKey: "SozBetreuEditView_ReiterTyp", UIText: "Reitertyp:", DevObjTyp: "SozialbetrDialog", DevObjName: "btnSaveReiterType", HighInfo: true);
            // The switch, the category spinner and the category comment box reuse the DevObjName
            // values of the Pflegebericht labels. As a result, several controls share the same
            // DevObjTyp/DevObjName pair.
            UICustMgr.CustomizeElement(this, this.FindViewById<Switch>(Resource.Id.swNeeds), DevObjTyp: "EintragPflegeberichtUserControl", DevObjName: "lblEintragPflegebericht");
            UICustMgr.CustomizeElement(this, this.FindViewById<Spinner>(Resource.Id.cbPflegeberichtKategorie), DevObjTyp: "EintragPflegeberichtUserControl", DevObjName: "tbPflegebericht");
            UICustMgr.CustomizeElement(this, this.FindViewById<Spinner>(Resource.Id.cbReiterType), DevObjTyp: "SozialbetrDialog", DevObjName: "btnSaveReiterType");
            UICustMgr.CustomizeElement(this, this.FindViewById<EditText>(Resource.Id.tbPflegeberichtKategoriekommentar), DevObjTyp: "EintragPflegeberichtUserControl", DevObjName: "tbPflegebericht");
        }

        /// <summary>
        /// Most input controls get their enabled state from SaveCommand.Enabled, so the form
        /// behaves as read-only whenever saving is unavailable. The Pflegebericht category spinner
        /// and its comment box combine that flag with PflegeberichtFS.Enabled.
        /// </summary>
        protected override void OnCreateBindings()
        {
            base.OnCreateBindings();

            // The progress bar is shown or hidden according to LongActionInProgress.
            this.SetupViewVisibilityBinding(this.FindViewById<ProgressBar>(Resource.Id.LongActionProgressBar), Logic, "LongActionInProgress");

            // Cancel is bound to GoBackCommand on the base logic, not to a command of
            // SozBetreuEditVL.
            this.SetupButtonBinding(this.FindViewById<Button>(Resource.Id.cancelButton), base.Logic.GoBackCommand);

            this.SetupButtonBinding(this.FindViewById<Button>(Resource.Id.saveButton), Logic.SaveCommand);

            // Create a binding between the tbDatum field and the CurrentSOZBETREU/BO/SozBetreuDatum field
            EditText tbDatum = this.FindViewById<EditText>(Resource.Id.tbDatum);
            // A new DatePickerDialog is built on each tap, so it always opens on the current
            // value. Android date pickers count months from zero, so March (3) is passed as 2.
            tbDatum.Click += delegate
            {
                new DatePickerDialog(this.Activity, OnDateSet, Logic.CurrentSOZBETREU.SozBetreuDatum.Year, Logic.CurrentSOZBETREU.SozBetreuDatum.Month - 1, Logic.CurrentSOZBETREU.SozBetreuDatum.Day).Show();
            };
            // This lambda only formats the value into text. The user changes the date through the
            // picker, and the change returns through OnDateSet. tbDatum and tbZeit watch the same
            // path, so one change to SozBetreuDatum refreshes both boxes.
            this.SetupSetterBinding(tbDatum, Logic, "CurrentSOZBETREU.BO.SozBetreuDatum", (DateTimeOffset datum, EditText et) =>
            {
                et.Text = _dateTimeCnv.Convert(datum, "date");
            });
            // Create a binding between the tbZeit field and the CurrentSOZBETREU/BO/SozBetreuDatum field            
            EditText tbZeit = this.FindViewById<EditText>(Resource.Id.tbZeit);
            // The last argument, true, opens the time picker in 24-hour mode.
            tbZeit.Click += delegate
            {
                new TimePickerDialog(this.Activity, OnTimeSet, Logic.CurrentSOZBETREU.BO.SozBetreuDatum.Hour, Logic.CurrentSOZBETREU.BO.SozBetreuDatum.Minute, true).Show();
            };
            // The box shows only the time part of the same DateTimeOffset that tbDatum shows as a
            // date.
            this.SetupSetterBinding(tbZeit, Logic, "CurrentSOZBETREU.BO.SozBetreuDatum", (DateTimeOffset datum, EditText et) =>
            {
                et.Text = _dateTimeCnv.Convert(datum, "time");
            });

            // Create a binding between the tbDauer field and the CurrentSOZBETREU/BO/Dauer field
            this.SetupEditTextBinding(this.FindViewById<EditText>(Resource.Id.tbDauer), Logic, "CurrentSOZBETREU.BO.Dauer", _intCnv, "int?");

            // Create a binding between the cbEreignis field and Logic.SozBetreuList and Logic.CurrentSOZBETREU.BO.SozBetreuID
            this.SetupSpinnerLookUpBinding(this.FindViewById<Spinner>(Resource.Id.cbBetreuung), Logic.SozBetreuList, Logic, "CurrentSOZBETREU.BO.SozBetreuID", true);

            // The browse button is wired with SetupClickBinding instead of SetupButtonBinding,
            // which the save and cancel buttons use.
            this.SetupClickBinding(this.FindViewById<Button>(Resource.Id.btnBroseEvent), Logic.BrowseSozBetreuCommand);

            // Create a binding between the tbSozBetreuEventComment field and the CurrentSOZBETREU/BO/Bemerkung field
            this.SetupEditTextBinding(this.FindViewById<EditText>(Resource.Id.tbSozBetreuEventComment), Logic, "CurrentSOZBETREU.BO.SozBetreuBemerkung");

            // Create a binding between the tbDatum field and the SozialbetrDialog_SaveCommand_Enabled field
            this.SetupViewEnabledBinding(this.FindViewById<EditText>(Resource.Id.tbDatum), Logic, "SaveCommand.Enabled");
            // Create a binding between the tbZeit field and the SozialbetrDialog_SaveCommand_Enabled field
            this.SetupViewEnabledBinding(this.FindViewById<EditText>(Resource.Id.tbZeit), Logic, "SaveCommand.Enabled");
            // Create a binding between the tbDauer field and the SozialbetrDialog_SaveCommand_Enabled field
            this.SetupViewEnabledBinding(this.FindViewById<EditText>(Resource.Id.tbDauer), Logic, "SaveCommand.Enabled");
            // Create a binding between the SozialbetrDialog_cbEreignis_Enabled field and the SozialbetrDialog_SaveCommand_Enabled field
            this.SetupViewEnabledBinding(this.FindViewById<Spinner>(Resource.Id.cbBetreuung), Logic, "SaveCommand.Enabled");
            // Create a binding between the SozialbetrDialog_tbEreignisKomm_Enabled field and the SozialbetrDialog_SaveCommand_Enabled field
            this.SetupViewEnabledBinding(this.FindViewById<EditText>(Resource.Id.tbSozBetreuEventComment), Logic, "SaveCommand.Enabled");
            // Create a binding between the swNeeds field and the EintragPflegeberichtUserControl_PBOn field
            this.SetupSwitchBinding(this.FindViewById<Switch>(Resource.Id.swNeeds), Logic, "PBOn");

            // Create a binding between the cbPflegeberichtKategorie field and Logic.EreignisList and Logic.CurrentSOZBETREU.Pflegebericht.BO.EreignisCode
            this.SetupSpinnerLookUpBinding(this.FindViewById<Spinner>(Resource.Id.cbPflegeberichtKategorie), Logic.EreignisList, Logic, "CurrentSOZBETREU.Pflegebericht.BO.EreignisCode", true);
            // Create a binding between the tbPflegeberichtKategoriekommentar field and the CurrentSOZBETREU/Pflegebericht/BO/EreignisBemerkung field
            this.SetupEditTextBinding(this.FindViewById<EditText>(Resource.Id.tbPflegeberichtKategoriekommentar), Logic, "CurrentSOZBETREU.Pflegebericht.BO.EreignisBemerkung");

            // Create a binding between the cbReiterType field and ReiterTyp.List and Logic.CurrentSOZBETREU.BO.ReiterTypID
            this.SetupSpinnerReiterTypBinding(this.FindViewById<Spinner>(Resource.Id.cbReiterType), Logic.ReiterTypList, Logic, "CurrentSOZBETREU.BO.ReiterTypID", true);

            // Create a binding between EintragPflegeberichtUserControl_swPflegebericht_Enabled_Lead field and the EintragPflegeberichtUserControl_SaveCommand_Enabled field
            SetupViewEnabledBinding(this.FindViewById<Switch>(Resource.Id.swNeeds), Logic, "SaveCommand.Enabled");

            // Create a binding between SozialbetrDialog_cbEreignis_Enabled field and the SozialbetrDialog_SaveCommand_Enabled field
            this.SetupSetterBinding(this.FindViewById<Spinner>(Resource.Id.cbPflegeberichtKategorie), Logic, "PflegeberichtFS.Enabled", (bool pfs, Spinner et) =>
            {
                // Two setter bindings target this spinner, each fired by a different property.
                // Each one also reads the other flag, so the spinner is enabled only when both are
                // true. For example, with PflegeberichtFS.Enabled true and SaveCommand.Enabled
                // false it stays disabled. When SaveCommand.Enabled turns true, the second binding
                // fires and enables it.
                et.Enabled = pfs && Logic.SaveCommand.Enabled;
            });
            // Create a binding between EintragPflegeberichtUserControl_cbEreignis_Enabled field and the EintragPflegeberichtUserControl_SaveCommand_Enabled field
            this.SetupSetterBinding(this.FindViewById<Spinner>(Resource.Id.cbPflegeberichtKategorie), Logic, "SaveCommand.Enabled", (bool se, Spinner et) =>
            {
                // Without this second binding, a change to SaveCommand.Enabled alone would leave
                // the spinner in its old enabled state.
                et.Enabled = se && Logic.PflegeberichtFS.Enabled;
            });
            // Create a binding between the PBCode, cbPflegeberichtKategorieLabel field and the CurrentSOZBETREU_Pflegebericht_BO_EreignisCode field
            this.SetupViewVisibilityBinding(this.FindViewById<Spinner>(Resource.Id.cbPflegeberichtKategorie), Logic, "PBEreignisFS.Visible", false);
            // The spinner and its label follow the same PBEreignisFS.Visible flag, so they appear
            // and disappear together.
            this.SetupViewVisibilityBinding(this.FindViewById<TextView>(Resource.Id.tbPflegeberichtKategorie), Logic, "PBEreignisFS.Visible", false);

            // Create a binding between SozialbetrDialog_tbPflegeberichtKategoriekommentar_Enabled field and the SozialbetrDialog_SaveCommand_Enabled field
            this.SetupSetterBinding(this.FindViewById<EditText>(Resource.Id.tbPflegeberichtKategoriekommentar), Logic, "PflegeberichtFS.Enabled", (bool pfs, EditText et) =>
            {
                // The comment box uses the same two-binding pattern as the category spinner, so it
                // is enabled only while PflegeberichtFS.Enabled and SaveCommand.Enabled are both
                // true.
                et.Enabled = pfs && Logic.SaveCommand.Enabled;
            });
            // Create a binding between EintragPflegeberichtUserControl_tbPflegeberichtKategoriekommentar_Enabled field and the EintragPflegeberichtUserControl_SaveCommand_Enabled field
            this.SetupSetterBinding(this.FindViewById<EditText>(Resource.Id.tbPflegeberichtKategoriekommentar), Logic, "SaveCommand.Enabled", (bool se, EditText et) =>
            {
                // This is the counterpart that reacts to SaveCommand.Enabled and rechecks
                // PflegeberichtFS.Enabled.
                et.Enabled = se && Logic.PflegeberichtFS.Enabled;
            });

            // Create a binding between SozialbetrDialog_cbReiterType_Enabled field and the SozialbetrDialog_SaveCommand_Enabled field
            this.SetupViewEnabledBinding(this.FindViewById<Spinner>(Resource.Id.cbReiterType), Logic, "SaveCommand.Enabled");
        }

        /// <summary>
        /// The picker's date is written to SozBetreuDate, a different property from the
        /// SozBetreuDatum that the text boxes watch.
        /// </summary>
        private void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            // The explicit cast from DateTime to DateTimeOffset gives a value of Local or
            // Unspecified kind the local time zone's offset.
            Logic.CurrentSOZBETREU.SozBetreuDate = (DateTimeOffset)e.Date;
        }
        /// <summary>
        /// The picker's hour and minute become the time value that is written to SozBetreuTime.
        /// </summary>
        private void OnTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            // Seconds are always set to zero, so a pick of 14:05 becomes the TimeSpan 14:05:00.
            Logic.CurrentSOZBETREU.SozBetreuTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
        }
    }
}
