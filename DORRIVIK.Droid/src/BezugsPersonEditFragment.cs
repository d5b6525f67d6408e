/*
 * Provides the Android screen for editing one Bezugsperson record held by a BezugsPersonEditVL
 * view-logic object. OnCreateRootView inflates the layout, keeps the two tab buttons and their
 * content views in fields and registers them as tabs. OnCustomizeControls, which uses those
 * fields, hands every label and input to UICustMgr. OnCreateBindings ties each input to a property
 * path under Logic.CurrentBEZPERS.BO and ties each input's enabled state to SaveCommand.Enabled.
 * It also opens date and time pickers for the four absence fields, and the picker callbacks write
 * the chosen values back through Logic.CurrentBEZPERS.
 */
using Android.App;
using DORRIVIK.Shared.VL;
using System;
using DORRIVIK.Shared;
using Zendanix.Belmerel.Shared;
using System.ComponentModel;
using System.Text;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Content;

using Microsoft.AppCenter;
using Microsoft.AppCenter.Crashes;
using Microsoft.AppCenter.Analytics;
using ZXing;

namespace DORRIVIK.Droid
{
  /// <summary>
  /// AdjustPan pans the window so the focused input stays visible when the soft keyboard opens, and
  /// StateUnchanged leaves the keyboard's visibility as it was. ViewRegistration ties the class to
  /// the key BEZUGSPERSONEN_EDIT for all device forms on Android.
  /// </summary>
  [Activity(Label = "EDKMDroid.App"
           , MainLauncher = false
           , Icon = "@drawable/applogo_icon"
           , WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateUnchanged)]
  [ViewRegistration("BEZUGSPERSONEN_EDIT", DeviceFormEnum.All, DevicePlatformEnum.Android)]
  public class BezugsPersonEditFragment : EDKMFragmentBase
  {
    /// <summary>
    /// Static, so one converter instance is shared by every instance of this fragment. The setter
    /// bindings at the end of OnCreateBindings call it with the parameter "date" or "time" to turn
    /// a DateTimeOffset? into the text of an absence field.
    /// </summary>
    private static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
    private static DecimalToStringConverter _decimalCnv = new DecimalToStringConverter();
    private static IntToBoolConverter _intToBoolCnv = new IntToBoolConverter();
    private static IntToStringConverter _intCnv = new IntToStringConverter();

    /// <summary>
    /// Set in OnCreateRootView and read again in OnCustomizeControls, so they are null until the
    /// root view has been created.
    /// </summary>
    private Button _TabGeneralButton;
    private Button _TabEnhancedButton;
    private View _vTabGeneral;
    private View _vTabEnhanced;

