/*
 * Provides an Android screen for entering a care record, with two tabs (General and Options),
 * backed by a PflegenachweisCreateVL logic object. Inflating the layout links each tab button to
 * its tab view. A customization pass then hands each control to UICustMgr with keys and element
 * names, and a binding pass ties the controls to properties under Logic.CurrentPN and to the
 * logic's commands. The picker callbacks and the duration validator keep the start, end and
 * duration consistent: moving a start that is already set shifts the end, setting the end
 * recomputes the duration, and setting the duration moves the end. All four callbacks return
 * without change, or reject the value, when Logic.CurrentPN is null.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;
using DORRIVIK.Localizations;
using Xamarin.Essentials;

using System.Text;

using Zendanix.Belmerel.Shared;
using System.Runtime.CompilerServices;
using DORRIVIK.Droid.PlatformHelpers;
using AndroidX.Fragment.App;
using Android;

namespace DORRIVIK.Droid
{
    [Activity(Label = "DORRIVIKDroid.App"
              , MainLauncher = false
              , Icon = "@drawable/applogo_icon"
              , WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateUnchanged)]
    [ViewRegistration("LEISTUNGSNACHWEIS2_CREATE")]
    public class PflegenachweisCreateFragment : DORRIVIKFragmentBase
    {
        private Button _TabGeneralButton;
        private Button _TabOptionsButton;

        private View _vTabGeneral;
        private View _vTabOptions;

        /// <summary>
        /// The converters are static, so one instance of each is created for the type and shared by
        /// all fragments of this class. They are used only to format or parse bound values.
        /// </summary>
        private static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
        private static DecimalToStringConverter _decimalCnv = new DecimalToStringConverter();
        private static IntToBoolConverter _intToBoolCnv = new IntToBoolConverter();
        private static IntToStringConverter _intCnv = new IntToStringConverter();

        protected override ViewLogicBase CreateViewLogic()
        {
            return new PflegenachweisCreateVL();
        }

        /// <summary>
        /// The cast holds because CreateViewLogic always returns a PflegenachweisCreateVL.
        /// </summary>
        protected PflegenachweisCreateVL Logic => (PflegenachweisCreateVL)base.Logic;

        protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
        {
            // The layout is inflated without a parent view, so it is not attached here. The
            // fragment base receives it as the returned root.
            View result = inflater.Inflate(Resource.Layout.PflegenachweisCreateLayout, null);
            _TabGeneralButton = result.FindViewById<Button>(Resource.Id.TabGeneralButton);
            _TabOptionsButton = result.FindViewById<Button>(Resource.Id.TabOptionsButton);
            _vTabGeneral = result.FindViewById<View>(Resource.Id.PflegenachweisCreateGeneralTab);
            _vTabOptions = result.FindViewById<View>(Resource.Id.PflegenachweisCreateOptionsTab);
            // Each tuple pairs a tab button with the view it reveals. The two button fields are
            // read again in OnCustomizeControls.
            RegisterTabs((_TabGeneralButton, _vTabGeneral), (_TabOptionsButton, _vTabOptions));

            return result;
        }


        protected override void OnCustomizeControls()
        {
            // The base customization runs first, and then every control on both tabs is passed on.
            // Label calls give a text key with a literal text, and input controls give only the
            // view and binding element names.
            base.OnCustomizeControls();
            UICustMgr.CustomizeElement(this, _TabGeneralButton, "PflegenachweisCreateView_Allgemeine", "General");
            UICustMgr.CustomizeElement(this, _TabOptionsButton, "PflegenachweisCreateView_Optionen", "Options");
            
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.VonDateLabel), "PflegenachweisCreateView_Datum", "Von:", "PflegenachweisDialog", "lblDatVon");
            // The date and time fields for the start both use the binding element name dtVon, so
            // they are customized as one element.
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.VonDate), viewElementName: "PflegenachweisDialog", bindingElementName: "dtVon");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.VonTime), viewElementName: "PflegenachweisDialog", bindingElementName: "dtVon");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.BisDateLabel), "PflegenachweisCreateView_ZeitBis", "Uhrzeit bis:", "PflegenachweisDialog", "lblDatBis");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.ZeitBisTime), viewElementName: "PflegenachweisDialog", bindingElementName: "dtBis");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.DauerLabel), "PflegenachweisCreateView_Dauer", "Dauer:", "PflegenachweisDialog", "lblDauer");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.Dauer), viewElementName: "PflegenachweisDialog", bindingElementName: "numDauer");
            // Duration gets a numeric browser with OnDauerSet as its validation function, so a
            // value chosen there also moves the end time.
            SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.Dauer), 0, 300, 1, 0, "PflegenachweisCreateView_Dauer", "Dauer:", "PflegenachweisDialog", "lblDauer", validateFn: OnDauerSet);

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.DauerMinLabel), "Global_Min", "Min", "PflegenachweisDialog", "lblDauer");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.ZeitPtLabel), "PflegenachweisCreateView_Zeitpunkt", "Zeitpunkt:", "PflegenachweisDialog", "chkZeitpt");
            UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.ZeitPt), viewElementName: "PflegenachweisDialog", bindingElementName: "chkZeitpt");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.ErledigtLabel), "PflegenachweisCreateView_Erledigt", "Erledigt:", "PflegenachweisDialog", "chkErledigt");
            UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.Erledigt), viewElementName: "PflegenachweisDialog", bindingElementName: "chkErledigt");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.MassnahmeGrpIDLabel), "PflegenachweisCreateView_Massnahmegruppe", "Massnahmengruppe:", "PflegenachweisDialog", "lblPflegeItem");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.MassnahmeGrpID), viewElementName: "PflegenachweisDialog", bindingElementName: "cbItemGrp");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.MassnahmeIDLabel), "PflegenachweisCreateView_Pflegemassnahme", "Pflegemassnahme:", "PflegenachweisDialog", "lblPflegemassnahme");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.MassnahmeTyp), viewElementName: "PflegenachweisDialog", bindingElementName: "cbPflegemassnahme");
            UICustMgr.CustomizeElement(this, FindViewById<Button>(Resource.Id.MassnahmeBrowse), viewElementName: "PflegenachweisDialog", bindingElementName: "cbPflegemassnahme");
            UICustMgr.CustomizeElement(this, FindViewById<Button>(Resource.Id.MassnahmeClear), viewElementName: "PflegenachweisDialog", bindingElementName: "cbPflegemassnahme");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.MengeLabel), "PflegenachweisCreateView_Menge", "Menge:");
            // Quantity gets a numeric browser with no validation function and no view or binding
            // element names, unlike duration.
            SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.Menge), 0, 300, 1, 0, "PflegenachweisCreateView_Menge", "Menge:");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.PflegekriteriumIDLabel), "PflegenachweisCreateView_Kriterium", "Kriterium:", "PflegenachweisDialog", "lblKriterium");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.PflegekriteriumID), viewElementName: "PflegenachweisDialog", bindingElementName: "cbKriterium");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.BeschreibungLabel), "PflegenachweisCreateView_Beschreibung", "Beschreibung:", "PflegenachweisDialog", "lblBeschreibung");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.Beschreibung), viewElementName: "PflegenachweisCreateView_Beschreibung", bindingElementName: "tbBeschreibung");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.ErledigtBemerkungLabel), "PflegenachweisCreateView_ErledigtBemerkung", "Kommentar erledigt:", "PflegenachweisDialog", "lblKommErledigt");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.ErledigtBemerkung), viewElementName: "PflegenachweisDialog", bindingElementName: "tbKommErledigt");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.PBOnLabel), "PflegenachweisCreateView_EintragPB", "Entry in Pflegebericht:", "EintragPflegeberichtUserControl", "lblEintragPflegebericht");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.EreignisCodeLabel), "PflegenachweisCreateView_Ereignis", "Event:", "EintragPflegeberichtUserControl", "tbPflegebericht");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.EreignisBemerkungLabel), "PflegenachweisCreateView_EreignisKomment", "Event comment:", "EintragPflegeberichtUserControl", "tbPflegebericht");

            // This is the only call here that passes allowReplacementText.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.ReiterTypIDLabel), "PflegenachweisCreateView_ReiterTyp", "Reitertyp:", "PflegenachweisDialog", "btnSaveReiterType", allowReplacementText: true);
            
            UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.PBOn), viewElementName: "EintragPflegeberichtUserControl", bindingElementName: "lblEintragPflegebericht");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.EreignisCode), viewElementName: "EintragPflegeberichtUserControl", bindingElementName: "tbPflegebericht");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.ReiterTypID), viewElementName: "PflegenachweisDialog", bindingElementName: "btnSaveReiterType");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.EreignisBemerkung), viewElementName: "EintragPflegeberichtUserControl", bindingElementName: "tbPflegebericht");
        }

    protected override void OnCreateBindings()
    {
            // Controls are bound after the base bindings. Most of them target paths under
            // CurrentPN, but MassnahmeGrpID and PBOn are properties of Logic itself.
            base.OnCreateBindings();
            SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.ProgressBar), Logic, "LongActionInProgress");
            SetupButtonBinding(FindViewById<Button>(Resource.Id.BackButton), Logic.GoBackCommand);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.SaveButton), Logic.SaveCommand);
            EditText var_etfrom = FindViewById<EditText>(Resource.Id.VonDate);
            var_etfrom.Click += (object sender, EventArgs e) =>
            {
                // The date picker opens on the stored start date, or on the current time floored
                // to the minute when none is stored. The chosen value goes to OnDateSet.
                DateTime selectedDate = DateTime.Now.FloorToMinutes();
                if (Logic.CurrentPN.ZeitVonDatum != null)
                {
                    selectedDate = Logic.CurrentPN.ZeitVonDatum.Value.LocalDateTime;
                }
                // DatePickerDialog takes a zero-based month, so March (3) is passed as 2.
                DatePickerDialog picker = new DatePickerDialog(Activity, OnDateSet, selectedDate.Year, selectedDate.Month - 1, selectedDate.Day);
                picker.Show();
            };
            // The start date and start time fields both bind to CurrentPN.BO.ZeitVon. One displays
            // the date part and the other the time part, through the same converter with different
            // format arguments.
            SetupSetterBinding<DateTimeOffset?, EditText>(var_etfrom, Logic, "CurrentPN.BO.ZeitVon", (datum, et) => { et.Text = _dateTimeCnv.Convert(datum, "date"); });
            EditText var_ettime = FindViewById<EditText>(Resource.Id.VonTime);
            var_ettime.Click += (object sender, EventArgs e) =>
            {
                // Opens a 24-hour time picker, preset from the stored ZeitBisDatum or from the
                // current time floored to the minute. The result goes to OnTimeSet.
                DateTime selectedTime = DateTime.Now.FloorToMinutes();
                if (Logic.CurrentPN.ZeitBisDatum != null)
                {
                    selectedTime = Logic.CurrentPN.ZeitBisDatum.Value.LocalDateTime;
                }
                TimePickerDialog timePicker = new TimePickerDialog(Activity, OnTimeSet, selectedTime.Hour, selectedTime.Minute, true);
                timePicker.Show();
            };
            SetupSetterBinding<DateTimeOffset?, EditText>(var_ettime, Logic, "CurrentPN.BO.ZeitVon", (datum, et) => { et.Text = _dateTimeCnv.Convert(datum, "time"); });

            EditText var_etdauerbis = FindViewById<EditText>(Resource.Id.ZeitBisTime);
            var_etdauerbis.Click += (object sender, EventArgs e) =>
            {
                // The end time picker starts from the current time rounded up to the minute when
                // no end is stored. Its result goes to OnBisTimeSet, which also recomputes the
                // duration.
                DateTime selectedDate = DateTime.Now.CeilToMinutes();
                if (Logic.CurrentPN.ZeitBisDatum != null)
                {
                    selectedDate = Logic.CurrentPN.ZeitBisDatum.Value.LocalDateTime;
                }
                TimePickerDialog picker = new TimePickerDialog(Activity, OnBisTimeSet, selectedDate.Hour, selectedDate.Minute, true);
                picker.Show();
            };
            SetupSetterBinding<DateTimeOffset?, EditText>(var_etdauerbis, Logic, "CurrentPN.BO.ZeitBis", (datum, et) => { et.Text = _dateTimeCnv.Convert(datum, "time"); });
            // Duration is edited as an int? and quantity as a decimal?, through the matching
            // static converters.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.Dauer), Logic, "CurrentPN.BO.PflegeDauer", _intCnv, "int?");
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.ZeitPt), Logic, "CurrentPN.BO.ZeitPt");
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.Erledigt), Logic, "CurrentPN.BO.Erledigt");
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.Menge), Logic, "CurrentPN.BO.Menge", _decimalCnv, "decimal?");
            // Each spinner is filled from a list held by the logic, and its selection is written
            // to the given path.
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.MassnahmeGrpID), Logic.ItemGrpList, Logic, "MassnahmeGrpID");
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.MassnahmeTyp), Logic, "CurrentPN.Massnahme.BO.Bezeichnung");
            SetupButtonBinding(FindViewById<Button>(Resource.Id.MassnahmeBrowse), Logic.BrowseMassnahmeCommand);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.MassnahmeClear), Logic.ClearMassnahmeCommand);
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.PflegekriteriumID), Logic.PflegekriteriumList, Logic, "CurrentPN.BO.PflegekriteriumID");
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.Beschreibung), Logic, "CurrentPN.BO.Beschreibung");
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.ErledigtBemerkung), Logic, "CurrentPN.BO.ErledigtBemerkung");
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.PBOn), Logic, "PBOn");
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.EreignisCode), Logic.EreignisList, Logic, "CurrentPN.Pflegebericht.BO.EreignisCode");
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.EreignisBemerkung), Logic, "CurrentPN.Pflegebericht.BO.EreignisBemerkung");
            SetupSpinnerReiterTypBinding(FindViewById<Spinner>(Resource.Id.ReiterTypID), Logic.ReiterTypList, Logic, "CurrentPN.BO.ReiterTypID");

            // The report switch and the tab-type spinner are enabled only while SaveCommand is
            // enabled.
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.PBOn), Logic, "SaveCommand.Enabled");
            // The event spinner's enabled state follows PflegeberichtFS.Enabled. Its visibility,
            // and the visibility of its label, follow PBEreignisFS.Visible.
            SetupSetterBinding<bool, Spinner>(FindViewById<Spinner>(Resource.Id.EreignisCode), Logic, "PflegeberichtFS.Enabled", (se, et) => { et.Enabled = se && Logic.PflegeberichtFS.Enabled;});
            SetupViewVisibilityBinding(FindViewById<Spinner>(Resource.Id.EreignisCode), Logic, "PBEreignisFS.Visible");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.EreignisCodeLabel), Logic, "PBEreignisFS.Visible");
            // The event comment is editable only when saving is enabled and PflegeberichtFS is
            // enabled.
            SetupSetterBinding<bool, EditText>(FindViewById<EditText>(Resource.Id.EreignisBemerkung), Logic, "SaveCommand.Enabled", (se, et) => { et.Enabled = se && Logic.PflegeberichtFS.Enabled; });
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.ReiterTypID), Logic, "SaveCommand.Enabled");
        }

        /// <summary>
        /// Handles the date picker result. It stores the new start date and moves the stored end by
        /// the same number of days, so the record keeps its length.
        /// </summary>
        private void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            if (Logic.CurrentPN == null)
            {
                return;
            }
            TimeSpan? oldTimeSpan = null;
            if (Logic.CurrentPN.ZeitVonDate != null)
            {
                // Example: a stored date of 3 March and a picked date of 5 March give a shift of
                // two days. That shift is then added to ZeitBisDatum.
                DateTimeOffset selectedDate = new DateTimeOffset(e.Date);
                // Both dates are turned into DateTimeOffset values, and the shift is their
                // difference.
                oldTimeSpan = selectedDate - Logic.CurrentPN.ZeitVonDate;
            }
            Logic.CurrentPN.ZeitVonDate = e.Date;
            // The shift is null when no date was stored before. In that case only the date part is
            // set and ZeitBisDatum is not moved.
            if (oldTimeSpan != null && Logic.CurrentPN.ZeitBisDatum != null)
            {
                Logic.CurrentPN.ZeitBisDatum = Logic.CurrentPN.ZeitBisDatum.Value + oldTimeSpan;
            }
        }
        
        /// <summary>
        /// Handles the start-time picker result. The difference between the new time and the stored
        /// start time is added to ZeitBisDatum, which moves the end along with the start. For
        /// example, a start of 08:00 changed to 09:30 adds 1:30 to the end.
        /// </summary>
        private void OnTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            if (Logic.CurrentPN == null)
            {
                return;
            }
            TimeSpan? oldTimeSpan = null;
            if (Logic.CurrentPN.ZeitVonTime != null)
            {
                TimeSpan timeSpan = new TimeSpan(e.HourOfDay, e.Minute, 0);
                // The shift stays null when no start time was stored, and in that case the end is
                // not moved.
                oldTimeSpan = timeSpan - Logic.CurrentPN.ZeitVonTime;
            }
            Logic.CurrentPN.ZeitVonTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
            if (oldTimeSpan != null)
            {
                Logic.CurrentPN.ZeitBisDatum = Logic.CurrentPN.ZeitBisDatum.Value + oldTimeSpan;
            }
        }
        
        /// <summary>
        /// Handles the end-time picker result. Only the time part of the end is replaced, and the
        /// duration is then derived from the start and the end.
        /// </summary>
        private void OnBisTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            if (Logic.CurrentPN == null)
            {
                return;
            }
            Logic.CurrentPN.ZeitBisTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
            if (Logic.CurrentPN.ZeitVonDatum != null)
            {
                // If the new end lies before the start, the start is pulled back to the end, so
                // the duration cannot turn negative. With a start of 08:00 and an end of 07:30,
                // the start becomes 07:30 and the duration becomes 0.
                if (Logic.CurrentPN.ZeitBisDatum < Logic.CurrentPN.ZeitVonDatum)
                {
                    Logic.CurrentPN.ZeitVonDatum = Logic.CurrentPN.ZeitBisDatum;
                }
                // The duration is the number of whole minutes between the start and the end. A
                // start of 08:00 and an end of 08:45 give 45.
                Logic.CurrentPN.BO.PflegeDauer = (int)(Logic.CurrentPN.ZeitBisDatum.Value - Logic.CurrentPN.ZeitVonDatum.Value).TotalMinutes;
            }
        }

        /// <summary>
        /// Validation function for the duration browser. It returns false when no record is loaded,
        /// and otherwise true after placing the end at the start plus the new duration.
        /// </summary>
        private bool OnDauerSet(decimal newvalue)
        {
            if (Logic.CurrentPN == null)
            {
                return false;
            }
            if (Logic.CurrentPN.ZeitVonDatum != null)
            {
                // The decimal is truncated to whole minutes, so 12.7 adds 12. With a start of
                // 08:00 and a duration of 45, the end becomes 08:45. Without a start, only true is
                // returned and the end stays unchanged.
                Logic.CurrentPN.ZeitBisDatum = Logic.CurrentPN.ZeitVonDatum.Value.AddMinutes((int)newvalue);
            }
            return true;
        }


    }
}
