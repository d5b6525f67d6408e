/*
 * Shows and edits one care-record entry on an Android screen with two tabs, one for general fields
 * and one for options. The screen's logic object holds the entry being edited, reached as
 * Logic.CurrentPN, and the fragment creates it, wires its tabs, labels and customizes its
 * controls, and then binds each control to a property path on it. The start date, start time and
 * end time are not typed in: tapping those fields opens pickers, and the picker callbacks write
 * the start and end times and the duration back through CurrentPN. Editing the duration moves the
 * end time, and picking the start date or time shifts the end by the same amount. Requests the
 * base class leaves unhandled are checked here for the planning-browse dialog.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using Android.Runtime;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Zendanix.Belmerel.Shared;
using Android.Content.Res;
using Android.Graphics;
using AndroidX.Fragment.App;
using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;

namespace DORRIVIK.Droid
{
    [Activity(Label = "DORRIVIKDroid.App", MainLauncher = false, Icon = "@drawable/applogo_icon", WindowSoftInputMode = SoftInput.StateUnchanged | SoftInput.AdjustPan)]
    [ViewRegistration("LEISTUNGSNACHWEIS2_EDIT", DeviceFormEnum.Phone | DeviceFormEnum.Tablet, DevicePlatformEnum.Android)]

    public class PflegenachweisEditFragment : DORRIVIKFragmentBase
    {
        Button _TabGeneralButton;
        Button _TabOptionsButton;
        View _vTabGeneral;
        View _vTabOptions;



        /// <summary>
        /// The converters are static, so every instance of this screen shares them; they only
        /// format values for the bindings below.
        /// </summary>
        static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
        static DecimalToStringConverter _decimalCnv = new DecimalToStringConverter();
        static IntToBoolConverter _intToBoolCnv = new IntToBoolConverter();
        static IntToStringConverter _intCnv = new IntToStringConverter();

        /// <summary>
        /// The base class calls this to get the screen's logic object; the Logic property's cast
        /// depends on the type returned here.
        /// </summary>
        protected override ViewLogicBase CreateViewLogic()
        {
            return new PflegenachweisEditVL();
        }
        /// <summary>
        /// Hides the base Logic with a typed view of the same object, so the bindings and callbacks
        /// can reach CurrentPN and the commands without casting each time.
        /// </summary>
        protected new PflegenachweisEditVL Logic
        {
            get { return (PflegenachweisEditVL)base.Logic; }
        }

        /// <summary>
        /// Inflates the layout without a parent and keeps the two tab buttons and their content
        /// views in fields, which OnCustomizeControls then uses for the tab captions.
        /// </summary>
        protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
        {

            View v = inflater.Inflate(Resource.Layout.PflegenachweisEditFragment, null);

            _TabGeneralButton = v.FindViewById<Button>(Resource.Id.btnGeneralTab);
            _TabOptionsButton = v.FindViewById<Button>(Resource.Id.btnOptionsTab);
            _vTabGeneral = v.FindViewById<View>(Resource.Id.tabGeneral);
            _vTabOptions = v.FindViewById<View>(Resource.Id.tabOptions);

            // Each tuple pairs a tab button with the view it shows, general first, then options.
            RegisterTabs(
                (_TabGeneralButton, _vTabGeneral),
                (_TabOptionsButton, _vTabOptions)
            );

            return v;
        }

        /// <summary>
        /// Calls the base first, then sets text and settings for each label and input, and attaches
        /// numeric browsers to the duration and quantity fields.
        /// </summary>
        protected override void OnCustomizeControls()
        {
            base.OnCustomizeControls();

            // Each call passes this screen, the control, a text key with its fallback text (null
            // for inputs that keep their own text) and, for most controls, a dialog name and
            // control name.
            UICustMgr.CustomizeElement(this, _TabGeneralButton, "PflegenachweisEditView_Allgemeine", "General");
            UICustMgr.CustomizeElement(this, _TabOptionsButton, "PflegenachweisEditView_Optionen", "Options");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblDatVon), "PflegenachweisEditView_Zeitraum", "Zeitraum:", "VerlaufItemDialog", "lblDatVon");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.dtVon), null, null, "VerlaufItemDialog", "dtVon");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblZeitBis), "PflegenachweisEditView_IstZeitraum", "Ist Zeitraum:");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.dtPflegeDatumVonDatum), null, null, "PflegenachweisDialog", "dtVon");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.dtPflegeVonTime), null, null, "PflegenachweisDialog", "dtVon");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblZeitP), "PflegenachweisEditView_ZeitBis", "Uhrzeit bis:");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.dtPflegeBisTime), null, null, "PflegenachweisDialog", "dtBis");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblDauer), "PflegenachweisCreateView_Dauer", "Dauer:", "PflegenachweisDialog", "lblDauer");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.numDauer), null, null, "PflegenachweisDialog", "numDauer");
            // The duration browser is given OnDauerSet as its callback, so a value chosen here
            // also moves the end time of the entry.
            SetupNumericValueBrowser(
                FindViewById<EditText>(Resource.Id.numDauer),
                0,
                300,
                1,
                0,
                "PflegenachweisCreateView_Dauer", "Dauer:", "PflegenachweisDialog", "lblDauer",
                null,
                OnDauerSet
                );
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblMin), "Global_Min", "Min", "PflegenachweisDialog", "lblDauer");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lbMaßnah), "PflegenachweisEditView_Massnahme", "Massnahme:", "VerlaufItemDialog", "lblMassnahme");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbMaßnah), null, null, "VerlaufItemDialog", "tbMassnahme");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tbVerl), "PflegenachweisEditView_Verlauf", "Verlauf:", "VerlaufItemDialog", "lblVerlauf");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbVerlauf), null, null, "VerlaufItemDialog", "tbVerlauf");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lbMengeItem), "PflegenachweisEditView_Menge", "Menge:", "VerlaufItemDialog", "lblDauer");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.numMengeItem), null, null, "VerlaufItemDialog", "numDauer");
            // The quantity browser gets no callback; its value reaches the entry only through the
            // edit-text binding on CurrentPN.BO.Menge.
            SetupNumericValueBrowser(
                FindViewById<EditText>(Resource.Id.numMengeItem),
                0,
                300,
                1,
                0,
                "PflegenachweisEditView_Menge", "Menge:");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblDauer), "PflegenachweisEditView_Dauer", "Dauer:", "VerlaufItemDialog", "lblDauer");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.numDauer), null, null, "VerlaufItemDialog", "numDauer");
            // The duration field and its browser are set up a second time here with different text
            // keys and dialog name than the setup above.
            SetupNumericValueBrowser(
                FindViewById<EditText>(Resource.Id.numDauer),
                0,
                300,
                1,
                0,
                "PflegenachweisEditView_Dauer", "Dauer:", "VerlaufItemDialog", "lblDauer",
                null,
                OnDauerSet
                );
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblMin), "Global_Min", "Min", "VerlaufItemDialog", "lblDauer");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblMitwirk), "PflegenachweisEditView_MitwirkungBewohner", "Mitwirkung von Bewohner:", "VerlaufItemDialog", "cdotLabel4");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbMitwirk), null, null, "VerlaufItemDialog", "mitwirkungbewohnerCombo");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lbMitwirk), "PflegenachweisEditView_MitwirkungBewohnerErlauterung", "Begründung:", "VerlaufItemDialog", "cdotLabel5");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbMitwirk), null, null, "VerlaufItemDialog", "tbMitwirkungbewohnerErlauterung");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblAnwesenheit), "PflegenachweisEditView_Anwesenheit", "Anwesenheiten der Pflegemitarbeitenden:", "VerlaufItemDialog", "cdotLabel6");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbAnwesenheit), null, null, "VerlaufItemDialog", "cbAnwesenheit");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblBegrundung), "PflegenachweisEditView_Begrundung", "Begründung:", "VerlaufItemDialog", "cdotLabel1");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbBegrundung), null, null, "VerlaufItemDialog", "tbBegruendung");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblBeschreibung), "PflegenachweisEditView_Beschreibung", "Beschreibung:", "VerlaufItemDialog", "lblBeschreibung");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbBeschreibung), null, null, "VerlaufItemDialog", "tbBeschreibung");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tbZiel), "PflegenachweisEditView_Ziel", "Ziel:", "VerlaufItemDialog", "lblZiel");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbbziel), null, null, "VerlaufItemDialog", "tbZiel");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tbzielbegrundung), "PflegenachweisEditView_Zielbegrundung", "Zielbegründung:", "VerlaufItemDialog", "lblZielbegründung");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbBegruendungZiel), null, null, "VerlaufItemDialog", "tbZielbegründung");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblPunktueller), "PflegenachweisEditView_PunktuellerVerlauf", "Punktueller Verlauf:", "VerlaufItemDialog", "cdotLabel7");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbPunktueller), null, null, "VerlaufItemDialog", "tbPunktueller");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblEintrPB), "PflegenachweisEditView_EintragPB", "Entry in Pflegebericht:", "EintragPflegeberichtUserControl", "lblEintragPflegebericht");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblscrollEvent), "PflegenachweisEditView_Ereignis", "Event:", "EintragPflegeberichtUserControl", "tbPflegebericht");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblEventCom), "PflegenachweisEditView_EreignisKomment", "Event comment:", "EintragPflegeberichtUserControl", "tbPflegebericht");
            // Unlike the other label calls, this one passes two extra arguments, null and true.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblReiterTyp), "PflegenachweisEditView_ReiterTyp", "Reitertyp:", "VerlaufItemDialog", "btnSaveReiterType", null, true);
            UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.swittch), null, null, "EintragPflegeberichtUserControl", "lblEintragPflegebericht");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cboEinmalleistung), null, null, "EintragPflegeberichtUserControl", "tbPflegebericht");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.btnSaveReiterType), null, null, "VerlaufItemDialog", "btnSaveReiterType");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.EvenCommnet), null, null, "EintragPflegeberichtUserControl", "tbPflegebericht");

        }

        /// <summary>
        /// Binds the progress bar, the three command buttons and every field to paths on Logic.
        /// Many inputs are enabled only while ErledigtCommand.Enabled is true, so they lock
        /// together whenever that command cannot run.
        /// </summary>
        protected override void OnCreateBindings()
        {
            base.OnCreateBindings();
            SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.layPleNachActWait), Logic, "LongActionInProgress");
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnClose), Logic.GoBackCommand);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnSave), Logic.ErledigtCommand);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnUndone), Logic.NichtErledigtCommand);

            // The period shown in dtVon comes straight from CurrentPN.FromTo; this field is not
            // tied to a picker.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.dtVon), Logic, "CurrentPN.FromTo");

            EditText etStammdaVon = FindViewById<EditText>(Resource.Id.dtPflegeDatumVonDatum);
            // The start date opens a date picker at the entry's current start, or at the present
            // time floored to the minute if none is set yet.
            etStammdaVon.Click += (sender, e) =>
            {
                DateTime selectedDateTime = DateTimeExtensions.FloorToMinutes(DateTime.Now);
                if (Logic.CurrentPN.ZeitVonDatum.HasValue)
                {
                    selectedDateTime = Logic.CurrentPN.ZeitVonDatum.Value.LocalDateTime;
                }
                // Android's date picker counts months from zero, so January is passed as 0, hence
                // the minus one.
                Android.App.DatePickerDialog dialog = new Android.App.DatePickerDialog(Activity, OnDateSet, selectedDateTime.Year, selectedDateTime.Month - 1, selectedDateTime.Day);
                dialog.Show();
            };
            // A one-way setter: whenever BO.ZeitVon changes, the field is rewritten as a date. The
            // user's choice comes back only through OnDateSet.
            SetupSetterBinding(etStammdaVon, Logic, "CurrentPN.BO.ZeitVon", (DateTimeOffset? datum, EditText et) => { et.Text = (string)_dateTimeCnv.Convert(datum, "date"); });

            // The same local variable is reused for the start-time field; each click handler reads
            // Logic when tapped, not the variable, so reuse does not mix them up.
            etStammdaVon = FindViewById<EditText>(Resource.Id.dtPflegeVonTime);
            etStammdaVon.Click += (sender, e) =>
            {
                DateTime selectedDateTime = DateTimeExtensions.FloorToMinutes(DateTime.Now);
                if (Logic.CurrentPN.ZeitVonDatum.HasValue)
                {
                    selectedDateTime = Logic.CurrentPN.ZeitVonDatum.Value.LocalDateTime;
                }
                // The time picker is opened in 24-hour mode at the entry's start, or at the
                // present time floored to the minute.
                Android.App.TimePickerDialog dialog = new Android.App.TimePickerDialog(Activity, OnTimeSet, selectedDateTime.Hour, selectedDateTime.Minute, true);
                dialog.Show();
            };

            SetupSetterBinding(etStammdaVon, Logic, "CurrentPN.BO.ZeitVon", (DateTimeOffset? datum, EditText et) => { et.Text = (string)_dateTimeCnv.Convert(datum, "time"); });

            etStammdaVon = FindViewById<EditText>(Resource.Id.dtPflegeBisTime);
            etStammdaVon.Click += (sender, e) =>
            {
                // For the end time the default is the present time rounded up to the minute, not
                // down, so a new end never falls before the current minute.
                DateTime selectedDateTime = DateTimeExtensions.CeilToMinutes(DateTime.Now);
                if (Logic.CurrentPN.ZeitBisDatum.HasValue)
                {
                    selectedDateTime = Logic.CurrentPN.ZeitBisDatum.Value.LocalDateTime;
                }
                Android.App.TimePickerDialog dialog = new Android.App.TimePickerDialog(Activity, OnBisTimeSet, selectedDateTime.Hour, selectedDateTime.Minute, true);
                dialog.Show();
            };

            // Shows BO.ZeitBis as a time, so a change made by OnTimeSet, OnDateSet or OnDauerSet
            // appears in this field.
            SetupSetterBinding(etStammdaVon, Logic, "CurrentPN.BO.ZeitBis", (DateTimeOffset? datum, EditText et) => { et.Text = (string)_dateTimeCnv.Convert(datum, "time"); });


            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.numDauer), Logic, "ErledigtCommand.Enabled", false);
            // The duration is edited as a nullable int through the int converter, while the
            // quantity below uses the decimal converter as a nullable decimal.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.numDauer), Logic, "CurrentPN.BO.PflegeDauer", _intCnv, "int?");
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbMaßnah), Logic, "CurrentPN.TaskInfo");
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbVerlauf), Logic, "CurrentPN.BO.VerlaufBemerkung");
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.numMengeItem), Logic, "CurrentPN.BO.Menge", _decimalCnv, "decimal?");
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbMitwirk), Logic.MitwirkungbewohnerList, Logic, "CurrentPN.BO.MitwirkungBewohnerID", true);
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbMitwirk), Logic, "CurrentPN.BO.MitwirkungBewohnerErlauterung");
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbAnwesenheit), Logic.AnwesenheitPflegeList, Logic, "CurrentPN.BO.AnwesenheitID", true);
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbBegrundung), Logic, "CurrentPN.BO.Begrundung");
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbBeschreibung), Logic, "CurrentPN.BO.Beschreibung");
            // These three fields write into the linked care service (CurrentPN.Pflegeleistung),
            // not into the entry's own BO.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbbziel), Logic, "CurrentPN.Pflegeleistung.BO.Ziel");
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbBegruendungZiel), Logic, "CurrentPN.Pflegeleistung.BO.Begrundung");
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbPunktueller), Logic, "CurrentPN.Pflegeleistung.BO.PunktVerlaufBeschreibung");
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbVerlauf), Logic, "ErledigtCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.numMengeItem), Logic, "ErledigtCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbMitwirk), Logic, "ErledigtCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbMitwirk), Logic, "ErledigtCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbAnwesenheit), Logic, "ErledigtCommand.Enabled", false);

            // The switch is bound to PBOn on the logic object, not to a property of the entry.
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.swittch), Logic, "PBOn");
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cboEinmalleistung), Logic.EreignisList, Logic, "CurrentPN.Pflegebericht.BO.EreignisCode", true);
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.EvenCommnet), Logic, "CurrentPN.Pflegebericht.BO.EreignisBemerkung");
            SetupSpinnerReiterTypBinding(FindViewById<Spinner>(Resource.Id.btnSaveReiterType), Logic.ReiterTypList, Logic, "CurrentPN.BO.ReiterTypID", true);

            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.swittch), Logic, "ErledigtCommand.Enabled", false);
            // The event spinner is enabled only when the value pushed for PflegeberichtFS.Enabled
            // is true and the property read back is also true; both refer to the same flag.
            SetupSetterBinding(FindViewById<Spinner>(Resource.Id.cboEinmalleistung), Logic,
                "PflegeberichtFS.Enabled",
                (bool se, Spinner et) => { et.Enabled = se && Logic.PflegeberichtFS.Enabled; });

            // Spinner and its label share one visibility flag, so they appear and disappear
            // together.
            SetupViewVisibilityBinding(FindViewById<Spinner>(Resource.Id.cboEinmalleistung), Logic, "PBEreignisFS.Visible");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.lblscrollEvent), Logic, "PBEreignisFS.Visible");

            // The event comment needs both: completion must be possible (ErledigtCommand.Enabled)
            // and the care-report section must be enabled; if either is false the field is
            // disabled.
            SetupSetterBinding(FindViewById<EditText>(Resource.Id.EvenCommnet), Logic,
                "ErledigtCommand.Enabled",
                (bool se, EditText et) => { et.Enabled = se && Logic.PflegeberichtFS.Enabled; });

            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.btnSaveReiterType), Logic, "ErledigtCommand.Enabled", false);

        }

        private void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            if (Logic.CurrentPN == null) return;
            var deltaT = new TimeSpan?();
            if (Logic.CurrentPN.ZeitVonDate != null)
            {
                var newdat = new DateTimeOffset(e.Date);
                deltaT = newdat - Logic.CurrentPN.ZeitVonDate;
            }

            // The shift is measured before ZeitVonDate is overwritten, because it is taken against
            // the old date. For example, moving from the 3rd to the 5th gives two days, which are
            // then added to ZeitBisDatum so the end moves with the start.
            Logic.CurrentPN.ZeitVonDate = e.Date;
            // deltaT is only set when an earlier date existed. On a first pick ZeitBisDatum is
            // left as it is.
            if (deltaT != null && Logic.CurrentPN.ZeitBisDatum != null) Logic.CurrentPN.ZeitBisDatum = Logic.CurrentPN.ZeitBisDatum.Value.Add(deltaT.Value);

        }

        /// <summary>
        /// Sets the start time of day from the picker and, like OnDateSet, moves the end by the
        /// same shift measured against the old start time. For example, moving the start from 08:00
        /// to 08:30 gives a 30-minute shift, so an end of 09:00 becomes 09:30. A shift to an
        /// earlier time is negative and pulls the end back.
        /// </summary>
        private void OnTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            if (Logic.CurrentPN == null) return;
            var deltaT = new TimeSpan?();
            // With no earlier start time there is nothing to measure against, deltaT stays null
            // and the end is not moved.
            if (Logic.CurrentPN.ZeitVonTime != null)
            {
                var newdat = new TimeSpan(e.HourOfDay, e.Minute, 0);
                deltaT = newdat - Logic.CurrentPN.ZeitVonTime ?? null;
            }
            // The start is overwritten only after the shift is taken, since the shift must be
            // measured from the old value.
            Logic.CurrentPN.ZeitVonTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
            if (deltaT != null && Logic.CurrentPN.ZeitBisDatum != null) Logic.CurrentPN.ZeitBisDatum = Logic.CurrentPN.ZeitBisDatum.Value.Add(deltaT.Value);
        }

        /// <summary>
        /// Sets the end time of day and, when a start exists, recomputes the duration in whole
        /// minutes from start to end.
        /// </summary>
        private void OnBisTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            if (Logic.CurrentPN == null) return;
            Logic.CurrentPN.ZeitBisTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
            if (Logic.CurrentPN.ZeitVonDatum != null)
            {
                // If the new end falls before the start, the start is pulled back to the end, so
                // the duration comes out as zero rather than negative.
                if (Logic.CurrentPN.ZeitBisDatum < Logic.CurrentPN.ZeitVonDatum) Logic.CurrentPN.ZeitVonDatum = Logic.CurrentPN.ZeitBisDatum;
                // For example, a start of 08:00 and an end of 08:45 give 45 minutes; the cast to
                // int drops any fraction of a minute.
                Logic.CurrentPN.BO.PflegeDauer = (int)(Logic.CurrentPN.ZeitBisDatum.Value - Logic.CurrentPN.ZeitVonDatum.Value).TotalMinutes;
            }

        }

        /// <summary>
        /// Called by the duration browser: the end is set to start plus the chosen minutes, so a
        /// start of 08:00 and 45 gives an end of 08:45. With no start nothing is moved, and the
        /// method still returns true. It returns false only when no entry is loaded.
        /// </summary>
        private bool OnDauerSet(decimal newvalue)
        {
            if (Logic.CurrentPN == null) return false;
            if (Logic.CurrentPN.ZeitVonDatum != null) Logic.CurrentPN.ZeitBisDatum = Logic.CurrentPN.ZeitVonDatum.Value.AddMinutes((int)newvalue);
            return true;
        }

        /// <summary>
        /// The base class gets the request first; only if it is left unhandled is it checked here.
        /// </summary>
        protected override async Task OnViewActionRequested(ViewRequestArgs e)
        {
            await base.OnViewActionRequested(e);
            if (e.Handled) return;



            // A planning-browse request opens the browse dialog, waits for it to close and then
            // marks the request handled. Any other request type is left unhandled.
            if (e is BrowsePNPlaningArgs)
            {
                BrowsePNPlaningArgs ba = (BrowsePNPlaningArgs)e;

                PNPlaningBrowseDialog cdialog = new PNPlaningBrowseDialog(this.Activity);

                await cdialog.ShowDialogAsync(ba);
                e.Handled = true;
            }

        }

    }
}
