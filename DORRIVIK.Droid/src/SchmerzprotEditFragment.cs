/*
 * Shows the Android phone and tablet screen for editing one pain protocol record, held by a
 * SchmerzprotEditVL logic object and split into four tabs. OnCreateRootView inflates the layout,
 * caches the tab buttons and panes, and hooks a touch handler onto the wound map.
 * OnCustomizeControls then applies customized labels, and OnCreateBindings ties each control to a
 * property path under CurrentSCHMPROT. Most inputs are enabled only while SaveCommand is enabled,
 * and the same condition gates marking the map. Wound positions are stored in a fixed 370 by 500
 * coordinate space, which the touch handler and GetWundMarginParams convert to and from layout
 * pixels. Date and time pickers write their values back through four small handlers at the end.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;
using System;

namespace DORRIVIK.Droid
{

    /// <summary>
    /// Registers this fragment under the view key SCHMERZPROTOKOLL_EDIT for both the phone and
    /// tablet form factors (combined with a bitwise OR) on Android.
    /// </summary>
    [Zendanix.Belmerel.Shared.ViewRegistration("SCHMERZPROTOKOLL_EDIT", Zendanix.Belmerel.Shared.DeviceFormEnum.Phone | Zendanix.Belmerel.Shared.DeviceFormEnum.Tablet, Zendanix.Belmerel.Shared.DevicePlatformEnum.Android)]
    [Activity(Label = "EDKMDroid.App", MainLauncher = false, Icon = "@drawable/applogo_icon", WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateUnchanged)]
    public class SchmerzprotEditFragment : EDKMFragmentBase
    {
        /// <summary>
        /// Tab header buttons. Each is paired with the pane of the same suffix in RegisterTabs and
        /// is read again in OnCustomizeControls to set its caption.
        /// </summary>
        private Button _TabGeneralButton;
        private Button _TabWundMapButton;
        private Button _TabEnhancedButton;
        private Button _TabOptionsButton;

        /// <summary>
        /// Content panes belonging to the tab buttons above. They are looked up once, in
        /// OnCreateRootView, and handed to RegisterTabs.
        /// </summary>
        private View _vTabGeneral;
        private View _vTabWundMap;
        private View _vTabEnhanced;
        private View _vTabOptions;

        /// <summary>
        /// Supplies the logic object for this screen. The Logic property below casts base.Logic to
        /// this same type, so the two must stay in step or the cast throws InvalidCastException.
        /// </summary>
        protected override Zendanix.Belmerel.Shared.ViewLogicBase CreateViewLogic()
        {
            return new SchmerzprotEditVL();
        }

        /// <summary>
        /// Typed view of the base logic, evaluated on each access. Handlers therefore read the
        /// current CurrentSCHMPROT rather than one captured at setup time.
        /// </summary>
        protected SchmerzprotEditVL Logic => (SchmerzprotEditVL)base.Logic;


        /// <summary>
        /// Builds the view tree and caches the controls that other methods need. The tab buttons
        /// are read again in OnCustomizeControls, so that step depends on this method having run
        /// first.
        /// </summary>
        protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
        {
            // Inflating with a null parent returns the layout's root unattached, and its XML
            // layout attributes are not resolved against container.
            View rootView = inflater.Inflate(Resource.Layout.SchmerzprotEditLayout, null);

            // Only the tab buttons and panes are kept in fields; every other control is looked up
            // again by id where it is used.
            _TabGeneralButton = rootView.FindViewById<Button>(Resource.Id.TabGeneralButton);
            _TabWundMapButton = rootView.FindViewById<Button>(Resource.Id.TabWundMapButton);
            _TabEnhancedButton = rootView.FindViewById<Button>(Resource.Id.TabEnhancedButton);
            _TabOptionsButton = rootView.FindViewById<Button>(Resource.Id.TabOptionsButton);

            _vTabGeneral = rootView.FindViewById<View>(Resource.Id.vTabGeneral);
            _vTabWundMap = rootView.FindViewById<View>(Resource.Id.vTabWundMap);
            _vTabEnhanced = rootView.FindViewById<View>(Resource.Id.vTabEnhanced);
            _vTabOptions = rootView.FindViewById<View>(Resource.Id.vTabOptions);

            // Each tuple links a header button to the pane it controls.
            RegisterTabs(new (Button, View)[]
            {
                (_TabGeneralButton, _vTabGeneral),
                (_TabWundMapButton, _vTabWundMap),
                (_TabEnhancedButton, _vTabEnhanced),
                (_TabOptionsButton, _vTabOptions)
            });

            // Touches anywhere on the wound map layout go to llWund_Touch, which stores the wound
            // position and moves the number label there.
            LinearLayout wundmap = rootView.FindViewById<LinearLayout>(Resource.Id.llWundMap);
            wundmap.Touch += llWund_Touch;

            return rootView;
        }

        /// <summary>
        /// Turns a touch on the wound map into a stored wound position and places the number label
        /// on it. The touch point in view pixels is scaled into a 370 by 500 space. For example,
        /// with a declared map width of 740 and x = 185, WundX = (int)(185 * 370 / 740) = 92,
        /// because the cast truncates 92.5. GetWundMarginParams then reverses the scaling to
        /// position the label. Every touch event the view reports, including moves, runs through
        /// this handler.
        /// </summary>
        private void llWund_Touch(object sender, View.TouchEventArgs e)
        {
            // Marking is allowed only while saving is possible, the same condition that enables
            // the other inputs. Otherwise a touch changes nothing.
            if (Logic.SaveCommand.Enabled)
            {
                // GetX and GetY are relative to the touched view, so they map directly into the
                // wound map's own coordinates.
                float x = e.Event.GetX();
                float y = e.Event.GetY();

                // The scale uses the map's declared LayoutParameters size, not its measured size,
                // so it depends on the sizes set for llWundMap.
                LinearLayout wundmap = FindViewById<LinearLayout>(Resource.Id.llWundMap);
                Logic.CurrentSCHMPROT.BO.WundX = (int)((x * 370f) / wundmap.LayoutParameters.Width);
                // Height scales the same way into 500. With a declared height of 1000 and y = 250,
                // WundY = (int)(250 * 500 / 1000) = 125.
                Logic.CurrentSCHMPROT.BO.WundY = (int)((y * 500f) / wundmap.LayoutParameters.Height);

                TextView tvwundnr = FindViewById<TextView>(Resource.Id.tvWundNr);
                // The label is positioned from the stored, already truncated coordinates rather
                // than the raw touch point. What is shown therefore matches what will be saved and
                // what the CurrentSCHMPROT binding redraws later.
                tvwundnr.LayoutParameters = GetWundMarginParams(wundmap, tvwundnr, Logic.CurrentSCHMPROT.BO.WundX.Value, Logic.CurrentSCHMPROT.BO.WundY.Value);
                // Forces the label visible, because the setter binding hides it while a record has
                // no wound coordinates.
                tvwundnr.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// Applies screen-specific texts and settings through UICustMgr. Labels pass a
        /// customization key plus a fallback text, while input controls pass only a form name and a
        /// control name. Several inputs reuse one control name, such as the date and time fields
        /// both using dtDatum.
        /// </summary>
        protected override void OnCustomizeControls()
        {
            base.OnCustomizeControls();

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tvlabel), $"SchmerzprotEditView_WundNr", "Wund Nr.");

            // Uses the tab button fields cached in OnCreateRootView, so that method must have run
            // before this one.
            UICustMgr.CustomizeElement(this, _TabGeneralButton, $"SchmerzprotEditView_Allgemeine", "General");
            UICustMgr.CustomizeElement(this, _TabEnhancedButton, $"SchmerzprotEditView_Enhanced", "Enhanced");
            UICustMgr.CustomizeElement(this, _TabWundMapButton, $"SchmerzprotEditView_Wund", "Wund");
            UICustMgr.CustomizeElement(this, _TabOptionsButton, $"SchmerzprotEditView_Optionen", "Options");

            // The start date field and its time field share the control name dtDatum under
            // SchmerzProtokollDialog, and the end pair below reuses that name as well.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblDatum), $"SchmerzprotEditView_Datum", "Date:", formName: "SchmerzProtokollDialog", controlName: "lblDatum");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.dtSchmerzDatum), formName: "SchmerzProtokollDialog", controlName: "dtDatum");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbSchmerzDatum), formName: "SchmerzProtokollDialog", controlName: "dtDatum");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.llbis), $"SchmerzprotEditView_Bis", "Bis:", formName: "SchmerzProtokollDialog", controlName: "lblDatum");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.dtSchmerzBis), formName: "SchmerzProtokollDialog", controlName: "dtDatum");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbSchmerzBis), formName: "SchmerzProtokollDialog", controlName: "dtDatum");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.cdotLabel1), $"SchmerzprotEditView_SchmerzenSeit", "Schmerzen seit:", formName: "SchmerzProtokollDialog", controlName: "cdotLabel1");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbschmerzenseit), formName: "SchmerzProtokollDialog", controlName: "dtValid");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblHerkunft), $"SchmerzprotEditView_Hauptschmerzen", "Hauptschmerzen:", formName: "SchmerzProtokollDialog", controlName: "lblHerkunft");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbhauptschmerz), formName: "SchmerzProtokollDialog", controlName: "cbhauptschmerz");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblKontaktKomm), $"SchmerzprotEditView_HauptschmerzenKommentar", "Beschreibung der Hauptschmerzen:", formName: "SchmerzProtokollDialog", controlName: "lblKontaktKomm");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbhauptschmerz_bez), formName: "SchmerzProtokollDialog", controlName: "tbhauptschmerz_bez");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.cdotLabel2), $"SchmerzprotEditView_Intensitat", "Intensitat:", formName: "SchmerzProtokollDialog", controlName: "cdotLabel2");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblVas), $"SchmerzprotEditView_VAS", "VAS Numerisch:", formName: "SchmerzProtokollDialog", controlName: "lblVas");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbVas), formName: "SchmerzProtokollDialog", controlName: "tbVas");
            // Attaches a numeric value browser to the VAS field with bounds 0 and 500. It passes
            // the same key and fallback text as the VAS label above.
            SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.tbVas), 0m, 500m, 1, 1, $"SchmerzprotEditView_VAS", "VAS Numerisch:", formName: "SchmerzProtokollDialog", controlName: "lblVas");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.cdotLabel3), $"SchmerzprotEditView_ECPA", "ECPA:", formName: "SchmerzProtokollDialog", controlName: "cdotLabel3");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbEcpa), formName: "SchmerzProtokollDialog", controlName: "tbEcpa");
            // Same numeric setup for ECPA, with bounds 0 and 500 and the ECPA label's key and
            // fallback text.
            SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.tbEcpa), 0m, 500m, 1, 1, $"SchmerzprotEditView_ECPA", "ECPA:", formName: "SchmerzProtokollDialog", controlName: "cdotLabel3");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblSchmerzdau), $"SchmerzprotEditView_DauerSchmerz", "EDauer des Schmerzesund wann tritt er auf:", formName: "SchmerzProtokollDialog", controlName: "lblSchmerzdau");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbSchmerzdau), formName: "SchmerzProtokollDialog", controlName: "tbSchmerzdau");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.cdotLabel9), $"SchmerzprotEditView_Schmerzausl", "Schmerzauslos. Fakt:", formName: "SchmerzProtokollDialog", controlName: "cdotLabel9");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbSchmerzaus), formName: "SchmerzProtokollDialog", controlName: "cbSchmerzaus");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblSchmerzausKommentar), $"SchmerzprotEditView_SchmerzauslKomment", "Kommentar zu Schmerzauslos. Fakt:", formName: "SchmerzProtokollDialog", controlName: "lblSchmerzausKommentar");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbSchmerzausKommentar), formName: "SchmerzProtokollDialog", controlName: "tbSchmerzausKommentar");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.cdotLabel11), $"SchmerzprotEditView_Schmerzlind", "Schmerzlind. Fakt:", formName: "SchmerzProtokollDialog", controlName: "cdotLabel9");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.tbSchmerzlinKommentar), formName: "SchmerzProtokollDialog", controlName: "tbSchmerzlinKommentar");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblFragen), $"SchmerzprotEditView_SchmerzlindKomment", "Kommentar zu Schmerlind. Fakt:", formName: "SchmerzProtokollDialog", controlName: "lblFragen");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbSchmerzlinKommentar2), formName: "SchmerzProtokollDialog", controlName: "tbSchmerzlinKommentar");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.cdotLabel5), $"SchmerzprotEditView_Begleiterscheinungen", "Begleiterscheinungen:", formName: "SchmerzProtokollDialog", controlName: "cdotLabel5");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.cdotLabel6), $"SchmerzprotEditView_Gastrointestinal", "Gastrointestinal", formName: "SchmerzProtokollDialog", controlName: "cdotLabel6");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.ckNausea), $"SchmerzprotEditView_Nausea", "Nausea", formName: "SchmerzProtokollDialog", controlName: "ckNausea");
            UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.cbNausea), formName: "SchmerzProtokollDialog", controlName: "ckNausea");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.ckEmesis), $"SchmerzprotEditView_Emesis", "Emesis", formName: "SchmerzProtokollDialog", controlName: "ckEmesis");
            UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.cbemesis), formName: "SchmerzProtokollDialog", controlName: "ckEmesis");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.ckKonstipation), $"SchmerzprotEditView_Konstipation", "Konstipation", formName: "SchmerzProtokollDialog", controlName: "ckKonstipation");
            UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.cbkonstipation), formName: "SchmerzProtokollDialog", controlName: "ckKonstipation");


            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.cdotLabel7), $"SchmerzprotEditView_Zentral", "Gastrointestinal", formName: "SchmerzProtokollDialog", controlName: "cdotLabel7");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.ckBenomm), $"SchmerzprotEditView_Benomenheit", "Benommenheit", formName: "SchmerzProtokollDialog", controlName: "ckBenomm");
            UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.cbBenomm), formName: "SchmerzProtokollDialog", controlName: "ckBenomm");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.ckHaluz), $"SchmerzprotEditView_Halluzinationen", "Halluzinationen", formName: "SchmerzProtokollDialog", controlName: "ckHaluz");
            UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.cbHaluz), formName: "SchmerzProtokollDialog", controlName: "ckHaluz");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.cdotLabel10), $"SchmerzprotEditView_Psychosozial", "Psychosozial", formName: "SchmerzProtokollDialog", controlName: "ckHaluz");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.ckAngst), $"SchmerzprotEditView_Angst", "Angst", formName: "SchmerzProtokollDialog", controlName: "ckAngst");
            UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.cbAngst), formName: "SchmerzProtokollDialog", controlName: "ckAngst");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.ckDepr), $"SchmerzprotEditView_Depression", "Depression", formName: "SchmerzProtokollDialog", controlName: "ckDepr");
            UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.cbDepr), formName: "SchmerzProtokollDialog", controlName: "ckDepr");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.cdotLabel12), $"SchmerzprotEditView_AndereSymptome", "Andere Symptome", formName: "SchmerzProtokollDialog", controlName: "cdotLabel11");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.ckSchlaf), $"SchmerzprotEditView_Schlafrig", "Schlafrig", formName: "SchmerzProtokollDialog", controlName: "ckSchlaf");
            UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.cbschlaf), formName: "SchmerzProtokollDialog", controlName: "ckSchlaf");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.ckAktivitaet), $"SchmerzprotEditView_Aktivitat", "Aktivität", formName: "SchmerzProtokollDialog", controlName: "ckAktivitaet");
            UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.cbaktivitaet), formName: "SchmerzProtokollDialog", controlName: "ckAktivitaet");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.cdotLabel4), $"SchmerzprotEditView_BegleitKommentar", "Kommentar zu Begleiterscheinungen:", formName: "SchmerzProtokollDialog", controlName: "cdotLabel4");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbBegleitkommentar), formName: "SchmerzProtokollDialog", controlName: "tbBegleiterschkomentar");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblSchmerzdurch), $"SchmerzprotEditView_Schmerzdurchbruche", "Schmerzdurchbrüche:", formName: "SchmerzProtokollDialog", controlName: "lblSchmerzdurch");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbschmerzdurch), formName: "SchmerzProtokollDialog", controlName: "tbSchmerzdurch");

            // These nursing report controls are customized under the form name
            // EintragPflegeberichtUserControl, unlike the rest of the screen.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblEintragPflegebericht), $"SchmerzprotEditView_EintragPB", "Entry in Pflegebericht:", formName: "EintragPflegeberichtUserControl", controlName: "lblEintragPflegebericht");
            UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.cbEintragPflegebericht), formName: "EintragPflegeberichtUserControl", controlName: "lblEintragPflegebericht");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblEreignis), $"SchmerzprotEditView_Ereignis", "Event:", formName: "EintragPflegeberichtUserControl", controlName: "tbPflegebericht");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbEreignis), formName: "EintragPflegeberichtUserControl", controlName: "tbPflegebericht");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblEreignisKomment), $"SchmerzprotEditView_EreignisKomment", "Event comment:", formName: "EintragPflegeberichtUserControl", controlName: "tbPflegebericht");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbEreigniskomment), formName: "EintragPflegeberichtUserControl", controlName: "tbPflegebericht");

            // The tab type label is passed defaultHidden: true, while its spinner below is not.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tvReiterType), $"SchmerzprotEditView_ReiterTyp", "Reitertyp:", formName: "SchmerzProtokollDialog", controlName: "btnSaveReiterType", defaultHidden: true);
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbReiterType), formName: "SchmerzProtokollDialog", controlName: "btnSaveReiterType");


        }

        /// <summary>
        /// Wires each control to the logic object, mostly through property-path strings rooted at
        /// CurrentSCHMPROT. nameof keeps the first segment tied to the logic class, but later
        /// segments such as .BO.VAS are plain text and are not checked at compile time. Editing
        /// controls share one enable rule, SaveCommand.Enabled. The event report controls combine
        /// that rule with PflegeberichtFS.Enabled.
        /// </summary>
        protected override void OnCreateBindings()
        {
            base.OnCreateBindings();

            // Shows the progress bar while LongActionInProgress is set on the logic object.
            SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.llInProgress), Logic, nameof(SchmerzprotEditVL.LongActionInProgress));

            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnClose), Logic.GoBackCommand, false);

            // The save button follows SaveCommand, whose Enabled value also drives the enabled
            // state of most inputs below.
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnSave), Logic.SaveCommand, false);

            // Shows the wound number as text through the int converter. The setter binding on
            // CurrentSCHMPROT further down writes this same view's text again whenever the whole
            // record is replaced.
            SetupTextViewBinding(FindViewById<TextView>(Resource.Id.tvWundNr), Logic, $"{nameof(SchmerzprotEditVL.CurrentSCHMPROT)}.BO.WundNr", _intToStringCnv);

            EditText eddate = FindViewById<EditText>(Resource.Id.dtSchmerzDatum);
            // Opens a date picker seeded from the record's date. Android pickers take a zero-based
            // month, so Month - 1 turns March (3) into 2. OnDateSet writes the chosen date back.
            eddate.Click += delegate
            {
                new DatePickerDialog(Activity, OnDateSet, Logic.CurrentSCHMPROT.SchmerzprotDate.Year, Logic.CurrentSCHMPROT.SchmerzprotDate.Month - 1, Logic.CurrentSCHMPROT.SchmerzprotDate.Day).Show();
            };
            // Displays BO.SchmerzprotDatum formatted with the date parameter. The field text is
            // updated only through this binding, never directly by the picker callback.
            SetupSetterBinding(eddate, Logic, $"{nameof(SchmerzprotEditVL.CurrentSCHMPROT)}.BO.SchmerzprotDatum", (DateTimeOffset schmerzdatum, EditText et) => { et.Text = _dateTimeCnv.Convert(schmerzdatum, "date", null); });

            EditText edtime = FindViewById<EditText>(Resource.Id.tbSchmerzDatum);
            // Seeds the time picker from the hour and minute of SchmerzprotDatum in 24-hour mode.
            // OnTimeSet stores the result.
            edtime.Click += delegate
            {
                new TimePickerDialog(Activity, OnTimeSet, Logic.CurrentSCHMPROT.SchmerzprotDatum.Hour, Logic.CurrentSCHMPROT.SchmerzprotDatum.Minute, true).Show();
            };
            // The same BO.SchmerzprotDatum value feeds this field, formatted with the time
            // parameter, so the date and time fields redraw from one source.
            SetupSetterBinding(edtime, Logic, $"{nameof(SchmerzprotEditVL.CurrentSCHMPROT)}.BO.SchmerzprotDatum", (DateTimeOffset schmerzdatum, EditText et) => { et.Text = _dateTimeCnv.Convert(schmerzdatum, "time", null); });

            EditText bisdate = FindViewById<EditText>(Resource.Id.dtSchmerzBis);
            // The end date may be empty, so when GultigBisDate has no value the picker falls back
            // to the current local date.
            bisdate.Click += delegate
            {
                // new DateTime(DateTime.Now.Ticks) holds the current local time with an
                // unspecified kind; only its year, month and day are read.
                DateTime bisdatum = new DateTime(DateTime.Now.Ticks);
                if (Logic.CurrentSCHMPROT.GultigBisDate.HasValue)
                    bisdatum = Logic.CurrentSCHMPROT.GultigBisDate.Value.DateTime;
                new DatePickerDialog(Activity, OnBisDateSet, bisdatum.Year, bisdatum.Month - 1, bisdatum.Day).Show();
            };
            // Both end fields bind to the nullable BO.GultigBis. The lambda takes DateTimeOffset?,
            // so a missing end value still reaches the converter.
            SetupSetterBinding(bisdate, Logic, $"{nameof(SchmerzprotEditVL.CurrentSCHMPROT)}.BO.GultigBis", (DateTimeOffset? datum, EditText et) => { et.Text = _dateTimeCnv.Convert(datum, "date", null); });

            EditText bistime = FindViewById<EditText>(Resource.Id.tbSchmerzBis);
            // Same fallback for the end time: the current hour and minute are offered when
            // GultigBisDatum is empty.
            bistime.Click += delegate
            {
                DateTime bisZeit = new DateTime(DateTime.Now.Ticks);
                if (Logic.CurrentSCHMPROT.GultigBisDatum.HasValue)
                    bisZeit = Logic.CurrentSCHMPROT.GultigBisDatum.Value.DateTime;
                new TimePickerDialog(Activity, OnBisTimeSet, bisZeit.Hour, bisZeit.Minute, true).Show();
            };
            SetupSetterBinding(bistime, Logic, $"{nameof(SchmerzprotEditVL.CurrentSCHMPROT)}.BO.GultigBis", (DateTimeOffset? datum, EditText et) => { et.Text = _dateTimeCnv.Convert(datum, "time", null); });


            // The map is captured once by the lambda below, so the marker is always positioned
            // against this layout instance.
            LinearLayout wundmap = FindViewById<LinearLayout>(Resource.Id.llWundMap);
            // Fires when CurrentSCHMPROT itself is replaced and redraws the wound marker for the
            // new record. A null record leaves the label untouched. A record lacking either WundX
            // or WundY hides the label with Gone, so it takes no space. A record with both places
            // it through GetWundMarginParams.
            SetupSetterBinding(FindViewById<TextView>(Resource.Id.tvWundNr), Logic, $"{nameof(SchmerzprotEditVL.CurrentSCHMPROT)}", (SchmerzprotBO item, TextView view) =>
            {
                if (item != null)
                {
                    if (item.BO.WundX.HasValue && item.BO.WundY.HasValue)
                    {
                        view.LayoutParameters = GetWundMarginParams(wundmap, view, item.BO.WundX.Value, item.BO.WundY.Value);
                        view.Visibility = ViewStates.Visible;
                    }
                    else
                        view.Visibility = ViewStates.Gone;

                    // The text is set whether or not the marker is shown.
                    view.Text = item.BO.WundNr.ToString();
                }
            });


            // The general tab fields below bind text and spinner values under CurrentSCHMPROT.BO.
            // Each spinner takes its entries from a list supplied by the logic object.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbschmerzenseit), Logic, $"{nameof(SchmerzprotEditVL.CurrentSCHMPROT)}.BO.SchmerzenSeit");

            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbhauptschmerz), Logic.HauptschmerzList, Logic, $"{nameof(SchmerzprotEditVL.CurrentSCHMPROT)}.BO.HauptschmerzenID");
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbhauptschmerz_bez), Logic, $"{nameof(SchmerzprotEditVL.CurrentSCHMPROT)}.BO.HauptschmerzenBemerkung");

            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbSchmerzaus), Logic.SchmerzauslList, Logic, $"{nameof(SchmerzprotEditVL.CurrentSCHMPROT)}.BO.SchmerzauslID");
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbSchmerzausKommentar), Logic, $"{nameof(SchmerzprotEditVL.CurrentSCHMPROT)}.BO.SchmerzauslBemerkung");

            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.tbSchmerzlinKommentar), Logic.SchmerzlindList, Logic, $"{nameof(SchmerzprotEditVL.CurrentSCHMPROT)}.BO.SchmerzlindID");
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbSchmerzlinKommentar2), Logic, $"{nameof(SchmerzprotEditVL.CurrentSCHMPROT)}.BO.SchmerzlindBemerkung");

            // VAS and ECPA go through the decimal converter, with the string decimal? passed as
            // the declared target type.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbVas), Logic, $"{nameof(SchmerzprotEditVL.CurrentSCHMPROT)}.BO.VAS", _decimalCnv, "decimal?");
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbEcpa), Logic, $"{nameof(SchmerzprotEditVL.CurrentSCHMPROT)}.BO.ECPA", _decimalCnv, "decimal?");

            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbSchmerzdau), Logic, $"{nameof(SchmerzprotEditVL.CurrentSCHMPROT)}.BO.SchmerzDauerBemerkung");

            // Each field in this group is enabled only while SaveCommand is enabled, so these
            // inputs turn read-only whenever saving is not possible.
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbschmerzenseit), Logic, $"{nameof(SchmerzprotEditVL.SaveCommand)}.Enabled");
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbhauptschmerz), Logic, $"{nameof(SchmerzprotEditVL.SaveCommand)}.Enabled");
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbhauptschmerz_bez), Logic, $"{nameof(SchmerzprotEditVL.SaveCommand)}.Enabled");
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbSchmerzaus), Logic, $"{nameof(SchmerzprotEditVL.SaveCommand)}.Enabled");
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbSchmerzausKommentar), Logic, $"{nameof(SchmerzprotEditVL.SaveCommand)}.Enabled");
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.tbSchmerzlinKommentar), Logic, $"{nameof(SchmerzprotEditVL.SaveCommand)}.Enabled");
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbSchmerzlinKommentar2), Logic, $"{nameof(SchmerzprotEditVL.SaveCommand)}.Enabled");
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbVas), Logic, $"{nameof(SchmerzprotEditVL.SaveCommand)}.Enabled");
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbEcpa), Logic, $"{nameof(SchmerzprotEditVL.SaveCommand)}.Enabled");
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbSchmerzdau), Logic, $"{nameof(SchmerzprotEditVL.SaveCommand)}.Enabled");
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.dtSchmerzDatum), Logic, $"{nameof(SchmerzprotEditVL.SaveCommand)}.Enabled");
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbSchmerzDatum), Logic, $"{nameof(SchmerzprotEditVL.SaveCommand)}.Enabled");


            // Symptom switches map one to one to the Is flags on the record's BO.
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.cbNausea), Logic, $"{nameof(SchmerzprotEditVL.CurrentSCHMPROT)}.BO.IsNausea");
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.cbemesis), Logic, $"{nameof(SchmerzprotEditVL.CurrentSCHMPROT)}.BO.IsEmesis");
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.cbkonstipation), Logic, $"{nameof(SchmerzprotEditVL.CurrentSCHMPROT)}.BO.IsKonstipation");
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.cbBenomm), Logic, $"{nameof(SchmerzprotEditVL.CurrentSCHMPROT)}.BO.IsBenommenheit");
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.cbHaluz), Logic, $"{nameof(SchmerzprotEditVL.CurrentSCHMPROT)}.BO.IsHalluzinationen");
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.cbAngst), Logic, $"{nameof(SchmerzprotEditVL.CurrentSCHMPROT)}.BO.IsAngst");
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.cbDepr), Logic, $"{nameof(SchmerzprotEditVL.CurrentSCHMPROT)}.BO.IsDepression");
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.cbschlaf), Logic, $"{nameof(SchmerzprotEditVL.CurrentSCHMPROT)}.BO.IsSchlafrig");
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.cbaktivitaet), Logic, $"{nameof(SchmerzprotEditVL.CurrentSCHMPROT)}.BO.IsAktivitat");
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbBegleitkommentar), Logic, $"{nameof(SchmerzprotEditVL.CurrentSCHMPROT)}.BO.BegleitErschKommentar");
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbschmerzdurch), Logic, $"{nameof(SchmerzprotEditVL.CurrentSCHMPROT)}.BO.SchmerzdurchBruche");

            // Same read-only rule for the symptom switches and the two comment fields.
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.cbNausea), Logic, $"{nameof(SchmerzprotEditVL.SaveCommand)}.Enabled");
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.cbemesis), Logic, $"{nameof(SchmerzprotEditVL.SaveCommand)}.Enabled");
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.cbkonstipation), Logic, $"{nameof(SchmerzprotEditVL.SaveCommand)}.Enabled");
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.cbBenomm), Logic, $"{nameof(SchmerzprotEditVL.SaveCommand)}.Enabled");
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.cbHaluz), Logic, $"{nameof(SchmerzprotEditVL.SaveCommand)}.Enabled");
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.cbAngst), Logic, $"{nameof(SchmerzprotEditVL.SaveCommand)}.Enabled");
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.cbDepr), Logic, $"{nameof(SchmerzprotEditVL.SaveCommand)}.Enabled");
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.cbschlaf), Logic, $"{nameof(SchmerzprotEditVL.SaveCommand)}.Enabled");
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.cbaktivitaet), Logic, $"{nameof(SchmerzprotEditVL.SaveCommand)}.Enabled");
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbBegleitkommentar), Logic, $"{nameof(SchmerzprotEditVL.SaveCommand)}.Enabled");
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbschmerzdurch), Logic, $"{nameof(SchmerzprotEditVL.SaveCommand)}.Enabled");

            // The report switch binds to PBOn on the logic object itself, not to the record. The
            // event code and comment bind under CurrentSCHMPROT.Pflegebericht.BO.
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.cbEintragPflegebericht), Logic, $"{nameof(SchmerzprotEditVL.PBOn)}");
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbEreignis), Logic.EreignisList, Logic, $"{nameof(SchmerzprotEditVL.CurrentSCHMPROT)}.Pflegebericht.BO.EreignisCode");
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbEreigniskomment), Logic, $"{nameof(SchmerzprotEditVL.CurrentSCHMPROT)}.Pflegebericht.BO.EreignisBemerkung");

            // The tab type uses a dedicated spinner binding over ReiterTypList, writing
            // ReiterTypID.
            SetupSpinnerReiterTypBinding(FindViewById<Spinner>(Resource.Id.cbReiterType), Logic.ReiterTypList, Logic, $"{nameof(SchmerzprotEditVL.CurrentSCHMPROT)}.BO.ReiterTypID");

            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.cbEintragPflegebericht), Logic, $"{nameof(SchmerzprotEditVL.SaveCommand)}.Enabled");
            // The event spinner needs both PflegeberichtFS.Enabled and SaveCommand.Enabled. Each
            // of the two bindings reacts to one flag and reads the other live from Logic, so
            // whichever flag changes last recomputes the AND. With save enabled and
            // PflegeberichtFS disabled, the first binding yields false, and a later save change
            // still yields false.
            SetupSetterBinding(FindViewById<Spinner>(Resource.Id.cbEreignis), Logic, $"{nameof(SchmerzprotEditVL.PflegeberichtFS)}.Enabled", (bool pfs, Spinner et) => { et.Enabled = pfs && Logic.SaveCommand.Enabled; });
            SetupSetterBinding(FindViewById<Spinner>(Resource.Id.cbEreignis), Logic, $"{nameof(SchmerzprotEditVL.SaveCommand)}.Enabled", (bool se, Spinner et) => { et.Enabled = se && Logic.PflegeberichtFS.Enabled; });
            // Visibility of the event spinner and its label follows PBEreignisFS.Visible.
            SetupViewVisibilityBinding(FindViewById<Spinner>(Resource.Id.cbEreignis), Logic, $"{nameof(SchmerzprotEditVL.PBEreignisFS)}.Visible", false);
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.lblEreignis), Logic, $"{nameof(SchmerzprotEditVL.PBEreignisFS)}.Visible", false);
            // The event comment uses the same two-binding AND as the event spinner.
            SetupSetterBinding(FindViewById<EditText>(Resource.Id.tbEreigniskomment), Logic, $"{nameof(SchmerzprotEditVL.PflegeberichtFS)}.Enabled", (bool pfs, EditText et) => { et.Enabled = pfs && Logic.SaveCommand.Enabled; });
            SetupSetterBinding(FindViewById<EditText>(Resource.Id.tbEreigniskomment), Logic, $"{nameof(SchmerzprotEditVL.SaveCommand)}.Enabled", (bool se, EditText et) => { et.Enabled = se && Logic.PflegeberichtFS.Enabled; });

            // The tab type spinner follows the plain save rule.
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbReiterType), Logic, $"{nameof(SchmerzprotEditVL.SaveCommand)}.Enabled");


        }

        /// <summary>
        /// Converters are static, so one instance of each is shared by every fragment of this type.
        /// DateTimeConverter is called with the parameter date or time to select which part is
        /// shown.
        /// </summary>
        private static Zendanix.Belmerel.Shared.DateTimeConverter _dateTimeCnv = new Zendanix.Belmerel.Shared.DateTimeConverter();
        private static Zendanix.Belmerel.Shared.DecimalToStringConverter _decimalCnv = new Zendanix.Belmerel.Shared.DecimalToStringConverter();
        private static Zendanix.Belmerel.Shared.IntToBoolConverter _intToBoolCnv = new Zendanix.Belmerel.Shared.IntToBoolConverter();
        private static Zendanix.Belmerel.Shared.IntToStringConverter _intToStringCnv = new Zendanix.Belmerel.Shared.IntToStringConverter();

        /// <summary>
        /// Converts a stored wound position in the 370 by 500 space back into margins that centre
        /// the label on that point. Multiplication comes before the integer division to keep
        /// precision. With a map width of 740, x = 92 and a label width of 40, LeftMargin = 740 *
        /// 92 / 370 - 40 / 2 = 184 - 20 = 164.
        /// </summary>
        private LinearLayout.LayoutParams GetWundMarginParams(Android.Widget.LinearLayout llwundmap, Android.Widget.TextView tv, int x, int y)
        {
            // Starting from a copy of the label's current parameters keeps its width and height.
            // The caller then assigns a new object rather than changing the old one in place.
            var param = new LinearLayout.LayoutParams(tv.LayoutParameters);
            param.LeftMargin = llwundmap.LayoutParameters.Width * x / 370 - tv.LayoutParameters.Width / 2;
            // Height uses 500 the same way. For a map height of 1000, y = 125 and a label height
            // of 30, TopMargin = 1000 * 125 / 500 - 15 = 235.
            param.TopMargin = llwundmap.LayoutParameters.Height * y / 500 - tv.LayoutParameters.Height / 2;
            return param;
        }


        //==============================================Methods======================
        void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            // Stores the picked date in SchmerzprotDate. The field text is not set here; it is
            // redrawn only when the binding on BO.SchmerzprotDatum reports a change.
            Logic.CurrentSCHMPROT.SchmerzprotDate = e.Date;
        }

        void OnTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            // Seconds are set to zero because the picker reports only hour and minute, so 14:05
            // becomes a TimeSpan of 14:05:00.
            Logic.CurrentSCHMPROT.SchmerzprotTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
        }


        void OnBisDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            // Sets the end date for the record. Like OnDateSet, it leaves the field text to the
            // GultigBis binding.
            Logic.CurrentSCHMPROT.GultigBisDate = e.Date;
        }

        void OnBisTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            // Stores the end time with seconds zeroed, as the start time handler does.
            Logic.CurrentSCHMPROT.GultigBisTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
        }




    }
}
