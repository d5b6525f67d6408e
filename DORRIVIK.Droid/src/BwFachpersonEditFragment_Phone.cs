using Android.App;
using Android.Content;

#if B4Android
using Xamarin.Essentials;
#endif
using Android.Graphics;
using Android.OS;
using AndroidX.Fragment.App;
using Android.Util;
using Android.Views;
using Android.Widget;
using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Android;
using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;

namespace DORRIVIK.Droid
{
    [Activity(Label = "EDKMDroid.App", MainLauncher = false, Icon = "@drawable/applogo_icon", WindowSoftInputMode = Android.Views.SoftInput.AdjustPan | Android.Views.SoftInput.StateUnchanged)]
    [ViewRegistration("FACHPERS_EDIT", DeviceFormEnum.Phone, DevicePlatformEnum.Android)]
    public class BwFachpersonEditFragment_Phone : EDKMFragmentBase
    {
        private static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
        private static DecimalToStringConverter _decimalCnv = new DecimalToStringConverter();
        private static IntToBoolConverter _intToBoolCnv = new IntToBoolConverter();
        private static IntToStringConverter _intCnv = new IntToStringConverter();		
        private static FachPersonNameConverter _fachPersonNameCnv = new FachPersonNameConverter();

        protected override ViewLogicBase CreateViewLogic()
        {
            return new BwFachpersonEditVL();
        }

        protected BwFachpersonEditVL Logic
        {
            get { return (BwFachpersonEditVL) base.Logic; }
        }

        protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
        {
            return inflater.Inflate(Resource.Layout.layout_bwfachpersonedit_fragment, null);
        }

        protected override void OnCustomizeControls()
        {
            base.OnCustomizeControls();

            UICustMgr.CustomizeElement(this, this.FindViewById<TextView>(Resource.Id.lblFachperson), "BwFachpersonEditView_Fachperson", "Betreuung:", "BewohnerFachpersonenDialog", "lblFachperson");
            UICustMgr.CustomizeElement(this, this.FindViewById<EditText>(Resource.Id.tboFachperson), null, null, "BewohnerFachpersonenDialog", "cbFachperson");
            UICustMgr.CustomizeElement(this, this.FindViewById<Button>(Resource.Id.btnsearchFachperson), null, null, "BewohnerFachpersonenDialog", "cbFachperson");
            UICustMgr.CustomizeElement(this, this.FindViewById<TextView>(Resource.Id.lblFunktion), "BwFachpersonEditView_FachpBezug", "Verhältnis / Funktion:", "BewohnerFachpersonenDialog", "lblFunktion");
            UICustMgr.CustomizeElement(this, this.FindViewById<Spinner>(Resource.Id.pickerFachpBezug), null, null, "BewohnerFachpersonenDialog", "cbFunktion");
            UICustMgr.CustomizeElement(this, this.FindViewById<TextView>(Resource.Id.lblBemerkung), "BwFachpersonEditView_Bemerkung", "Bemerkung:", "BewohnerFachpersonenDialog", "lblBemerkung");
            UICustMgr.CustomizeElement(this, this.FindViewById<EditText>(Resource.Id.tbBemerkung), null, null, "BewohnerFachpersonenDialog", "tbBemerkung");
            UICustMgr.CustomizeElement(this, this.FindViewById<TextView>(Resource.Id.lblGroup2), "BwFachpersonEditView_Benachrichtigung", "Benachrichtigung bei", "BewohnerFachpersonenDialog", "groupBox2");
            UICustMgr.CustomizeElement(this, this.FindViewById<TextView>(Resource.Id.cdotLabel2), "BwFachpersonEditView_Tag", "Tag", "BewohnerFachpersonenDialog", "cdotLabel2");
            UICustMgr.CustomizeElement(this, this.FindViewById<TextView>(Resource.Id.cdotLabel3), "BwFachpersonEditView_Nacht", "Nacht", "BewohnerFachpersonenDialog", "cdotLabel3");
            UICustMgr.CustomizeElement(this, this.FindViewById<TextView>(Resource.Id.cdotLabel5), "BwFachpersonEditView_Verschlechterung", "Verschlechterung", "BewohnerFachpersonenDialog", "cdotLabel5");
            UICustMgr.CustomizeElement(this, this.FindViewById<TextView>(Resource.Id.cdotLabel4), "BwFachpersonEditView_Sterben", "Sterben", "BewohnerFachpersonenDialog", "cdotLabel4");
            UICustMgr.CustomizeElement(this, this.FindViewById<Switch>(Resource.Id.chkVTag), null, null, "BewohnerFachpersonenDialog", "chkVTag");
            UICustMgr.CustomizeElement(this, this.FindViewById<Switch>(Resource.Id.chkVNacht), null, null, "BewohnerFachpersonenDialog", "chkVNacht");
            UICustMgr.CustomizeElement(this, this.FindViewById<Switch>(Resource.Id.chkSTag), null, null, "BewohnerFachpersonenDialog", "chkSTag");
            UICustMgr.CustomizeElement(this, this.FindViewById<Switch>(Resource.Id.chkSNacht), null, null, "BewohnerFachpersonenDialog", "chkSNacht");
        }

