/*
 * Drives the phone screen for creating a Pflegenachweis entry and delegates all data and commands
 * to a PflegenachweisCreateVL instance. OnCreateRootView inflates the layout and pairs two tab
 * buttons with their content panels. OnCustomizeControls then applies label texts and field
 * settings through UICustMgr, and OnCreateBindings connects each control to a property path or
 * command on the logic. The start date, start time and end time are set through Android picker
 * dialogs. Their handlers, like the duration browser, keep start, end and PflegeDauer consistent
 * with each other.
 */
using System;
using System.ComponentModel;
using System.Text;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;
using AndroidX.AppCompat.App;
using Syncfusion.SfImageEditor.Android;
using Zendanix.Belmerel.Shared;
using AndroidX.Fragment.App;

namespace DORRIVIK.Droid
{
    /// <summary>
    /// Pflegenachweis anlegen
    /// </summary>
    [Activity(Label = "EDKMDroid.App", Icon = "@drawable/applogo_icon", MainLauncher = false, WindowSoftInputMode = SoftInput.StateUnchanged | SoftInput.AdjustPan)]
    [ViewRegistration("LEISTUNGSNACHWEIS2_CREATE", DeviceFormEnum.Phone, DevicePlatformEnum.Android)]
    public class PflegenachweisCreateFragment_Phone : EDKMFragmentBase
    {
        #region UL

        /// <summary>
        /// Tab buttons and the content panels they switch between. They are filled in
        /// OnCreateRootView and used again in OnCustomizeControls to apply tab captions.
        /// </summary>
        private Button _TabGeneralButton;
        private Button _TabOptionsButton;
        private View _vTabGeneral;
        private View _vTabOptions;

        /// <summary>
        /// The converters are static, so every instance of this fragment shares them. The bindings
        /// below use them to turn values into text and back, with a parameter such as "date",
        /// "time", "int?" or "decimal?".
        /// </summary>
        private static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
        private static DecimalToStringConverter _decimalCnv = new DecimalToStringConverter();
        private static IntToBoolConverter _intToBoolCnv = new IntToBoolConverter();
        private static IntToStringConverter _intCnv = new IntToStringConverter();

        /// <summary>
        /// The object returned here is what base.Logic holds, so the cast in the Logic property
        /// depends on this returning a PflegenachweisCreateVL.
        /// </summary>
        protected override ViewLogicBase CreateViewLogic()
        {
            return new PflegenachweisCreateVL();
        }

        /// <summary>
        /// Typed access to the base logic. It throws InvalidCastException if CreateViewLogic is
        /// overridden to return any other type.
        /// </summary>
        protected PflegenachweisCreateVL Logic
        {
            get { return (PflegenachweisCreateVL)base.Logic; }
        }

        protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
        {
            // The layout is inflated without a parent, so the container's layout parameters are
            // not applied to the root view.
            var view = inflater.Inflate(Resource.Layout.Pflegenachweis_Create, null);

            _TabGeneralButton = view.FindViewById<Button>(Resource.Id.btnTabGeneral);
            _TabOptionsButton = view.FindViewById<Button>(Resource.Id.btnTabOptions);
            _vTabGeneral = view.FindViewById<View>(Resource.Id.content_allg);
            _vTabOptions = view.FindViewById<View>(Resource.Id.content_options);

            // Each button is paired with the panel it shows, so that General and Options appear as
            // switchable tabs.
            RegisterTabs(
                (_TabGeneralButton, _vTabGeneral),
                (_TabOptionsButton, _vTabOptions));

            return view;
        }

        protected override void OnCustomizeControls()
        {
            base.OnCustomizeControls();

            UICustMgr.CustomizeElement(this, _TabGeneralButton, "PflegenachweisCreateView_Allgemeine", "General");
            UICustMgr.CustomizeElement(this, _TabOptionsButton, "PflegenachweisCreateView_Optionen", "Options");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tvVon), "PflegenachweisCreateView_Datum", "Von:", "PflegenachweisDialog", "lblDatVon");

