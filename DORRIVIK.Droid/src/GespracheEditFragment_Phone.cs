/*
 * Builds the phone edit screen for one conversation record (CurrentGESP) held by a GespracheEditVL
 * logic object. OnCreateRootView inflates the layout and pairs two tab buttons with their panels.
 * OnCustomizeControls applies customizable label texts keyed by resource names. OnCreateBindings
 * ties each input to a property path on the logic and makes inputs editable only while SaveCommand
 * is enabled. The date and time pickers write back through OnDateSet and OnTimeSet.
 */
using System;
using System.Text;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using AndroidX.Fragment.App;

using Zendanix.Belmerel.Shared;

using Syncfusion.SfDataGrid;

using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;

using DataGrid = Syncfusion.SfDataGrid.SfDataGrid;
using Context = Android.Content.Context;
using AndroidX;

namespace DORRIVIK.Droid
{
    /// <summary>
    /// The ViewRegistration attribute ties this class to the view key GESPRACHE_EDIT for the phone
    /// form on Android.
    /// </summary>
    [Activity(Label = "DORRIVIKDroid.App", Icon = "@drawable/applogo_icon", MainLauncher = false, WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateUnchanged)]
    [ViewRegistration("GESPRACHE_EDIT", DeviceFormEnum.Phone, DevicePlatformEnum.Android)]
    public class GespracheEditFragment_Phone : DORRIVIKFragmentBase
    {

        #region Static fields and constants
        /// <summary>
        /// These converters are static and shared by every instance of the fragment. _dateTimeCnv
        /// formats both the date field and the time field, selected by the "date" or "time"
        /// argument it receives.
        /// </summary>
        private static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
        private static DecimalToStringConverter _decimalCnv = new DecimalToStringConverter();
        private static IntToBoolConverter _intToBoolCnv = new IntToBoolConverter();
        /// <summary>
        /// _intCnv converts between the nullable integer duration and the text of the numDauer
        /// field.
        /// </summary>
        private static IntToStringConverter _intCnv = new IntToStringConverter();
        #endregion

        #region Fields
        // Add reference to button as a field here
        private Button _TabGeneralButton;
        /// <summary>
        /// The tab buttons are kept in fields because OnCustomizeControls applies their texts after
        /// OnCreateRootView has found them.
        /// </summary>
        private Button _TabOptionsButton;

        // Add reference to a view that will get a currently-active tab style here
        private View _vTabGeneral;
        /// <summary>
        /// Each panel is paired with its button in RegisterTabs; both panel fields must be set
        /// before that call.
        /// </summary>
        private View _vTabOptions;
        #endregion

        /// <summary>
        /// Supplies the logic object for this screen. The Logic property below casts to the same
        /// type, so the two must stay in step.
        /// </summary>
        protected override ViewLogicBase CreateViewLogic()
        {
            return new GespracheEditVL();
        }
            
        /// <summary>
        /// Typed access to the base logic. The cast throws InvalidCastException if base.Logic holds
        /// any other type.
        /// </summary>
        protected GespracheEditVL Logic
        {
            get
            {
                return (GespracheEditVL)base.Logic;
            }
        }

        protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
        {
            // With a null root, Android ignores the layout_* attributes on the layout's top
            // element, because no parent is given to resolve them against.
            View res = inflater.Inflate((int)DORRIVIK.Droid.Resource.Layout.GSPEdit_Phone,null);

            // These IDs must exist in GSPEdit_Phone. FindViewById returns null for a missing ID,
            // and that null would then reach RegisterTabs and CustomizeElement.
            _TabGeneralButton = res.FindViewById<Button>(Resource.Id.GespracheEditView_Allgemeine);
            _TabOptionsButton = res.FindViewById<Button>(Resource.Id.GespracheEditView_Optionen);
            _vTabGeneral = res.FindViewById<View>(Resource.Id.llGeneral);
            _vTabOptions = res.FindViewById<View>(Resource.Id.llOptions);

            // The button and panel in each tuple belong together: the first tuple is the general
            // tab and the second is the options tab.
            RegisterTabs((_TabGeneralButton, _vTabGeneral),
                        (_TabOptionsButton, _vTabOptions));

            return res;
        }

