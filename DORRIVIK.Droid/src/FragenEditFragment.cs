/*
 * Provides the edit screen for the CurrentFRG record held by FragenEditVL. OnCreateRootView
 * inflates the FragenEdit layout and pairs two tab buttons with their panels. OnCustomizeControls
 * applies UICustMgr label and control settings. OnCreateBindings wires the fields, spinners,
 * switch and buttons to paths on the view logic. Question fields follow QuestionEditableFS, answer
 * fields follow AnswerEditableFS, and the Pflegebericht controls combine PflegeberichtFS with
 * SaveCommand.Enabled. Taps on the date and time fields open Android pickers whose callbacks write
 * the chosen parts back into CurrentFRG, while setter bindings show BO.FragenDatum and
 * BO.ErledigtDatum as date and time text.
 */
using System;
using System.Text;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Zendanix.Belmerel.Android;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Droid.PlatformHelpers;
using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;
using Android.Util;
using Android.App;

namespace DORRIVIK.Droid
{
    /// <summary>
    /// Registered under the view key FRAGEN_EDIT for phone and tablet forms on Android; the
    /// SoftInput flags keep the keyboard state unchanged and pan the window instead of resizing it.
    /// </summary>
    [Activity(Label = "DORRIVIKDroid.App", MainLauncher = false, Icon = "@drawable/applogo_icon", WindowSoftInputMode = SoftInput.StateUnchanged | SoftInput.AdjustPan)]
    [ViewRegistration("FRAGEN_EDIT", DeviceFormEnum.Phone | DeviceFormEnum.Tablet, DevicePlatformEnum.Android)]
    public class FragenEditFragment : DORRIVIKFragmentBase
    {
        protected override ViewLogicBase CreateViewLogic() { return new FragenEditVL(); }

        /// <summary>
        /// Casts base.Logic to FragenEditVL, so any access throws InvalidCastException if
        /// base.Logic holds another type.
        /// </summary>
        protected FragenEditVL Logic { get { return (FragenEditVL)base.Logic; } }

        /// <summary>
        /// Kept as fields so OnCreateRootView can pair each button with its panel and
        /// OnCustomizeControls can relabel the buttons.
        /// </summary>
        private Button _TabGeneralButton, _TabOptionsButton;
        private View _vTabGeneral, _vTabOptions;

        private static DORRIVIK.Shared.FachPersonNameConverter _fachPersonNameCnv
            = new DORRIVIK.Shared.FachPersonNameConverter();

        protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
        {
            // Inflated with a null parent, so the container argument goes unused and the layout
            // root's own layout_ parameters are not applied.
            var rootView = inflater.Inflate(Resource.Layout.FragenEdit, null);

            _TabGeneralButton = rootView.FindViewById<Button>(Resource.Id.tab_general_button);
            _TabOptionsButton = rootView.FindViewById<Button>(Resource.Id.tab_options_button);
            _vTabGeneral = rootView.FindViewById<View>(Resource.Id.tab_general);
            _vTabOptions = rootView.FindViewById<View>(Resource.Id.tab_options);

            // Each tuple links a button to the panel it shows, with the general tab passed first.
            RegisterTabs((_TabGeneralButton, _vTabGeneral), (_TabOptionsButton, _vTabOptions));
            return rootView;
        }