        protected override void OnCreateBindings()
        {
            base.OnCreateBindings();

            SetupViewVisibilityBinding(this.FindViewById<ProgressBar>(Resource.Id.splash_progress_bar_Droid), Logic, "LongActionInProgress");
            SetupButtonBinding(this.FindViewById<Button>(Resource.Id.buttonCancel_Droid), Logic.GoBackCommand);
            SetupButtonBinding(this.FindViewById<Button>(Resource.Id.buttonClose_Droid), Logic.SaveCommand);
            SetupEditTextBinding<object>(this.FindViewById<EditText>(Resource.Id.tboFachperson), Logic, "CurrentBWFP.BO.FachPersonID", FachPersonNameConverter.DefaultInstance);
            SetupButtonBinding(this.FindViewById<Button>(Resource.Id.btnsearchFachperson), Logic.BrowseFachPersonCommand);
            SetupSpinnerLookUpBinding(this.FindViewById<Spinner>(Resource.Id.pickerFachpBezug), Logic.FachpBezugList, Logic, "CurrentBWFP.BO.FachpBezugID");
            SetupEditTextBinding(this.FindViewById<EditText>(Resource.Id.tbBemerkung), Logic, "CurrentBWFP.BO.Bemerkung");
            SetupSwitchBinding(this.FindViewById<Switch>(Resource.Id.chkVTag), Logic, "CurrentBWFP.BO.InfoVerschlechtTag");
            SetupSwitchBinding(this.FindViewById<Switch>(Resource.Id.chkVNacht), Logic, "CurrentBWFP.BO.InfoVerschlechtNacht");
            SetupSwitchBinding(this.FindViewById<Switch>(Resource.Id.chkSTag), Logic, "CurrentBWFP.BO.InfoSterbenTag");
            SetupSwitchBinding(this.FindViewById<Switch>(Resource.Id.chkSNacht), Logic, "CurrentBWFP.BO.InfoSterbenNacht");

            SetupViewEnabledBinding(this.FindViewById<EditText>(Resource.Id.tboFachperson), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(this.FindViewById<Button>(Resource.Id.btnsearchFachperson), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(this.FindViewById<Spinner>(Resource.Id.pickerFachpBezug), Logic, "SaveCommand.Enabled", false);		
            SetupViewEnabledBinding(this.FindViewById<EditText>(Resource.Id.tbBemerkung), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(this.FindViewById<Switch>(Resource.Id.chkVTag), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(this.FindViewById<Switch>(Resource.Id.chkVNacht), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(this.FindViewById<Switch>(Resource.Id.chkSTag), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(this.FindViewById<Switch>(Resource.Id.chkSNacht), Logic, "SaveCommand.Enabled", false);
        }
    }
}