            // Both start fields, date and time, get the same customization key "dtVon" because
            // together they edit one start value.
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.etVonDatum), null, null, "PflegenachweisDialog", "dtVon");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.etUhrzeitVon), null, null, "PflegenachweisDialog", "dtVon");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tvZeitBis), "PflegenachweisCreateView_ZeitBis", "Uhrzeit bis:", "PflegenachweisDialog", "lblDatBis");

            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.etUhrzeitBis), null, null, "PflegenachweisDialog", "dtBis");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tvDauer), "PflegenachweisCreateView_Dauer", "Dauer:", "PflegenachweisDialog", "lblDauer");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.etDauer), null, null, "PflegenachweisDialog", "numDauer");
            // The duration browser's callback runs with the chosen minutes. It returns false when
            // no entry is loaded, and otherwise true, even if no start is set. With a start it
            // moves the end: a start of 08:00 and a duration of 45 give an end of 08:45.
            SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.etDauer), 0, 300, 1, 0,
                "PflegenachweisCreateView_Dauer", "Dauer:", "PflegenachweisDialog", "lblDauer", null, 
                dauer =>
                {
                    if (Logic.CurrentPN == null)
                        return false;

                    if (Logic.CurrentPN.ZeitVonDatum != null)
                        Logic.CurrentPN.ZeitBisDatum = Logic.CurrentPN.ZeitVonDatum.Value.AddMinutes((int)dauer);

                    return true;
                });
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tvMin), "Global_Min", "Min", "PflegenachweisDialog", "lblDauer");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tvZeitpunkt), "PflegenachweisCreateView_Zeitpunkt", "Zeitpunkt:", "PflegenachweisDialog", "chkZeitpt");
            UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.swZeitpunkt), null, null, "PflegenachweisDialog", "chkZeitpt");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tvErledigt), "PflegenachweisCreateView_Erledigt", "Erledigt:", "PflegenachweisDialog", "chkErledigt");
            UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.swErledigt), null, null, "PflegenachweisDialog", "chkErledigt");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tvMassnahmeGrp), "PflegenachweisCreateView_Massnahmegruppe", "Massnahmengruppe:", "PflegenachweisDialog", "lblPflegeItem");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.spMassnahmeGrp), null, null, "PflegenachweisDialog", "cbItemGrp");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tbMassnahme), "PflegenachweisCreateView_Pflegemassnahme", "Pflegemassnahme:", "PflegenachweisDialog", "lblPflegemassnahme");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.etMassnahme), null, null, "PflegenachweisDialog", "cbPflegemassnahme");
            UICustMgr.CustomizeElement(this, FindViewById<Button>(Resource.Id.btnBrowseMassnahme), null, null, "PflegenachweisDialog", "cbPflegemassnahme");
            UICustMgr.CustomizeElement(this, FindViewById<Button>(Resource.Id.btnClearMassnahme), null, null, "PflegenachweisDialog", "cbPflegemassnahme");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tvMenge), "PflegenachweisCreateView_Menge", "Menge:");
            // The quantity field gets a browser with the same numeric arguments as the duration
            // but no callback, so choosing a value affects no other field.
            SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.etMenge), 0, 300, 1, 0, "PflegenachweisCreateView_Menge", "Menge:");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tbKriterium), "PflegenachweisCreateView_Kriterium", "Kriterium:", "PflegenachweisDialog", "lblKriterium");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.spKriterium), null, null, "PflegenachweisDialog", "cbKriterium");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tbBeschreibung), "PflegenachweisCreateView_Beschreibung", "Beschreibung:", "PflegenachweisDialog", "lblBeschreibung");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.etBeschreibung), null, null, "PflegenachweisCreateView_Beschreibung", "tbBeschreibung");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tvKommErledigt), "PflegenachweisCreateView_ErledigtBemerkung", "Kommentar erledigt:", "PflegenachweisDialog", "lblKommErledigt");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.etKommErledigt), null, null, "PflegenachweisDialog", "tbKommErledigt");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tbEintragPB), "PflegenachweisCreateView_EintragPB", "Entry in Pflegebericht:", "EintragPflegeberichtUserControl", "lblEintragPflegebericht");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tbEreignis), "PflegenachweisCreateView_Ereignis", "Event:", "EintragPflegeberichtUserControl", "tbPflegebericht");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tbEreignisKomment), "PflegenachweisCreateView_EreignisKomment", "Event comment:", "EintragPflegeberichtUserControl", "tbPflegebericht");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tbReiterTyp), "PflegenachweisCreateView_ReiterTyp", "Reitertyp:", "PflegenachweisDialog", "btnSaveReiterType", null, true);
            
            UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.swPflegeaufrag), null, null, "EintragPflegeberichtUserControl", "lblEintragPflegebericht");

            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.spEreignis), null, null, "EintragPflegeberichtUserControl", "tbPflegebericht");

            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.spReiterTyp), null, null, "PflegenachweisDialog", "btnSaveReiterType");

            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.etEreignis), null, null, "EintragPflegeberichtUserControl", "tbPflegebericht");
        }

        protected override void OnCreateBindings()
        {
            base.OnCreateBindings();

            // The progress bar is shown or hidden according to the logic's LongActionInProgress.
            SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.progressBar_LongAction), Logic, nameof(Logic.LongActionInProgress));

            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnBack), Logic.GoBackCommand);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnSave), Logic.SaveCommand);

            var edvon = FindViewById<EditText>(Resource.Id.etVonDatum);
            // Opens a date picker on the current start, or on the current local time when no start
            // exists yet. The chosen date is handled by OnDateSet.
            edvon.Click += (sender, e) =>
            {
                DateTime v = new DateTime(DateTime.Now.Ticks);
                if (Logic.CurrentPN.ZeitVonDatum != null)
                    v = Logic.CurrentPN.ZeitVonDatum.Value.DateTime;

                // Android's DatePickerDialog counts months from 0, hence Month - 1.
                var datepicker = new DatePickerDialog(this.Activity, OnDateSet, v.Year, v.Month - 1, v.Day);
                datepicker.Show();
            };
            // The date field and the time field below are both bound to CurrentPN.BO.ZeitVon. Only
            // the converter parameter, "date" or "time", decides which part of the value each
            // field shows.
            SetupSetterBinding<DateTimeOffset?, EditText>(edvon, Logic, "CurrentPN.BO.ZeitVon", (datum, et) =>
            {
                et.Text = _dateTimeCnv.Convert(datum, "date");
            });

            edvon = FindViewById<EditText>(Resource.Id.etUhrzeitVon);
            edvon.Click += (sender, e) =>
            {
                DateTime time = new DateTime(DateTime.Now.Ticks);
                if (Logic.CurrentPN.ZeitVonDatum != null)
                    time = Logic.CurrentPN.ZeitVonDatum.Value.DateTime;

                // The final true makes the picker use the 24-hour format. The result goes to
                // OnTimeSet, which also moves the end.
                var timepicker = new TimePickerDialog(this.Activity, OnTimeSet, time.Hour, time.Minute, true);
                timepicker.Show();
            };
            SetupSetterBinding<DateTimeOffset?, EditText>(edvon, Logic, "CurrentPN.BO.ZeitVon", (datum, et) =>
            {
                et.Text = _dateTimeCnv.Convert(datum, "time");
            });

            var edBis = FindViewById<EditText>(Resource.Id.etUhrzeitBis);
            edBis.Click += (sender, e) =>
            {
                DateTime time = new DateTime(DateTime.Now.Ticks);
                if (Logic.CurrentPN.ZeitBisDatum != null)
                    time = Logic.CurrentPN.ZeitBisDatum.Value.DateTime;

                // Editing the end time goes to OnBisTimeSet, which recomputes the duration instead
                // of moving the start.
                var timepicker = new TimePickerDialog(this.Activity, OnBisTimeSet, time.Hour, time.Minute, true);
                timepicker.Show();
            };
            SetupSetterBinding<DateTimeOffset?, EditText>(edBis, Logic, "CurrentPN.BO.ZeitBis", (datum, et) =>
            {
                et.Text = _dateTimeCnv.Convert(datum, "time");
            });

            // The duration text is bound to PflegeDauer, the same value that OnBisTimeSet
            // recomputes from start and end.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.etDauer), Logic, "CurrentPN.BO.PflegeDauer", _intCnv, "int?");
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.swZeitpunkt), Logic, "CurrentPN.BO.ZeitPt");
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.swErledigt), Logic, "CurrentPN.BO.Erledigt");
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.etMenge), Logic, "CurrentPN.BO.Menge", _decimalCnv, "decimal?");

            // The group spinner is bound to MassnahmeGrpID on the logic itself rather than to the
            // entry's BO.
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.spMassnahmeGrp), Logic.ItemGrpList, Logic, nameof(Logic.MassnahmeGrpID), true);

            // The measure is shown as text only. It is chosen through BrowseMassnahmeCommand and
            // cleared through ClearMassnahmeCommand, not typed.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.etMassnahme), Logic, "CurrentPN.Massnahme.BO.Bezeichnung");
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnBrowseMassnahme), Logic.BrowseMassnahmeCommand);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnClearMassnahme), Logic.ClearMassnahmeCommand);

            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.spKriterium), Logic.PflegekriteriumList, Logic, "CurrentPN.BO.PflegekriteriumID", true);

            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.etBeschreibung), Logic, "CurrentPN.BO.Beschreibung");
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.etKommErledigt), Logic, "CurrentPN.BO.ErledigtBemerkung");

            // PBOn is a property of the logic, not of the entry. The event spinner and the event
            // comment below are bound under CurrentPN.Pflegebericht.
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.swPflegeaufrag), Logic, nameof(Logic.PBOn));
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.spEreignis), Logic.EreignisList, Logic, "CurrentPN.Pflegebericht.BO.EreignisCode", true);
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.etEreignis), Logic, "CurrentPN.Pflegebericht.BO.EreignisBemerkung");

            SetupSpinnerReiterTypBinding(FindViewById<Spinner>(Resource.Id.spReiterTyp), Logic.ReiterTypList, Logic, "CurrentPN.BO.ReiterTypID", true);

            // The care-report switch is enabled or disabled by the logic's SaveCommand.Enabled.
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.swPflegeaufrag), Logic, "SaveCommand.Enabled", false);
            // The setter is bound to PflegeberichtFS.Enabled and also reads that same property
            // again, so the spinner ends up enabled exactly when that value is true.
            SetupSetterBinding<bool, Spinner>(FindViewById<Spinner>(Resource.Id.spEreignis), Logic, "PflegeberichtFS.Enabled", (se, et) =>
            {
                et.Enabled = se && Logic.PflegeberichtFS.Enabled;
            });
            SetupViewVisibilityBinding(FindViewById<Spinner>(Resource.Id.spEreignis), Logic, "PBEreignisFS.Visible");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.tbEreignis), Logic, "PBEreignisFS.Visible");

            // Here the trigger is SaveCommand.Enabled, and the comment field is enabled only when
            // both that value and PflegeberichtFS.Enabled are true.
            SetupSetterBinding<bool, EditText>(FindViewById<EditText>(Resource.Id.etEreignis), Logic, "SaveCommand.Enabled", (se, et) =>
            {
                et.Enabled = se && Logic.PflegeberichtFS.Enabled;
            });

            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.spReiterTyp), Logic, "SaveCommand.Enabled", false);
        }

        /// <summary>
        /// Handles the start date picked in the date dialog. It returns without changes when no
        /// entry is loaded.
        /// </summary>
        private void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            if (Logic.CurrentPN == null)
                return;

            // st holds the shift of the start date. It stays null when there was no earlier date,
            // and then the end is left alone.
            TimeSpan? st = null;

            // Zeit hat schon einen Wert
            if (Logic.CurrentPN.ZeitVonDate != null)
                st = new DateTimeOffset(e.Date) - Logic.CurrentPN.ZeitVonDate;

            // Example: a start of day 2 at 09:00 with an end of day 2 at 10:00, changed to day 5,
            // gives st = 3 days. The start becomes day 5 at 09:00 and the end day 5 at 10:00.
            Logic.CurrentPN.ZeitVonDate = e.Date;

            // Setting ZeitVonDate keeps the time of day; the end is moved by the same difference,
            // so the duration stays the same.
            if (st != null && Logic.CurrentPN.ZeitBisDatum != null)
                Logic.CurrentPN.ZeitBisDatum = Logic.CurrentPN.ZeitBisDatum.Value + st.Value;
        }

        /// <summary>
        /// Handles the start time picked in the time dialog. It moves the end by the same amount so
        /// that the duration keeps its length.
        /// </summary>
        private void OnTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            if (Logic.CurrentPN == null)
                return;

            TimeSpan? st = null;

            // The difference is taken from the old start time before it is overwritten. The order
            // of these lines therefore matters.
            if (Logic.CurrentPN.ZeitVonTime != null)
                st = new TimeSpan(e.HourOfDay, e.Minute, 0) - Logic.CurrentPN.ZeitVonTime;

            // Example: a start of 08:00 changed to 09:30 gives st = 1:30, so an end of 08:45
            // becomes 10:15.
            Logic.CurrentPN.ZeitVonTime = new TimeSpan(e.HourOfDay, e.Minute, 0);

            if (st != null)
            {
                // This applies whenever an earlier start time existed, and it reads
                // ZeitBisDatum.Value without checking it for null.
                Logic.CurrentPN.ZeitBisDatum = Logic.CurrentPN.ZeitBisDatum.Value + st.Value;
            }
        }

        /// <summary>
        /// Handles the end time picked in the time dialog. The end is treated as fixed, and the
        /// duration is derived from it instead.
        /// </summary>
        private void OnBisTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            if (Logic.CurrentPN == null)
                return;

            // When no start exists, only the end time is stored and PflegeDauer is left unchanged.
            Logic.CurrentPN.ZeitBisTime = new TimeSpan(e.HourOfDay, e.Minute, 0);

            if (Logic.CurrentPN.ZeitVonDatum != null)
            {
                // An end before the start pulls the start back onto the end. Example: a start of
                // 10:00 and a new end of 09:00 make the start 09:00, so the duration is 0.
                if (Logic.CurrentPN.ZeitBisDatum < Logic.CurrentPN.ZeitVonDatum)
                    Logic.CurrentPN.ZeitVonDatum = Logic.CurrentPN.ZeitBisDatum;

                // The duration is the whole number of minutes between start and end, cast down to
                // an int. Example: a start of 10:00 and an end of 11:15 give 75.
                Logic.CurrentPN.BO.PflegeDauer = (int)(Logic.CurrentPN.ZeitBisDatum.Value - Logic.CurrentPN.ZeitVonDatum.Value).TotalMinutes;
            }
        }

        #endregion
    }
}
