/*
 * Phone-layout Android fragment for editing the entry held in the view logic's CurrentPN. It
 * inflates a two-tab layout, customizes its captions, and binds its controls by property path to
 * the PflegenachweisEditVL returned from CreateViewLogic. Date and time pickers on the start and
 * end fields write back through handlers that keep start, end and duration in step. Changing the
 * start shifts the end by the same amount, and changing the end recomputes PflegeDauer in minutes.
 * Setting Dauer through the numeric browser moves the end. When the view logic asks for a planning
 * browse, the fragment shows that dialog itself.
 */
using System;
using System.Text;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using AndroidX.Fragment.App;

using Zendanix.Belmerel.Shared;

using DORRIVIK.Shared.VL;

using ZXing.Common;

using DORRIVIK.Shared;

namespace DORRIVIK.Droid
{
  [ViewRegistration("LEISTUNGSNACHWEIS2_EDIT", DeviceFormEnum.Phone, DevicePlatformEnum.Android)]
  [Activity(Label = "EDKMDroid.App", MainLauncher = false, Icon = "@drawable/applogo_icon", WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateUnchanged)]
  public class PflegenachweisEditFragment_Phone : EDKMFragmentBase
  {
    //binding vars
    private static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
    /// <summary>
    /// The converters are static, so every instance of this fragment shares them. _dateTimeCnv
    /// renders the same ZeitVon/ZeitBis values as text, using the "date" or "time" parameter.
    /// _intCnv and _decimalCnv back the Dauer and Menge text bindings.
    /// </summary>
    private static DecimalToStringConverter _decimalCnv = new DecimalToStringConverter();
    private static IntToBoolConverter _intToBoolCnv = new IntToBoolConverter();
    private static IntToStringConverter _intCnv = new IntToStringConverter();
    /// <summary>
    /// Tab buttons and their panes stay null until OnCreateRootView looks them up.
    /// OnCustomizeControls reads the buttons afterwards, so it relies on the root view having been
    /// created.
    /// </summary>
    private Button _TabGeneralButton;
    private Button _TabOptionsButton;
    private View _vTabGeneral;
    private View _vTabOptions;

    /// <summary>
    /// The Logic property below casts base.Logic to PflegenachweisEditVL, and that cast relies on
    /// this factory returning exactly that type.
    /// </summary>
    protected override ViewLogicBase CreateViewLogic()
    {
      return new PflegenachweisEditVL();
    }

    protected PflegenachweisEditVL Logic
    {
      get { return (PflegenachweisEditVL)base.Logic; }
    }

    /// <summary>
    /// The layout is inflated without a parent, and the fragment base receives the returned view.
    /// </summary>
    protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
    {
      View v = inflater.Inflate(Resource.Layout.pflegenachweisedit_phone, null);

      _TabGeneralButton = v.FindViewById<Button>(Resource.Id.btn_Allgemeine);
      _TabOptionsButton = v.FindViewById<Button>(Resource.Id.btnOptionen);
      _vTabGeneral = v.FindViewById<View>(Resource.Id.vAllgemeine);
      _vTabOptions = v.FindViewById<View>(Resource.Id.vOptionen);

      // Each tuple pairs a tab button with the pane it shows. The two fields must already hold the
      // found views at this point, or null pairs would be registered.
      RegisterTabs(new (Button Button, View View)[]
      {
        (_TabGeneralButton, _vTabGeneral),
        (_TabOptionsButton, _vTabOptions)
      });

      return v;
    }


