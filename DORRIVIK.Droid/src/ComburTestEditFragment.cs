/*
 * Edit screen for one Combur test record, registered as the view COMBURTEST_EDIT. Its
 * ComburTestEditVL holds the record as CurrentCT and supplies lists, commands and one style object
 * per field. OnCreateRootView inflates a two-tab layout, OnCustomizeControls gives each control
 * its caption and customization keys, and OnCreateBindings ties every control to a property path
 * on the logic. Ten result fields share one pattern: a look-up grid bound to an ID on
 * CurrentCT.BO, a clear button passing the field name to ClearCommand, and visibility and enabled
 * state taken from the field's style object.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using Android;
using Android.OS;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Zendanix.Belmerel.Android;
using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Mobile;
using DORRIVIK.Droid;
using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;
using DORRIVIK.Localizations;
using Android.Content;
using Android.App;  // wird gebraucht für DatePickerDialog, OnDateSet und für TimePicker()

namespace DORRIVIK.Droid
{
    [Activity(Label = "DORRIVIKDroid.App", MainLauncher = false, Icon = "@drawable/applogo_icon", WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateUnchanged)]
    [ViewRegistration("COMBURTEST_EDIT", DeviceFormEnum.All, DevicePlatformEnum.All)]
    public class ComburTestEditFragment : DORRIVIK.Droid.EDKMFragmentBase
    {
        /// <summary>
        /// Tab buttons and their pages. They are found in OnCreateRootView and paired there for
        /// RegisterTabs; OnCustomizeControls later gives the buttons their captions.
        /// </summary>
        private Button _TabGeneralButton;
        private Button _TabOptionsButton;
        private View _vTabGeneral;
        private View _vTabOptions;

        /// <summary>
        /// Each fragment gets its own ComburTestEditVL, and the Logic property below casts
        /// base.Logic back to that type.
        /// </summary>
        protected override ViewLogicBase CreateViewLogic()
        {
            return new DORRIVIK.Shared.VL.ComburTestEditVL();   
        }

        /// <summary>
        /// Hides the base Logic behind the concrete type. The cast throws InvalidCastException if
        /// CreateViewLogic returns any other type.
        /// </summary>
        protected new DORRIVIK.Shared.VL.ComburTestEditVL Logic
        {
            get { return (DORRIVIK.Shared.VL.ComburTestEditVL)base.Logic; }
        }

        /// <summary>
        /// Static, so every instance shares these converters; _dateTimeCnv formats the test date
        /// with the "date" and "time" parameters.
        /// </summary>
        private static Zendanix.Belmerel.Shared.DateTimeConverter _dateTimeCnv = new Zendanix.Belmerel.Shared.DateTimeConverter();
        private static Zendanix.Belmerel.Shared.DecimalToStringConverter _decimalCnv = new Zendanix.Belmerel.Shared.DecimalToStringConverter();
        private static Zendanix.Belmerel.Shared.IntToBoolConverter _intToBoolCnv = new Zendanix.Belmerel.Shared.IntToBoolConverter();
        private static Zendanix.Belmerel.Shared.IntToStringConverter _intCnv = new Zendanix.Belmerel.Shared.IntToStringConverter();
        /// <summary>
        /// Turns a professional into display text for RenderFPItem.
        /// </summary>
        private static DORRIVIK.Shared.FachPersonNameConverter _fachPersonNameCnv = new DORRIVIK.Shared.FachPersonNameConverter();
        private static DORRIVIK.Shared.UserNameConverter _userNameCnv = new DORRIVIK.Shared.UserNameConverter();
        
        /// <summary>
        /// Inflates without a parent, so the layout's root parameters are not resolved against
        /// container. The tab buttons and pages are looked up here because RegisterTabs needs them
        /// before the view is returned.
        /// </summary>
        protected override Android.Views.View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
        {
            View view = inflater.Inflate(Resource.Layout.ComburTestEditLayout, null);

            _TabGeneralButton = view.FindViewById<Button>(Resource.Id.TabGeneralButton);
            _TabOptionsButton = view.FindViewById<Button>(Resource.Id.TabOptionsButton);
            _vTabGeneral = view.FindViewById<View>(Resource.Id.ComburTestEditGeneralTab);
            _vTabOptions = view.FindViewById<View>(Resource.Id.ComburTestEditOptionsTab);

            // Each tuple pairs a button with the page it shows, General first and Options second.
            RegisterTabs(new (Button TabButton, View TabView)[]
            {
                (_TabGeneralButton, _vTabGeneral),
                (_TabOptionsButton, _vTabOptions),
            });

            return view;
        }

        protected override void OnCustomizeControls()
        {
            base.OnCustomizeControls();

            // Tab buttons get only a caption key and fallback text; the calls below also pass
            // ComburtestDialogNew or EintragPflegeberichtUserControl together with a control key.
            this.UICustMgr.CustomizeElement(this, _TabGeneralButton, "ComburTestEditView_Allgemeine", "General", null, null, null, false, false);
            this.UICustMgr.CustomizeElement(this, _TabOptionsButton, "ComburTestEditView_Optionen", "Options", null, null, null, false, false);

            this.UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.ComburTestDatumLabel), "ComburTestEditView_Datum", "Datum:", "ComburtestDialogNew", "cdotLabel10", null, false, false);
            // Date and time get no caption of their own, and both pass the same control key
            // _datumEreignis.
            this.UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.ComburTestDate), null, null, "ComburtestDialogNew", "_datumEreignis", null, false, false);
            this.UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.ComburTestTime), null, null, "ComburtestDialogNew", "_datumEreignis", null, false, false);
            this.UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.FachpersonIDLabel), "ComburTestEditView_Fachperson", "Fachperson:", "ComburtestDialogNew", "lblFachperson", null, false, false);
            this.UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.FachPerson), null, null, "ComburtestDialogNew", "cbFachperson", null, false, false);
            this.UICustMgr.CustomizeElement(this, FindViewById<Button>(Resource.Id.FachPersonSearchButton), null, null, "ComburtestDialogNew", "cbFachperson", null, false, false);
            this.UICustMgr.CustomizeElement(this, FindViewById<Button>(Resource.Id.FachPersonClearButton), null, null, "ComburtestDialogNew", "cbFachperson", null, false, false);
            this.UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.MitarbeiterIDLabel), "ComburTestEditView_Mitarbeiter", "Mitarbeiter:", "ComburtestDialogNew", "lblMitarbeiter", null, false, false);
            this.UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.MitarbeiterID), null, null, "ComburtestDialogNew", "cbMitarbeiter", null, false, false);
            // The urine type row is shown only when the current account's MaxApiVersion is at
            // least V12. Below that, label and spinner are set to Gone so they take no space. The
            // spinner binding in OnCreateBindings is set up in both cases.
            if (DORRIVIKApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V12)
            {
                this.UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.UrintypIDLabel), "ComburTestEditView_UrinTyp", "Ureatype:", "ComburtestDialogNew", "lblUrinTyp", null, false, false);
                this.UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.UrintypID), null, null, "ComburtestDialogNew", "cbUrintyp", null, false, false);
            }
            else
            {
                FindViewById<TextView>(Resource.Id.UrintypIDLabel).Visibility = ViewStates.Gone;
                FindViewById<Spinner>(Resource.Id.UrintypID).Visibility = ViewStates.Gone;

            }
            this.UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.BemerkungLabel), "ComburTestEditView_Bemerkung", "Bemerkung:", "ComburtestDialogNew", "lblBemerkung", null, false, false);
            this.UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.Bemerkung), null, null, "ComburtestDialogNew", "tbBemerkung", null, false, false);


            // Each result grid passes the same control key as its label, for example lblLC for
            // both the LC label and the LC grid.
            this.UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.LCLabel), "ComburTestEditView_LC", "LC:", "ComburtestDialogNew", "lblLC", null, false, false);
            this.UICustMgr.CustomizeElement(this, FindViewById<GridView>(Resource.Id.LCList), null, null, "ComburtestDialogNew", "lblLC", null, false, false);

            this.UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.NitritLabel), "ComburTestEditView_Nitrit", "Nitrit:", "ComburtestDialogNew", "lblNitrit", null, false, false);
            this.UICustMgr.CustomizeElement(this, FindViewById<GridView>(Resource.Id.NitritList), null, null, "ComburtestDialogNew", "lblNitrit", null, false, false);

            this.UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.PHLabel), "ComburTestEditView_PH", "pH:", "ComburtestDialogNew", "lblPh", null, false, false);
            this.UICustMgr.CustomizeElement(this, FindViewById<GridView>(Resource.Id.PHList), null, null, "ComburtestDialogNew", "lblPh", null, false, false);

            this.UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.EiweissLabel), "ComburTestEditView_Eiweiss", "Eiweiss:", "ComburtestDialogNew", "lblEiweiss", null, false, false);
            this.UICustMgr.CustomizeElement(this, FindViewById<GridView>(Resource.Id.EiweissList), null, null, "ComburtestDialogNew", "lblEiweiss", null, false, false);

            this.UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.GlucoseLabel), "ComburTestEditView_Glucose", "Glucose:", "ComburtestDialogNew", "lblGlucose", null, false, false);
            this.UICustMgr.CustomizeElement(this, FindViewById<GridView>(Resource.Id.GlucoseList), null, null, "ComburtestDialogNew", "lblGlucose", null, false, false);

            this.UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.KetonLabel), "ComburTestEditView_Keton", "Keton:", "ComburtestDialogNew", "lblKeton", null, false, false);
            this.UICustMgr.CustomizeElement(this, FindViewById<GridView>(Resource.Id.KetonList), null, null, "ComburtestDialogNew", "lblKeton", null, false, false);

            this.UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.UrobilinogenLabel), "ComburTestEditView_Urobilinogen", "Urobilinogen:", "ComburtestDialogNew", "lblUrobilinogen", null, false, false);
            this.UICustMgr.CustomizeElement(this, FindViewById<GridView>(Resource.Id.UrobilinogenList), null, null, "ComburtestDialogNew", "lblUrobilinogen", null, false, false);

            this.UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.BilirubinLabel), "ComburTestEditView_Bilirubin", "Bilirubin:", "ComburtestDialogNew", "lblBilirubin", null, false, false);
            this.UICustMgr.CustomizeElement(this, FindViewById<GridView>(Resource.Id.BilirubinList), null, null, "ComburtestDialogNew", "lblBilirubin", null, false, false);

            this.UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.BlutLabel), "ComburTestEditView_Blut", "Blut:", "ComburtestDialogNew", "lblBlut", null, false, false);
            this.UICustMgr.CustomizeElement(this, FindViewById<GridView>(Resource.Id.BlutList), null, null, "ComburtestDialogNew", "lblBlut", null, false, false);

            this.UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.HaemoglobinLabel), "ComburTestEditView_Haemoglobin", "Haemoglobin:", "ComburtestDialogNew", "lblHaemoglobin", null, false, false);
            this.UICustMgr.CustomizeElement(this, FindViewById<GridView>(Resource.Id.HaemoglobinList), null, null, "ComburtestDialogNew", "lblHaemoglobin", null, false, false);

            // The care-report controls use the EintragPflegeberichtUserControl keys instead of
            // ComburtestDialogNew.
            this.UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.PBOnLabel), "ComburTestEditView_EintragPB", "Entry in Pflegebericht:", "EintragPflegeberichtUserControl", "lblEintragPflegebericht", null, false, false);

            this.UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.EreignisCodeLabel), "ComburTestEditView_Ereignis", "Event:", "EintragPflegeberichtUserControl", "tbPflegebericht", null, false, false);
            this.UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.EreignisBemerkungLabel), "ComburTestEditView_EreignisKomment", "Event comment:", "EintragPflegeberichtUserControl", "tbPflegebericht", null, false, false);

            // The tab type label is the only call here that passes true as the first of the two
            // flags.
            this.UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.ReiterTypIDLabel), "ComburTestEditView_ReiterTyp", "Reitertyp:", "ComburtestDialogNew", "btnSaveReiterType", null, true, false);


            UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.PBOn), null, null, "EintragPflegeberichtUserControl", "lblEintragPflegebericht", null, false, false);
            this.UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.EreignisCode), null, null, "EintragPflegeberichtUserControl", "tbPflegebericht", null, false, false);
            this.UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.ReiterTypID), null, null, "ComburtestDialogNew", "btnSaveReiterType", null, false, false);
            this.UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.EreignisBemerkung), null, null, "EintragPflegeberichtUserControl", "tbPflegebericht", null, false, false);
        }
        
        protected override void OnCreateBindings()
        {
            base.OnCreateBindings();

            // The progress bar follows LongActionInProgress, so it shows while the logic runs a
            // long action.
            SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.ProgressBar), Logic, nameof(Logic.LongActionInProgress));
            SetupButtonBinding(FindViewById<Button>(Resource.Id.BackButton), Logic.GoBackCommand);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.SaveButton), Logic.SaveCommand);

            // Date and time fields both edit the one DateTimeOffset at
            // CurrentCT.BO.ComburTestDatum: each field shows one part of it, and each picker
            // writes one part back.
            EditText dateDatum = FindViewById<EditText>(Resource.Id.ComburTestDate);
            dateDatum.Click += (sender, e) =>
            {
                // Opens on the stored date with a 0-based month, so a test on 3 March opens with
                // month 2. The choice goes to OnDateSet.
                new Android.App.DatePickerDialog(Activity, OnDateSet, this.Logic.CurrentCT.ComburTestDatum.Year, this.Logic.CurrentCT.ComburTestDatum.Month -1 , this.Logic.CurrentCT.ComburTestDatum.Day).Show();
            };
            // Both setter bindings below watch the same path, so a change made through either
            // picker refreshes both texts. A test at 14:30 on 3 March shows the date in this field
            // and 14:30 in the time field.
            SetupSetterBinding(dateDatum, Logic, nameof(Logic.CurrentCT) + ".BO." + nameof(DORRIVIK.Shared.ComburTestDefBO.ComburTestDatum), (DateTimeOffset datum, EditText et) =>
            {
                et.Text = _dateTimeCnv.Convert(datum, "date");
            });
            EditText timeDatum = FindViewById<EditText>(Resource.Id.ComburTestTime);
            timeDatum.Click += (sender, e) =>
            {
                // Opens on the stored hour and minute in 24-hour mode (the last argument is true),
                // and the choice goes to OnTimeSet.
                new Android.App.TimePickerDialog(Activity, OnTimeSet, this.Logic.CurrentCT.BO.ComburTestDatum.Hour, this.Logic.CurrentCT.BO.ComburTestDatum.Minute, true).Show();
            };
            SetupSetterBinding(timeDatum, Logic, nameof(Logic.CurrentCT) + ".BO." + nameof(DORRIVIK.Shared.ComburTestDefBO.ComburTestDatum), (DateTimeOffset datum, EditText et) =>
            {
                et.Text = _dateTimeCnv.Convert(datum, "time");
            });

            // Shows the name that FachPersonNameConverter makes from FachPersonID. The search and
            // clear buttons below run logic commands that change that ID.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.FachPerson), Logic, nameof(Logic.CurrentCT) + ".BO." + nameof(ComburTestDefBO.FachPersonID), DORRIVIK.Shared.FachPersonNameConverter.DefaultInstance);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.FachPersonSearchButton), Logic.BrowseFachPersonCommand);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.FachPersonClearButton), Logic.ClearFachPersonCommand);

            // Employee and urine type spinners bind to IDs on CurrentCT.BO. Their lists, UserList
            // and CBUrinTypList, come from the logic.
            SetupSpinnerUserBinding(FindViewById<Spinner>(Resource.Id.MitarbeiterID), Logic.UserList, Logic, nameof(Logic.CurrentCT) + ".BO." + nameof(ComburTestDefBO.MitarbeiterID), true);
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.UrintypID), Logic.CBUrinTypList, Logic, nameof(Logic.CurrentCT) + ".BO." + nameof(ComburTestDefBO.UrinTypID), true);
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.Bemerkung), Logic, nameof(Logic.CurrentCT) + ".BO." + nameof(DORRIVIK.Shared.ComburTestDefBO.Bemerkung));

            #region LC

            // Each result section looks up its label, grid and clear button once, and its lambdas
            // act on those captured views.
            TextView lblLCFS = FindViewById<TextView>(Resource.Id.LCLabel);
            GridView gvLCFS = FindViewById<GridView>(Resource.Id.LCList);
            Button btnLCFS = FindViewById<Button>(Resource.Id.LCDelButton);
            // The LC grid shows CBLcList through RenderCBLookupItem. The selected cell is matched
            // to CurrentCT.BO.LcID by comparing each item's ID.
            SetupGridViewBinding<LookUpItemBO, int>(gvLCFS, Logic.CBLcList,
                RenderCBLookupItem, Logic, nameof(Logic.CurrentCT) + ".BO." + nameof(DORRIVIK.Shared.ComburTestDefBO.LcID), x => x.ID);
            // Passes "LC" to the shared ClearCommand; each section below passes its own field name
            // as the parameter.
            SetupButtonBinding<string>(FindViewById<Button>(Resource.Id.LCDelButton), Logic.ClearCommand, "LC");
            // Visible from LCFS shows or hides the label, grid and clear button together, using
            // Gone so a hidden field leaves no gap.
            SetupSetterBinding(lblLCFS, Logic, nameof(Logic.LCFS) + "." + nameof(FCStyleDefBO.Visible), (bool visible, TextView v) =>
            {
                lblLCFS.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
            });
            SetupSetterBinding(gvLCFS, Logic, nameof(Logic.LCFS) + "." + nameof(FCStyleDefBO.Visible), (bool visible, GridView v) =>
            {
                gvLCFS.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
            });
            // Enabled from LCFS applies to the grid and the clear button; the label only follows
            // Visible.
            SetupSetterBinding(gvLCFS, Logic, nameof(Logic.LCFS) + "." + nameof(FCStyleDefBO.Enabled), (bool enabled, GridView v) =>
            {
                gvLCFS.Enabled = enabled;
            });
            SetupSetterBinding(btnLCFS, Logic, nameof(Logic.LCFS) + "." + nameof(FCStyleDefBO.Visible), (bool visible, Button v) =>
            {
                btnLCFS.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
            });
            SetupSetterBinding(btnLCFS, Logic, nameof(Logic.LCFS) + "." + nameof(FCStyleDefBO.Enabled), (bool enabled, Button v) =>
            {
                btnLCFS.Enabled = enabled;
            });
            #endregion
            #region Nitrit

            TextView lblNitritFS = FindViewById<TextView>(Resource.Id.NitritLabel);
            GridView gvNitritFS = FindViewById<GridView>(Resource.Id.NitritList);
            Button btnNitritFS = FindViewById<Button>(Resource.Id.NitritDelButton);
            // The nitrite grid follows the LC pattern, bound to CurrentCT.BO.NitritID with
            // NitritFS as its style object.
            SetupGridViewBinding<LookUpItemBO, int>(gvNitritFS, Logic.CBNitritList,
                RenderCBLookupItem, Logic, nameof(Logic.CurrentCT) + ".BO." + nameof(DORRIVIK.Shared.ComburTestDefBO.NitritID), x => x.ID);
            // Passes "Nitrit" as the field name to ClearCommand.
            SetupButtonBinding<string>(FindViewById<Button>(Resource.Id.NitritDelButton), Logic.ClearCommand, "Nitrit");
            SetupSetterBinding(lblNitritFS, Logic, nameof(Logic.NitritFS) + "." + nameof(FCStyleDefBO.Visible), (bool visible, TextView v) =>
            {
                lblNitritFS.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
            });
            SetupSetterBinding(gvNitritFS, Logic, nameof(Logic.NitritFS) + "." + nameof(FCStyleDefBO.Visible), (bool visible, GridView v) =>
            {
                gvNitritFS.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
            });

            // NitritFS.Enabled switches the grid and the clear button, and NitritFS.Visible
            // switches all three views.
            SetupSetterBinding(gvNitritFS, Logic, nameof(Logic.NitritFS) + "." + nameof(FCStyleDefBO.Enabled), (bool enabled, GridView v) =>
            {
                gvNitritFS.Enabled = enabled;
            });
            SetupSetterBinding(btnNitritFS, Logic, nameof(Logic.NitritFS) + "." + nameof(FCStyleDefBO.Visible), (bool visible, Button v) =>
            {
                btnNitritFS.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
            });
            SetupSetterBinding(btnNitritFS, Logic, nameof(Logic.NitritFS) + "." + nameof(FCStyleDefBO.Enabled), (bool enabled, Button v) =>
            {
                btnNitritFS.Enabled = enabled;
            });


            #endregion
            #region PH

            TextView lblPHFS = FindViewById<TextView>(Resource.Id.PHLabel);
            GridView gvPHFS = FindViewById<GridView>(Resource.Id.PHList);
            Button btnPHFS = FindViewById<Button>(Resource.Id.PHDelButton);
            // The pH grid follows the same pattern, bound to CurrentCT.BO.PHID with PHFS as its
            // style object.
            SetupGridViewBinding<LookUpItemBO, int>(gvPHFS, Logic.CBPHList,
                RenderCBLookupItem, Logic, nameof(Logic.CurrentCT) + ".BO." + nameof(DORRIVIK.Shared.ComburTestDefBO.PHID), x => x.ID);
            // Passes "PH" as the field name to ClearCommand.
            SetupButtonBinding<string>(FindViewById<Button>(Resource.Id.PHDelButton), Logic.ClearCommand, "PH");
            SetupSetterBinding(lblPHFS, Logic, nameof(Logic.PHFS) + "." + nameof(FCStyleDefBO.Visible), (bool visible, TextView v) =>
            {
                lblPHFS.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
            });
            SetupSetterBinding(gvPHFS, Logic, nameof(Logic.PHFS) + "." + nameof(FCStyleDefBO.Visible), (bool visible, GridView v) =>
            {
                gvPHFS.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
            });
            // PHFS.Enabled switches the grid and the clear button; the label only follows
            // PHFS.Visible.
            SetupSetterBinding(gvPHFS, Logic, nameof(Logic.PHFS) + "." + nameof(FCStyleDefBO.Enabled), (bool enabled, GridView v) =>
            {
                gvPHFS.Enabled = enabled;
            });
            SetupSetterBinding(btnPHFS, Logic, nameof(Logic.PHFS) + "." + nameof(FCStyleDefBO.Visible), (bool visible, Button v) =>
            {
                btnPHFS.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
            });
            SetupSetterBinding(btnPHFS, Logic, nameof(Logic.PHFS) + "." + nameof(FCStyleDefBO.Enabled), (bool enabled, Button v) =>
            {
                btnPHFS.Enabled = enabled;
            });



            #endregion
            #region Eiweiss

            TextView lblEiweissFS = FindViewById<TextView>(Resource.Id.EiweissLabel);
            GridView gvEiweissFS = FindViewById<GridView>(Resource.Id.EiweissList);
            Button btnEiweissFS = FindViewById<Button>(Resource.Id.EiweissDelButton);
            // The protein grid follows the same pattern, bound to CurrentCT.BO.EiweissID with
            // EiweissFS as its style object.
            SetupGridViewBinding<LookUpItemBO, int>(gvEiweissFS, Logic.CBEiweissList,
                RenderCBLookupItem, Logic, nameof(Logic.CurrentCT) + ".BO." + nameof(DORRIVIK.Shared.ComburTestDefBO.EiweissID), x => x.ID);
            // Passes "Eiweiss" as the field name to ClearCommand.
            SetupButtonBinding<string>(FindViewById<Button>(Resource.Id.EiweissDelButton), Logic.ClearCommand, "Eiweiss");
            SetupSetterBinding(lblEiweissFS, Logic, nameof(Logic.EiweissFS) + "." + nameof(FCStyleDefBO.Visible), (bool visible, TextView v) =>
            {
                lblEiweissFS.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
            });
            SetupSetterBinding(gvEiweissFS, Logic, nameof(Logic.EiweissFS) + "." + nameof(FCStyleDefBO.Visible), (bool visible, GridView v) =>
            {
                gvEiweissFS.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
            });
            SetupSetterBinding(gvEiweissFS, Logic, nameof(Logic.EiweissFS) + "." + nameof(FCStyleDefBO.Enabled), (bool enabled, GridView v) =>
            {
                gvEiweissFS.Enabled = enabled;
            });
            SetupSetterBinding(btnEiweissFS, Logic, nameof(Logic.EiweissFS) + "." + nameof(FCStyleDefBO.Visible), (bool visible, Button v) =>
            {
                btnEiweissFS.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
            });
            SetupSetterBinding(btnEiweissFS, Logic, nameof(Logic.EiweissFS) + "." + nameof(FCStyleDefBO.Enabled), (bool enabled, Button v) =>
            {
                btnEiweissFS.Enabled = enabled;
            });

            #endregion
            #region Glucose

            TextView lblGlucoseFS = FindViewById<TextView>(Resource.Id.GlucoseLabel);
            GridView gvGlucoseFS = FindViewById<GridView>(Resource.Id.GlucoseList);
            Button btnGlucoseFS = FindViewById<Button>(Resource.Id.GlucoseDelButton);
            // The glucose grid follows the same pattern, bound to CurrentCT.BO.GlucoseID with
            // GlucoseFS as its style object.
            SetupGridViewBinding<LookUpItemBO, int>(gvGlucoseFS, Logic.CBGlucoseList,
                RenderCBLookupItem, Logic, nameof(Logic.CurrentCT) + ".BO." + nameof(DORRIVIK.Shared.ComburTestDefBO.GlucoseID), x => x.ID);
            // Passes "Glucose" as the field name to ClearCommand.
            SetupButtonBinding<string>(FindViewById<Button>(Resource.Id.GlucoseDelButton), Logic.ClearCommand, "Glucose");
            SetupSetterBinding(lblGlucoseFS, Logic, nameof(Logic.GlucoseFS) + "." + nameof(FCStyleDefBO.Visible), (bool visible, TextView v) =>
            {
                lblGlucoseFS.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
            });
            SetupSetterBinding(gvGlucoseFS, Logic, nameof(Logic.GlucoseFS) + "." + nameof(FCStyleDefBO.Visible), (bool visible, GridView v) =>
            {
                gvGlucoseFS.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
            });
            SetupSetterBinding(gvGlucoseFS, Logic, nameof(Logic.GlucoseFS) + "." + nameof(FCStyleDefBO.Enabled), (bool enabled, GridView v) =>
            {
                gvGlucoseFS.Enabled = enabled;
            });
            SetupSetterBinding(btnGlucoseFS, Logic, nameof(Logic.GlucoseFS) + "." + nameof(FCStyleDefBO.Visible), (bool visible, Button v) =>
            {
                btnGlucoseFS.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
            });
            SetupSetterBinding(btnGlucoseFS, Logic, nameof(Logic.GlucoseFS) + "." + nameof(FCStyleDefBO.Enabled), (bool enabled, Button v) =>
            {
                btnGlucoseFS.Enabled = enabled;
            });
            #endregion
            #region Keton

            TextView lblKetonFS = FindViewById<TextView>(Resource.Id.KetonLabel);
            GridView gvKetonFS = FindViewById<GridView>(Resource.Id.KetonList);
            Button btnKetonFS = FindViewById<Button>(Resource.Id.KetonDelButton);
            // The ketone grid follows the same pattern, bound to CurrentCT.BO.KetonID with KetonFS
            // as its style object.
            SetupGridViewBinding<LookUpItemBO, int>(gvKetonFS, Logic.CBKetonList,
                RenderCBLookupItem, Logic, nameof(Logic.CurrentCT) + ".BO." + nameof(DORRIVIK.Shared.ComburTestDefBO.KetonID), x => x.ID);
            // Passes "Keton" as the field name to ClearCommand.
            SetupButtonBinding<string>(FindViewById<Button>(Resource.Id.KetonDelButton), Logic.ClearCommand, "Keton");
            SetupSetterBinding(lblKetonFS, Logic, nameof(Logic.KetonFS) + "." + nameof(FCStyleDefBO.Visible), (bool visible, TextView v) =>
            {
                lblKetonFS.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
            });
            SetupSetterBinding(gvKetonFS, Logic, nameof(Logic.KetonFS) + "." + nameof(FCStyleDefBO.Visible), (bool visible, GridView v) =>
            {
                gvKetonFS.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
            });
            SetupSetterBinding(gvKetonFS, Logic, nameof(Logic.KetonFS) + "." + nameof(FCStyleDefBO.Enabled), (bool enabled, GridView v) =>
            {
                gvKetonFS.Enabled = enabled;
            });
            SetupSetterBinding(btnKetonFS, Logic, nameof(Logic.KetonFS) + "." + nameof(FCStyleDefBO.Visible), (bool visible, Button v) =>
            {
                btnKetonFS.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
            });
            SetupSetterBinding(btnKetonFS, Logic, nameof(Logic.KetonFS) + "." + nameof(FCStyleDefBO.Enabled), (bool enabled, Button v) =>
            {
                btnKetonFS.Enabled = enabled;
            });
            #endregion
            #region Urobilinogen

            TextView lblUrobilinogenFS = FindViewById<TextView>(Resource.Id.UrobilinogenLabel);
            GridView gvUrobilinogenFS = FindViewById<GridView>(Resource.Id.UrobilinogenList);
            Button btnUrobilinogenFS = FindViewById<Button>(Resource.Id.UrobilinogenDelButton);
            // The urobilinogen grid follows the same pattern, bound to CurrentCT.BO.UrobilinogenID
            // with UrobilinogenFS as its style object.
            SetupGridViewBinding<LookUpItemBO, int>(gvUrobilinogenFS, Logic.CBUrobilinogenList,
                RenderCBLookupItem, Logic, nameof(Logic.CurrentCT) + ".BO." + nameof(DORRIVIK.Shared.ComburTestDefBO.UrobilinogenID), x => x.ID);
            // Passes "Urobilinogen" as the field name to ClearCommand.
            SetupButtonBinding<string>(FindViewById<Button>(Resource.Id.UrobilinogenDelButton), Logic.ClearCommand, "Urobilinogen");
            SetupSetterBinding(lblUrobilinogenFS, Logic, nameof(Logic.UrobilinogenFS) + "." + nameof(FCStyleDefBO.Visible), (bool visible, TextView v) =>
            {
                lblUrobilinogenFS.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
            });
            SetupSetterBinding(gvUrobilinogenFS, Logic, nameof(Logic.UrobilinogenFS) + "." + nameof(FCStyleDefBO.Visible), (bool visible, GridView v) =>
            {
                gvUrobilinogenFS.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
            });
            SetupSetterBinding(gvUrobilinogenFS, Logic, nameof(Logic.UrobilinogenFS) + "." + nameof(FCStyleDefBO.Enabled), (bool enabled, GridView v) =>
            {
                gvUrobilinogenFS.Enabled = enabled;
            });
            SetupSetterBinding(btnUrobilinogenFS, Logic, nameof(Logic.UrobilinogenFS) + "." + nameof(FCStyleDefBO.Visible), (bool visible, Button v) =>
            {
                btnUrobilinogenFS.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
            });
            SetupSetterBinding(btnUrobilinogenFS, Logic, nameof(Logic.UrobilinogenFS) + "." + nameof(FCStyleDefBO.Enabled), (bool enabled, Button v) =>
            {
                btnUrobilinogenFS.Enabled = enabled;
            });

            #endregion
            #region Bilirubin

            TextView lblBilirubinFS = FindViewById<TextView>(Resource.Id.BilirubinLabel);
            GridView gvBilirubinFS = FindViewById<GridView>(Resource.Id.BilirubinList);
            Button btnBilirubinFS = FindViewById<Button>(Resource.Id.BilirubinDelButton);
            // The bilirubin grid follows the same pattern, bound to CurrentCT.BO.BilirubinID with
            // BilirubinFS as its style object.
            SetupGridViewBinding<LookUpItemBO, int>(gvBilirubinFS, Logic.CBBilirubinList,
                RenderCBLookupItem, Logic, nameof(Logic.CurrentCT) + ".BO." + nameof(DORRIVIK.Shared.ComburTestDefBO.BilirubinID), x => x.ID);
            // Passes "Bilirubin" as the field name to ClearCommand.
            SetupButtonBinding<string>(FindViewById<Button>(Resource.Id.BilirubinDelButton), Logic.ClearCommand, "Bilirubin");
            SetupSetterBinding(lblBilirubinFS, Logic, nameof(Logic.BilirubinFS) + "." + nameof(FCStyleDefBO.Visible), (bool visible, TextView v) =>
            {
                lblBilirubinFS.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
            });
            SetupSetterBinding(gvBilirubinFS, Logic, nameof(Logic.BilirubinFS) + "." + nameof(FCStyleDefBO.Visible), (bool visible, GridView v) =>
            {
                gvBilirubinFS.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
            });
            SetupSetterBinding(gvBilirubinFS, Logic, nameof(Logic.BilirubinFS) + "." + nameof(FCStyleDefBO.Enabled), (bool enabled, GridView v) =>
            {
                gvBilirubinFS.Enabled = enabled;
            });
            SetupSetterBinding(btnBilirubinFS, Logic, nameof(Logic.BilirubinFS) + "." + nameof(FCStyleDefBO.Visible), (bool visible, Button v) =>
            {
                btnBilirubinFS.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
            });
            SetupSetterBinding(btnBilirubinFS, Logic, nameof(Logic.BilirubinFS) + "." + nameof(FCStyleDefBO.Enabled), (bool enabled, Button v) =>
            {
                btnBilirubinFS.Enabled = enabled;
            });
            #endregion
            #region Blut

            TextView lblBlutFS = FindViewById<TextView>(Resource.Id.BlutLabel);
            GridView gvBlutFS = FindViewById<GridView>(Resource.Id.BlutList);
            Button btnBlutFS = FindViewById<Button>(Resource.Id.BlutDelButton);
            // The blood grid follows the same pattern, bound to CurrentCT.BO.BlutID with BlutFS as
            // its style object.
            SetupGridViewBinding<LookUpItemBO, int>(gvBlutFS, Logic.CBBlutList,
                RenderCBLookupItem, Logic, nameof(Logic.CurrentCT) + ".BO." + nameof(DORRIVIK.Shared.ComburTestDefBO.BlutID), x => x.ID);
            // Passes "Blut" as the field name to ClearCommand.
            SetupButtonBinding<string>(FindViewById<Button>(Resource.Id.BlutDelButton), Logic.ClearCommand, "Blut");
            SetupSetterBinding(lblBlutFS, Logic, nameof(Logic.BlutFS) + "." + nameof(FCStyleDefBO.Visible), (bool visible, TextView v) =>
            {
                lblBlutFS.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
            });
            SetupSetterBinding(gvBlutFS, Logic, nameof(Logic.BlutFS) + "." + nameof(FCStyleDefBO.Visible), (bool visible, GridView v) =>
            {
                gvBlutFS.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
            });
            SetupSetterBinding(gvBlutFS, Logic, nameof(Logic.BlutFS) + "." + nameof(FCStyleDefBO.Enabled), (bool enabled, GridView v) =>
            {
                gvBlutFS.Enabled = enabled;
            });
            SetupSetterBinding(btnBlutFS, Logic, nameof(Logic.BlutFS) + "." + nameof(FCStyleDefBO.Visible), (bool visible, Button v) =>
            {
                btnBlutFS.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
            });
            SetupSetterBinding(btnBlutFS, Logic, nameof(Logic.BlutFS) + "." + nameof(FCStyleDefBO.Enabled), (bool enabled, Button v) =>
            {
                btnBlutFS.Enabled = enabled;
            });
            #endregion
            #region Haemoglobin

            TextView lblHaemoglobinFS = FindViewById<TextView>(Resource.Id.HaemoglobinLabel);
            GridView gvHaemoglobinFS = FindViewById<GridView>(Resource.Id.HaemoglobinList);
            Button btnHaemoglobinFS = FindViewById<Button>(Resource.Id.HaemoglobinDelButton);
            // The haemoglobin grid follows the same pattern, bound to CurrentCT.BO.HaemoglobinID
            // with HaemoglobinFS as its style object.
            SetupGridViewBinding<LookUpItemBO, int>(gvHaemoglobinFS, Logic.CBHaemoglobinList,
                RenderCBLookupItem, Logic, nameof(Logic.CurrentCT) + ".BO." + nameof(DORRIVIK.Shared.ComburTestDefBO.HaemoglobinID), x => x.ID);
            // Passes "Haemoglobin" as the field name to ClearCommand.
            SetupButtonBinding<string>(FindViewById<Button>(Resource.Id.HaemoglobinDelButton), Logic.ClearCommand, "Haemoglobin");
            SetupSetterBinding(lblHaemoglobinFS, Logic, nameof(Logic.HaemoglobinFS) + "." + nameof(FCStyleDefBO.Visible), (bool visible, TextView v) =>
            {
                lblHaemoglobinFS.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
            });
            SetupSetterBinding(gvHaemoglobinFS, Logic, nameof(Logic.HaemoglobinFS) + "." + nameof(FCStyleDefBO.Visible), (bool visible, GridView v) =>
            {
                gvHaemoglobinFS.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
            });
            SetupSetterBinding(gvHaemoglobinFS, Logic, nameof(Logic.HaemoglobinFS) + "." + nameof(FCStyleDefBO.Enabled), (bool enabled, GridView v) =>
            {
                gvHaemoglobinFS.Enabled = enabled;
            });
            SetupSetterBinding(btnHaemoglobinFS, Logic, nameof(Logic.HaemoglobinFS) + "." + nameof(FCStyleDefBO.Visible), (bool visible, Button v) =>
            {
                btnHaemoglobinFS.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
            });
            SetupSetterBinding(btnHaemoglobinFS, Logic, nameof(Logic.HaemoglobinFS) + "." + nameof(FCStyleDefBO.Enabled), (bool enabled, Button v) =>
            {
                btnHaemoglobinFS.Enabled = enabled;
            });

            #endregion

            // Date, time, professional, employee and remark controls are enabled only while
            // SaveCommand.Enabled is true. While saving is not allowed they cannot be edited,
            // though the result grids still follow their own style objects.
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.ComburTestDate), Logic, nameof(Logic.SaveCommand) + "." + nameof(MenuCommandDefBO.Enabled));
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.ComburTestTime), Logic, nameof(Logic.SaveCommand) + "." + nameof(MenuCommandDefBO.Enabled));
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.FachPerson), Logic, nameof(Logic.SaveCommand) + "." + nameof(MenuCommandDefBO.Enabled));
            SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.FachPersonSearchButton), Logic, nameof(Logic.SaveCommand) + "." + nameof(MenuCommandDefBO.Enabled));
            SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.FachPersonClearButton), Logic, nameof(Logic.SaveCommand) + "." + nameof(MenuCommandDefBO.Enabled));
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.MitarbeiterID), Logic, nameof(Logic.SaveCommand) + "." + nameof(MenuCommandDefBO.Enabled));
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.Bemerkung), Logic, nameof(Logic.SaveCommand) + "." + nameof(MenuCommandDefBO.Enabled));

            // PBOn turns the care-report entry on or off through the logic's PBOn property. The
            // event code and event remark bind one level deeper, to CurrentCT.Pflegebericht.BO.
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.PBOn), Logic, nameof(Logic.PBOn));
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.EreignisCode), Logic.EreignisList, Logic, nameof(Logic.CurrentCT) + "." + nameof(Logic.CurrentCT.Pflegebericht) + ".BO." + nameof(DORRIVIK.Shared.PflegeberichtDefBO.EreignisCode), true);
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.EreignisBemerkung), Logic, nameof(Logic.CurrentCT) + "." + nameof(Logic.CurrentCT.Pflegebericht) + ".BO." + nameof(DORRIVIK.Shared.PflegeberichtDefBO.EreignisBemerkung));
            // The tab type spinner binds to CurrentCT.BO.ReiterTypID and, two lines below, is
            // enabled only while SaveCommand.Enabled is true.
            SetupSpinnerReiterTypBinding(FindViewById<Spinner>(Resource.Id.ReiterTypID), Logic.ReiterTypList, Logic, nameof(Logic.CurrentCT) + ".BO." + nameof(DORRIVIK.Shared.ComburTestDefBO.ReiterTypID), true);
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.PBOn), Logic, nameof(Logic.SaveCommand) + "." + nameof(MenuCommandDefBO.Enabled));
            // The event code spinner has two sources for its enabled state, so it gets two
            // bindings. Each one recomputes PflegeberichtFS.Enabled AND SaveCommand.Enabled, so
            // whichever source changes, the spinner is enabled only when both are true. For
            // example, true and false gives disabled.
            SetupSetterBinding(FindViewById<Spinner>(Resource.Id.EreignisCode), Logic, nameof(Logic.PflegeberichtFS) + "." + nameof(FCStyleDefBO.Enabled), (bool pfs, Spinner et) => et.Enabled = pfs && Logic.SaveCommand.Enabled);
            SetupSetterBinding(FindViewById<Spinner>(Resource.Id.EreignisCode), Logic, nameof(Logic.SaveCommand) + "." + nameof(MenuCommandDefBO.Enabled), (bool se, Spinner et) => et.Enabled = se && Logic.PflegeberichtFS.Enabled);
            // Visibility of the event code and its label follows PBEreignisFS, separately from the
            // enabled state set above.
            SetupViewVisibilityBinding(FindViewById<Spinner>(Resource.Id.EreignisCode), Logic, nameof(Logic.PBEreignisFS) + "." + nameof(FCStyleDefBO.Visible));
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.EreignisCodeLabel), Logic, nameof(Logic.PBEreignisFS) + "." + nameof(FCStyleDefBO.Visible));
            // The event remark follows the same rule as the event code: it is enabled only when
            // PflegeberichtFS.Enabled and SaveCommand.Enabled are both true.
            SetupSetterBinding(FindViewById<EditText>(Resource.Id.EreignisBemerkung), Logic, nameof(Logic.PflegeberichtFS) + "." + nameof(FCStyleDefBO.Enabled), (bool pfs, EditText et) => et.Enabled = pfs && Logic.SaveCommand.Enabled);
            SetupSetterBinding(FindViewById<EditText>(Resource.Id.EreignisBemerkung), Logic, nameof(Logic.SaveCommand) + "." + nameof(MenuCommandDefBO.Enabled), (bool se, EditText et) => et.Enabled = se && Logic.PflegeberichtFS.Enabled);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.ReiterTypID), Logic, nameof(Logic.SaveCommand) + "." + nameof(MenuCommandDefBO.Enabled));


        }

        /// <summary>
        /// e.Date is a DateTime. Casting it to DateTimeOffset gives it the local time zone's offset
        /// unless its Kind is UTC, and the result goes to CurrentCT.ComburTestDate.
        /// </summary>
        private void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            Logic.CurrentCT.ComburTestDate = (DateTimeOffset)e.Date;
        }
        private void OnTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            // Only hour and minute come from the picker and seconds are set to 0, so 9:05 becomes
            // 09:05:00.
            Logic.CurrentCT.ComburTestTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
        }
        /// <summary>
        /// Draws a professional into SimpleTextItemLayout, inflating a row only when none is
        /// recycled. A null item clears the row's text so that a recycled row does not keep an old
        /// name.
        /// </summary>
        private View RenderFPItem(DORRIVIK.Shared.FachPersonBO item, int position, IEnumerable<DORRIVIK.Shared.FachPersonBO> items, View convertView, ViewGroup parent)
        {
            if (convertView == null)
                convertView = ((Android.App.Activity)this.Activity).LayoutInflater.Inflate(Resource.Layout.SimpleTextItemLayout, null);

            if (item != null)
            {
                var view = convertView.FindViewById<TextView>(Resource.Id.Text);
                view.Text = _fachPersonNameCnv.Convert(item, null);
            }
            else
            {
                var view = convertView.FindViewById<TextView>(Resource.Id.Text);
                view.Text = string.Empty;
            }

            return convertView;
        }
        /// <summary>
        /// Draws one look-up cell: the caption comes from Bezeichnung, and the image is decoded
        /// from BinData. A cell is inflated from CBLookUpItemLayout only when none is recycled.
        /// </summary>
        private View RenderCBLookupItem(LookUpItemBO item, int position, IEnumerable<LookUpItemBO> items, View convertView, ViewGroup parent)
        {
            if (convertView == null)
                convertView = ((Android.App.Activity)this.Activity).LayoutInflater.Inflate(Resource.Layout.CBLookUpItemLayout, null);

            convertView.FindViewById<TextView>(Resource.Id.ImageLabel).Text = item.BO.Bezeichnung;
            
            Android.Graphics.Bitmap bitmap = BitmapMisc.DecodeBitmap(item.BO.BinData);

            // When decoding yields no bitmap, the else branch clears the image; otherwise a
            // recycled cell would keep the picture of the item it showed before.
            if (bitmap != null)
            {
                ImageView image = convertView.FindViewById<ImageView>(Resource.Id.Image);
                image.SetImageBitmap(bitmap);
                image.ScaleX = 1.122f; //  Resize the image by x %
                image.ScaleY = 1.212f; //  Resize the image by y %
                
            }
            else
                convertView.FindViewById<ImageView>(Resource.Id.Image).SetImageBitmap(null);

            return convertView;
        }
    }
}