    /// <summary>
    /// Callback of the "von" date picker. It writes only the date part to AbwVonDate. The explicit
    /// cast uses the standard DateTime to DateTimeOffset conversion, which takes its offset from
    /// the DateTime's Kind. The text field is refreshed by the setter binding on BO.AbwVon, not by
    /// this handler.
    /// </summary>
    private void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            Logic.CurrentBEZPERS.AbwVonDate = (DateTimeOffset)e.Date;
        }
        /// <summary>
        /// Callback of the "von" time picker. Only hour and minute are kept and seconds are always
        /// zero, so picking 14:05 stores new TimeSpan(14, 5, 0).
        /// </summary>
        private void OnTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            Logic.CurrentBEZPERS.AbwVonTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
        }

        /// <summary>
        /// Same as OnDateSet but for the end of the absence, writing AbwBisDate.
        /// </summary>
        private void OnBisDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            Logic.CurrentBEZPERS.AbwBisDate = (DateTimeOffset)e.Date;
        }
        /// <summary>
        /// Same as OnTimeSet but for the end of the absence: picking 08:30 stores new TimeSpan(8,
        /// 30, 0) in AbwBisTime.
        /// </summary>
        private void OnBisTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            Logic.CurrentBEZPERS.AbwBisTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
        }

    /// <summary>
    /// Supplies the view-logic instance that the Logic property below casts back to its concrete
    /// type.
    /// </summary>
    protected override ViewLogicBase CreateViewLogic() => new BezugsPersonEditVL();
    /// <summary>
    /// Hides the base Logic with a typed view of it. The cast succeeds when base.Logic holds a
    /// BezugsPersonEditVL; any other type throws InvalidCastException on first access.
    /// </summary>
    protected BezugsPersonEditVL Logic => (BezugsPersonEditVL)base.Logic;

    /// <summary>
    /// Inflating with a null parent returns the layout unattached, so attaching it is left to the
    /// caller. The four tab fields must be read here because OnCustomizeControls uses them
    /// afterwards.
    /// </summary>
    protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
    {
      View layout = inflater.Inflate(Resource.Layout.BezugsPersonEdit_View, null);
      _TabGeneralButton = layout.FindViewById<Button>(Resource.Id.btnBezPerTabGeneral);
      _TabEnhancedButton = layout.FindViewById<Button>(Resource.Id.btnBezPerTabEnhanced);
      _vTabGeneral = layout.FindViewById<View>(Resource.Id.vBezPerTabAllgemein);
      _vTabEnhanced = layout.FindViewById<View>(Resource.Id.vBezPerTabEnhanced);
      // Pairs each tab button with the view it shows, General first and Enhanced second.
      RegisterTabs(
        (_TabGeneralButton, _vTabGeneral),
        (_TabEnhancedButton, _vTabEnhanced)
      );
      return layout;
    }

    /// <summary>
    /// The base customization runs first, then each control is handed to UICustMgr. Labels pass a
    /// text key and a fallback caption, while inputs pass null for both and are named only by the
    /// dialog name "BezugspersonenDialog" and a control name. The two tab buttons pass a key and a
    /// caption but no dialog or control name.
    /// </summary>
    protected override void OnCustomizeControls()
    {
      base.OnCustomizeControls();
      UICustMgr.CustomizeElement(this, _TabGeneralButton, "BezugsPersonEditView_Allgemeine", "General");
      UICustMgr.CustomizeElement(this, _TabEnhancedButton, "BezugsPersonEditView_Enhanced", "Enhanced");
      UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblBezPerFunktion), "BezugsPersonEditView_Funktion", "Funktion:", "BezugspersonenDialog", "lblFunktion");
      UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbBezPerFunktion), null, null, "BezugspersonenDialog", "cbFunktion");
      UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.cbBezPerRolleLabel), "BezugsPersonEditView_Rolle", "Rolle:", "BezugspersonenDialog", "cdotLabel6");
      UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbBezPerRolle), null, null, "BezugspersonenDialog", "cbRolle");
      UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.cbBezPerAnredeLabel), "BezugsPersonEditView_Andrede", "Andrede:", "BezugspersonenDialog", "lblAnrede");
      UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbBezPerAnrede), null, null, "BezugspersonenDialog", "cbAnrede");
      UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblBezPerName), "BezugsPersonEditView_Name", "Name:", "BezugspersonenDialog", "lblName");
      UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbBezPerName), null, null, "BezugspersonenDialog", "tbName");
      UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblBezPerVorname), "BezugsPersonEditView_Vorname", "Vorname:", "BezugspersonenDialog", "lblVorname");
      UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbBezPerVorname), null, null, "BezugspersonenDialog", "tbVorname");
      UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblBezPerTelPriv), "BezugsPersonEditView_TelefonPrivat", "Telefon privat:", "BezugspersonenDialog", "lblTelPriv");
      UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbBezPerTelPriv), null, null, "BezugspersonenDialog", "tbTelPriv");
      UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblBezPerTelDienstlich), "BezugsPersonEditView_TelefonDienstlich", "Telefon dienstlich:", "BezugspersonenDialog", "lblTelDienstl");
      UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbBezPerTelDienstlich), null, null, "BezugspersonenDialog", "tbTelDienstl");
      UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblBezPerFax), "BezugsPersonEditView_Fax", "Fax:", "BezugspersonenDialog", "lblFax");
      UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbBezPerFax), null, null, "BezugspersonenDialog", "tbFax");
      UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblBezPerMobTel), "BezugsPersonEditView_Mobiltelefon", "Mobiltelefon:", "BezugspersonenDialog", "lblHandy");
      UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbBezPerMobTel), null, null, "BezugspersonenDialog", "tbHandy");
      UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblBezPerEmail), "BezugsPersonEditView_Email", "Email:", "BezugspersonenDialog", "lblEmail");
      UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbBezPerEmail), null, null, "BezugspersonenDialog", "tbEmail");
      // The label and the switch below it are both passed the control name "chkPrimaer".
      UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblBezPerPrimary), "BezugsPersonEditView_PrimaryPerson", "Primärbezugsperson:", "BezugspersonenDialog", "chkPrimaer");
      UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.chkPrimaer), null, null, "BezugspersonenDialog", "chkPrimaer");
      UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.Label1), "BezugsPersonEditView_Strasse", "Strasse:", "BezugspersonenDialog", "lblStrasse");
      UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbStrasse), null, null, "BezugspersonenDialog", "tbStrasse");
      UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.Label2), "BezugsPersonEditView_PLZ", "PLZ:", "BezugspersonenDialog", "lblPLZ");
      UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbBezPerPLZ), null, null, "BezugspersonenDialog", "tbPLZ");
      UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblOrt), "BezugsPersonEditView_Ort", "Ort:", "BezugspersonenDialog", "lblOrt");
      UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbBezPerOrt), null, null, "BezugspersonenDialog", "tbOrt");
      UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tvBemerkung), "BezugsPersonEditView_Bemerkung", "Bemerkung:", "BezugspersonenDialog", "lblBemerkung");
      UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbBemerkung), null, null, "BezugspersonenDialog", "tbBemerkung");
      UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.groupBox2), "BezugsPersonEditView_Benachrichtigung", "Benachrichtigung bei", "BezugspersonenDialog", "groupBox2");
      UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.cdotLabel2), "BezugsPersonEditView_Tag", "Tag", "BezugspersonenDialog", "cdotLabel2");
      UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.cdotLabel3), "BezugsPersonEditView_Nacht", "Nacht", "BezugspersonenDialog", "cdotLabel3");
      UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.cdotLabel5), "BezugsPersonEditView_Verschlechterung", "Verschlechterung", "BezugspersonenDialog", "cdotLabel5");
      UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.cdotLabel4), "BezugsPersonEditView_Sterben", "Sterben", "BezugspersonenDialog", "cdotLabel4");
      // The day and night switches of each notification row are passed the same control name as
      // that row's label: cdotLabel5 for Verschlechterung and cdotLabel4 for Sterben.
      UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.cbVerschlecheterungTag), null, null, "BezugspersonenDialog", "cdotLabel5");
      UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.cbVerschlecheterungNacht), null, null, "BezugspersonenDialog", "cdotLabel5");
      UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.cbSterbenTag), null, null, "BezugspersonenDialog", "cdotLabel4");
      UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.cbSterbenNacht), null, null, "BezugspersonenDialog", "cdotLabel4");
      UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblBezPerFunktion1), "BezugsPersonEditView_Funktion1", "Funktion 1:", "BezugspersonenDialog", "lblFunktion1");
      UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbFunktion1), null, null, "BezugspersonenDialog", "tbFunktion1");
      UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.Label4), "BezugsPersonEditView_Funktion2", "Funktion 2:", "BezugspersonenDialog", "lblFunktion2");
      UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbFunktion2), null, null, "BezugspersonenDialog", "tbFunktion2");
      UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.Label6), "BezugsPersonEditView_Funktion3", "Funktion 3:", "BezugspersonenDialog", "lblFunktion3");
      UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbFunktion3), null, null, "BezugspersonenDialog", "tbFunktion3");
      UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.Label8), "BezugsPersonEditView_Funktion4", "Funktion 4:", "BezugspersonenDialog", "lblFunktion4");
      UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbFunktion4), null, null, "BezugspersonenDialog", "tbFunktion4");
      UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.Label10), "BezugsPersonEditView_Funktion5", "Funktion 5:", "BezugspersonenDialog", "lblFunktion5");
      UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbFunktion5), null, null, "BezugspersonenDialog", "tbFunktion5");
      UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblAbwVon), "BezugsPersonEditView_AbwVon", "Abwesend von:", "BezugspersonenDialog", "lblAbwVon");
      UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.dtAbwesendVon), null, null, "BezugspersonenDialog", "dtAbwesendVon");
      // The time field is passed the same control name as its date field, dtAbwesendVon. The "bis"
      // time field does the same with dtAbwesendBis.
      UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tmAbwesendVon), null, null, "BezugspersonenDialog", "dtAbwesendVon");
      UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblAbwBis), "BezugsPersonEditView_AbwBis", "Abwesend bis:", "BezugspersonenDialog", "cdotLabel1");
      UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.dtAbwesendBis), null, null, "BezugspersonenDialog", "dtAbwesendBis");
      UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tmAbwesendBis), null, null, "BezugspersonenDialog", "dtAbwesendBis");
      UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblAbwBemerkung), "BezugsPersonEditView_AbwBemerkung", "Bemerkung Abwesenheit:", "BezugspersonenDialog", "lblBemerkungAmw");
      UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbBemerkungAbw), null, null, "BezugspersonenDialog", "tbBemerkungAbw");
    }

    /// <summary>
    /// Binding paths are built with nameof, which yields only the last identifier. For example,
    /// nameof(Logic.CurrentBEZPERS) gives "CurrentBEZPERS", so the name field's path is
    /// "CurrentBEZPERS.BO.Name". Member renames are checked at compile time, but the literal "BO"
    /// segment is not.
    /// </summary>
    protected override void OnCreateBindings()
    {
      base.OnCreateBindings();
      // Setup Visibility Bindings
      SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.LongActionProgress), Logic, nameof(Logic.LongActionInProgress));

      // Setup action commands bindings (i.e. button top toolbar)
      SetupButtonBinding(FindViewById<Button>(Resource.Id.btnBezPerCancel), Logic.GoBackCommand);
      // Cancel runs GoBackCommand and OK runs SaveCommand, so this screen does not save on its
      // own.
      SetupButtonBinding(FindViewById<Button>(Resource.Id.btnBezPerOk), Logic.SaveCommand);

      // Setup Spinner bindings
      SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbBezPerFunktion)
                                , Logic.BewohnerBezugList
                                , Logic
                                , $"{nameof(Logic.CurrentBEZPERS)}.BO.{nameof(BezugsPersonDefBO.BezugID)}"
                                );
      SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbBezPerRolle)
                                , Logic.AngehorigeRolleList
                                , Logic
                                , $"{nameof(Logic.CurrentBEZPERS)}.BO.{nameof(BezugsPersonDefBO.AngehorigeRolleID)}"
                                );
      SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbBezPerAnrede)
                                , Logic.AnredeList
                                , Logic
                                , $"{nameof(Logic.CurrentBEZPERS)}.BO.{nameof(BezugsPersonDefBO.AnredeID)}"
                                );

      // Setup EditText bindings
      SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbBezPerName), Logic, $"{nameof(Logic.CurrentBEZPERS)}.BO.{nameof(BezugsPersonDefBO.Name)}");
      // Each text field is bound by path to the BO property named in its last segment, for example
      // tbBezPerVorname to CurrentBEZPERS.BO.Vorname.
      SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbBezPerVorname), Logic, $"{nameof(Logic.CurrentBEZPERS)}.BO.{nameof(BezugsPersonDefBO.Vorname)}");
      SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbBezPerTelPriv), Logic, $"{nameof(Logic.CurrentBEZPERS)}.BO.{nameof(BezugsPersonDefBO.TelefonPrivat)}");
      SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbBezPerTelDienstlich), Logic, $"{nameof(Logic.CurrentBEZPERS)}.BO.{nameof(BezugsPersonDefBO.TelefonDienstlich)}");
      SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbBezPerFax), Logic, $"{nameof(Logic.CurrentBEZPERS)}.BO.{nameof(BezugsPersonDefBO.Fax)}");
      SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbBezPerMobTel), Logic, $"{nameof(Logic.CurrentBEZPERS)}.BO.{nameof(BezugsPersonDefBO.Mobiltelefon)}");
      SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbBezPerEmail), Logic, $"{nameof(Logic.CurrentBEZPERS)}.BO.{nameof(BezugsPersonDefBO.Email)}");
      
      // Setup checkbox binding
      SetupSwitchBinding(FindViewById<Switch>(Resource.Id.chkPrimaer), Logic, $"{nameof(Logic.CurrentBEZPERS)}.BO.{nameof(BezugsPersonDefBO.PrimaryPerson)}");
      
      // Setup ADDRESS TEXT BINDINGS
      SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbStrasse), Logic, $"{nameof(Logic.CurrentBEZPERS)}.BO.{nameof(BezugsPersonDefBO.Strasse)}");
      // PLZ is bound as text like the other address fields, so no numeric converter sits between
      // the field and BO.PLZ.
      SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbBezPerPLZ), Logic, $"{nameof(Logic.CurrentBEZPERS)}.BO.{nameof(BezugsPersonDefBO.PLZ)}");
      SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbBezPerOrt), Logic, $"{nameof(Logic.CurrentBEZPERS)}.BO.{nameof(BezugsPersonDefBO.Ort)}");

      // Setup Bemerkung text binding
      SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbBemerkung), Logic, $"{nameof(Logic.CurrentBEZPERS)}.BO.{nameof(BezugsPersonDefBO.Bemerkung)}");

      // Setup Switch toggle partners.
      SetupSwitchBinding(FindViewById<Switch>(Resource.Id.cbVerschlecheterungTag), Logic, $"{nameof(Logic.CurrentBEZPERS)}.BO.{nameof(BezugsPersonDefBO.Notif_Verschlechterung_Tag)}");
      // The four notification switches form a day and night grid for the Verschlechterung and
      // Sterben rows, each switch bound to its own Notif_ property.
      SetupSwitchBinding(FindViewById<Switch>(Resource.Id.cbVerschlecheterungNacht), Logic, $"{nameof(Logic.CurrentBEZPERS)}.BO.{nameof(BezugsPersonDefBO.Notif_Verschlechterung_Nacht)}");
      SetupSwitchBinding(FindViewById<Switch>(Resource.Id.cbSterbenTag), Logic, $"{nameof(Logic.CurrentBEZPERS)}.BO.{nameof(BezugsPersonDefBO.Notif_Sterben_Tag)}");
      SetupSwitchBinding(FindViewById<Switch>(Resource.Id.cbSterbenNacht), Logic, $"{nameof(Logic.CurrentBEZPERS)}.BO.{nameof(BezugsPersonDefBO.Notif_Sterben_Nacht)}");

      // Setup dependant controls enabled state bindings
      SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbBezPerFunktion), Logic, nameof(Logic.SaveCommand) + "." + nameof(Logic.SaveCommand.Enabled));
      SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbBezPerRolle), Logic, nameof(Logic.SaveCommand) + "." + nameof(Logic.SaveCommand.Enabled));
      SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbBezPerAnrede), Logic, nameof(Logic.SaveCommand) + "." + nameof(Logic.SaveCommand.Enabled));
      SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbBezPerName), Logic, nameof(Logic.SaveCommand) + "." + nameof(Logic.SaveCommand.Enabled));
      SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbBezPerVorname), Logic, nameof(Logic.SaveCommand) + "." + nameof(Logic.SaveCommand.Enabled));
      SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbBezPerTelPriv), Logic, nameof(Logic.SaveCommand) + "." + nameof(Logic.SaveCommand.Enabled));
      SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbBezPerTelDienstlich), Logic, nameof(Logic.SaveCommand) + "." + nameof(Logic.SaveCommand.Enabled));
      SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbBezPerFax), Logic, nameof(Logic.SaveCommand) + "." + nameof(Logic.SaveCommand.Enabled));
      SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbBezPerMobTel), Logic, nameof(Logic.SaveCommand) + "." + nameof(Logic.SaveCommand.Enabled));
      SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbBezPerEmail), Logic, nameof(Logic.SaveCommand) + "." + nameof(Logic.SaveCommand.Enabled));
      SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.chkPrimaer), Logic, nameof(Logic.SaveCommand) + "." + nameof(Logic.SaveCommand.Enabled));
      SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbStrasse), Logic, nameof(Logic.SaveCommand) + "." + nameof(Logic.SaveCommand.Enabled));
      SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbBezPerPLZ), Logic, nameof(Logic.SaveCommand) + "." + nameof(Logic.SaveCommand.Enabled));
      SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbBezPerOrt), Logic, nameof(Logic.SaveCommand) + "." + nameof(Logic.SaveCommand.Enabled));
      SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbBemerkung), Logic, nameof(Logic.SaveCommand) + "." + nameof(Logic.SaveCommand.Enabled));
      SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.cbVerschlecheterungTag), Logic, nameof(Logic.SaveCommand) + "." + nameof(Logic.SaveCommand.Enabled));
      SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.cbVerschlecheterungNacht), Logic, nameof(Logic.SaveCommand) + "." + nameof(Logic.SaveCommand.Enabled));
      SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.cbSterbenTag), Logic, nameof(Logic.SaveCommand) + "." + nameof(Logic.SaveCommand.Enabled));
      SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.cbSterbenNacht), Logic, nameof(Logic.SaveCommand) + "." + nameof(Logic.SaveCommand.Enabled));


      // Enhanced

      // Setup EditText bindings
      SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbFunktion1), Logic, $"{nameof(Logic.CurrentBEZPERS)}.BO.{nameof(BezugsPersonDefBO.Funktion1)}");
      // The Enhanced tab's free-text fields Funktion2 to Funktion5 and AbwBemerkung use the same
      // path pattern as the General tab.
      SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbFunktion2), Logic, $"{nameof(Logic.CurrentBEZPERS)}.BO.{nameof(BezugsPersonDefBO.Funktion2)}");
      SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbFunktion3), Logic, $"{nameof(Logic.CurrentBEZPERS)}.BO.{nameof(BezugsPersonDefBO.Funktion3)}");
      SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbFunktion4), Logic, $"{nameof(Logic.CurrentBEZPERS)}.BO.{nameof(BezugsPersonDefBO.Funktion4)}");
      SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbFunktion5), Logic, $"{nameof(Logic.CurrentBEZPERS)}.BO.{nameof(BezugsPersonDefBO.Funktion5)}");
      SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbBemerkungAbw), Logic, $"{nameof(Logic.CurrentBEZPERS)}.BO.{nameof(BezugsPersonDefBO.AbwBemerkung)}");

      // Setup dependant controls enabled state bindings
      SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbFunktion1), Logic, nameof(Logic.SaveCommand) + "." + nameof(Logic.SaveCommand.Enabled));
      // The Enhanced tab's inputs follow SaveCommand.Enabled the same way, including the four
      // absence date and time fields, which also stops their click handlers being reached while
      // disabled.
      SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbFunktion2), Logic, nameof(Logic.SaveCommand) + "." + nameof(Logic.SaveCommand.Enabled));
      SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbFunktion3), Logic, nameof(Logic.SaveCommand) + "." + nameof(Logic.SaveCommand.Enabled));
      SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbFunktion4), Logic, nameof(Logic.SaveCommand) + "." + nameof(Logic.SaveCommand.Enabled));
      SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbFunktion5), Logic, nameof(Logic.SaveCommand) + "." + nameof(Logic.SaveCommand.Enabled));
      SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbBemerkungAbw), Logic, nameof(Logic.SaveCommand) + "." + nameof(Logic.SaveCommand.Enabled));
      SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.dtAbwesendVon), Logic, nameof(Logic.SaveCommand) + "." + nameof(Logic.SaveCommand.Enabled));
      SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tmAbwesendVon), Logic, nameof(Logic.SaveCommand) + "." + nameof(Logic.SaveCommand.Enabled));
      SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.dtAbwesendBis), Logic, nameof(Logic.SaveCommand) + "." + nameof(Logic.SaveCommand.Enabled));
      SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tmAbwesendBis), Logic, nameof(Logic.SaveCommand) + "." + nameof(Logic.SaveCommand.Enabled));

      // The "von" date field is not typed into. A click opens a picker, and the shown text comes
      // only from the setter binding below.
      EditText editTextDateVon = FindViewById<EditText>(Resource.Id.dtAbwesendVon);
      editTextDateVon.Click += (sender, e) =>
      {
        // Starts from the current local clock time, or from AbwVonDate when one is set.
        // DateTimeOffset.DateTime gives the clock time in the value's own offset.
        DateTime selectedDate = new DateTime(DateTime.Now.Ticks);
        if (Logic.CurrentBEZPERS.AbwVonDate != null)
          selectedDate = Logic.CurrentBEZPERS.AbwVonDate.Value.DateTime;
        // Android's DatePickerDialog counts months from 0, so a stored month 3 is passed as 2. A
        // new dialog is created on each click, and OnDateSet receives the result.
        Dialog dpd = new DatePickerDialog(this.Activity, OnDateSet, selectedDate.Year, selectedDate.Month - 1, selectedDate.Day);
        dpd.Show();
      };
      // A one-way path from BO.AbwVon to the field's text. A null value reaches the converter as
      // null, and the "date" parameter selects the date formatting.
      SetupSetterBinding<DateTimeOffset?, EditText>(editTextDateVon, Logic, $"{nameof(Logic.CurrentBEZPERS)}.BO.{nameof(BezugsPersonDefBO.AbwVon)}", (datum, et) => et.Text = _dateTimeCnv.Convert(datum, "date", null));

      // The time picker starts from the full BO.AbwVon value rather than from AbwVonTime, falling
      // back to the current time when AbwVon is null.
      EditText editTextTimeVon = FindViewById<EditText>(Resource.Id.tmAbwesendVon);
      editTextTimeVon.Click += (sender, e) =>
      {
        DateTime selectedDate = new DateTime(DateTime.Now.Ticks);
        if (Logic.CurrentBEZPERS.BO.AbwVon != null)
          selectedDate = Logic.CurrentBEZPERS.BO.AbwVon.Value.DateTime;
        // The final true opens the picker in 24-hour mode. The chosen hour and minute go to
        // OnTimeSet.
        Dialog dpd = new TimePickerDialog(this.Activity, OnTimeSet, selectedDate.Hour, selectedDate.Minute, true);
        dpd.Show();
      };
      // The time field reads the same BO.AbwVon value as the date field but formats it with the
      // "time" parameter, so one stored value feeds both texts.
      SetupSetterBinding<DateTimeOffset?, EditText>(editTextTimeVon, Logic, $"{nameof(Logic.CurrentBEZPERS)}.BO.{nameof(BezugsPersonDefBO.AbwVon)}", (datum, et) => et.Text = _dateTimeCnv.Convert(datum, "time", null));

      // The "bis" date field mirrors the "von" field: it defaults to now, otherwise uses
      // AbwBisDate, and opens a picker that calls OnBisDateSet.
      EditText editTextDateBis = FindViewById<EditText>(Resource.Id.dtAbwesendBis);
      editTextDateBis.Click += (sender, e) =>
      {
        DateTime selectedDate = new DateTime(DateTime.Now.Ticks);
        if (Logic.CurrentBEZPERS.AbwBisDate != null)
          selectedDate = Logic.CurrentBEZPERS.AbwBisDate.Value.DateTime;
        // The same zero-based month shift applies here: a stored December, month 12, is passed as
        // 11.
        Dialog dpd = new DatePickerDialog(this.Activity, OnBisDateSet, selectedDate.Year, selectedDate.Month - 1, selectedDate.Day);
        dpd.Show();
      };
      // Shows BO.AbwBis formatted as a date. It is refreshed whenever the binding reports a change
      // to that path.
      SetupSetterBinding<DateTimeOffset?, EditText>(editTextDateBis, Logic, $"{nameof(Logic.CurrentBEZPERS)}.BO.{nameof(BezugsPersonDefBO.AbwBis)}", (datum, et) => et.Text = _dateTimeCnv.Convert(datum, "date", null));


      // The "bis" time field starts from BO.AbwBis, or from the current time when AbwBis is null,
      // and hands the choice to OnBisTimeSet.
      EditText editTextTimeBis = FindViewById<EditText>(Resource.Id.tmAbwesendBis);
      editTextTimeBis.Click += (sender, e) =>
      {
        DateTime selectedDate = new DateTime(DateTime.Now.Ticks);
        if (Logic.CurrentBEZPERS.BO.AbwBis != null)
          selectedDate = Logic.CurrentBEZPERS.BO.AbwBis.Value.DateTime;
        Dialog dpd = new TimePickerDialog(this.Activity, OnBisTimeSet, selectedDate.Hour, selectedDate.Minute, true);
        dpd.Show();
      };
      // Shows BO.AbwBis formatted as a time, the same value the "bis" date field formats as a
      // date.
      SetupSetterBinding<DateTimeOffset?, EditText>(editTextTimeBis, Logic, $"{nameof(Logic.CurrentBEZPERS)}.BO.{nameof(BezugsPersonDefBO.AbwBis)}", (datum, et) => et.Text = _dateTimeCnv.Convert(datum, "time", null));
    }
  }
}