        protected override void OnCustomizeControls()
        {
            // The base class runs first, so its own customizations are in place before these
            // controls are adjusted.
            base.OnCustomizeControls();

            // Label controls get a text key and an English default plus a dialog and control name;
            // input controls pass null for key and default and keep only the dialog and control
            // name pair.
            UICustMgr.CustomizeElement(this, _TabGeneralButton, "FragenEditView_Allgemeine", "General");
            UICustMgr.CustomizeElement(this, _TabOptionsButton, "FragenEditView_Optionen", "Options");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lpFragen_DatumDesc),
                "FragenEditView_Datum", "Date:", "FragenDialog", "lblDatum");
            // Both the question date field and the question time field use the
            // AusscheidungDialog/dtDatum pair, while the answered date and time fields have
            // separate names.
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.lpFragen_Datum), null, null,
                "AusscheidungDialog", "dtDatum");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.lpFragen_Uhrzeit), null, null,
                "AusscheidungDialog", "dtDatum");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lpFragen_FachpersonDesc),
                "FragenEditView_Fachperson", "Medician:", "FragenDialog", "lblFachperson");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.lpFragen_Fachperson), null, null,
                "FragenDialog", "cbFachperson");
            UICustMgr.CustomizeElement(this, FindViewById<Button>(Resource.Id.lpFragen_FachpersonBrowse), null, null,
                "FragenDialog", "cbFachperson");
            UICustMgr.CustomizeElement(this, FindViewById<Button>(Resource.Id.lpFragen_FachpersonClear), null, null,
                "FragenDialog", "cbFachperson");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lpFragen_BezugspersonDesc),
                "FragenEditView_Bezugsperson", "Relative:", "FragenDialog", "lblBezugsperson");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.lpFragen_Bezugsperson), null, null,
                "FragenDialog", "cbBezugsperson");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lpFragen_MitarbeiterDesc),
                "FragenEditView_Mitarbeiter", "User:", "FragenDialog", "lblMitarbeiter");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.lpFragen_Mitarbeiter), null, null,
                "FragenDialog", "cbMitarbeiter");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lpFragen_FragenDesc),
                "FragenEditView_Fragen", "Questions:", "FragenDialog", "lblFragen");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.lpFragen_FragenTb), null, null,
                "FragenDialog", "tbFragen");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lpFragen_ErledigtDesc),
                "FragenEditView_Erledigt", "Answered:", "FragenDialog", "lblDatumErledigt");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.lpFragen_ErledigtDatum), null, null,
                "FragenDialog", "dtDatumErledigt");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.lpFragen_ErledigtUhrzeit), null, null,
                "FragenDialog", "dtUhrzeitErledigt");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lpFragen_AntwortDesc),
                "FragenEditView_Antwort", "Answer:", "FragenDialog", "lblKommErledigt");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.lpFragen_AntwortTb), null, null,
                "FragenDialog", "tbKommErledigt");

            // The Pflegebericht block uses EintragPflegeberichtUserControl names: the switch
            // shares the label's control name, and the event spinner, its caption and the comment
            // field all share tbPflegebericht.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lpFragen_PBEintDesc),
                "FragenEditView_EintragPB", "Entry in Pflegebericht:", "EintragPflegeberichtUserControl", "lblEintragPflegebericht");
            UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.lpFragen_PBEintSwitch), null, null,
                "EintragPflegeberichtUserControl", "lblEintragPflegebericht");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lpFragen_PBErigisTp),
                "FragenEditView_Ereignis", "Event:", "EintragPflegeberichtUserControl", "tbPflegebericht");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.lpFragen_PBErigis), null, null,
                "EintragPflegeberichtUserControl", "tbPflegebericht");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lpFragen_PBKommDesc),
                "FragenEditView_EreignisKomment", "Event comment:", "EintragPflegeberichtUserControl", "tbPflegebericht");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.lpFragen_PBKommTb), null, null,
                "EintragPflegeberichtUserControl", "tbPflegebericht");

            // Only this call passes the two extra trailing arguments, null and true.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lpFragen_ReiterType),
                "FragenEditView_ReiterTyp", "Reitertyp:", "FragenDialog", "btnSaveReiterType", null, true);
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.lpFragen_ReiterTypeSp), null, null, "FragenDialog", "btnSaveReiterType");
        }

        protected override void OnCreateBindings()
        {
            base.OnCreateBindings();

            // setup progressbar visibility bindings
            // which belongs to all fragments where longrunning tasks are there
            SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.ProgressBar),
                                       Logic, "LongActionInProgress");

            // Back and save buttons run commands exposed by the view logic.
            SetupButtonBinding(FindViewById<Button>(Resource.Id.title_bar_backbutton), Logic.GoBackCommand);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.lpFragen_Save), Logic.SaveCommand);

            var etFragenDatum = FindViewById<EditText>(Resource.Id.lpFragen_Datum);
            // The trailing flag is true for every ReadOnly path in this method and false for the
            // SaveCommand.Enabled paths.
            SetupViewEnabledBinding(etFragenDatum, Logic, "QuestionEditableFS.ReadOnly", true);
            etFragenDatum.Click += (sender, e) =>
            {
                // Android's date picker counts months from zero, so the month is reduced by one: a
                // FragenDate in March (3) opens the picker on month 2. There is no fallback here,
                // so FragenDate must hold a value when the field is tapped, because Value on an
                // empty nullable throws InvalidOperationException.
                new DatePickerDialog(Activity,
                                    OnDateSet,
                                    Logic.CurrentFRG.FragenDate.Value.Year,
                                    Logic.CurrentFRG.FragenDate.Value.Month - 1,
                                    Logic.CurrentFRG.FragenDate.Value.Day).Show();
            };
            // Shows BO.FragenDatum as date text; the time field below binds the same property with
            // the "time" format.
            SetupSetterBinding<DateTimeOffset, EditText>(etFragenDatum, Logic, "CurrentFRG.BO.FragenDatum",
                (datum, et) => et.Text = _dateTimeCnv.Convert(datum, "date"));

            var etFragenTime = FindViewById<EditText>(Resource.Id.lpFragen_Uhrzeit);
            SetupViewEnabledBinding(etFragenTime, Logic, "QuestionEditableFS.ReadOnly", true);
            etFragenTime.Click += (sender, e) =>
            {
                // The final true selects the 24-hour clock. The starting hour and minute come from
                // FragenDatum, while the date picker above reads FragenDate.
                new TimePickerDialog(Activity,
                                     OnTimeSet,
                                     Logic.CurrentFRG.FragenDatum.Value.Hour,
                                     Logic.CurrentFRG.FragenDatum.Value.Minute, true).Show();
            };
            SetupSetterBinding<DateTimeOffset?, EditText>(etFragenTime, Logic, "CurrentFRG.BO.FragenDatum",
                (datum, et) => et.Text = _dateTimeCnv.Convert(datum, "time"));

            var etErledigtDatum = FindViewById<EditText>(Resource.Id.lpFragen_ErledigtDatum);
            etErledigtDatum.Click += (sender, e) =>
            {
                // Starts from the current local time when no answered date exists yet; a DateTime
                // built from ticks has Kind Unspecified.
                var dk = new DateTime(DateTime.Now.Ticks);
                if(Logic.CurrentFRG.ErledigtDate.HasValue) dk = Logic.CurrentFRG.ErledigtDate.Value.DateTime;

                new DatePickerDialog(Activity,
                                    OnErledigtDateSet,
                                    dk.Year,
                                    dk.Month - 1,
                                    dk.Day).Show();
            };
            // Answer date and answer time both show BO.ErledigtDatum, once formatted as a date and
            // once as a time.
            SetupSetterBinding<DateTimeOffset?, EditText>(etErledigtDatum, Logic, "CurrentFRG.BO.ErledigtDatum",
                (datum, et) => et.Text = _dateTimeCnv.Convert(datum, "date"));
            SetupViewEnabledBinding(etErledigtDatum, Logic, "AnswerEditableFS.ReadOnly", true);

            var etErledigtTime = FindViewById<EditText>(Resource.Id.lpFragen_ErledigtUhrzeit);
            etErledigtTime.Click += (sender, e) =>
            {
                var dk = new DateTime(DateTime.Now.Ticks);
                // Falls back to the current time in the same way, but reads BO.ErledigtDatum
                // directly instead of ErledigtDate.
                if(Logic.CurrentFRG.BO.ErledigtDatum.HasValue) dk = Logic.CurrentFRG.BO.ErledigtDatum.Value.DateTime;

                new TimePickerDialog(Activity,
                                     OnErledigtTimeSet,
                                     dk.Hour, dk.Minute, true).Show();
            };
            SetupSetterBinding<DateTimeOffset?, EditText>(etErledigtTime, Logic, "CurrentFRG.BO.ErledigtDatum",
                (datum, et) => et.Text = _dateTimeCnv.Convert(datum, "time"));
            SetupViewEnabledBinding(etErledigtTime, Logic, "AnswerEditableFS.ReadOnly", true);

            var spBezugsperson = FindViewById<Spinner>(Resource.Id.lpFragen_Bezugsperson);
            SetupSpinnerBezugPersonBinding(spBezugsperson, Logic.BezugspersonList, Logic,
                                 "CurrentFRG.BO.BezugpersonID", true);
            SetupViewEnabledBinding(spBezugsperson, Logic, "QuestionEditableFS.ReadOnly", true);

            var spMitarbeiter = FindViewById<Spinner>(Resource.Id.lpFragen_Mitarbeiter);
            SetupSpinnerUserBinding(spMitarbeiter, Logic.MitarbeiterList, Logic,
                                 "CurrentFRG.BO.MitarbeiterID", true);
            SetupViewEnabledBinding(spMitarbeiter, Logic, "QuestionEditableFS.ReadOnly", true);

            var etFachperson = FindViewById<EditText>(Resource.Id.lpFragen_Fachperson);
            // The field holds an ID but shows text produced by
            // FachPersonNameConverter.DefaultInstance.
            SetupEditTextBinding(etFachperson, Logic, "CurrentFRG.BO.FachpersonID", DORRIVIK.Shared.FachPersonNameConverter.DefaultInstance);

            // Browse and clear run commands; like the question fields, they are disabled through
            // QuestionEditableFS.ReadOnly further down.
            SetupButtonBinding(FindViewById<Button>(Resource.Id.lpFragen_FachpersonBrowse),
                               Logic.BrowseFachPersonCommand);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.lpFragen_FachpersonClear),
                               Logic.ClearFachPersonCommand);

            var etFragenTb = FindViewById<EditText>(Resource.Id.lpFragen_FragenTb);
            SetupEditTextBinding(etFragenTb, Logic, "CurrentFRG.BO.Fragen");
            SetupViewEnabledBinding(etFragenTb, Logic, "QuestionEditableFS.ReadOnly", true);

            var etAntwortTb = FindViewById<EditText>(Resource.Id.lpFragen_AntwortTb);
            SetupEditTextBinding(etAntwortTb, Logic, "CurrentFRG.BO.Antwort");
            // The answer text follows AnswerEditableFS rather than QuestionEditableFS, so
            // questions and answers can be locked separately.
            SetupViewEnabledBinding(etAntwortTb, Logic, "AnswerEditableFS.ReadOnly", true);

            SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.lpFragen_FachpersonBrowse),
                Logic, "QuestionEditableFS.ReadOnly", true);
            SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.lpFragen_FachpersonClear),
                Logic, "QuestionEditableFS.ReadOnly", true);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.lpFragen_Datum),
                Logic, "QuestionEditableFS.ReadOnly", true);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.lpFragen_Uhrzeit),
                Logic, "QuestionEditableFS.ReadOnly", true);

            // The switch toggles PBOn; its enabled state is tied to SaveCommand.Enabled further
            // down.
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.lpFragen_PBEintSwitch),
                               Logic, "PBOn");

            var spPBErigis = FindViewById<Spinner>(Resource.Id.lpFragen_PBErigis);
            // Event choices come from the application's lookup cache for LookUpTypeEnum.Ereignis,
            // and the selected code is stored on the Pflegebericht object of CurrentFRG, not on
            // CurrentFRG.BO.
            SetupSpinnerLookUpBinding(spPBErigis,
                 DORRIVIKApplication.Current.GetLookUpItemCache(LookUpTypeEnum.Ereignis),
                 Logic, "CurrentFRG.Pflegebericht.BO.EreignisCode", true);

            var etKomm = FindViewById<EditText>(Resource.Id.lpFragen_PBKommTb);
            SetupEditTextBinding(etKomm, Logic, "CurrentFRG.Pflegebericht.BO.EreignisBemerkung");

            // Reiter Typ
            var spReiterTyp = FindViewById<Spinner>(Resource.Id.lpFragen_ReiterTypeSp);
            // Choices come from the application's ReiterTypCache, and the selection is stored as
            // BO.ReiterTypID.
            SetupSpinnerReiterTypBinding(spReiterTyp, DORRIVIKApplication.Current.ReiterTypCache, Logic,
                                  "CurrentFRG.BO.ReiterTypID", true);

            // Ties the switch to SaveCommand.Enabled, so it locks whenever the save command is
            // disabled.
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.lpFragen_PBEintSwitch), Logic,
                                    "SaveCommand.Enabled", false);

            // combined enablement rules
            SetupSetterBinding<bool, Spinner>(FindViewById<Spinner>(Resource.Id.lpFragen_PBErigis), Logic,
                               "PflegeberichtFS.Enabled",
                (pfs, et) => et.Enabled = pfs && Logic.SaveCommand.Enabled);
            // Each of the two setters runs for its own path and reads the other value directly, so
            // the spinner ends up enabled only when both are true, whichever changed last.
            // Example: PflegeberichtFS.Enabled true with SaveCommand.Enabled false disables it;
            // when SaveCommand.Enabled turns true, this setter enables it.
            SetupSetterBinding<bool, Spinner>(FindViewById<Spinner>(Resource.Id.lpFragen_PBErigis), Logic,
                               "SaveCommand.Enabled",
                (se, et) => et.Enabled = se && Logic.PflegeberichtFS.Enabled);

            // The event spinner and its caption hide together when PBEreignisFS.Visible is false;
            // the comment field is not tied to this flag.
            SetupViewVisibilityBinding(FindViewById<Spinner>(Resource.Id.lpFragen_PBErigis), Logic,
                                       "PBEreignisFS.Visible", false);
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.lpFragen_PBErigisTp), Logic,
                                       "PBEreignisFS.Visible", false);

            // Applies the same two-sided rule to the event comment field: it is enabled only when
            // PflegeberichtFS.Enabled and SaveCommand.Enabled are both true.
            SetupSetterBinding<bool, EditText>(FindViewById<EditText>(Resource.Id.lpFragen_PBKommTb), Logic,
                               "PflegeberichtFS.Enabled",
                (pfs, et) => et.Enabled = pfs && Logic.SaveCommand.Enabled);
            SetupSetterBinding<bool, EditText>(FindViewById<EditText>(Resource.Id.lpFragen_PBKommTb), Logic,
                               "SaveCommand.Enabled",
                (se, et) => et.Enabled = se && Logic.PflegeberichtFS.Enabled);

            // The tab type spinner depends only on SaveCommand.Enabled, not on QuestionEditableFS.
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.lpFragen_ReiterTypeSp), Logic,
                                  "SaveCommand.Enabled", false);
        }

        /// <summary>
        /// Android recreates fragments through a public parameterless constructor, so this one has
        /// to stay.
        /// </summary>
        public FragenEditFragment()
        {
        }

        /// <summary>
        /// Shared by all instances; the setter bindings call it with the "date" or "time" format
        /// name.
        /// </summary>
        static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
        static DecimalToStringConverter _decimalCnv = new DecimalToStringConverter();
        static IntToBoolConverter _intToBoolCnv = new IntToBoolConverter();

        private void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            // The explicit cast to DateTimeOffset applies the local offset when the picked
            // DateTime's Kind is not Utc.
            Logic.CurrentFRG.FragenDate = (DateTimeOffset)e.Date;
        }

        private void OnTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            // Keeps only hour and minute and sets seconds to zero, so 9:05 gives a TimeSpan of
            // 09:05:00.
            Logic.CurrentFRG.FragenTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
        }

        private void OnErledigtDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            // Writes the picked answer date to ErledigtDate, converted the same way as the
            // question date.
            Logic.CurrentFRG.ErledigtDate = (DateTimeOffset)e.Date;
        }

        private void OnErledigtTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            // Writes the answer time to ErledigtTime, again with seconds set to zero.
            Logic.CurrentFRG.ErledigtTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
        }
    }
}
