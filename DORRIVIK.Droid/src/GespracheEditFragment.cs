/*
 * Android screen for editing one conversation record, the object the view logic exposes as
 * CurrentGESP. It inflates a two-tab layout, applies customizable captions to each control, and
 * binds each input to a property path on the shared logic object. Date and time are edited through
 * platform picker dialogs whose callbacks write back separate date and time parts, while both text
 * fields display the same GespracheDatum in different formats. Most inputs are enabled only while
 * SaveCommand.Enabled is true, and the care-report event fields also need PflegeberichtFS.Enabled.
 * OnCreateRootView fills the tab fields that OnCustomizeControls reads, so it must run first.
 */
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Zendanix.Belmerel.Shared;
using AndroidX.Fragment.App;
using E = System.Linq.Enumerable;
using DORRIVIK.Droid;
using DORRIVIK.Shared;
using Java.Lang;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Timers;

namespace DORRIVIK.Droid
{
    /// <summary>
    /// Registers the screen under the key "GESPRACHE_EDIT" for both phone and tablet on Android.
    /// AdjustPan pans the window instead of resizing it when the soft keyboard opens.
    /// </summary>
    [Zendanix.Belmerel.Shared.ViewRegistrationAttribute("GESPRACHE_EDIT", DeviceFormEnum.Phone | DeviceFormEnum.Tablet, DevicePlatformEnum.Android)]
    [global::Android.App.ActivityAttribute(Label = "DORRIVIKDroid.App"
        , MainLauncher = false
        , Icon = "@drawable/applogo_icon"
        , WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateUnchanged)]
    public class GespracheEditFragment : DORRIVIKFragmentBase
    {
        /// <summary>
        /// Hides the base Logic with a typed cast. The cast holds because CreateViewLogic creates a
        /// GespracheEditVL; any other logic type would throw InvalidCastException here.
        /// </summary>
        protected new DORRIVIK.Shared.VL.GespracheEditVL Logic => (DORRIVIK.Shared.VL.GespracheEditVL)base.Logic;
        /// <summary>
        /// Factory the base class uses to obtain the logic object that every binding below reads
        /// and writes.
        /// </summary>
        protected override Zendanix.Belmerel.Shared.ViewLogicBase CreateViewLogic()
        {
            return new DORRIVIK.Shared.VL.GespracheEditVL();
        }
        /// <summary>
        /// Tab buttons and the panes they reveal. They are assigned in OnCreateRootView and later
        /// read by OnCustomizeControls to set the button captions.
        /// </summary>
        private global::Android.Widget.Button _TabGeneralButton;
        private global::Android.Widget.Button _TabOptionsButton;
        private global::Android.Views.View _vTabGeneral;
        private global::Android.Views.View _vTabOptions;
        protected override global::Android.Views.View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
        {
            // Inflates without a parent, so the root's layout parameters are not resolved against
            // the container; the base class receives the returned view.
            var v = inflater.Inflate(Resource.Layout.gesprache_edit, null);
            _TabGeneralButton = v.FindViewById<global::Android.Widget.Button>(Resource.Id.btnTab1);
            _TabOptionsButton = v.FindViewById<global::Android.Widget.Button>(Resource.Id.btnTab2);
            _vTabGeneral = v.FindViewById<global::Android.Views.View>(Resource.Id.vTab1);
            _vTabOptions = v.FindViewById<global::Android.Views.View>(Resource.Id.vTab2);
            // Pairs each button with its pane in the order General, then Options.
            RegisterTabs((_TabGeneralButton, _vTabGeneral), (_TabOptionsButton, _vTabOptions));
            return v;
        }
        /// <summary>
        /// Static converters shared by all instances. _dateTimeCnv renders GespracheDatum with the
        /// "date" or "time" format, and _intCnv converts the Dauer text.
        /// </summary>
        private static Zendanix.Belmerel.Shared.DateTimeConverter _dateTimeCnv = new Zendanix.Belmerel.Shared.DateTimeConverter();
        private static Zendanix.Belmerel.Shared.DecimalToStringConverter _decimalCnv = new Zendanix.Belmerel.Shared.DecimalToStringConverter();
        private static Zendanix.Belmerel.Shared.IntToBoolConverter _intToBoolCnv = new Zendanix.Belmerel.Shared.IntToBoolConverter();
        private static Zendanix.Belmerel.Shared.IntToStringConverter _intCnv = new Zendanix.Belmerel.Shared.IntToStringConverter();
        protected override void OnCustomizeControls()
        {
            base.OnCustomizeControls();
            // Captioned controls get a customization key and a default caption, optionally
            // followed by a dialog name and an element name. Input controls get only a dialog name
            // and a binding expression, passed as named arguments.
            UICustMgr.CustomizeElement(this, _TabGeneralButton, "GespracheEditView_Allgemeine", "General");
            UICustMgr.CustomizeElement(this, _TabOptionsButton, "GespracheEditView_Optionen", "Options");
            UICustMgr.CustomizeElement(this, FindViewById<global::Android.Widget.TextView>(Resource.Id.textView20), "GespracheEditView_GespracheDatum", "Datum Gespräch:", "GespracheDialog", "cdotLabel5");
            // The date and time fields share the expression "_gesprach2Dte" because both edit the
            // same DateTimeOffset.
            UICustMgr.CustomizeElement(this, FindViewById<global::Android.Widget.EditText>(Resource.Id.tbGespDatum), dialogName: "GespracheDialog", bindingExpression: "_gesprach2Dte");
            UICustMgr.CustomizeElement(this, FindViewById<global::Android.Widget.EditText>(Resource.Id.tbGespZeit), dialogName: "GespracheDialog", bindingExpression: "_gesprach2Dte");
            UICustMgr.CustomizeElement(this, FindViewById<global::Android.Widget.TextView>(Resource.Id.textView13), "GespracheEditView_Dauer", "Dauer:", "GespracheDialog", "cdotLabel7");
            UICustMgr.CustomizeElement(this, FindViewById<global::Android.Widget.EditText>(Resource.Id.tbDauer), dialogName: "GespracheDialog", bindingExpression: "_numDauerGes");
            // Limits the duration field to the range 0 to 300 in steps of 1. It reuses the caption
            // arguments of textView13 so the value browser shows the same "Dauer:" label.
            SetupNumericValueBrowser(FindViewById<global::Android.Widget.EditText>(Resource.Id.tbDauer)
                , 0
                , 300
                , 1, 0, "GespracheEditView_Dauer", "Dauer:", "GespracheDialog", "cdotLabel7");
            // The unit label uses the element name cdotLabel7, the same as the duration caption.
            UICustMgr.CustomizeElement(this, FindViewById<global::Android.Widget.TextView>(Resource.Id.textView9), "Global_Min", "min", "GespracheDialog", "cdotLabel7");
            UICustMgr.CustomizeElement(this, FindViewById<global::Android.Widget.TextView>(Resource.Id.tvThema), "GespracheEditView_Thema", "Thema:", "GespracheDialog", "lblThema");
            UICustMgr.CustomizeElement(this, FindViewById<global::Android.Widget.Spinner>(Resource.Id.cbThema), dialogName: "GespracheDialog", bindingExpression: "_cbThema");
            UICustMgr.CustomizeElement(this, FindViewById<global::Android.Widget.TextView>(Resource.Id.lblBemekung), "GespracheEditView_BemerkungThema", "Bemerkung Thema:", "GespracheDialog", "lblBemekung");
            UICustMgr.CustomizeElement(this, FindViewById<global::Android.Widget.EditText>(Resource.Id.tbBemerkung), dialogName: "GespracheDialog", bindingExpression: "_tbBemerkungThema");
            UICustMgr.CustomizeElement(this, FindViewById<global::Android.Widget.TextView>(Resource.Id.textView15), "GespracheEditView_Teilnehmende", "Teilnehmende:", "GespracheDialog", "cdotLabel6");
            UICustMgr.CustomizeElement(this, FindViewById<global::Android.Widget.EditText>(Resource.Id.tbTeilnehmende), dialogName: "GespracheDialog", bindingExpression: "_txtTeilnehmende");
            UICustMgr.CustomizeElement(this, FindViewById<global::Android.Widget.TextView>(Resource.Id.textView8), "GespracheEditView_Ist", "Ist:", "GespracheDialog", "cdotLabel1");
            UICustMgr.CustomizeElement(this, FindViewById<global::Android.Widget.EditText>(Resource.Id.tbIst), dialogName: "GespracheDialog", bindingExpression: "_tbIst");
            UICustMgr.CustomizeElement(this, FindViewById<global::Android.Widget.TextView>(Resource.Id.textView10), "GespracheEditView_Soll", "Soll:", "GespracheDialog", "cdotLabel2");
            UICustMgr.CustomizeElement(this, FindViewById<global::Android.Widget.EditText>(Resource.Id.tbSoll), dialogName: "GespracheDialog", bindingExpression: "_tbSoll");
            UICustMgr.CustomizeElement(this, FindViewById<global::Android.Widget.TextView>(Resource.Id.textView11), "GespracheEditView_Prozedere", "Prozedere:", "GespracheDialog", "cdotLabel3");
            UICustMgr.CustomizeElement(this, FindViewById<global::Android.Widget.EditText>(Resource.Id.tbProzedere), dialogName: "GespracheDialog", bindingExpression: "_tbProzedre");
            UICustMgr.CustomizeElement(this, FindViewById<global::Android.Widget.TextView>(Resource.Id.lblEinschatzung), "GespracheEditView_Einschatzung", "Einschätzung:", "GespracheDialog", "lblEinschatzung");
            UICustMgr.CustomizeElement(this, FindViewById<global::Android.Widget.Spinner>(Resource.Id.cbEinschatzung), dialogName: "GespracheDialog", bindingExpression: "_cbEinschatzung");
            // The care-report controls are looked up under the dialog name
            // EintragPflegeberichtUserControl rather than GespracheDialog.
            UICustMgr.CustomizeElement(this, FindViewById<global::Android.Widget.TextView>(Resource.Id.lblEintragPflegebericht), "GespracheEditView_EintragPB", "Entry in Pflegebericht:", "EintragPflegeberichtUserControl", "lblEintragPflegebericht");
            UICustMgr.CustomizeElement(this, FindViewById<global::Android.Widget.TextView>(Resource.Id.eintragPflegebericht_textView6), "GespracheEditView_Ereignis", "Event:", "EintragPflegeberichtUserControl", "tbPflegebericht");
            UICustMgr.CustomizeElement(this, FindViewById<global::Android.Widget.TextView>(Resource.Id.eintragPflegebericht_textView38), "GespracheEditView_EreignisKomment", "Event comment:", "EintragPflegeberichtUserControl", "tbPflegebericht");
            // labelOnly restricts customization to the caption of the rider-type label.
            UICustMgr.CustomizeElement(this, FindViewById<global::Android.Widget.TextView>(Resource.Id.lblReiterTyp), "GespracheEditView_ReiterTyp", "Reitertyp:", "GespracheDialog", "btnSaveReiterType", labelOnly: true);
            UICustMgr.CustomizeElement(this, FindViewById<global::Android.Widget.Switch>(Resource.Id.eintragPflegebericht_switchEintragPflegebericht), dialogName: "EintragPflegeberichtUserControl", bindingExpression: "lblEintragPflegebericht");
            UICustMgr.CustomizeElement(this, FindViewById<global::Android.Widget.Spinner>(Resource.Id.cEreignis), dialogName: "EintragPflegeberichtUserControl", bindingExpression: "tbPflegebericht");
            UICustMgr.CustomizeElement(this, FindViewById<global::Android.Widget.Spinner>(Resource.Id.cbReiterTyp), dialogName: "GespracheDialog", bindingExpression: "btnSaveReiterType");
            UICustMgr.CustomizeElement(this, FindViewById<global::Android.Widget.EditText>(Resource.Id.eintragPflegebericht_tbEreigBem), dialogName: "EintragPflegeberichtUserControl", bindingExpression: "tbPflegebericht");
        }
        protected override void OnCreateBindings()
        {
            base.OnCreateBindings();
            // Shows the loading bar while LongActionInProgress is set.
            SetupViewVisibilityBinding(FindViewById<global::Android.Widget.ProgressBar>(Resource.Id.progressbar_loadingBar), Logic, nameof(Logic.LongActionInProgress));
            // Close runs GoBackCommand and Save runs SaveCommand.
            SetupButtonBinding(FindViewById<global::Android.Widget.Button>(Resource.Id.btnGesprache_Schliesen), Logic.GoBackCommand);
            SetupButtonBinding(FindViewById<global::Android.Widget.Button>(Resource.Id.btnGesprache_Speichern), Logic.SaveCommand);

            {
                var ctrl = FindViewById<global::Android.Widget.EditText>(Resource.Id.tbGespDatum);
                // Each tap builds a new dialog from the current value, so the picker opens on the
                // stored date. Month is reduced by one because DateTime months run from 1 to 12
                // and the picker's run from 0 to 11; March (3) is passed as 2.
                ctrl.Click += (sender, e) =>
                {
                    DatePickerDialog dateDialog1 = new DatePickerDialog(Activity, OnDateSet, Logic.CurrentGESP.GespracheDatum.Year, Logic.CurrentGESP.GespracheDatum.Month - 1, Logic.CurrentGESP.GespracheDatum.Day);
                    dateDialog1.Show();
                };
                // One-way update: any change to GespracheDatum re-renders this field as a date. A
                // time pick changes the same property, so it also refreshes this field.
                SetupSetterBinding<DateTimeOffset, global::Android.Widget.EditText>(ctrl, Logic, "CurrentGESP.BO.GespracheDatum", (datum, et) => et.Text = _dateTimeCnv.Convert(datum, "date"));
            }
            {
                var ctrl = FindViewById<global::Android.Widget.EditText>(Resource.Id.tbGespZeit);
                ctrl.Click += (sender, e) =>
                {
                    // The final true opens the picker in 24-hour mode, starting from the stored
                    // hour and minute.
                    global::Android.App.TimePickerDialog timePickerDialog = new global::Android.App.TimePickerDialog(Activity, OnTimeSet, Logic.CurrentGESP.BO.GespracheDatum.Hour, Logic.CurrentGESP.BO.GespracheDatum.Minute, true);
                    timePickerDialog.Show();
                };
                // Same source property as the date field, rendered with the "time" format.
                SetupSetterBinding<DateTimeOffset, global::Android.Widget.EditText>(ctrl, Logic, "CurrentGESP.BO.GespracheDatum", (datum, et) => et.Text = _dateTimeCnv.Convert(datum, "time"));
            }

            // Duration text goes through _intCnv. The "int?" argument is passed to the converter
            // alongside the value.
            SetupEditTextBinding(FindViewById<global::Android.Widget.EditText>(Resource.Id.tbDauer), Logic, "CurrentGESP.BO.Dauer", _intCnv, "int?");
            // The spinner lists ThemaList. With isIdNullable set, the ThemaID binding is treated
            // as nullable.
            SetupSpinnerLookUpBinding(FindViewById<global::Android.Widget.Spinner>(Resource.Id.cbThema), Logic.ThemaList, Logic, "CurrentGESP.BO.ThemaID", isIdNullable: true);
            SetupEditTextBinding(FindViewById<global::Android.Widget.EditText>(Resource.Id.tbBemerkung), Logic, "CurrentGESP.BO.ThemaBemerkung");
            SetupEditTextBinding(FindViewById<global::Android.Widget.EditText>(Resource.Id.tbTeilnehmende), Logic, "CurrentGESP.BO.Teilnehmende");
            SetupEditTextBinding(FindViewById<global::Android.Widget.EditText>(Resource.Id.tbIst), Logic, "CurrentGESP.BO.Ist");
            SetupEditTextBinding(FindViewById<global::Android.Widget.EditText>(Resource.Id.tbSoll), Logic, "CurrentGESP.BO.Soll");
            SetupEditTextBinding(FindViewById<global::Android.Widget.EditText>(Resource.Id.tbProzedere), Logic, "CurrentGESP.BO.Prozedere");
            SetupSpinnerLookUpBinding(FindViewById<global::Android.Widget.Spinner>(Resource.Id.cbEinschatzung), Logic.EinschatzungList, Logic, "CurrentGESP.BO.EinschatzungID", isIdNullable: true);

            // These inputs are enabled only while SaveCommand.Enabled is true, so they become
            // read-only whenever saving is not possible.
            SetupViewEnabledBinding(FindViewById<global::Android.Widget.EditText>(Resource.Id.tbGespDatum), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<global::Android.Widget.EditText>(Resource.Id.tbGespZeit), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<global::Android.Widget.EditText>(Resource.Id.tbDauer), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<global::Android.Widget.Spinner>(Resource.Id.cbThema), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<global::Android.Widget.EditText>(Resource.Id.tbBemerkung), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<global::Android.Widget.EditText>(Resource.Id.tbIst), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<global::Android.Widget.EditText>(Resource.Id.tbSoll), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<global::Android.Widget.EditText>(Resource.Id.tbProzedere), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<global::Android.Widget.Spinner>(Resource.Id.cbEinschatzung), Logic, "SaveCommand.Enabled");

            // The switch mirrors PBOn, which controls whether a care-report entry is written.
            SetupSwitchBinding(FindViewById<global::Android.Widget.Switch>(Resource.Id.eintragPflegebericht_switchEintragPflegebericht), Logic, nameof(Logic.PBOn));

            // The event spinner and the comment below it bind into the nested Pflegebericht object
            // of the current record, not into CurrentGESP.BO.
            SetupSpinnerLookUpBinding(FindViewById<global::Android.Widget.Spinner>(Resource.Id.cEreignis), Logic.EreignisList, Logic, "CurrentGESP.Pflegebericht.BO.EreignisCode", isIdNullable: true);
            SetupEditTextBinding(FindViewById<global::Android.Widget.EditText>(Resource.Id.eintragPflegebericht_tbEreigBem), Logic, "CurrentGESP.Pflegebericht.BO.EreignisBemerkung");

            // The rider-type spinner uses its own binding helper and takes its entries from
            // ReiterTypList.
            SetupSpinnerReiterTypBinding(FindViewById<global::Android.Widget.Spinner>(Resource.Id.cbReiterTyp), Logic.ReiterTypList, Logic, "CurrentGESP.BO.ReiterTypID", isIdNullable: true);

            SetupViewEnabledBinding(FindViewById<global::Android.Widget.Switch>(Resource.Id.eintragPflegebericht_switchEintragPflegebericht), Logic, "SaveCommand.Enabled");

            // Two setters target the same spinner, one fired by each source property, and each
            // computes the AND of both flags, so a change to either one re-evaluates the result.
            // For example, PflegeberichtFS.Enabled true with SaveCommand.Enabled false gives a
            // disabled spinner. A single enabled binding would follow only one of the two sources.
            SetupSetterBinding<bool, Spinner>(FindViewById<Spinner>(Resource.Id.cEreignis), Logic, "PflegeberichtFS.Enabled", (pfs, et) => et.Enabled = pfs && Logic.SaveCommand.Enabled);
            SetupSetterBinding<bool, Spinner>(FindViewById<Spinner>(Resource.Id.cEreignis), Logic, "SaveCommand.Enabled", (se, et) => et.Enabled = se && Logic.PflegeberichtFS.Enabled);
            // The spinner and its caption textView6 follow the same PBEreignisFS.Visible flag, so
            // they appear and disappear together; defaultIsAndroidVisible is passed as false.
            SetupViewVisibilityBinding(FindViewById<Spinner>(Resource.Id.cEreignis), Logic, "PBEreignisFS.Visible", defaultIsAndroidVisible: false);
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.eintragPflegebericht_textView6), Logic, "PBEreignisFS.Visible", defaultIsAndroidVisible: false);



