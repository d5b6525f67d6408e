/*
 * Provides the Android screen for editing one material-recording entry, which the shown code
 * reaches as Logic.CurrentME on a MatErfEditVL view logic. The base class builds the screen in
 * stages: OnCreateRootView inflates the layout, grabs the tab views and pairs them into two tabs;
 * OnCustomizeControls then localizes the labels and tags each control with metadata;
 * OnCreateBindings ties the controls to property paths on the logic. The tab fields are filled in
 * the first stage and read in the second, so they are null until the root view exists. Date and
 * time are edited through picker dialogs whose handlers write back into CurrentME, and the text
 * bindings then redraw the fields.
 */
using System;
using System.Linq;
using Android.Runtime;
using AndroidX.Fragment.App;
using Android.Views;
using Android.Widget;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;
using Android.App;

namespace DORRIVIK.Droid
{
    /// <summary>
    /// Registers the fragment under the key shown. AdjustPan pans the window to keep the focused
    /// field visible instead of resizing the layout when the keyboard opens, and StateUnchanged
    /// keeps the keyboard's visibility as it was.
    /// </summary>
    [Zendanix.Belmerel.Shared.ViewRegistration("MATERIALERFASSUNG_EDIT")]
    [Android.App.Activity(Label = "DORRIVIKDroid.App", Icon = "@drawable/applogo_icon", WindowSoftInputMode = Android.Views.SoftInput.AdjustPan | Android.Views.SoftInput.StateUnchanged, MainLauncher = false)]
    public class MatErfEditFragment : DORRIVIKFragmentBase
    {
        #region Private members and converter instances


        /// <summary>
        /// Tab buttons and their content views, paired in RegisterTabs; set in OnCreateRootView and
        /// read again in OnCustomizeControls.
        /// </summary>
        Button _TabGeneralButton;
        Button _TabOptionsButton;
        View _vTabGeneral;
        View _vTabOptions;

        /// <summary>
        /// Static, so one converter object per type serves every instance of this fragment.
        /// </summary>
        private static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
        private static DecimalToStringConverter _decimalCnv = new DecimalToStringConverter();
        private static IntToBoolConverter _intToBoolCnv = new IntToBoolConverter();
        private static IntToStringConverter _intCnv = new IntToStringConverter();
        #endregion

        /// <summary>
        /// Must be overridden by subclass, returns an instance of the Viewlogic a subclass is responsible for
        /// </summary>
        protected override ViewLogicBase CreateViewLogic()
        {
            // The Logic property below casts base.Logic to MatErfEditVL, which works only because
            // this method returns that type.
            return new MatErfEditVL();
        }
        protected DORRIVIK.Shared.VL.MatErfEditVL Logic
        {
            // The cast throws InvalidCastException if base.Logic holds any other view logic type.
            get { return (DORRIVIK.Shared.VL.MatErfEditVL)base.Logic; }
        }


        /// <summary>
        /// Loads the view resource, resolve simple references and return this view
        /// </summary>
        protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
        {
            // Inflate the root resource
            View root = inflater.Inflate(Resource.Layout.MatErfEditView, null);

            // Resolve named UI element references
            _TabGeneralButton = root.FindViewById<Button>(Resource.Id.btnSwitchToTabGeneral);
            // The resource ids named "Display" back the tab that is labelled "Options".
            _TabOptionsButton = root.FindViewById<Button>(Resource.Id.btnSwitchToTabDisplay);
            _vTabGeneral = root.FindViewById<View>(Resource.Id.vTabGeneral);
            _vTabOptions = root.FindViewById<View>(Resource.Id.vTabDisplay);

            // setup tab handling
            this.RegisterTabs((_TabGeneralButton, _vTabGeneral),
                              (_TabOptionsButton, _vTabOptions));

            // Inflating with a null parent leaves the view unattached, and the returned root is
            // the one the base class uses.
            return root;
        }

