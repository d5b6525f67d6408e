/*
 * Builds an Android edit screen for the record that the view logic exposes as CurrentANFALL, with
 * three tabs whose buttons and panels are found when the root view is inflated.
 * OnCustomizeControls passes each label and input to UICustMgr with a text key, a default text, a
 * control model ID and a data member name. OnCreateBindings then binds each widget to a property
 * path under CurrentANFALL.BO or to a view-logic property. Most inputs also have their Enabled
 * state tied to SaveCommand.Enabled. Date and time fields are filled from the model through setter
 * bindings and written back through picker-dialog callbacks. The tab fields are set in
 * OnCreateRootView and read in OnCustomizeControls, so customization relies on the root view
 * having been built first.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.App;
using Android.Widget;
using Application = Android.App.Application;
using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;
using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Android;
using Zendanix.Belmerel.Mobile;
using AndroidX.Fragment.App;

namespace DORRIVIK.Droid
{
  /// <summary>
  /// The soft-input mode keeps the keyboard's current state on entry and pans the window instead of
  /// resizing it, so a focused field stays visible. The registration ties this class to the key
  /// "ANFALLSLEIDEN_EDIT" for both phone and tablet forms on Android.
  /// </summary>
  [Activity(Label = "EDKMDroid.App", MainLauncher = false, Icon = "@drawable/applogo_icon", WindowSoftInputMode = SoftInput.StateUnchanged | SoftInput.AdjustPan)]
  [ViewRegistration("ANFALLSLEIDEN_EDIT", DeviceFormEnum.Phone | DeviceFormEnum.Tablet, DevicePlatformEnum.Android)]
  public class AnfallsLeidenEditFragment : EDKMFragmentBase
  {
    #region custom instance vars
    /// <summary>
    /// The tab buttons are kept as fields because OnCustomizeControls needs them again after
    /// OnCreateRootView has found them.
    /// </summary>
    Button _TabGeneralButton;
    Button _TabBerichtAnButton;
    Button _TabOptionsButton;

    /// <summary>
    /// These are the tab content panels, each paired with the button above it in the RegisterTabs
    /// call.
    /// </summary>
    View _vTabGeneral;
    View _vTabBerichtAn;
    View _vTabOptions;
    #endregion

    #region RGView Initialization

    /// <summary>
    /// The base class calls this to get the view logic, and every binding below reads and writes
    /// through that object.
    /// </summary>
    protected override ViewLogicBase CreateViewLogic()
    {
      return new AnfallsLeidenEditVL();
    }

    /// <summary>
    /// The cast succeeds as long as base.Logic is the AnfallsLeidenEditVL that CreateViewLogic
    /// returned; any other type would throw InvalidCastException here.
    /// </summary>
    protected AnfallsLeidenEditVL Logic
    {
      get { return (AnfallsLeidenEditVL)base.Logic; }
    }

    /// <summary>
    /// The view returned here is the one that FindViewById searches in the later customization and
    /// binding methods.
    /// </summary>
    protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
    {
      // With a null root, the layout is not attached to a parent, and the root element's layout_
      // attributes are not resolved against a container.
      var view = inflater.Inflate(Resource.Layout.AnfallsLeidenEditView_Android, null);

      #region custom widgets

      // The ids are looked up on the freshly inflated view rather than through the fragment's
      // FindViewById, because this view has not been returned to the base class yet.
      _TabGeneralButton = view.FindViewById<Button>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_Allgemeine);
      _TabBerichtAnButton = view.FindViewById<Button>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_BerichtAn);
      _TabOptionsButton = view.FindViewById<Button>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_Optionen);

      // The General, ReportTo and Options panel ids match, in order, the three button ids above.
      _vTabGeneral = view.FindViewById<View>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_General);
      _vTabBerichtAn = view.FindViewById<View>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_ReportTo);
      _vTabOptions = view.FindViewById<View>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_Options);
      #endregion

      // Each tuple pairs a tab button with the panel it belongs to, and the tabs are listed in the
      // order General, BerichtAn, Options.
      RegisterTabs((_TabGeneralButton, _vTabGeneral),
                   (_TabBerichtAnButton, _vTabBerichtAn),
                   (_TabOptionsButton, _vTabOptions));

      return view;
    }

    /// <summary>
    /// Every call passes this fragment together with a widget. Labels get a text key, a default
    /// text, a control model ID and a data member. Inputs get only a data member and a control
    /// model ID, passed by name.
    /// </summary>
    protected override void OnCustomizeControls()
    {
      base.OnCustomizeControls();

      // The tab captions use only a text key and a default caption, with no control model or data
      // member.
      UICustMgr.CustomizeElement(this, _TabGeneralButton, "AnfallsLeidenEditView_Allgemeine", "General");
      UICustMgr.CustomizeElement(this, _TabBerichtAnButton, "AnfallsLeidenEditView_BerichtAn", "Bericht an");
      UICustMgr.CustomizeElement(this, _TabOptionsButton, "AnfallsLeidenEditView_Optionen", "Options");

      // For a label, the last two arguments name the control model and the member that the label
      // describes. Here that is the date label in the "AnfallsLeidenDialog" model.
      UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_lblDatum), "AnfallsLeidenEditView_AnfallsDatum", "Datum:", "AnfallsLeidenDialog", "lblDatum");
      // The date field and the time field both use the data member "dtDatum", so they are
      // customized as parts of one value.
      UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_DateFS), dataMember: "dtDatum", controlModelID: "AnfallsleidenDialog");
      UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_TimeFS), dataMember: "dtDatum", controlModelID: "AnfallsLeidenDialog");

      UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_cdotLabel1), "AnfallsLeidenEditView_EreignisDatum", "Datum Ereignis:", "AnfallsLeidenDialog", "cdotLabel1");
      // The event date and time fields share "_datumEreignis" in the same way that the record's
      // own date and time share "dtDatum" above.
      UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_EreignisDateFS), dataMember: "_datumEreignis", controlModelID: "AnfallsleidenDialog");
      UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_EreignisTimeFS), dataMember: "_datumEreignis", controlModelID: "AnfallsLeidenDialog");

      UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_lblAnfallsOrt), "AnfallsLeidenEditView_Anfallsort", "Anfallsort:", "AnfallsLeidenDialog", "lblAnfallsOrt");
      UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_tbAnfallsOrt), dataMember: "_txtTeilnehmende", controlModelID: "AnfallsLeidenDialog");

      UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_lblAnfallsArt), "AnfallsLeidenEditView_Anfallsart", "Anfallsart:", "AnfallsLeidenDialog", "lblAnfallsArt");
      UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_cbAnfallsArt), dataMember: "cbAnfallsArt", controlModelID: "AnfallsLeidenDialog");

      UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_lblVorboten), "AnfallsLeidenEditView_Vorboten", "Vorboten:", "AnfallsLeidenDialog", "lblVorboten");
      UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_txtVorboten), dataMember: "tbVorboten", controlModelID: "AnfallsLeidenDialog");

      UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_lblAblauf), "AnfallsLeidenEditView_Ablauf", "Ablauf:", "AnfallsLeidenDialog", "lblAblauf");
      UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_txtAblauf), dataMember: "tbAblauf", controlModelID: "AnfallsLeidenDialog");

      UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_lblDauer), "AnfallsLeidenEditView_Dauer", "Dauer:", "AnfallsLeidenDialog", "lblDauer");
      UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_txtDauer), dataMember: "_numDauerGes", controlModelID: "AnfallsLeidenDialog");
      // The duration field gets a numeric browser bounded from 0 to 300 with a step of 1. It uses
      // the same label key, default text, control model and member as the lblDauer call before it.
      SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_txtDauer), decimal.Zero, new decimal(300), decimal.One, 2, "AnfallsLeidenEditView_Dauer", "Dauer:", "AnfallsLeidenDialog", "lblDauer");
      UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_lblMin), "Global_Min", "min:", "AnfallsLeidenDialog", "lblMin");

      UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_lblStadien), "AnfallsLeidenEditView_Stadien", "Stadien:", "AnfallsLeidenDialog", "lblStadien");
      UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_txtStadien), dataMember: "tbStadien", controlModelID: "AnfallsLeidenDialog");

      UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_lblVerletzungen), "AnfallsLeidenEditView_Verletzungen", "Verletzungen:", "AnfallsLeidenDialog", "lblVerletzungen");
      UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_txtVerletzungen), dataMember: "tbVerletzungen", controlModelID: "AnfallsLeidenDialog");

      UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_lblInkontinenz), "AnfallsLeidenEditView_Inkontinenz", "Verletzungen:", "AnfallsLeidenDialog", "chkInkontinenz");
      UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_chkInkontinenz), dataMember: "chkInkontinenz", controlModelID: "AnfallsleidenDialog");

      UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_lblSonstiges), "AnfallsLeidenEditView_Sonstiges", "Sonstiges:", "AnfallsLeidenDialog", "lblSonstiges");
      UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_txtSonstiges), dataMember: "tbSonstiges", controlModelID: "AnfallsLeidenDialog");

      UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_lblAngehoeriger), "AnfallsLeidenEditView_BezugsPerson", "Angehörige Person:", "AnfallsLeidenDialog", "lblAngehoeriger");
      UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_cbAngehoeriger), dataMember: "cbAngehoeriger", controlModelID: "AnfallsLeidenDialog");

      UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_lblBezPersKontaktKomm), "AnfallsLeidenEditView_BezugsPersonBemerkung", "Bemerkung zum Angehörigenkontakt:", "AnfallsLeidenDialog", "lblBezPersKontaktKomm");
      UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_tbBezPersKontaktKomm), dataMember: "tbBezPersKontaktKomm", controlModelID: "AnfallsLeidenDialog");

      UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_lblFachperson), "AnfallsLeidenEditView_Fachperson", "Fachperson:", "AnfallsLeidenDialog", "lblFachperson");
      UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_cbFachperson), dataMember: "cbFachperson", controlModelID: "AnfallsLeidenDialog");
      // The browse and clear buttons use the same data member, "cbFachperson", as the text field
      // above, so all three are customized as a single element.
      UICustMgr.CustomizeElement(this, FindViewById<Button>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_btnInFachpersonenBrowsen), dataMember: "cbFachperson", controlModelID: "AnfallsLeidenDialog");
      UICustMgr.CustomizeElement(this, FindViewById<Button>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_btnBzFachpersonLoeschen), dataMember: "cbFachperson", controlModelID: "AnfallsLeidenDialog");

      UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_lblArztKontaktKomm), "AnfallsLeidenEditView_FachPersonBemerkung", "Bemerkung zum Fachpersonkontakt:", "AnfallsLeidenDialog", "lblArztKontaktKomm");
      UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_tbArztKontaktKomm), dataMember: "tbArztKontaktKomm", controlModelID: "AnfallsLeidenDialog");

      // The care-report labels use the control model "EintragPflegeberichtUserControl" instead of
      // the dialog's model. Their inputs below do the same.
      UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_lblEintragPflegebericht), "AnfallsLeidenEditView_EintragPB", "Entry in Pflegebericht:", "EintragPflegeberichtUserControl", "lblEintragPflegebericht");
      UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_lblPflegeBerichtEreignis), "AnfallsLeidenEditView_Ereignis", "Event:", "EintragPflegeberichtUserControl", "tbPflegebericht");
      UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_lblEreigniskomment), "AnfallsLeidenEditView_EreignisKomment", "Event comment:", "EintragPflegeberichtUserControl", "tbPflegebericht");
      // This is the only element in this method that is passed isMandatoryField. Its data member,
      // "btnSaveReiterType", is the same one the tab-type spinner uses further down.
      UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_lblReiterTyp), "AnfallsLeidenEditView_ReiterTyp", "Reitertyp:", "AnfallsLeidenDialog", "btnSaveReiterType", isMandatoryField: true);

      // The switch's data member is the label name "lblEintragPflegebericht", which pairs it with
      // the label customized above.
      UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_swEintragPB), dataMember: "lblEintragPflegebericht", controlModelID: "EintragPflegeberichtUserControl");
      UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_cbPflegeberichtEreignis), dataMember: "tbPflegebericht", controlModelID: "EintragPflegeberichtUserControl");

      UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_cbReiterTyp), dataMember: "btnSaveReiterType", controlModelID: "AnfallsLeidenDialog");

      UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_etEreigniskomment), dataMember: "tbPflegebericht", controlModelID: "EintragPflegeberichtUserControl");
    }

    /// <summary>
    /// Property paths are built from nameof pieces joined by dots. Because nameof yields only the
    /// member name, a path such as "CurrentANFALL.BO.Ort" is the same whichever class the first
    /// nameof names.
    /// </summary>
    protected override void OnCreateBindings()
    {
      base.OnCreateBindings();

      // The progress bar is visible only while the view logic reports a long-running action.
      SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.viewdef_progress_bar_id), Logic, nameof(ViewLogicBase.LongActionInProgress));

      // The back and save buttons are bound directly to commands on the view logic.
      SetupButtonBinding(FindViewById<Button>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_btnNavback), Logic.GoBackCommand);
      SetupButtonBinding(FindViewById<Button>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_btnSave), Logic.SaveCommand);

      // The date field and the time field below bind the same property, AnfallsDatum. They differ
      // only in the "date" or "time" parameter passed to the shared converter, so one change to
      // the value refreshes both fields.
      var dateTv = FindViewById<EditText>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_DateFS);
      // The setter lambda only writes et.Text from the value. Typing in this field does not reach
      // the model through this binding.
      SetupSetterBinding<DateTimeOffset, EditText>(dateTv, Logic, nameof(AnfallsLeidenVL.CurrentANFALL) + ".BO." + nameof(AnfallsLeidenDefBO.AnfallsDatum),
        (datum, et) => { et.Text = _dateTimeCnv.Convert(datum, "date", null); });

      var timeTv = FindViewById<EditText>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_TimeFS);
      SetupSetterBinding<DateTimeOffset, EditText>(timeTv, Logic, nameof(AnfallsLeidenVL.CurrentANFALL) + ".BO." + nameof(AnfallsLeidenDefBO.AnfallsDatum),
        (datum, et) => { et.Text = _dateTimeCnv.Convert(datum, "time", null); });

      // Tapping the field opens a date picker instead of accepting typed text. The chosen date
      // goes back to the model through OnEreignisDateSet.
      var EreignisDateTv = FindViewById<EditText>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_EreignisDateFS);
      EreignisDateTv.Click += (sender, e) =>
                      {
                        // The value built from Ticks is the current local time with an unspecified
                        // Kind. It is the default shown when no event date is set yet.
                        DateTime date = new DateTime(DateTime.Now.Ticks);
                        // When an event date exists, the picker opens on it. Only its date part is
                        // used, because the dialog takes year, month and day.
                        if (Logic.CurrentANFALL.EreignisDatum.HasValue)
                        {
                          date = Logic.CurrentANFALL.EreignisDatum.Value.DateTime;
                        }
                        // DatePickerDialog counts months from zero, so March 15 becomes year, 2,
                        // 15 here. The dialog returns e.Date to OnEreignisDateSet.
                        DatePickerDialog dateShowFragment = new DatePickerDialog(Activity, OnEreignisDateSet, date.Year, date.Month - 1, date.Day);
                        dateShowFragment.Show();
                      };
      // The nullable type lets the field be filled when no event date is set. In that case the
      // converter receives null with the "date" parameter.
      SetupSetterBinding<DateTimeOffset?, EditText>(EreignisDateTv, Logic, nameof(AnfallsLeidenVL.CurrentANFALL) + ".BO." + nameof(AnfallsLeidenDefBO.EreignisDatum),
        (datum, et) => { et.Text = _dateTimeCnv.Convert(datum, "date", null); });

      var EreignisTimeTv = FindViewById<EditText>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_EreignisTimeFS);
      // The time field opens a time picker in the same way, and its result reaches the model
      // through OnEreignisTimeSet.
      EreignisTimeTv.Click += (sender, e) =>
                      {
                        // The default is the current time, which is replaced by the stored event
                        // time when one exists.
                        DateTime time = new DateTime(DateTime.Now.Ticks);
                        if (Logic.CurrentANFALL.BO.EreignisDatum.HasValue)
                        {
                          time = Logic.CurrentANFALL.BO.EreignisDatum.Value.DateTime;
                        }
                        // The final true argument puts the picker in 24-hour mode. Only the hour
                        // and minute are offered, so seconds are not part of the choice.
                        TimePickerDialog timeShowFragment = new TimePickerDialog(Activity, OnEreignisTimeSet, time.Hour, time.Minute, true);
                        timeShowFragment.Show();
                      };
      SetupSetterBinding<DateTimeOffset?, EditText>(EreignisTimeTv, Logic, nameof(AnfallsLeidenVL.CurrentANFALL) + ".BO." + nameof(AnfallsLeidenDefBO.EreignisDatum),
        (datum, et) => { et.Text = _dateTimeCnv.Convert(datum, "time", null); });

      // Plain text fields bind straight to string properties on the business object, with no
      // converter.
      SetupEditTextBinding(FindViewById<EditText>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_tbAnfallsOrt), Logic, nameof(AnfallsLeidenVL.CurrentANFALL) + ".BO." + nameof(AnfallsLeidenDefBO.Ort));

      // The spinner's choices come from Logic.AnfallsArtList, and the selection is stored as
      // AnfallsArtID.
      SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_cbAnfallsArt), Logic.AnfallsArtList, Logic, nameof(AnfallsLeidenVL.CurrentANFALL) + ".BO." + nameof(AnfallsLeidenDefBO.AnfallsArtID));
      SetupEditTextBinding(FindViewById<EditText>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_txtVorboten), Logic, nameof(AnfallsLeidenVL.CurrentANFALL) + ".BO." + nameof(AnfallsLeidenDefBO.Vorboten));
      SetupEditTextBinding(FindViewById<EditText>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_txtAblauf), Logic, nameof(AnfallsLeidenVL.CurrentANFALL) + ".BO." + nameof(AnfallsLeidenDefBO.Ablauf));

      // The duration text goes through the decimal converter with "decimal?" as its parameter.
      // This binding works together with the numeric browser's 0 to 300 bounds set during
      // customization.
      SetupEditTextBinding<object>(FindViewById<EditText>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_txtDauer), Logic, nameof(AnfallsLeidenVL.CurrentANFALL) + ".BO." + nameof(AnfallsLeidenDefBO.Dauer), _decimalCnv, "decimal?");
      SetupEditTextBinding(FindViewById<EditText>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_txtStadien), Logic, nameof(AnfallsLeidenVL.CurrentANFALL) + ".BO." + nameof(AnfallsLeidenDefBO.Stadien));
      SetupEditTextBinding(FindViewById<EditText>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_txtVerletzungen), Logic, nameof(AnfallsLeidenVL.CurrentANFALL) + ".BO." + nameof(AnfallsLeidenDefBO.Verletzungen));

      // The switch binds the Inkontinenz property, so its checked state follows that value.
      SetupSwitchBinding(FindViewById<Switch>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_chkInkontinenz), Logic, nameof(AnfallsLeidenVL.CurrentANFALL) + ".BO." + nameof(AnfallsLeidenDefBO.Inkontinenz));
      SetupEditTextBinding(FindViewById<EditText>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_txtSonstiges), Logic, nameof(AnfallsLeidenVL.CurrentANFALL) + ".BO." + nameof(AnfallsLeidenDefBO.Sonstiges));

      // From here on, each control's Enabled state follows "SaveCommand.Enabled". While saving is
      // not possible, the form cannot be edited.
      SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_EreignisDateFS), Logic, nameof(AnfallsLeidenEditVL.SaveCommand) + "." + nameof(EditEnableStatefulCommand.Enabled));
      SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_EreignisTimeFS), Logic, nameof(AnfallsLeidenEditVL.SaveCommand) + "." + nameof(EditEnableStatefulCommand.Enabled));
      SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_txtDauer), Logic, nameof(AnfallsLeidenEditVL.SaveCommand) + "." + nameof(EditEnableStatefulCommand.Enabled));
      SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_cbAnfallsArt), Logic, nameof(AnfallsLeidenEditVL.SaveCommand) + "." + nameof(EditEnableStatefulCommand.Enabled));
      SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_tbAnfallsOrt), Logic, nameof(AnfallsLeidenEditVL.SaveCommand) + "." + nameof(EditEnableStatefulCommand.Enabled));
      SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_txtVorboten), Logic, nameof(AnfallsLeidenEditVL.SaveCommand) + "." + nameof(EditEnableStatefulCommand.Enabled));
      SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_txtAblauf), Logic, nameof(AnfallsLeidenEditVL.SaveCommand) + "." + nameof(EditEnableStatefulCommand.Enabled));
      SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_txtStadien), Logic, nameof(AnfallsLeidenEditVL.SaveCommand) + "." + nameof(EditEnableStatefulCommand.Enabled));
      SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_txtVerletzungen), Logic, nameof(AnfallsLeidenEditVL.SaveCommand) + "." + nameof(EditEnableStatefulCommand.Enabled));
      SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_chkInkontinenz), Logic, nameof(AnfallsLeidenEditVL.SaveCommand) + "." + nameof(EditEnableStatefulCommand.Enabled));
      SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_txtSonstiges), Logic, nameof(AnfallsLeidenEditVL.SaveCommand) + "." + nameof(EditEnableStatefulCommand.Enabled));
      // The related-person spinner gets its own binding helper and list, and it stores
      // BezugsPersonID.
      SetupSpinnerBezugPersonBinding(FindViewById<Spinner>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_cbAngehoeriger), Logic.BezugsPersonList, Logic, nameof(AnfallsLeidenVL.CurrentANFALL) + ".BO." + nameof(AnfallsLeidenDefBO.BezugsPersonID));
      SetupEditTextBinding(FindViewById<EditText>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_tbBezPersKontaktKomm), Logic, nameof(AnfallsLeidenVL.CurrentANFALL) + ".BO." + nameof(AnfallsLeidenDefBO.BezugsPersonBemerkung));

      // The field shows FachPersonID through FachPersonNameConverter instead of as the raw ID. The
      // two buttons bound next act on that ID through the view-logic commands.
      SetupEditTextBinding<object>(FindViewById<EditText>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_cbFachperson), Logic, nameof(AnfallsLeidenVL.CurrentANFALL) + ".BO." + nameof(AnfallsLeidenDefBO.FachPersonID), converter: FachPersonNameConverter.DefaultInstance);
      SetupButtonBinding(FindViewById<Button>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_btnInFachpersonenBrowsen), Logic.BrowseFachPersonCommand);
      SetupButtonBinding(FindViewById<Button>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_btnBzFachpersonLoeschen), Logic.ClearFachPersonCommand);

      SetupEditTextBinding(FindViewById<EditText>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_tbArztKontaktKomm), Logic, nameof(AnfallsLeidenVL.CurrentANFALL) + ".BO." + nameof(AnfallsLeidenDefBO.FachPersonBemerkung));
      SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_cbAngehoeriger), Logic, nameof(AnfallsLeidenEditVL.SaveCommand) + "." + nameof(EditEnableStatefulCommand.Enabled));
      SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_tbBezPersKontaktKomm), Logic, nameof(AnfallsLeidenEditVL.SaveCommand) + "." + nameof(EditEnableStatefulCommand.Enabled));
      SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_cbFachperson), Logic, nameof(AnfallsLeidenEditVL.SaveCommand) + "." + nameof(EditEnableStatefulCommand.Enabled));
      SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_btnInFachpersonenBrowsen), Logic, nameof(AnfallsLeidenEditVL.SaveCommand) + "." + nameof(EditEnableStatefulCommand.Enabled));
      SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_btnBzFachpersonLoeschen), Logic, nameof(AnfallsLeidenEditVL.SaveCommand) + "." + nameof(EditEnableStatefulCommand.Enabled));
      SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_tbArztKontaktKomm), Logic, nameof(AnfallsLeidenEditVL.SaveCommand) + "." + nameof(EditEnableStatefulCommand.Enabled));


      // These paths are string literals instead of nameof pieces, so the compiler does not check
      // them against the property names.
      SetupSwitchBinding(FindViewById<Switch>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_swEintragPB), Logic, "PBOn");
      // The care-report event spinner draws on EreignisList and binds EreignisCode on the care
      // report's own business object, not on CurrentANFALL.BO.
      SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_cbPflegeberichtEreignis), Logic.EreignisList, Logic, "CurrentANFALL.Pflegebericht.BO.EreignisCode");
      SetupEditTextBinding(FindViewById<EditText>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_etEreigniskomment), Logic, "CurrentANFALL.Pflegebericht.BO.EreignisBemerkung");
      // The tab-type spinner uses its own binding helper over ReiterTypList and stores
      // ReiterTypID.
      SetupSpinnerReiterTypBinding(FindViewById<Spinner>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_cbReiterTyp), Logic.ReiterTypList, Logic, nameof(AnfallsLeidenVL.CurrentANFALL) + ".BO." + nameof(AnfallsLeidenDefBO.ReiterTypID));
      SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_swEintragPB), Logic, nameof(AnfallsLeidenEditVL.SaveCommand) + "." + nameof(EditEnableStatefulCommand.Enabled));
      // This binding and the next both compute "report section enabled AND save enabled". Each one
      // fires on a different one of the two values, so a change to either value recomputes the
      // result. For example, if save is on and the section is off, the spinner is off. Turning the
      // section on then fires this binding and enables the spinner.
      SetupSetterBinding<bool, Spinner>(FindViewById<Spinner>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_cbPflegeberichtEreignis), Logic, nameof(AnfallsLeidenEditVL.PflegeberichtFS) + ".Enabled",
          (pfs, et) => { et.Enabled = pfs && Logic.SaveCommand.Enabled; });
      // This is the counterpart binding, triggered when SaveCommand.Enabled changes. It reads
      // PflegeberichtFS.Enabled directly.
      SetupSetterBinding<bool, Spinner>(FindViewById<Spinner>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_cbPflegeberichtEreignis), Logic, nameof(AnfallsLeidenEditVL.SaveCommand) + "." + nameof(EditEnableStatefulCommand.Enabled),
          (se, et) => { et.Enabled = se && Logic.PflegeberichtFS.Enabled; });
      // The event spinner and its label are shown or hidden together from PBEreignisFS.Visible.
      // This is separate from their Enabled state.
      SetupViewVisibilityBinding(FindViewById<Spinner>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_cbPflegeberichtEreignis), Logic, "PBEreignisFS.Visible");
      SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_lblPflegeBerichtEreignis), Logic, "PBEreignisFS.Visible");

      // The event comment field uses the same pair of bindings as the spinner above, so it is
      // enabled only when both the report section and saving are enabled.
      SetupSetterBinding<bool, EditText>(FindViewById<EditText>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_etEreigniskomment), Logic, nameof(AnfallsLeidenEditVL.PflegeberichtFS) + ".Enabled",
          (pfs, et) => { et.Enabled = pfs && Logic.SaveCommand.Enabled; });
      SetupSetterBinding<bool, EditText>(FindViewById<EditText>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_etEreigniskomment), Logic, nameof(AnfallsLeidenEditVL.SaveCommand) + "." + nameof(EditEnableStatefulCommand.Enabled),
          (se, et) => { et.Enabled = se && Logic.PflegeberichtFS.Enabled; });
      // The tab-type spinner, like the other inputs, can be changed only while saving is possible.
      SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.AnfallsLeidenEditView_ANFALLSLEIDEN_EDIT_cbReiterTyp), Logic, nameof(AnfallsLeidenEditVL.SaveCommand) + "." + nameof(EditEnableStatefulCommand.Enabled));

    }

    /// <summary>
    /// The picker's chosen date is stored in AnfallsDate on the current record.
    /// </summary>
    private void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
    {
      Logic.CurrentANFALL.AnfallsDate = e.Date;
    }

    /// <summary>
    /// The picked time is stored in AnfallsTime as a TimeSpan built from the hour and minute.
    /// </summary>
    private void OnTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
    {
      // Seconds are always set to zero, so a pick of 14:05 stores 14:05:00.
      Logic.CurrentANFALL.AnfallsTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
    }

    /// <summary>
    /// This is the callback for the event date picker created in the click handler in
    /// OnCreateBindings.
    /// </summary>
    private void OnEreignisDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
    {
      // Only the date from the dialog is assigned here. The event time is set separately through
      // OnEreignisTimeSet.
      Logic.CurrentANFALL.EreignisDate = e.Date;
    }

    /// <summary>
    /// This is the callback for the event time picker, which was opened in 24-hour mode.
    /// </summary>
    private void OnEreignisTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
    {
      // As with AnfallsTime, the seconds are dropped. A pick of 9:30 becomes 09:30:00.
      Logic.CurrentANFALL.EreignisTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
    }

    /// <summary>
    /// The converters are static, so every instance of this fragment shares one instance of each,
    /// created once when the type is initialized.
    /// </summary>
    static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
    static DecimalToStringConverter _decimalCnv = new DecimalToStringConverter();
    static IntToBoolConverter _intToBoolCnv = new IntToBoolConverter();
    static IntToStringConverter _intCnv = new IntToStringConverter();
  }
  #endregion
}
