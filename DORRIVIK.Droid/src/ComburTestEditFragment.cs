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
        private Button _TabGeneralButton;
        private Button _TabOptionsButton;
        private View _vTabGeneral;
        private View _vTabOptions;

        protected override ViewLogicBase CreateViewLogic()
        {
            return (ComburTestEditVL) new DORRIVIK.Shared.VL.ComburTestEditVL();   
        }

        protected new DORRIVIK.Shared.VL.ComburTestEditVL Logic
        {
            get { return (DORRIVIK.Shared.VL.ComburTestEditVL)base.Logic; }
        }

        private static Zendanix.Belmerel.Shared.DateTimeConverter _dateTimeCnv = new Zendanix.Belmerel.Shared.DateTimeConverter();
        private static Zendanix.Belmerel.Shared.DecimalToStringConverter _decimalCnv = new Zendanix.Belmerel.Shared.DecimalToStringConverter();
        private static Zendanix.Belmerel.Shared.IntToBoolConverter _intToBoolCnv = new Zendanix.Belmerel.Shared.IntToBoolConverter();
        private static Zendanix.Belmerel.Shared.IntToStringConverter _intCnv = new Zendanix.Belmerel.Shared.IntToStringConverter();
        private static DORRIVIK.Shared.FachPersonNameConverter _fachPersonNameCnv = new DORRIVIK.Shared.FachPersonNameConverter();
        private static DORRIVIK.Shared.UserNameConverter _userNameCnv = new DORRIVIK.Shared.UserNameConverter();
        
        protected override Android.Views.View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
        {
            View view = (View)inflater.Inflate(2131427597/*Layout.ComburTestEditFragment*/, null);

            _TabGeneralButton = view.FindViewById<Button>(2131232485/*Id.TabGeneralButton*/);
            _TabOptionsButton = view.FindViewById<Button>(2131232486/*Id.TabOptionsButton*/);
            _vTabGeneral = view.FindViewById<View>(2131231139/*Id.TabGeneralView*/);
            _vTabOptions = view.FindViewById<View>(2131231141/*Id.TabOptionsView*/);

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

            this.UICustMgr.CustomizeElement(this, _TabGeneralButton, "ComburTestEditView_Allgemeine", "General", null, null, null, false, false);
            this.UICustMgr.CustomizeElement(this, _TabOptionsButton, "ComburTestEditView_Optionen", "Options", null, null, null, false, false);

            this.UICustMgr.CustomizeElement(this, FindViewById<TextView>(2131231138/*Id.lbllDatum*/), "ComburTestEditView_Datum", "Datum:", "ComburtestDialogNew", "cdotLabel10", null, false, false);
            this.UICustMgr.CustomizeElement(this, FindViewById<EditText>(2131231136/*Id.dateDatum*/), null, null, "ComburtestDialogNew", "_datumEreignis", null, false, false);
            this.UICustMgr.CustomizeElement(this, FindViewById<EditText>(2131231143/*Id.timeDatum*/), null, null, "ComburtestDialogNew", "_datumEreignis", null, false, false);
            this.UICustMgr.CustomizeElement(this, FindViewById<TextView>(2131231425/*Id.lblFachperson*/), "ComburTestEditView_Fachperson", "Fachperson:", "ComburtestDialogNew", "lblFachperson", null, false, false);
            this.UICustMgr.CustomizeElement(this, FindViewById<EditText>(2131231409/*Id.tbFachperson*/), null, null, "ComburtestDialogNew", "cbFachperson", null, false, false);
            this.UICustMgr.CustomizeElement(this, FindViewById<Button>(2131231419/*Id.btnFachperson*/), null, null, "ComburtestDialogNew", "cbFachperson", null, false, false);
            this.UICustMgr.CustomizeElement(this, FindViewById<Button>(2131231412/*Id.btnFachpersonBearb*/), null, null, "ComburtestDialogNew", "cbFachperson", null, false, false);
            this.UICustMgr.CustomizeElement(this, FindViewById<TextView>(2131231905/*Id.lblMitarbeiter*/), "ComburTestEditView_Mitarbeiter", "Mitarbeiter:", "ComburtestDialogNew", "lblMitarbeiter", null, false, false);
            this.UICustMgr.CustomizeElement(this, FindViewById<Spinner>(2131231904/*Id.cbMitarbeiter*/), null, null, "ComburtestDialogNew", "cbMitarbeiter", null, false, false);
            if (DORRIVIKApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= 12)
            {
                this.UICustMgr.CustomizeElement(this, FindViewById<TextView>(2131232621/*Id.lblUrinTyp*/), "ComburTestEditView_UrinTyp", "Ureatype:", "ComburtestDialogNew", "lblUrinTyp", null, false, false);
                this.UICustMgr.CustomizeElement(this, FindViewById<Spinner>(2131232620/*Id.cbUrintyp*/), null, null, "ComburtestDialogNew", "cbUrintyp", null, false, false);
            }
            else
            {
                FindViewById<TextView>(2131232621/*Id.lblUrinTyp*/).Visibility = ViewStates.Gone;
                FindViewById<Spinner>(2131232620/*Id.cbUrintyp*/).Visibility = ViewStates.Gone;

            }
            this.UICustMgr.CustomizeElement(this, FindViewById<TextView>(2131230967/*Id.lblBemerkung*/), "ComburTestEditView_Bemerkung", "Bemerkung:", "ComburtestDialogNew", "lblBemerkung", null, false, false);
            this.UICustMgr.CustomizeElement(this, FindViewById<EditText>(2131230963/*Id.tbBemerkung*/), null, null, "ComburtestDialogNew", "tbBemerkung", null, false, false);


            this.UICustMgr.CustomizeElement(this, FindViewById<TextView>(2131231739/*Id.lblLC*/), "ComburTestEditView_LC", "LC:", "ComburtestDialogNew", "lblLC", null, false, false);
            this.UICustMgr.CustomizeElement(this, FindViewById<GridView>(2131231740/*Id.gvLC*/), null, null, "ComburtestDialogNew", "lblLC", null, false, false);

            this.UICustMgr.CustomizeElement(this, FindViewById<TextView>(2131231962/*Id.lblNitrit*/), "ComburTestEditView_Nitrit", "Nitrit:", "ComburtestDialogNew", "lblNitrit", null, false, false);
            this.UICustMgr.CustomizeElement(this, FindViewById<GridView>(2131231963/*Id.gvNitrit*/), null, null, "ComburtestDialogNew", "lblNitrit", null, false, false);

            this.UICustMgr.CustomizeElement(this, FindViewById<TextView>(2131232024/*Id.lblPh*/), "ComburTestEditView_PH", "pH:", "ComburtestDialogNew", "lblPh", null, false, false);
            this.UICustMgr.CustomizeElement(this, FindViewById<GridView>(2131232025/*Id.gvPh*/), null, null, "ComburtestDialogNew", "lblPh", null, false, false);

            this.UICustMgr.CustomizeElement(this, FindViewById<TextView>(2131231336/*Id.lblEiweiss*/), "ComburTestEditView_Eiweiss", "Eiweiss:", "ComburtestDialogNew", "lblEiweiss", null, false, false);
            this.UICustMgr.CustomizeElement(this, FindViewById<GridView>(2131231337/*Id.gvEiweiss*/), null, null, "ComburtestDialogNew", "lblEiweiss", null, false, false);

            this.UICustMgr.CustomizeElement(this, FindViewById<TextView>(2131231538/*Id.lblGlucose*/), "ComburTestEditView_Glucose", "Glucose:", "ComburtestDialogNew", "lblGlucose", null, false, false);
            this.UICustMgr.CustomizeElement(this, FindViewById<GridView>(2131231539/*Id.gvGlucose*/), null, null, "ComburtestDialogNew", "lblGlucose", null, false, false);

            this.UICustMgr.CustomizeElement(this, FindViewById<TextView>(2131231702/*Id.lblKeton*/), "ComburTestEditView_Keton", "Keton:", "ComburtestDialogNew", "lblKeton", null, false, false);
            this.UICustMgr.CustomizeElement(this, FindViewById<GridView>(2131231703/*Id.gvKeton*/), null, null, "ComburtestDialogNew", "lblKeton", null, false, false);

            this.UICustMgr.CustomizeElement(this, FindViewById<TextView>(2131232628/*Id.lblUrobilinogen*/), "ComburTestEditView_Urobilinogen", "Urobilinogen:", "ComburtestDialogNew", "lblUrobilinogen", null, false, false);
            this.UICustMgr.CustomizeElement(this, FindViewById<GridView>(2131232629/*Id.gvUrobilinogen*/), null, null, "ComburtestDialogNew", "lblUrobilinogen", null, false, false);

            this.UICustMgr.CustomizeElement(this, FindViewById<TextView>(2131231040/*Id.lblBilirubin*/), "ComburTestEditView_Bilirubin", "Bilirubin:", "ComburtestDialogNew", "lblBilirubin", null, false, false);
            this.UICustMgr.CustomizeElement(this, FindViewById<GridView>(2131231041/*Id.gvBilirubin*/), null, null, "ComburtestDialogNew", "lblBilirubin", null, false, false);

            this.UICustMgr.CustomizeElement(this, FindViewById<TextView>(2131231060/*Id.lblBlut*/), "ComburTestEditView_Blut", "Blut:", "ComburtestDialogNew", "lblBlut", null, false, false);
            this.UICustMgr.CustomizeElement(this, FindViewById<GridView>(2131231061/*Id.gvBlut*/), null, null, "ComburtestDialogNew", "lblBlut", null, false, false);

            this.UICustMgr.CustomizeElement(this, FindViewById<TextView>(2131231576/*Id.lblHaemoglobin*/), "ComburTestEditView_Haemoglobin", "Haemoglobin:", "ComburtestDialogNew", "lblHaemoglobin", null, false, false);
            this.UICustMgr.CustomizeElement(this, FindViewById<GridView>(2131231577/*Id.gvHaemoglobin*/), null, null, "ComburtestDialogNew", "lblHaemoglobin", null, false, false);

            this.UICustMgr.CustomizeElement(this, FindViewById<TextView>(2131232018/*Id.lblEintragPflegebericht*/), "ComburTestEditView_EintragPB", "Entry in Pflegebericht:", "EintragPflegeberichtUserControl", "lblEintragPflegebericht", null, false, false);

            this.UICustMgr.CustomizeElement(this, FindViewById<TextView>(2131231357/*Id.lblEreignis*/), "ComburTestEditView_Ereignis", "Event:", "EintragPflegeberichtUserControl", "tbPflegebericht", null, false, false);
            this.UICustMgr.CustomizeElement(this, FindViewById<TextView>(2131231355/*Id.lblKommentar*/), "ComburTestEditView_EreignisKomment", "Event comment:", "EintragPflegeberichtUserControl", "tbPflegebericht", null, false, false);

            this.UICustMgr.CustomizeElement(this, FindViewById<TextView>(2131232168/*Id.lblReiterTyp*/), "ComburTestEditView_ReiterTyp", "Reitertyp:", "ComburtestDialogNew", "btnSaveReiterType", null, true, false);


            UICustMgr.CustomizeElement(this, FindViewById<Switch>(2131232017/*Id.swPflegebericht*/), null, null, "EintragPflegeberichtUserControl", "lblEintragPflegebericht", null, false, false);
            this.UICustMgr.CustomizeElement(this, FindViewById<Spinner>(2131231356/*Id.cbEreignis*/), null, null, "EintragPflegeberichtUserControl", "tbPflegebericht", null, false, false);
            this.UICustMgr.CustomizeElement(this, FindViewById<Spinner>(2131232165/*Id.cbReiterTyp*/), null, null, "ComburtestDialogNew", "btnSaveReiterType", null, false, false);
            this.UICustMgr.CustomizeElement(this, FindViewById<EditText>(2131231354/*Id.editComment*/), null, null, "EintragPflegeberichtUserControl", "tbPflegebericht", null, false, false);
        }
        
        protected override void OnCreateBindings()
        {
            base.OnCreateBindings();

            SetupViewVisibilityBinding(FindViewById<ProgressBar>(2131232096/*Id.progressbar_LongAction*/), Logic, nameof(Logic.LongActionInProgress));
            SetupButtonBinding(FindViewById<Button>(2131230926/*Id.backButton*/), Logic.GoBackCommand);
            SetupButtonBinding(FindViewById<Button>(2131232207/*Id.saveButton*/), Logic.SaveCommand);

            EditText dateDatum = FindViewById<EditText>(2131231136/*Id.dateDatum*/);
            dateDatum.Click += (sender, e) =>
            {
                new Android.App.DatePickerDialog(Activity, OnDateSet, this.Logic.CurrentCT.ComburTestDatum.Year, this.Logic.CurrentCT.ComburTestDatum.Month -1 , this.Logic.CurrentCT.ComburTestDatum.Day).Show();
            };
            SetupSetterBinding(dateDatum, Logic, nameof(Logic.CurrentCT) + ".BO." + nameof(DORRIVIK.Shared.ComburTestDefBO.ComburTestDatum), (DateTimeOffset datum, EditText et) =>
            {
                et.Text = _dateTimeCnv.Convert(datum, "date");
            });
            EditText timeDatum = FindViewById<EditText>(2131231143/*Id.timeDatum*/);
            timeDatum.Click += (sender, e) =>
            {
                new Android.App.TimePickerDialog(Activity, OnTimeSet, this.Logic.CurrentCT.BO.ComburTestDatum.Hour, this.Logic.CurrentCT.BO.ComburTestDatum.Minute, true).Show();
            };
            SetupSetterBinding(timeDatum, Logic, nameof(Logic.CurrentCT) + ".BO." + nameof(DORRIVIK.Shared.ComburTestDefBO.ComburTestDatum), (DateTimeOffset datum, EditText et) =>
            {
                et.Text = _dateTimeCnv.Convert(datum, "time");
            });

            SetupEditTextBinding(FindViewById<EditText>(2131231409/*Id.tbFachperson*/), Logic, nameof(Logic.CurrentCT) + ".BO." + nameof(ComburTestDefBO.FachPersonID), DORRIVIK.Shared.FachPersonNameConverter.DefaultInstance);
            SetupButtonBinding(FindViewById<Button>(2131231419/*Id.btnFachperson*/), Logic.BrowseFachPersonCommand);
            SetupButtonBinding(FindViewById<Button>(2131231412/*Id.btnFachpersonBearb*/), Logic.ClearFachPersonCommand);

            SetupSpinnerUserBinding(FindViewById<Spinner>(2131231904/*Id.cbMitarbeiter*/), Logic.UserList, Logic, nameof(Logic.CurrentCT) + ".BO." + nameof(ComburTestDefBO.MitarbeiterID), true);
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(2131232620/*Id.cbUrintyp*/), Logic.CBUrinTypList, Logic, nameof(Logic.CurrentCT) + ".BO." + nameof(ComburTestDefBO.UrinTypID), true);
            SetupEditTextBinding(FindViewById<EditText>(2131230963/*Id.tbBemerkung*/), Logic, nameof(Logic.CurrentCT) + ".BO." + nameof(DORRIVIK.Shared.ComburTestDefBO.Bemerkung));

            #region LC

            TextView lblLCFS = FindViewById<TextView>(2131231739/*Id.lblLC*/);
            GridView gvLCFS = FindViewById<GridView>(2131231740/*Id.gvLC*/);
            Button btnLCFS = FindViewById<Button>(2131231734/*Id.btnClearLC*/);
            SetupGridViewBinding<LookUpItemBO, int>(gvLCFS, Logic.CBLcList,
                RenderCBLookupItem, Logic, nameof(Logic.CurrentCT) + ".BO." + nameof(DORRIVIK.Shared.ComburTestDefBO.LcID), x => x.ID);
            SetupButtonBinding<string>(FindViewById<Button>(2131231734/*Id.btnClearLC*/), Logic.ClearCommand, "LC");
            SetupSetterBinding(lblLCFS, Logic, nameof(Logic.LCFS) + "." + nameof(FCStyleDefBO.Visible), (bool visible, TextView v) =>
            {
                lblLCFS.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
            });
            SetupSetterBinding(gvLCFS, Logic, nameof(Logic.LCFS) + "." + nameof(FCStyleDefBO.Visible), (bool visible, GridView v) =>
            {
                gvLCFS.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
            });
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

            TextView lblNitritFS = FindViewById<TextView>(2131231962/*Id.lblNitrit*/);
            GridView gvNitritFS = FindViewById<GridView>(2131231963/*Id.gvNitrit*/);
            Button btnNitritFS = FindViewById<Button>(2131231957/*Id.btnClearNitrit*/);
            SetupGridViewBinding<LookUpItemBO, int>(gvNitritFS, Logic.CBNitritList,
                RenderCBLookupItem, Logic, nameof(Logic.CurrentCT) + ".BO." + nameof(DORRIVIK.Shared.ComburTestDefBO.NitritID), x => x.ID);
            SetupButtonBinding<string>(FindViewById<Button>(2131231957/*Id.btnClearNitrit*/), Logic.ClearCommand, "Nitrit");
            SetupSetterBinding(lblNitritFS, Logic, nameof(Logic.NitritFS) + "." + nameof(FCStyleDefBO.Visible), (bool visible, TextView v) =>
            {
                lblNitritFS.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
            });
            SetupSetterBinding(gvNitritFS, Logic, nameof(Logic.NitritFS) + "." + nameof(FCStyleDefBO.Visible), (bool visible, GridView v) =>
            {
                gvNitritFS.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
            });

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

            TextView lblPHFS = FindViewById<TextView>(2131232024/*Id.lblPh*/);
            GridView gvPHFS = FindViewById<GridView>(2131232025/*Id.gvPh*/);
            Button btnPHFS = FindViewById<Button>(2131232019/*Id.btnClearPH*/);
            SetupGridViewBinding<LookUpItemBO, int>(gvPHFS, Logic.CBPHList,
                RenderCBLookupItem, Logic, nameof(Logic.CurrentCT) + ".BO." + nameof(DORRIVIK.Shared.ComburTestDefBO.PHID), x => x.ID);
            SetupButtonBinding<string>(FindViewById<Button>(2131232019/*Id.btnClearPH*/), Logic.ClearCommand, "PH");
            SetupSetterBinding(lblPHFS, Logic, nameof(Logic.PHFS) + "." + nameof(FCStyleDefBO.Visible), (bool visible, TextView v) =>
            {
                lblPHFS.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
            });
            SetupSetterBinding(gvPHFS, Logic, nameof(Logic.PHFS) + "." + nameof(FCStyleDefBO.Visible), (bool visible, GridView v) =>
            {
                gvPHFS.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
            });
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

            TextView lblEiweissFS = FindViewById<TextView>(2131231336/*Id.lblEiweiss*/);
            GridView gvEiweissFS = FindViewById<GridView>(2131231337/*Id.gvEiweiss*/);
            Button btnEiweissFS = FindViewById<Button>(2131231331/*Id.btnClearEiweiss*/);
            SetupGridViewBinding<LookUpItemBO, int>(gvEiweissFS, Logic.CBEiweissList,
                RenderCBLookupItem, Logic, nameof(Logic.CurrentCT) + ".BO." + nameof(DORRIVIK.Shared.ComburTestDefBO.EiweissID), x => x.ID);
            SetupButtonBinding<string>(FindViewById<Button>(2131231331/*Id.btnClearEiweiss*/), Logic.ClearCommand, "Eiweiss");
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

            TextView lblGlucoseFS = FindViewById<TextView>(2131231538/*Id.lblGlucose*/);
            GridView gvGlucoseFS = FindViewById<GridView>(2131231539/*Id.gvGlucose*/);
            Button btnGlucoseFS = FindViewById<Button>(2131231533/*Id.btnClearGlucose*/);
            SetupGridViewBinding<LookUpItemBO, int>(gvGlucoseFS, Logic.CBGlucoseList,
                RenderCBLookupItem, Logic, nameof(Logic.CurrentCT) + ".BO." + nameof(DORRIVIK.Shared.ComburTestDefBO.GlucoseID), x => x.ID);
            SetupButtonBinding<string>(FindViewById<Button>(2131231533/*Id.btnClearGlucose*/), Logic.ClearCommand, "Glucose");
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

            TextView lblKetonFS = FindViewById<TextView>(2131231702/*Id.lblKeton*/);
            GridView gvKetonFS = FindViewById<GridView>(2131231703/*Id.gvKeton*/);
            Button btnKetonFS = FindViewById<Button>(2131231697/*Id.btnClearKeton*/);
            SetupGridViewBinding<LookUpItemBO, int>(gvKetonFS, Logic.CBKetonList,
                RenderCBLookupItem, Logic, nameof(Logic.CurrentCT) + ".BO." + nameof(DORRIVIK.Shared.ComburTestDefBO.KetonID), x => x.ID);
            SetupButtonBinding<string>(FindViewById<Button>(2131231697/*Id.btnClearKeton*/), Logic.ClearCommand, "Keton");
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

            TextView lblUrobilinogenFS = FindViewById<TextView>(2131232628/*Id.lblUrobilinogen*/);
            GridView gvUrobilinogenFS = FindViewById<GridView>(2131232629/*Id.gvUrobilinogen*/);
            Button btnUrobilinogenFS = FindViewById<Button>(2131232623/*Id.btnClearUrobilinogen*/);
            SetupGridViewBinding<LookUpItemBO, int>(gvUrobilinogenFS, Logic.CBUrobilinogenList,
                RenderCBLookupItem, Logic, nameof(Logic.CurrentCT) + ".BO." + nameof(DORRIVIK.Shared.ComburTestDefBO.UrobilinogenID), x => x.ID);
            SetupButtonBinding<string>(FindViewById<Button>(2131232623/*Id.btnClearUrobilinogen*/), Logic.ClearCommand, "Urobilinogen");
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

            TextView lblBilirubinFS = FindViewById<TextView>(2131231040/*Id.lblBilirubin*/);
            GridView gvBilirubinFS = FindViewById<GridView>(2131231041/*Id.gvBilirubin*/);
            Button btnBilirubinFS = FindViewById<Button>(2131231035/*Id.btnClearBilirubin*/);
            SetupGridViewBinding<LookUpItemBO, int>(gvBilirubinFS, Logic.CBBilirubinList,
                RenderCBLookupItem, Logic, nameof(Logic.CurrentCT) + ".BO." + nameof(DORRIVIK.Shared.ComburTestDefBO.BilirubinID), x => x.ID);
            SetupButtonBinding<string>(FindViewById<Button>(2131231035/*Id.btnClearBilirubin*/), Logic.ClearCommand, "Bilirubin");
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

            TextView lblBlutFS = FindViewById<TextView>(2131231060/*Id.lblBlut*/);
            GridView gvBlutFS = FindViewById<GridView>(2131231061/*Id.gvBlut*/);
            Button btnBlutFS = FindViewById<Button>(2131231051/*Id.btnClearBlut*/);
            SetupGridViewBinding<LookUpItemBO, int>(gvBlutFS, Logic.CBBlutList,
                RenderCBLookupItem, Logic, nameof(Logic.CurrentCT) + ".BO." + nameof(DORRIVIK.Shared.ComburTestDefBO.BlutID), x => x.ID);
            SetupButtonBinding<string>(FindViewById<Button>(2131231051/*Id.btnClearBlut*/), Logic.ClearCommand, "Blut");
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

            TextView lblHaemoglobinFS = FindViewById<TextView>(2131231576/*Id.lblHaemoglobin*/);
            GridView gvHaemoglobinFS = FindViewById<GridView>(2131231577/*Id.gvHaemoglobin*/);
            Button btnHaemoglobinFS = FindViewById<Button>(2131231571/*Id.btnClearHaemoglobin*/);
            SetupGridViewBinding<LookUpItemBO, int>(gvHaemoglobinFS, Logic.CBHaemoglobinList,
                RenderCBLookupItem, Logic, nameof(Logic.CurrentCT) + ".BO." + nameof(DORRIVIK.Shared.ComburTestDefBO.HaemoglobinID), x => x.ID);
            SetupButtonBinding<string>(FindViewById<Button>(2131231571/*Id.btnClearHaemoglobin*/), Logic.ClearCommand, "Haemoglobin");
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

            SetupViewEnabledBinding(FindViewById<EditText>(2131231136/*Id.dateDatum*/), Logic, nameof(Logic.SaveCommand) + "." + nameof(MenuCommandDefBO.Enabled));
            SetupViewEnabledBinding(FindViewById<EditText>(2131231143/*Id.timeDatum*/), Logic, nameof(Logic.SaveCommand) + "." + nameof(MenuCommandDefBO.Enabled));
            SetupViewEnabledBinding(FindViewById<EditText>(2131231409/*Id.tbFachperson*/), Logic, nameof(Logic.SaveCommand) + "." + nameof(MenuCommandDefBO.Enabled));
            SetupViewEnabledBinding(FindViewById<Button>(2131231419/*Id.btnFachperson*/), Logic, nameof(Logic.SaveCommand) + "." + nameof(MenuCommandDefBO.Enabled));
            SetupViewEnabledBinding(FindViewById<Button>(2131231412/*Id.btnFachpersonBearb*/), Logic, nameof(Logic.SaveCommand) + "." + nameof(MenuCommandDefBO.Enabled));
            SetupViewEnabledBinding(FindViewById<Spinner>(2131231904/*Id.cbMitarbeiter*/), Logic, nameof(Logic.SaveCommand) + "." + nameof(MenuCommandDefBO.Enabled));
            SetupViewEnabledBinding(FindViewById<EditText>(2131230963/*Id.tbBemerkung*/), Logic, nameof(Logic.SaveCommand) + "." + nameof(MenuCommandDefBO.Enabled));

            SetupSwitchBinding(FindViewById<Switch>(2131232017/*Id.swPflegebericht*/), Logic, nameof(Logic.PBOn));
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(2131231356/*Id.cbEreignis*/), Logic.EreignisList, Logic, nameof(Logic.CurrentCT) + "." + nameof(Logic.CurrentCT.Pflegebericht) + ".BO." + nameof(DORRIVIK.Shared.PflegeberichtDefBO.EreignisCode), true);
            SetupEditTextBinding(FindViewById<EditText>(2131231354/*Id.editComment*/), Logic, nameof(Logic.CurrentCT) + "." + nameof(Logic.CurrentCT.Pflegebericht) + ".BO." + nameof(DORRIVIK.Shared.PflegeberichtDefBO.EreignisBemerkung));
            SetupSpinnerReiterTypBinding(FindViewById<Spinner>(2131232165/*Id.cbReiterTyp*/), Logic.ReiterTypList, Logic, nameof(Logic.CurrentCT) + ".BO." + nameof(DORRIVIK.Shared.ComburTestDefBO.ReiterTypID), true);
            SetupViewEnabledBinding(FindViewById<Switch>(2131232017/*Id.swPflegebericht*/), Logic, nameof(Logic.SaveCommand) + "." + nameof(MenuCommandDefBO.Enabled));
            SetupSetterBinding(FindViewById<Spinner>(2131231356/*Id.cbEreignis*/), Logic, nameof(Logic.PflegeberichtFS) + "." + nameof(FCStyleDefBO.Enabled), (bool pfs, Spinner et) => et.Enabled = pfs && Logic.SaveCommand.Enabled);
            SetupSetterBinding(FindViewById<Spinner>(2131231356/*Id.cbEreignis*/), Logic, nameof(Logic.SaveCommand) + "." + nameof(MenuCommandDefBO.Enabled), (bool se, Spinner et) => et.Enabled = se && Logic.PflegeberichtFS.Enabled);
            SetupViewVisibilityBinding(FindViewById<Spinner>(2131231356/*Id.cbEreignis*/), Logic, nameof(Logic.PBEreignisFS) + "." + nameof(FCStyleDefBO.Visible));
            SetupViewVisibilityBinding(FindViewById<TextView>(2131231357/*Id.lblEreignis*/), Logic, nameof(Logic.PBEreignisFS) + "." + nameof(FCStyleDefBO.Visible));
            SetupSetterBinding(FindViewById<EditText>(2131231354/*Id.editComment*/), Logic, nameof(Logic.PflegeberichtFS) + "." + nameof(FCStyleDefBO.Enabled), (bool pfs, EditText et) => et.Enabled = pfs && Logic.SaveCommand.Enabled);
            SetupSetterBinding(FindViewById<EditText>(2131231354/*Id.editComment*/), Logic, nameof(Logic.SaveCommand) + "." + nameof(MenuCommandDefBO.Enabled), (bool se, EditText et) => et.Enabled = se && Logic.PflegeberichtFS.Enabled);
            SetupViewEnabledBinding(FindViewById<Spinner>(2131232165/*Id.cbReiterTyp*/), Logic, nameof(Logic.SaveCommand) + "." + nameof(MenuCommandDefBO.Enabled));


        }

        private void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            Logic.CurrentCT.ComburTestDate = (DateTimeOffset)e.Date;
        }
        private void OnTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            Logic.CurrentCT.ComburTestTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
        }
        private View RenderFPItem(DORRIVIK.Shared.FachPersonBO item, int position, IEnumerable<DORRIVIK.Shared.FachPersonBO> items, View convertView, ViewGroup parent)
        {
            if (convertView == null)
                convertView = ((Android.App.Activity)this.Activity).LayoutInflater.Inflate(2131427783/*Layout.ListItemMitarbeiter*/, null);

            if (item != null)
            {
                var view = convertView.FindViewById<TextView>(2131232554/*Id.Fachperson*/);
                view.Text = _fachPersonNameCnv.Convert(item, null);
            }
            else
            {
                var view = convertView.FindViewById<TextView>(2131232554/*Id.Fachperson*/);
                view.Text = string.Empty;
            }

            return convertView;
        }
        private View RenderCBLookupItem(LookUpItemBO item, int position, IEnumerable<LookUpItemBO> items, View convertView, ViewGroup parent)
        {
            if (convertView == null)
                convertView = ((Android.App.Activity)this.Activity).LayoutInflater.Inflate(2131427589/*Layout.FormCategoryResultListRow*/, null);

            convertView.FindViewById<TextView>(2131231620/*Id.categoryLabel*/).Text = item.BO.Bezeichnung;
            
            Android.Graphics.Bitmap bitmap = BitmapMisc.DecodeBitmap(item.BO.BinData);

            if (bitmap != null)
            {
                ImageView image = convertView.FindViewById<ImageView>(2131231617/*Id.categoryImage*/);
                image.SetImageBitmap(bitmap);
                image.ScaleX = 1.122f; //  Resize the image by x %
                image.ScaleY = 1.212f; //  Resize the image by y %
                
            }
            else
                convertView.FindViewById<ImageView>(2131231617/*Id.categoryImage*/).SetImageBitmap(null);

            return convertView;
        }
    }
}