        /// <summary>
        /// Gets called after views have been inflated; used to localize static texts and set UI element metadata at runtime
        /// </summary>
        protected override void OnCustomizeControls()
        {
            // The base customization runs first; the calls below then work on the same inflated
            // views.
            base.OnCustomizeControls();

            // Label calls pass a localization key and a default text, followed by a pair of
            // strings that tags the control with a dialog name and a control name. Input controls
            // pass null for the key and text and carry only that pair.
            UICustMgr.CustomizeElement(this, _TabGeneralButton, "MatErfEditView_Allgemeine","General");
            UICustMgr.CustomizeElement(this, _TabOptionsButton , "MatErfEditView_Optionen", "Options");
            UICustMgr.CustomizeElement(this, this.FindViewById<TextView>(Resource.Id.datelabel), "MatErfEditView_MatErfDatum", "Datum:", "MaterialDialog", "cdotLabel2");
            // The date field and the time field share the tag "_ccDatum" because both edit the one
            // stored MatErfDatum value.
            UICustMgr.CustomizeElement(this, this.FindViewById<EditText>(Resource.Id.tbMatErfDate), null, null, "MaterialDialog", "_ccDatum");
            UICustMgr.CustomizeElement(this, this.FindViewById<EditText>(Resource.Id.tbMatErfTime), null, null, "MaterialDialog", "_ccDatum");
            UICustMgr.CustomizeElement(this, this.FindViewById<TextView>(Resource.Id.lblKategorie), "MatErfEditView_Kategorie", "Kategorie:", "MaterialDialog", "lblKategorie");
            UICustMgr.CustomizeElement(this, this.FindViewById<Spinner>(Resource.Id.cbKategorie), null, null, "MaterialDialog", "_cbLeistungskategorie");
            UICustMgr.CustomizeElement(this, this.FindViewById<TextView>(Resource.Id.lblMaterial), "MatErfEditView_Material", "Material:", "MaterialDialog", "lblMaterial");
            UICustMgr.CustomizeElement(this, this.FindViewById<EditText>(Resource.Id.tbMaterial), null, null, "MaterialDialog", "_cbMaterial");
            // The browse button carries the same tag as the material text field it fills.
            UICustMgr.CustomizeElement(this, this.FindViewById<Button>(Resource.Id.btnBrowseMaterial), null, null, "MaterialDialog", "_cbMaterial");
            UICustMgr.CustomizeElement(this, this.FindViewById<TextView>(Resource.Id.lblAnsatz), "MatErfEditView_Ansatz", "Ansatz:", "MaterialDialog", "lblAnsatz");
            UICustMgr.CustomizeElement(this, this.FindViewById<EditText>(Resource.Id.tbAnsatz), null, null, "MaterialDialog", "txtAnsatz");
            UICustMgr.CustomizeElement(this, this.FindViewById<TextView>(Resource.Id.lblNummer), "MatErfEditView_Nummer", "Nummer:", "MaterialDialog", "lblNummer");
            UICustMgr.CustomizeElement(this, this.FindViewById<TextView>(Resource.Id.lblEinheit), "MatErfEditView_Einheit", "Einheit:", "MaterialDialog", "lblEinheit");
            UICustMgr.CustomizeElement(this, this.FindViewById<TextView>(Resource.Id.lblMigelCode), "MatErfEditView_MigelCode", "Migel - Code:", "MaterialDialog", "lblMigelCode");
            UICustMgr.CustomizeElement(this, this.FindViewById<TextView>(Resource.Id.lblMenge), "MatErfEditView_Menge", "Menge:", "MaterialDialog", "lblMenge");
            UICustMgr.CustomizeElement(this, this.FindViewById<EditText>(Resource.Id.tbMenge), null, null, "MaterialDialog", "_neMenge");
            // Attaches a numeric value browser to the quantity field, reusing the quantity label's
            // key, default text and tag.
            this.SetupNumericValueBrowser(this.FindViewById<EditText>(Resource.Id.tbMenge), 0, 300, 1, 2, "MatErfEditView_Menge", "Menge:",
                                          "MaterialDialog", "lblMenge");

            UICustMgr.CustomizeElement(this, this.FindViewById<TextView>(Resource.Id.lblBemerkung), "MatErfEditView_Bemerkung", "Bemerkung:", "MaterialDialog", "cdotLabel3");
            UICustMgr.CustomizeElement(this, this.FindViewById<EditText>(Resource.Id.tbBemerkung), null, null, "MaterialDialog", "tbBeschreibung");

            // pflegebericht-------------------------------------------------------------------------------------------------
            UICustMgr.CustomizeElement(this, this.FindViewById<TextView>(Resource.Id.lblPBEntry), ("MatErfEditView_EintragPB"), ("Entry in Pflegebericht:"), "EintragPflegeberichtUserControl", "lblEintragPflegebericht");
            // The event label and the event comment label both carry the tag "tbPflegebericht", as
            // do the event spinner and the comment field further down.
            UICustMgr.CustomizeElement(this, this.FindViewById<TextView>(Resource.Id.lblPBEreignis), ("MatErfEditView_Ereignis"), ("Event:"), "EintragPflegeberichtUserControl", "tbPflegebericht");
            UICustMgr.CustomizeElement(this, this.FindViewById<TextView>(Resource.Id.lblPBKomment), ("MatErfEditView_EreignisKomment"), ("Event comment:"), "EintragPflegeberichtUserControl", "tbPflegebericht");
            // This is the only call in the method that passes isConstant:true.
            UICustMgr.CustomizeElement(this, this.FindViewById<TextView>(Resource.Id.lblPBReiterTyp), ("MatErfEditView_ReiterTyp"), ("Reitertyp:"), "MaterialDialog", "btnSaveReiterType",isConstant:true);           
            // The switch shares its tag with the care-report entry label above it.
            UICustMgr.CustomizeElement(this, this.FindViewById<Switch>(Resource.Id.cbPBOn), null, null, "EintragPflegeberichtUserControl", "lblEintragPflegebericht");
            UICustMgr.CustomizeElement(this, this.FindViewById<Spinner>(Resource.Id.cbPBEreignis), null, null, "EintragPflegeberichtUserControl", "tbPflegebericht");
            UICustMgr.CustomizeElement(this, this.FindViewById<Spinner>(Resource.Id.cbPBReiterTyp), null, null, "MaterialDialog", "btnSaveReiterType");
            UICustMgr.CustomizeElement(this, this.FindViewById<EditText>(Resource.Id.tbPBKomment), null, null, "EintragPflegeberichtUserControl", "tbPflegebericht");
        }