    /// <summary>
    /// Label calls pass a customization key and fallback text, optionally followed by a caption
    /// module and element name. Input controls pass only captionModul/captionElmName, so they take
    /// their caption settings from that module without a text key of their own.
    /// </summary>
    protected override void OnCustomizeControls()
    {
      base.OnCustomizeControls();
      // Allgemeine
      this.UICustMgr.CustomizeElement(this, _TabGeneralButton, "PflegenachweisEditView_Allgemeine", "General");
      // Optionen
      this.UICustMgr.CustomizeElement(this, _TabOptionsButton, "PflegenachweisEditView_Optionen", "Options");
      // Zeitraum:
      this.UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblFromTo), "PflegenachweisEditView_Zeitraum", "Zeitraum:", "VerlaufItemDialog", "lblDatVon");
      this.UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.dtVon_From), captionModul: "VerlaufItemDialog", captionElmName: "dtVon");
      // Ist Zeitraum:
      this.UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblZeitVon), "PflegenachweisEditView_IstZeitraum", "Ist Zeitraum:");
      this.UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.dtZeitVon_Date), captionModul: "PflegenachweisDialog", captionElmName: "dtVon");
      this.UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.dtZeitVon), captionModul: "PflegenachweisDialog", captionElmName: "dtVon");
      // Uhrzeit bis:
      this.UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblZeitBis), "PflegenachweisEditView_ZeitBis", "Uhrzeit bis:");
      this.UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.dtZeitBis), captionModul: "PflegenachweisDialog", captionElmName: "dtBis");
      // Dauer:
      this.UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblDauer), "PflegenachweisEditView_Dauer", "Dauer:", "VerlaufItemDialog", "lblDauer");
      this.UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.txtDauer), captionModul: "VerlaufItemDialog", captionElmName: "numDauer");
      // The Dauer field gets a numeric browser called with 0, 300, 1, 0. Its value goes through
      // OnDauerSet, which also moves the end time, unlike the Menge browser further down.
      SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.txtDauer), 0, 300, 1, 0, "PflegenachweisEditView_Dauer", "Dauer:", "VerlaufItemDialog", "lblDauer", onValueSet: OnDauerSet);
      // Min
      this.UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblMin), "Global_Min", "Min", "VerlaufItemDialog", "lblDauer");
      // Massnahme:
      this.UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblMassnahme), "PflegenachweisEditView_Massnahme", "Massnahme:", "VerlaufItemDialog", "lblMassnahme");
      this.UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.txtMassnahme), captionModul: "VerlaufItemDialog", captionElmName: "tbMassnahme");
      // Verlauf:
      this.UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblVerlauf), "PflegenachweisEditView_Verlauf", "Verlauf:", "VerlaufItemDialog", "lblVerlauf");
      this.UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.txtVerlauf), captionModul: "VerlaufItemDialog", captionElmName: "tbVerlauf");
      // Menge:
      this.UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblMenge), "PflegenachweisEditView_Menge", "Menge:", "VerlaufItemDialog", "lblDauer");
      this.UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id._560_Menge), captionModul: "VerlaufItemDialog", captionElmName: "numDauer");
      // Menge uses the same browser limits as Dauer but has no onValueSet callback, so choosing a
      // quantity changes no times.
      SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id._560_Menge), 0, 300, 1, 0, "PflegenachweisEditView_Menge", "Menge:");
      // Mitwirkung von Bewohner:
      this.UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.cdotLabel4), "PflegenachweisEditView_MitwirkungBewohner", "Mitwirkung von Bewohner:", "VerlaufItemDialog", "cdotLabel4");
      this.UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.mitwirkungbewohnerCombo), captionModul: "VerlaufItemDialog", captionElmName: "mitwirkungbewohnerCombo");
      this.UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.cdotLabel5), "PflegenachweisEditView_MitwirkungBewohnerErlauterung", "Begründung:", "VerlaufItemDialog", "cdotLabel5");
      this.UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbMitwirkungBewohnerErlauterung), captionModul: "VerlaufItemDialog", captionElmName: "tbMitwirkungbewohnerErlauterung");
      this.UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.cdotLabel6), "PflegenachweisEditView_Anwesenheit", "Anwesenheiten der Pflegemitarbeitenden:", "VerlaufItemDialog", "cdotLabel6");
      this.UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbAnwesenheit), captionModul: "VerlaufItemDialog", captionElmName: "cbAnwesenheit");
      // Begründung:
      this.UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tbBegrundung), "PflegenachweisEditView_Begrundung", "Begründung:", "VerlaufItemDialog", "cdotLabel1");
      this.UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tb_Begrundung), captionModul: "VerlaufItemDialog", captionElmName: "tbBegruendung");
      // Beschreibung:
      this.UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblBeschreibung), "PflegenachweisEditView_Beschreibung", "Beschreibung:", "VerlaufItemDialog", "lblBeschreibung");
      this.UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tb_Beschreibung), captionModul: "VerlaufItemDialog", captionElmName: "tbBeschreibung");
      // Ziel:
      this.UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblZiel), "PflegenachweisEditView_Ziel", "Ziel:", "VerlaufItemDialog", "lblZiel");
      this.UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.txtZiel), captionModul: "VerlaufItemDialog", captionElmName: "tbZiel");
      this.UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblZielBegrundung), "PflegenachweisEditView_Zielbegrundung", "Zielbegründung:", "VerlaufItemDialog", "lblZielbegründung");
      this.UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.txtZielBegruendung), captionModul: "VerlaufItemDialog", captionElmName: "tbZielbegründung");
      this.UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.PunkteueberblickLabel), "PflegenachweisEditView_PunktuellerVerlauf", "Punktueller Verlauf:", "VerlaufItemDialog", "cdotLabel7");
      this.UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.Punkteueberblick_txt), captionModul: "VerlaufItemDialog", captionElmName: "tbPunktueller");
      this.UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblEintragPflegebericht), "PflegenachweisEditView_EintragPB", "Entry in Pflegebericht:", "EintragPflegeberichtUserControl", "lblEintragPflegebericht");
      this.UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblPflegeberichtEreignis), "PflegenachweisEditView_Ereignis", "Event:", "EintragPflegeberichtUserControl", "tbPflegebericht");
      this.UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblPflegeberichtComment), "PflegenachweisEditView_EreignisKomment", "Event comment:", "EintragPflegeberichtUserControl", "tbPflegebericht");
      // Reitertyp:
      this.UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.cdotLabel3), "PflegenachweisEditView_ReiterTyp", "Reitertyp:", "VerlaufItemDialog", "btnSaveReiterType", true);

      this.UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.onoffPflegebericht), captionModul: "EintragPflegeberichtUserControl", captionElmName: "lblEintragPflegebericht");
      this.UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbPflegebericht), captionModul: "EintragPflegeberichtUserControl", captionElmName: "tbPflegebericht");
      this.UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbReitertyp), captionModul: "VerlaufItemDialog", captionElmName: "btnSaveReiterType");
      this.UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbEreignisKommentar), captionModul: "EintragPflegeberichtUserControl", captionElmName: "tbPflegebericht");
    }

    /// <summary>
    /// Bindings address properties by string path on Logic, such as "CurrentPN.BO.ZeitVon".
    /// Renaming a property in the view logic or its objects therefore needs the matching string
    /// changed here.
    /// </summary>
    protected override void OnCreateBindings()
    {
      base.OnCreateBindings();

      // Busy Indicator
      SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.prg_longAction), Logic, nameof(Logic.LongActionInProgress));
      // Buttons
      SetupButtonBinding(FindViewById<Button>(Resource.Id.btn_TaskErledigt_Zurueck), Logic.GoBackCommand);
      SetupButtonBinding(FindViewById<Button>(Resource.Id.btnTaskErledigt), Logic.ErledigtCommand);
      SetupButtonBinding(FindViewById<Button>(Resource.Id.btnNichtErledigt), Logic.NichtErledigtCommand);
      // Anfang
      SetupEditTextBinding(FindViewById<EditText>(Resource.Id.dtVon_From), Logic, "CurrentPN.FromTo");
      // The start has two controls, one for the date and one for the time. Both show the same
      // CurrentPN.BO.ZeitVon value through the converter with different format parameters.
      EditText dtVon_control = FindViewById<EditText>(Resource.Id.dtZeitVon_Date);
      dtVon_control.Click += delegate
      {
        // With no start yet, the picker opens on the current local date; otherwise it opens on the
        // stored start converted to local time.
        DateTimeOffset tmpdate = DateTime.Now;
        if (Logic.CurrentPN.ZeitVonDatum != null)
          tmpdate = Logic.CurrentPN.ZeitVonDatum.Value.LocalDateTime;
        // Android's DatePickerDialog counts months from zero, hence Month - 1. For example, March
        // (3) is passed as 2.
        DatePickerDialog dlg = new DatePickerDialog(this.Activity, OnDateSet, tmpdate.Year, tmpdate.Month - 1, tmpdate.Day);
        dlg.Show();
      };
      // This is a one-way setter: whenever ZeitVon changes, the date text is rebuilt. The picker
      // result comes back through OnDateSet, not through this binding.
      SetupSetterBinding<DateTimeOffset?, EditText>(dtVon_control, Logic, "CurrentPN.BO.ZeitVon",
        (datum, et) => et.Text = (string)_dateTimeCnv.Convert(datum, "date"));

      EditText dtVonTime_control = FindViewById<EditText>(Resource.Id.dtZeitVon);
      dtVonTime_control.Click += delegate
      {
        DateTimeOffset tmpdate = DateTime.Now;
        if (Logic.CurrentPN.ZeitVonDatum != null)
          tmpdate = Logic.CurrentPN.ZeitVonDatum.Value.LocalDateTime;
        // The last argument requests the 24-hour picker. The chosen time is applied by OnTimeSet.
        TimePickerDialog dlg = new TimePickerDialog(this.Activity, OnTimeSet, tmpdate.Hour, tmpdate.Minute, true);
        dlg.Show();
      };
      SetupSetterBinding<DateTimeOffset?, EditText>(dtVonTime_control, Logic, "CurrentPN.BO.ZeitVon",
        (datum, et) => et.Text = (string)_dateTimeCnv.Convert(datum, "time"));

      EditText dtBis_control = FindViewById<EditText>(Resource.Id.dtZeitBis);
      dtBis_control.Click += delegate
      {
        // An empty end time defaults to now, passed through CeilToMinutes, before being offered in
        // the picker.
        DateTimeOffset tmpdate = DateTime.Now.CeilToMinutes();
        if (Logic.CurrentPN.ZeitBisDatum != null)
          tmpdate = Logic.CurrentPN.ZeitBisDatum.Value.LocalDateTime;
        TimePickerDialog dlg = new TimePickerDialog(this.Activity, OnBisTimeSet, tmpdate.Hour, tmpdate.Minute, true);
        dlg.Show();
      };
      // The end time text follows CurrentPN.BO.ZeitBis. OnBisTimeSet writes the picked value and
      // recomputes the duration.
      SetupSetterBinding<DateTimeOffset?, EditText>(dtBis_control, Logic, "CurrentPN.BO.ZeitBis",
        (datum, et) => et.Text = (string)_dateTimeCnv.Convert(datum, "time"));

      // Dauer is bound as a nullable int through _intCnv, so an empty field maps to no duration.
      SetupEditTextBinding(this.FindViewById<EditText>(Resource.Id.txtDauer), Logic, "CurrentPN.BO.PflegeDauer", _intCnv, "int?");
      // Like the other enabled bindings below, this one ties the field to ErledigtCommand.Enabled.
      // The inputs are editable only while that command can run.
      SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.txtDauer), Logic, "ErledigtCommand.Enabled", false);
      SetupEditTextBinding(FindViewById<EditText>(Resource.Id.txtMassnahme), Logic, "CurrentPN.TaskInfo");
      SetupEditTextBinding(FindViewById<EditText>(Resource.Id.txtVerlauf), Logic, "CurrentPN.BO.VerlaufBemerkung");
      // Menge is bound as a nullable decimal through _decimalCnv.
      SetupEditTextBinding(FindViewById<EditText>(Resource.Id._560_Menge), Logic, "CurrentPN.BO.Menge", _decimalCnv, "decimal?");
      // The spinners store the selected lookup item's ID in the bound BO property. Their item
      // lists come from the view logic.
      SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.mitwirkungbewohnerCombo), Logic.MitwirkungbewohnerList, Logic, "CurrentPN.BO.MitwirkungBewohnerID");
      SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbMitwirkungBewohnerErlauterung), Logic, "CurrentPN.BO.MitwirkungBewohnerErlauterung");
      SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbAnwesenheit), Logic.AnwesenheitPflegeList, Logic, "CurrentPN.BO.AnwesenheitID");
      SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tb_Begrundung), Logic, "CurrentPN.BO.Begrundung");
      SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tb_Beschreibung), Logic, "CurrentPN.BO.Beschreibung");
      SetupEditTextBinding(FindViewById<EditText>(Resource.Id.txtZiel), Logic, "CurrentPN.Pflegeleistung.BO.Ziel");
      SetupEditTextBinding(FindViewById<EditText>(Resource.Id.txtZielBegruendung), Logic, "CurrentPN.Pflegeleistung.BO.Begrundung");
      SetupEditTextBinding(FindViewById<EditText>(Resource.Id.Punkteueberblick_txt), Logic, "CurrentPN.Pflegeleistung.BO.PunktVerlaufBeschreibung");
      SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.txtVerlauf), Logic, "ErledigtCommand.Enabled", false);
      SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id._560_Menge), Logic, "ErledigtCommand.Enabled", false);
      SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.mitwirkungbewohnerCombo), Logic, "ErledigtCommand.Enabled", false);
      SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbMitwirkungBewohnerErlauterung), Logic, "ErledigtCommand.Enabled", false);
      SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbAnwesenheit), Logic, "ErledigtCommand.Enabled", false);
      // EintragPflegebericht
      SetupSwitchBinding(FindViewById<Switch>(Resource.Id.onoffPflegebericht), Logic, "PBOn");
      SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbPflegebericht), Logic.EreignisList, Logic, "CurrentPN.Pflegebericht.BO.EreignisCode");
      SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbEreignisKommentar), Logic, "CurrentPN.Pflegebericht.BO.EreignisBemerkung");

      SetupSpinnerReiterTypBinding(FindViewById<Spinner>(Resource.Id.cbReitertyp), Logic.ReiterTypList, Logic, "CurrentPN.BO.ReiterTypID");
      SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.onoffPflegebericht), Logic, "ErledigtCommand.Enabled", false);
      // The event spinner is enabled only while PflegeberichtFS.Enabled is true, and its
      // visibility follows PBEreignisFS.Visible together with its label.
      SetupSetterBinding<bool, Spinner>(FindViewById<Spinner>(Resource.Id.cbPflegebericht), Logic, "PflegeberichtFS.Enabled", (se, et) => et.Enabled = se && Logic.PflegeberichtFS.Enabled);
      SetupViewVisibilityBinding(FindViewById<Spinner>(Resource.Id.cbPflegebericht), Logic, "PBEreignisFS.Visible", false);
      SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.lblPflegeberichtEreignis), Logic, "PBEreignisFS.Visible", false);
      // The comment field reacts to ErledigtCommand.Enabled changes but is enabled only when both
      // that command and PflegeberichtFS are enabled.
      SetupSetterBinding<bool, EditText>(FindViewById<EditText>(Resource.Id.tbEreignisKommentar), Logic, "ErledigtCommand.Enabled", (se, et) => et.Enabled = se && Logic.PflegeberichtFS.Enabled);
      SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbReitertyp), Logic, "ErledigtCommand.Enabled", false);
    }

    /// <summary>
    /// The base class gets the request first. Only unhandled BrowsePNPlaningArgs are processed
    /// here, by awaiting the phone browse dialog with those arguments and then marking the request
    /// handled.
    /// </summary>
    protected override async Task OnViewActionRequested(ViewRequestArgs e)
    {
      await base.OnViewActionRequested(e);
      if (e.Handled) return;
      if (e is BrowsePNPlaningArgs)
      {
        BrowsePNPlaningArgs args = e as BrowsePNPlaningArgs;
        PNPlaningBrowseDialog_Phone dlg = new PNPlaningBrowseDialog_Phone(this.Activity);
        await dlg.ShowDialogAsync(args);
        e.Handled = true;
      }
    }

    /// <summary>
    /// Moves the service to a new start date while keeping its time of day, so 2.3. 08:15 moved to
    /// 5.3. becomes 5.3. 08:15; the shift between the old and new date is added to the end value.
    /// With no previous date there is no shift and only the date part is stored.
    /// </summary>
    private void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
    {
      // Picker callbacks can arrive when no entry is loaded; they then do nothing.
      if (Logic.CurrentPN == null) return;
      TimeSpan? timediff = null;
      if (Logic.CurrentPN.ZeitVonDate != null)
      {
        // The shift is the new picked date minus the previous ZeitVonDate. For example, moving
        // from 2.3. to 5.3. gives a shift of +3 days.
        var newdate = new DateTimeOffset(e.Date);
        timediff = newdate - Logic.CurrentPN.ZeitVonDate;
      }
      Logic.CurrentPN.ZeitVonDate = new DateTimeOffset(e.Date);
      // An entry can have a start without an end; the end then stays empty.
      if (timediff != null && Logic.CurrentPN.ZeitBisDatum != null)
      {
        Logic.CurrentPN.ZeitBisDatum = Logic.CurrentPN.ZeitBisDatum.Value.Add(timediff.Value);
      }
    }

    /// <summary>
    /// Sets the start time of day and shifts an existing end by the same change, so the duration
    /// stays the same. For example, moving a start of 08:15 to 09:00 gives +45 minutes and moves an
    /// end of 10:00 to 10:45. An earlier new time gives a negative shift.
    /// </summary>
    private void OnTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
    {
      if (Logic.CurrentPN == null) return;
      TimeSpan? timediff = null;
      if (Logic.CurrentPN.ZeitVonTime != null)
      {
        timediff = new TimeSpan(e.HourOfDay, e.Minute, 0) - Logic.CurrentPN.ZeitVonTime;
      }

      // The new time is stored after the difference has been taken against the old ZeitVonTime,
      // because the difference needs the old value.
      Logic.CurrentPN.ZeitVonTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
      // Without an end there is nothing to move.
      if (timediff != null && Logic.CurrentPN.ZeitBisDatum != null)
      {
        Logic.CurrentPN.ZeitBisDatum = Logic.CurrentPN.ZeitBisDatum.Value.Add(timediff.Value);
      }
    }

    /// <summary>
    /// Sets the end time and, when a start exists, recomputes PflegeDauer. For example, a start of
    /// 08:15 and an end of 09:00 give 45 minutes.
    /// </summary>
    private void OnBisTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
    {
      if (Logic.CurrentPN == null) return;
      Logic.CurrentPN.ZeitBisTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
      if (Logic.CurrentPN.ZeitVonDatum != null)
      {
        // An end earlier than the start pulls the start back to the end, so the duration becomes 0
        // rather than negative. For example, a start of 10:00 with a new end of 09:30 moves the
        // start to 09:30.
        if (Logic.CurrentPN.ZeitBisDatum < Logic.CurrentPN.ZeitVonDatum)
          Logic.CurrentPN.ZeitVonDatum = Logic.CurrentPN.ZeitBisDatum;
        // The cast to int truncates partial minutes from TotalMinutes.
        Logic.CurrentPN.BO.PflegeDauer = (int)(Logic.CurrentPN.ZeitBisDatum.Value - Logic.CurrentPN.ZeitVonDatum.Value).TotalMinutes;
      }
    }

    // ValueSetter
    private bool OnDauerSet(decimal newvalue)
    {
      // Reports false only when no entry is loaded. Otherwise it returns true, even when there is
      // no start to move the end from.
      if (Logic.CurrentPN == null) return false;
      // The end becomes start plus the chosen minutes, for example 08:15 + 30 gives 08:45. The
      // cast to int drops any fraction of the decimal value.
      if (Logic.CurrentPN.ZeitVonDatum != null)
        Logic.CurrentPN.ZeitBisDatum = Logic.CurrentPN.ZeitVonDatum.Value.AddMinutes((int)newvalue);

      return true;
    }
  }
}