        protected override void OnCustomizeControls()
        {
            // The base customization runs first, so the element texts set below come after it.
            base.OnCustomizeControls();

            // Each call passes a text key and a default text, here "General" and "Options". Input
            // fields further down pass null for both and give only a dialog name and a control
            // name.
            UICustMgr.CustomizeElement(this, _TabGeneralButton, "GespracheEditView_Allgemeine", "General");
            UICustMgr.CustomizeElement(this, _TabOptionsButton, "GespracheEditView_Optionen", "Options");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.GespracheEditView_GespracheDatum), "GespracheEditView_GespracheDatum", "Datum Gespräch:", "GespracheDialog", "cdotLabel5");
            // The date field and the time field pass the same control name, _gesprach2Dte, because
            // both show parts of one date-time value.
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbGespDatum),        null, null, "GespracheDialog", "_gesprach2Dte");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbGespTime),        null, null, "GespracheDialog", "_gesprach2Dte");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.GespradeEditView_Dauer),        "GespracheEditView_Dauer", "Dauer:", "GespracheDialog", "cdotLabel7");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.numDauer),                     null, null, "GespracheDialog", "_numDauerGes");
            // The duration field also gets a numeric value browser. It reuses the label key, label
            // text, dialog and control name of the Dauer label above.
            SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.numDauer), 0, 300, 1, 0, "GespracheEditView_Dauer", "Dauer:", "GespracheDialog", "cdotLabel7");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.GespradeEditView_Dauer_min),    "Global_Min", "min", "GespracheDialog", "cdotLabel7");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.GespracheEditControllerSEView__Thema),       "GespracheEditView_Thema", "Thema:", "GespracheDialog", "lblThema");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.spinner_thema),                               null, null, "GespracheDialog", "_cbThema");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.GespracheEditControllerSEView__TB_15),         "GespracheEditView_BemerkungThema", "Bemerkung Thema:", "GespracheDialog","lblBemekung");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.TB_15),                                       null, null, "GespracheDialog", "_tbBemerkungThema");
            
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.GespracheEditControllerSEView__TB_8),       "GespracheEditView_Teilnehmende", "Teilnehmende:", "GespracheDialog", "cdotLabel6");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.TB_8),                                        null, null, "GespracheDialog", "_txtTeilnehmende");
            
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.GespracheEditControllerSEView__TB_1),        "GespracheEditView_Ist", "Ist:", "GespracheDialog", "cdotLabel1");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.LateinTB_1),                                  null, null, "GespracheDialog", "_tbIst");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.GespracheEditControllerSEView__TB_12),       "GespracheEditView_Soll", "Soll:", "GespracheDialog", "cdotLabel2");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.LateinTB_12),                                 null, null, "GespracheDialog", "_tbSoll");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.GespracheEditControllerSEView__TB_22),        "GespracheEditView_Prozedere", "Prozedere:", "GespracheDialog", "cdotLabel3");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.TB_22),                                       null, null, "GespracheDialog", "_tbProzedre");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.GespracheEditControllerSEView__Einschtzung),  "GespracheEditView_Einschatzung", "Einschätzung:", "GespracheDialog", "lblEinschatzung");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.spinner_Einschatzung),                           null, null, "GespracheDialog", "_cbEinschatzung");

            // The care-report entries below pass EintragPflegeberichtUserControl as the dialog
            // name instead of GespracheDialog.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.GespracheEditView_EintragPB),                             "GespracheEditView_EintragPB", "Entry in Pflegebericht:", "EintragPflegeberichtUserControl", "lblEintragPflegebericht");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblPflegeberichtEreignis),                                  "GespracheEditView_Ereignis", "Event:", "EintragPflegeberichtUserControl", "tbPflegebericht");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblPflegeberichtEreignisKomment),                           "GespracheEditView_EreignisKomment", "Event comment:", "EintragPflegeberichtUserControl", "tbPflegebericht");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.GespracheEditView_ReiterTyp), "GespracheEditView_ReiterTyp", "Reitertyp:", "GespracheDialog", "btnSaveReiterType", null, true);

            UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.switch_PflS),                                   null, null, "EintragPflegeberichtUserControl", "lblEintragPflegebericht");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.spinner1),                                     null, null, "EintragPflegeberichtUserControl", "tbPflegebericht");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.spinner_reitertyp),                            null, null, "GespracheDialog", "btnSaveReiterType");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.TB_25),                                       null, null, "EintragPflegeberichtUserControl", "tbPflegebericht");

        }

        protected override void OnCreateBindings()
        {
            // The base bindings are created before the screen-specific ones.
            base.OnCreateBindings();

            // The progress bar is shown or hidden by LongActionInProgress.
            SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.lblPrgBarLvl), Logic, nameof(Logic.LongActionInProgress));

            // Both buttons pass useClickDelay: false. Cancel runs GoBackCommand and the plus
            // button runs SaveCommand.
            SetupButtonBinding(FindViewById<Button>(Resource.Id.ButtonCancel), Logic.GoBackCommand, useClickDelay: false);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.ButtonPlusDlg), Logic.SaveCommand, useClickDelay: false);

            var dteEditText = FindViewById<EditText>(Resource.Id.tbGespDatum);
            // The picker reads the current date each time the field is clicked, so it opens on the
            // stored value. Android counts picker months from zero, hence Month - 1: a March value
            // passes 2. This handler reads CurrentGESP.GespracheDatum, while the time handler
            // reads CurrentGESP.BO.GespracheDatum.
            dteEditText.Click += (sender, e) => { new DatePickerDialog(Activity,
                                                                            OnDateSet,
                                                                            Logic.CurrentGESP.GespracheDatum.Year,
                                                                            Logic.CurrentGESP.GespracheDatum.Month - 1,
                                                                            Logic.CurrentGESP.GespracheDatum.Day).Show(); };
            // Whenever CurrentGESP.BO.GespracheDatum changes, this setter rewrites the field text
            // with only the date part.
            SetupSetterBinding<DateTimeOffset, EditText>(dteEditText, Logic,
                                "CurrentGESP.BO.GespracheDatum",
                                (datum, et) => { et.Text = (string)_dateTimeCnv.Convert(datum, "date"); });

            var timeEditText = FindViewById<EditText>(Resource.Id.tbGespTime);
            // The last argument, true, opens the time picker in 24-hour mode. Hour and minute are
            // read from the stored value at click time.
            timeEditText.Click += (sender, e) => { new TimePickerDialog(Activity,
                                                                        OnTimeSet,
                                                                        Logic.CurrentGESP.BO.GespracheDatum.Hour,
                                                                        Logic.CurrentGESP.BO.GespracheDatum.Minute, true).Show(); };
            // This binds to the same property as the date field and formats only the time part.
            // One change to the value therefore refreshes both fields.
            SetupSetterBinding<DateTimeOffset, EditText>(timeEditText, Logic, 
                                "CurrentGESP.BO.GespracheDatum", 
                                (datum, et) => { et.Text = (string)_dateTimeCnv.Convert(datum, "time"); });

            // forDataType "int?" binds the duration as a nullable integer, and _intCnv converts it
            // to and from text.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.numDauer), Logic, "CurrentGESP.BO.Dauer", _intCnv, forDataType:"int?");

            // With nullable: true, the thema spinner binds ThemaID as nullable. The choices come
            // from Logic.ThemaList.
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.spinner_thema), Logic.ThemaList, Logic, "CurrentGESP.BO.ThemaID", nullable: true);
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.TB_15), Logic, "CurrentGESP.BO.ThemaBemerkung");
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.TB_8), Logic, "CurrentGESP.BO.Teilnehmende");
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.LateinTB_1), Logic, "CurrentGESP.BO.Ist");
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.LateinTB_12), Logic, "CurrentGESP.BO.Soll");
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.TB_22), Logic, "CurrentGESP.BO.Prozedere");
            // The assessment spinner draws its entries from EinschatzungList and binds
            // EinschatzungID as nullable.
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.spinner_Einschatzung), Logic.EinschatzungList, Logic, "CurrentGESP.BO.EinschatzungID", nullable: true);

            // Each of these inputs is enabled exactly when SaveCommand.Enabled is true. While
            // saving is not possible, the form becomes read-only.
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbGespDatum), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", disableOnly: false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbGespTime), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", disableOnly: false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.numDauer), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", disableOnly: false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.spinner_thema), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", disableOnly: false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.TB_15), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", disableOnly: false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.LateinTB_1), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", disableOnly: false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.LateinTB_12), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", disableOnly: false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.TB_22), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", disableOnly: false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.spinner_Einschatzung), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", disableOnly: false);

            // The switch turns the care-report entry on or off through the PBOn property of the
            // logic.
            SetupSwitchBinding( FindViewById<Switch>(Resource.Id.switch_PflS), Logic, nameof(Logic.PBOn));
            // The path runs through CurrentGESP.Pflegebericht, so the event code and its comment
            // are stored on the attached care-report entry, not on the conversation record itself.
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.spinner1), Logic.EreignisList, Logic, "CurrentGESP.Pflegebericht.BO.EreignisCode", nullable: true);
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.TB_25), Logic, "CurrentGESP.Pflegebericht.BO.EreignisBemerkung");
            // The reiter-type spinner uses its own binding helper, with choices from
            // ReiterTypList, and binds ReiterTypID as nullable.
            SetupSpinnerReiterTypBinding(FindViewById<Spinner>(Resource.Id.spinner_reitertyp), Logic.ReiterTypList, Logic, "CurrentGESP.BO.ReiterTypID", nullable: true);

            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.switch_PflS), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", disableOnly: false);
            // The enabled state of spinner1 depends on two sources, so there are two bindings.
            // Each fires on one source and reads the other directly, so the result is always the
            // AND of both. For example, if PflegeberichtFS is enabled but SaveCommand is not, the
            // spinner ends up disabled, whichever of the two changed last.
            SetupSetterBinding<bool, Spinner>(FindViewById<Spinner>(Resource.Id.spinner1), Logic, $"{nameof(Logic.PflegeberichtFS)}.{nameof(Logic.PflegeberichtFS.Enabled)}", (pfs, et) => et.Enabled = pfs && Logic.SaveCommand.Enabled);
            SetupSetterBinding<bool, Spinner>(FindViewById<Spinner>(Resource.Id.spinner1), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", (se, et) => et.Enabled = se && Logic.PflegeberichtFS.Enabled);
            // The event spinner and its label follow PBEreignisFS.Visible. This is separate from
            // the enabled state set just above.
            SetupViewVisibilityBinding(FindViewById<Spinner>(Resource.Id.spinner1), Logic, $"{nameof(Logic.PBEreignisFS)}.{nameof(Logic.PBEreignisFS.Visible)}", ctrlInvisible: false);
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.lblPflegeberichtEreignis), Logic, $"{nameof(Logic.PBEreignisFS)}.{nameof(Logic.PBEreignisFS.Visible)}", ctrlInvisible: false);
            // The event comment field follows the same two-source rule as spinner1. It is enabled
            // only when both PflegeberichtFS.Enabled and SaveCommand.Enabled are true.
            SetupSetterBinding<bool, EditText>(FindViewById<EditText>(Resource.Id.TB_25), Logic, $"{nameof(Logic.PflegeberichtFS)}.{nameof(Logic.PflegeberichtFS.Enabled)}", (pfs, et) => et.Enabled = pfs && Logic.SaveCommand.Enabled);
            SetupSetterBinding<bool, EditText>(FindViewById<EditText>(Resource.Id.TB_25), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", (se, et) => et.Enabled = se && Logic.PflegeberichtFS.Enabled);
            
            // The reiter-type spinner follows only SaveCommand.Enabled, not the care-report
            // switch.
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.spinner_reitertyp), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", disableOnly: false);

        }

        #region Event handling
        /// <summary>
        /// Called by the date picker. It writes the chosen date to GespracheDate on the current
        /// record, and the date field then shows it through its setter binding.
        /// </summary>
        private void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            Logic.CurrentGESP.GespracheDate = e.Date;
        }

        /// <summary>
        /// Called by the time picker. Seconds are fixed at zero, so a pick of 14:30 stores a
        /// TimeSpan of 14:30:00 in GespracheTime.
        /// </summary>
        private void OnTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            Logic.CurrentGESP.GespracheTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
        }
        #endregion

    }
}