            // The event comment uses the same two-setter AND pattern as the event spinner above.
            SetupSetterBinding<bool, EditText>(FindViewById<EditText>(Resource.Id.eintragPflegebericht_tbEreigBem), Logic, "PflegeberichtFS.Enabled", (pfs, et) => et.Enabled = pfs && Logic.SaveCommand.Enabled);
            SetupSetterBinding<bool, EditText>(FindViewById<EditText>(Resource.Id.eintragPflegebericht_tbEreigBem), Logic, "SaveCommand.Enabled", (se, et) => et.Enabled = se && Logic.PflegeberichtFS.Enabled);

            SetupViewEnabledBinding(FindViewById<global::Android.Widget.Spinner>(Resource.Id.cbReiterTyp), Logic, "SaveCommand.Enabled");


        }
        /// <summary>
        /// Callback of the date picker. Its Date property is already a 1-based DateTime, so no
        /// month correction is needed here. Merging this date with the existing time is left to the
        /// logic object's GespracheDate setter.
        /// </summary>
        private void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            Logic.CurrentGESP.GespracheDate = e.Date;
        }
        private void OnTimeSet(object sender, global::Android.App.TimePickerDialog.TimeSetEventArgs e)
        {
            // Seconds are fixed at zero; choosing 14:05 stores TimeSpan 14:05:00 through the
            // GespracheTime setter.
            Logic.CurrentGESP.GespracheTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
        }
    }
}