        /// <summary>
        /// Gets called after event handling has been setup; used to define bindings and e.g. build spinner adapter
        /// </summary>
        protected override void OnCreateBindings()
        {
            // The base bindings are set up before the bindings for this screen.
            base.OnCreateBindings();

            // Named progress bar should reflect the value of the LongActionInProgress flag
            this.SetupViewVisibilityBinding(this.FindViewById<ProgressBar>(Resource.Id.progressBar1), Logic, "LongActionInProgress");

            // Named button will invoke the GoBackCommand when clicked
            this.SetupButtonBinding(this.FindViewById<Button>(Resource.Id.goBackButton), Logic.GoBackCommand,isVisibilityBinding:false);

            // Named button will invoke the SaveCommand when clicked
            this.SetupButtonBinding(this.FindViewById<Button>(Resource.Id.saveButton), Logic.SaveCommand, isVisibilityBinding: false);

            // The date field opens a picker when clicked rather than taking typed input.
            var dateView = this.FindViewById<EditText>(Resource.Id.tbMatErfDate);

            // Setup DatePicker dialog control for date editing
            dateView.Click += (s, evtArgs) =>
            {
                // The dialog reads CurrentME.MatErfDate when it is clicked, so it opens on the
                // current value. The month is lowered by one because DatePickerDialog takes a
                // zero-based month; for example, March (3) is passed as 2.
                var datePickerDialog = new DatePickerDialog(Activity as Android.Content.Context, OnDateSet, Logic.CurrentME.MatErfDate.Year, Logic.CurrentME.MatErfDate.Month - 1, Logic.CurrentME.MatErfDate.Day);
                datePickerDialog.Show();
            };

            // Set binding for updating display of the date value
            SetupSetterBinding<DateTimeOffset, EditText >(dateView, Logic,
                                                           "CurrentME.BO.MatErfDatum",
                                                           (datum, et) => et.Text = _dateTimeCnv.Convert(datum, "date", null)!
                                                           );

            // The time field binds to the same path, CurrentME.BO.MatErfDatum, as the date field,
            // so any change to that value rewrites both fields, each in its own "date" or "time"
            // format.
            var timeView = this.FindViewById<EditText>(Resource.Id.tbMatErfTime);

            // Setup TimePicker dialog control for time editing
            timeView.Click += (s, evtArgs) =>
            {
                // The final true shows the picker in 24-hour mode. The hour and minute come from
                // BO.MatErfDatum, whereas the date dialog reads CurrentME.MatErfDate.
                var timePickerDialog = new Android.App.TimePickerDialog(Activity, OnTimeSet, Logic.CurrentME.BO.MatErfDatum.Hour, Logic.CurrentME.BO.MatErfDatum.Minute, true);
                timePickerDialog.Show();
            };

            // Set binding for updating display of the time value
            SetupSetterBinding<DateTimeOffset, EditText>(timeView, Logic,
                                                           "CurrentME.BO.MatErfDatum",
                                                           (datum, et) => et.Text = _dateTimeCnv.Convert(datum, "time", null)!
                                                           );
            #region ComboBoxes---------------

            // Named edit text is read/write-bound to the applicable property of the logic object
            this.SetupEditTextBinding(this.FindViewById<EditText>(Resource.Id.tbMenge), Logic, "CurrentME.BO.Menge", _decimalCnv, "decimal?");

            // The category spinner binds to CurrentKategorieID on the logic itself, not to a
            // property of CurrentME.
            this.SetupSpinnerLookUpBinding(this.FindViewById<Spinner>(Resource.Id.cbKategorie), Logic.KategorieList, Logic, "CurrentKategorieID",useThreeDotsLookupOnMismatch:true);
            // The material name is read/write-bound. The three fields below are filled one way
            // only, from the selected material.
            this.SetupEditTextBinding(this.FindViewById<EditText>(Resource.Id.tbMaterial), Logic, "CurrentME.Material.BO.Bezeichnung");

            // Named button will invoke the BrowseMaterialCommand command when clicked
            this.SetupButtonBinding(this.FindViewById<Button>(Resource.Id.btnBrowseMaterial), Logic.BrowseMaterialCommand, isVisibilityBinding: false);

            // A null material clears the field, and so does a material with no Ansatz. Otherwise
            // the value is shown through ToString with the current culture; for example, 2.5
            // becomes "2.5" or "2,5" depending on the culture.
            this.SetupSetterBinding<LeiKatBO, EditText>(this.FindViewById<EditText>(Resource.Id.tbAnsatz), Logic, "CurrentME.Material",
                 (l, et) => { if (l != null) { et.Text = l.BO.Ansatz.HasValue ? l.BO.Ansatz.Value.ToString() : string.Empty; } else { et.Text = string.Empty; } });

            this.SetupSetterBinding<LeiKatBO, EditText>(this.FindViewById<EditText>(Resource.Id.tbNummer), Logic, "CurrentME.Material",
                 (l, et) => { if (l != null) { et.Text = l.BO.Nummer; } else { et.Text = string.Empty; } });

            // The unit id is looked up in the application's cached unit list. If no cache item has
            // that ID, FirstOrDefault returns null and the ?. sets Text to null. For example,
            // Einheit 4 with no cache entry whose ID is 4 leaves the field blank.
            this.SetupSetterBinding<LeiKatBO, EditText>(this.FindViewById<EditText>(Resource.Id.tbEinheit), Logic, "CurrentME.Material",
                 (l, et) => { if (l != null && l.BO.Einheit.HasValue) { et.Text = DORRIVIKApplication.Current.GetLookUpItemCache(LookUpTypeEnum .LeistungsEinheit).FirstOrDefault(x => x.ID == l.BO.Einheit.Value )?.BO.Bezeichnung; } else { et.Text = string.Empty; } });

            this.SetupSetterBinding<LeiKatBO, EditText>(this.FindViewById<EditText>(Resource.Id.tbMigelCode), Logic, "CurrentME.Material",
                 (l, et) => { if (l != null) { et.Text = l.BO.MiguelCode; } else { et.Text = string.Empty; } });
            #endregion


            this.SetupEditTextBinding(this.FindViewById<EditText>(Resource.Id.tbBemerkung), Logic, "CurrentME.BO.Bemerkung");

            // Date, time, quantity and remark are enabled only while SaveCommand.Enabled is true,
            // which ties editing to whether the entry can be saved.
            this.SetupViewEnabledBinding(this.FindViewById<EditText>(Resource.Id.tbMatErfDate), Logic, "SaveCommand.Enabled",false);
            this.SetupViewEnabledBinding(this.FindViewById<EditText>(Resource.Id.tbMatErfTime), Logic, "SaveCommand.Enabled", false);
            this.SetupViewEnabledBinding(this.FindViewById<EditText>(Resource.Id.tbMenge), Logic, "SaveCommand.Enabled", false);
            this.SetupViewEnabledBinding(this.FindViewById<EditText>(Resource.Id.tbBemerkung), Logic, "SaveCommand.Enabled", false);


            //pflegebericht---------------------------------------------------

            this.SetupSwitchBinding(this.FindViewById<Switch>(Resource.Id.cbPBOn), Logic, nameof(DORRIVIK.Shared.VL.MatErfEditVL.PBOn));
            // The event spinner edits the event code of the care report attached to the current
            // entry.
            this.SetupSpinnerLookUpBinding(this.FindViewById<Spinner>(Resource.Id.cbPBEreignis), Logic.EreignisList, Logic, "CurrentME.Pflegebericht.BO.EreignisCode", useThreeDotsLookupOnMismatch: true);
            this.SetupEditTextBinding(this.FindViewById<EditText>(Resource.Id.tbPBKomment), Logic, "CurrentME.Pflegebericht.BO.EreignisBemerkung");
            this.SetupSpinnerReiterTypBinding(this.FindViewById<Spinner>(Resource.Id.cbPBReiterTyp), Logic.ReiterTypList, Logic, "CurrentME.BO.ReiterTypID", true);


            // The care-report switch follows the same save-enabled rule as the edit fields.
            this.SetupViewEnabledBinding(this.FindViewById<Switch>(Resource.Id.cbPBOn), Logic, "SaveCommand.Enabled", false);
            // The two bindings on this spinner each fire on one property but compute the AND of
            // both. This keeps the result right whichever property changes last. For example, if
            // PflegeberichtFS.Enabled turns true while SaveCommand is disabled, the spinner stays
            // disabled.
            this.SetupSetterBinding<bool, Spinner>(this.FindViewById<Spinner>(Resource.Id.cbPBEreignis), Logic, "PflegeberichtFS.Enabled", (pfs, et) =>
            {
                et.Enabled = pfs && Logic.SaveCommand.Enabled;
            });
            this.SetupSetterBinding<bool, Spinner>(this.FindViewById<Spinner>(Resource.Id.cbPBEreignis), Logic, "SaveCommand.Enabled", (se, et) =>
            {
                et.Enabled = se && Logic.PflegeberichtFS.Enabled;
            });
            // Visibility is bound separately from enabled state, and the event label hides
            // together with the spinner.
            this.SetupViewVisibilityBinding(this.FindViewById<Spinner>(Resource.Id.cbPBEreignis), Logic, "PBEreignisFS.Visible", false);
            this.SetupViewVisibilityBinding(this.FindViewById<TextView>(Resource.Id.lblPBEreignis), Logic, "PBEreignisFS.Visible", false);

            // The comment field uses the same two-binding AND of PflegeberichtFS.Enabled and
            // SaveCommand.Enabled as the event spinner.
            this.SetupSetterBinding<bool, EditText>(this.FindViewById<EditText>(Resource.Id.tbPBKomment), Logic, "PflegeberichtFS.Enabled", (pfs, et) =>
            {
                et.Enabled = pfs && Logic.SaveCommand.Enabled;
            });
            this.SetupSetterBinding<bool, EditText>(this.FindViewById<EditText>(Resource.Id.tbPBKomment), Logic, "SaveCommand.Enabled", (se, et) =>
            {
                et.Enabled = se && Logic.PflegeberichtFS.Enabled;
            });
            // The tab-type spinner uses only the save-enabled rule and ignores PflegeberichtFS.
            this.SetupViewEnabledBinding(this.FindViewById<Spinner>(Resource.Id.cbPBReiterTyp), Logic, "SaveCommand.Enabled", false);
        }

        /// <summary>
        /// Event handler for calendar view date selection
        /// </summary>
        private void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            // The DateTime-to-DateTimeOffset conversion applies the device's local offset unless
            // the DateTime's Kind is Utc.
            Logic.CurrentME.MatErfDate = (DateTimeOffset)e.Date;
        }

        private void OnTimeSet(object sender, Android.App.TimePickerDialog.TimeSetEventArgs e)
        {
            // Seconds are set to zero, and the time is stored apart from the date through
            // MatErfTime.
            Logic.CurrentME.MatErfTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
        }
    }
}
