/*
 * Displays vital-sign measurements from VitalwerteVL in one of two ways: as a single list with all
 * measures per entry, or as an overview of twelve per-measure charts, each with its own list
 * beneath. OnCreateRootView finds the buttons and puts a chart built in code into each chart host.
 * OnCreateBindings then ties visibility, button colours, lists and toolbar commands to the logic
 * and subscribes to the per-measure collections. A click only flips a flag on the logic, and a
 * collection change rebuilds a chart through its Refresh method only while that measure's flag is
 * on. OnNavigatedFrom removes those subscriptions again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

using Zendanix.Belmerel.Android;
using Zendanix.Belmerel.Shared;

using Com.Syncfusion.Charts;

using DORRIVIK.Droid.PlatformHelpers;
using DORRIVIK.Shared;
using DORRIVIK.Shared.Misc;
using DORRIVIK.Shared.VL;

using Java.IO;


namespace DORRIVIK.Droid
{
    /// <summary>
    /// The activity attribute exposes the class to Android as a non-launcher entry, and
    /// ViewRegistration files it under the key VITALWERTE for every device form and platform.
    /// AdjustPan pans the window when the soft keyboard opens, for example for the search field,
    /// instead of resizing the layout. StateUnchanged leaves the keyboard in whatever state it had
    /// on entry.
    /// </summary>
    [Activity(Label = "DORRIVIKDroid.App", Icon = "@drawable/applogo_icon", MainLauncher = false, WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateUnchanged)]
    [ViewRegistration("VITALWERTE", DeviceFormEnum.All, DevicePlatformEnum.All)]
    public class VitalwerteFragment : DORRIVIKFragmentBase
    {
        /// <summary>
        /// This fragment is driven by VitalwerteVL. The Logic property below casts the base logic
        /// to that type.
        /// </summary>
        protected override ViewLogicBase CreateViewLogic()
        {
            // A fresh VitalwerteVL is returned on each call. The Logic property below casts
            // base.Logic to this type, so if the base class hands out the object made here, any
            // other return type would make every Logic access throw.
            return new VitalwerteVL();
        }

        /// <summary>
        /// The direct cast throws InvalidCastException, rather than returning null, when base.Logic
        /// is of another type. A null base.Logic passes through as null, and the first member
        /// access on it would then throw.
        /// </summary>
        protected VitalwerteVL Logic
        {
            get { return (VitalwerteVL)base.Logic; }
        }

        #region Controls
        /// <summary>
        /// The two mode buttons are kept as fields because OnCreateRootView attaches their click
        /// handlers and OnCreateBindings later attaches colour bindings to the same objects.
        /// </summary>
        private Button _overviewButton;
        private Button _listviewButton;
        /// <summary>
        /// One chart per measure, built in OnCreateRootView and kept for the life of the root view.
        /// Each Refresh method replaces the axes and the series on this same chart object, so these
        /// fields must be set before a collection change can reach a Refresh method.
        /// </summary>
        private SfChart pulse_chart;
        private SfChart temp_chart;
        private SfChart blutdruck_chart;
        private SfChart blutzucker_chart;
        private SfChart gewicht_chart;
        private SfChart bmi_chart;
        private SfChart grosse_chart;
        private SfChart atemfreq_chart;
        private SfChart o2_chart;
        private SfChart kniehohe_chart;
        private SfChart quickwert_chart;
        private SfChart custom_chart;
        /// <summary>
        /// One toggle per measure. Its click inverts the matching On flag on the logic, and a
        /// setter binding in OnCreateBindings recolours it from that flag.
        /// </summary>
        private Button pulseButton;
        private Button temperaturButton;
        private Button blutdruckButton;
        private Button blutzuckerButton;
        private Button gewichtButton;
        private Button bMIButton;
        private Button grosseButton;
        private Button atemfreqButton;
        private Button o2Button;
        private Button kniehoheButton;
        private Button quickwertButton;
        private Button customButton;
        #endregion

        #region Converter
        /// <summary>
        /// The converters are static, so one instance of each is shared by all instances of this
        /// fragment and by every row rendered. _dateTimeCnv formats row dates and takes the
        /// parameter date or time in the chart lists. _colorCnv turns a tag colour value into an
        /// Android colour.
        /// </summary>
        private static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
        private static SolidColorConverter _colorCnv = new SolidColorConverter();
        private static UpdateRightConverter _updateRightCnv = new UpdateRightConverter();
        #endregion

        #region onCreate
        /// <summary>
        /// Finds every button and chart host in the inflated layout. A missing id in the layout
        /// would throw at the subscription or AddView that follows the lookup.
        /// </summary>
        protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
        {
            // Inflating with a null parent means the layout parameters declared on the root
            // element of VitalwerteView are not turned into LayoutParams here. The view is
            // returned for the caller to place.
            var view = inflater.Inflate(Resource.Layout.VitalwerteView, null);

            // The lookups go through the freshly inflated view, not the fragment's FindViewById,
            // because this view has not been returned yet. FindViewById returns null for an id
            // that is not in this layout.
            _overviewButton = view.FindViewById<Button>(Resource.Id.overviewButton);
            // Method groups are attached to the button objects of this inflation, so the same
            // handler method serves whenever the root view is built.
            _overviewButton.Click += _overviewButton_Click;

            _listviewButton = view.FindViewById<Button>(Resource.Id.listviewButton);
            _listviewButton.Click += _listviewButton_Click;

            // Each of the twelve measure buttons follows the same two steps: look it up by id,
            // then attach a handler that does nothing but invert the matching flag on the logic.
            pulseButton = view.FindViewById<Button>(Resource.Id.pulse_btn);
            pulseButton.Click += PulseButton_Click;

            temperaturButton = view.FindViewById<Button>(Resource.Id.temperatur_btn);
            temperaturButton.Click += TemperaturButton_Click;

            blutdruckButton = view.FindViewById<Button>(Resource.Id.blutdruck_btn);
            blutdruckButton.Click += BlutdruckButton_Click;

            blutzuckerButton = view.FindViewById<Button>(Resource.Id.blutzucker_btn);
            blutzuckerButton.Click += BlutzuckerButton_Click;

            gewichtButton = view.FindViewById<Button>(Resource.Id.gewicht_btn);
            gewichtButton.Click += GewichtButton_Click;

            bMIButton = view.FindViewById<Button>(Resource.Id.bmi_btn);
            bMIButton.Click += BMIButton_Click;

            grosseButton = view.FindViewById<Button>(Resource.Id.grosse_btn);
            grosseButton.Click += GrosseButton_Click;

            atemfreqButton = view.FindViewById<Button>(Resource.Id.atemfreq_btn);
            atemfreqButton.Click += AtemfreqButton_Click;

            o2Button = view.FindViewById<Button>(Resource.Id.o2_btn);
            o2Button.Click += O2Button_Click;

            kniehoheButton = view.FindViewById<Button>(Resource.Id.kniehohe_btn);
            kniehoheButton.Click += KniehoheButton_Click;

            quickwertButton = view.FindViewById<Button>(Resource.Id.quickwert_btn);
            quickwertButton.Click += QuickwertButton_Click;

            customButton = view.FindViewById<Button>(Resource.Id.custom_btn);
            customButton.Click += CustomButton_Click;

            #region Charts
            // Each chart is added into its RelativeLayout host. The visibility bindings later
            // target the host, not the chart.
            pulse_chart = CreateChart();
            // The chart host is a RelativeLayout in the layout file, while the chart itself exists
            // only in code. The host id shares the base name of the chart field; for example, both
            // are called pulse_chart.
            var pulse_layout = view.FindViewById<RelativeLayout>(Resource.Id.pulse_chart);
            // AddView without layout parameters lets the RelativeLayout supply its default
            // parameters for the child, so the chart's size follows the host's rules for its
            // children.
            pulse_layout.AddView(pulse_chart);

            temp_chart = CreateChart();
            // The field is named temp_chart while the host id is temperatur_chart.
            // RefreshTemperaturChart draws into the field, so renaming one of them does not touch
            // the other.
            var temperatur_layout = view.FindViewById<RelativeLayout>(Resource.Id.temperatur_chart);
            temperatur_layout.AddView(temp_chart);

            blutdruck_chart = CreateChart();
            // Blood pressure gets the same empty chart as the other measures. Its range column
            // series is chosen only when RefreshBlutDruckChart runs.
            var blutdruck_layout = view.FindViewById<RelativeLayout>(Resource.Id.blutdruck_chart);
            blutdruck_layout.AddView(blutdruck_chart);

            blutzucker_chart = CreateChart();
            var blutzucker_layout = view.FindViewById<RelativeLayout>(Resource.Id.blutzucker_chart);
            blutzucker_layout.AddView(blutzucker_chart);

            gewicht_chart = CreateChart();
            var gewicht_layout = view.FindViewById<RelativeLayout>(Resource.Id.gewicht_chart);
            gewicht_layout.AddView(gewicht_chart);

            bmi_chart = CreateChart();
            var bmi_layout = view.FindViewById<RelativeLayout>(Resource.Id.bmi_chart);
            bmi_layout.AddView(bmi_chart);

            grosse_chart = CreateChart();
            var grosse_layout = view.FindViewById<RelativeLayout>(Resource.Id.grosse_chart);
            grosse_layout.AddView(grosse_chart);

            atemfreq_chart = CreateChart();
            var atemfreq_layout = view.FindViewById<RelativeLayout>(Resource.Id.atemfreq_chart);
            atemfreq_layout.AddView(atemfreq_chart);

            o2_chart = CreateChart();
            var o2_layout = view.FindViewById<RelativeLayout>(Resource.Id.o2_chart);
            o2_layout.AddView(o2_chart);

            kniehohe_chart = CreateChart();
            var kniehohe_layout = view.FindViewById<RelativeLayout>(Resource.Id.kniehohe_chart);
            kniehohe_layout.AddView(kniehohe_chart);

            quickwert_chart = CreateChart();
            var quickwert_layout = view.FindViewById<RelativeLayout>(Resource.Id.quickwert_chart);
            quickwert_layout.AddView(quickwert_chart);

            custom_chart = CreateChart();
            // The custom host is the twelfth and last, in the same order as the buttons above. At
            // this point none of the twelve charts has axes or a series.
            var custom_layout = view.FindViewById<RelativeLayout>(Resource.Id.custom_chart);
            custom_layout.AddView(custom_chart);
            #endregion

            // Every chart is still empty when the view is returned. A chart is first drawn only
            // when its per-measure collection raises a change while its toggle is on.
            return view;
        }

        /// <summary>
        /// Each measure button flips its own toggle. The visibility bindings below show or hide the
        /// matching chart and list, and the setter bindings recolour the button.
        /// </summary>
        private void CustomButton_Click(object sender, EventArgs e)
        {
            // Reads the flag and writes its inverse, so two quick taps end where they began. The
            // custom chart is not rebuilt here; a rebuild waits for the next change in
            // CustomVitalwerteList.
            Logic.CustomOn = !Logic.CustomOn;
        }

        private void QuickwertButton_Click(object sender, EventArgs e)
        {
            // Flipping QuickwertOn shows or hides the quickwert host and list together and
            // recolours this button, all through the bindings set up in OnCreateBindings.
            Logic.QuickwertOn = !Logic.QuickwertOn;
        }

        private void KniehoheButton_Click(object sender, EventArgs e)
        {
            // The click does no chart work. If KniehoheOn turns true while KniehoheVitalwerteList
            // stays unchanged, the host shows what the chart held after its last rebuild, or an
            // empty chart if it has never been rebuilt.
            Logic.KniehoheOn = !Logic.KniehoheOn;
        }

        private void O2Button_Click(object sender, EventArgs e)
        {
            // O2On drives three views at once: the O2 chart host, the O2 list and the background
            // colour of this button.
            Logic.O2On = !Logic.O2On;
        }

        private void AtemfreqButton_Click(object sender, EventArgs e)
        {
            // AtemfreqOn is read again by AtemfreqVitalwerteList_CollectionChanged, which uses it
            // to decide whether a change rebuilds the chart.
            Logic.AtemfreqOn = !Logic.AtemfreqOn;
        }

        private void GrosseButton_Click(object sender, EventArgs e)
        {
            // GrosseOn gates both visibility and redraw. When it is false, the host and list are
            // hidden and changes to GrosseVitalwerteList skip RefreshGrosseChart.
            Logic.GrosseOn = !Logic.GrosseOn;
        }

        private void BMIButton_Click(object sender, EventArgs e)
        {
            // The flag for this button is BMIOn. The list it reveals is bound to
            // BMIVitalwerteList, and its rows are rendered by RenderBMIItem.
            Logic.BMIOn = !Logic.BMIOn;
        }

        private void GewichtButton_Click(object sender, EventArgs e)
        {
            Logic.GewichtOn = !Logic.GewichtOn;
        }

        private void BlutzuckerButton_Click(object sender, EventArgs e)
        {
            // The property is spelled BlutZuckerOn with a capital Z, and the string bindings in
            // OnCreateBindings use that exact spelling. Renaming it means changing both the
            // property and those strings.
            Logic.BlutZuckerOn = !Logic.BlutZuckerOn;
        }

        private void BlutdruckButton_Click(object sender, EventArgs e)
        {
            // As with BlutZuckerOn, the binding strings in OnCreateBindings name BlutDruckOn
            // literally, so the compiler does not catch a mismatch between this property and those
            // strings.
            Logic.BlutDruckOn = !Logic.BlutDruckOn;
        }

        private void TemperaturButton_Click(object sender, EventArgs e)
        {
            Logic.TemperaturOn = !Logic.TemperaturOn;
        }

        private void PulseButton_Click(object sender, EventArgs e)
        {
            // The flag is PulsOn, not PulseOn, although the button, chart and render method names
            // use pulse.
            Logic.PulsOn = !Logic.PulsOn;
        }

        /// <summary>
        /// The view-mode buttons only ever set their flag to true. Switching off the other mode is
        /// left to the logic, since the two buttons are bound to separate flags.
        /// </summary>
        private void _listviewButton_Click(object sender, EventArgs e)
        {
            // Assigning true when ListviewOn is already true leaves the visible state as it is, so
            // a second tap on the active mode button changes nothing here.
            Logic.ListviewOn = true;
        }

        private void _overviewButton_Click(object sender, EventArgs e)
        {
            // OverviewOn controls the chartWrapper view as a whole. The per-measure flags keep
            // their values while the overview is hidden and take effect again when it returns.
            Logic.OverviewOn = true;
        }
        #endregion

        #region Customize
        /// <summary>
        /// Applies customisable texts to the no-data message and the search panel. The last
        /// argument is the default text.
        /// </summary>
        protected override void OnCustomizeControls()
        {
            // The base customisation runs first, so the two elements below are adjusted after
            // whatever the base class applies.
            base.OnCustomizeControls();

            // FindViewById here is the fragment's own lookup, which relies on the root view made
            // by OnCreateRootView. Global_NoData is the text key for the no-data message.
            UICustMgr.CustomizeElement(
                this,
                FindViewById<View>(Resource.Id.VitalwerteNoDataMessage),
                "Global_NoData",
                "(no data available)"
                );

            // The search panel gets its label through the key Global_Search, with Search: as the
            // fallback.
            UICustMgr.CustomizeElement(
                this,
                FindViewById<View>(Resource.Id.FullTextSearchPanel),
                "Global_Search",
                "Search:"
                );
        }
        #endregion

        #region Bindings

        protected override void OnCreateBindings()
        {
            // The base bindings are set up before any of this fragment's own bindings.
            base.OnCreateBindings();

            //
            // Activity indicator
            //
            SetupViewVisibilityBinding<bool>(
                FindViewById<ProgressBar>(Resource.Id.ViewProgress), Logic
                , "LongActionInProgress"
                , Android.Views.ViewStates.Visible
                , Android.Views.ViewStates.Gone
                );


            //
            // Toolbar
            //
            SetupButtonBinding(FindViewById<Button>(Resource.Id.RefreshButton), Logic.RefreshCommand, false);
            // Refresh, add and external documents bind straight to commands on the logic and pass
            // no command parameter. The row buttons, by contrast, pass an entry's GlobalID.
            SetupButtonBinding(FindViewById<Button>(Resource.Id.AddButton), Logic.AddCommand, false);
            // ExtDokumenteCommand is bound like the other two toolbar commands, with false as the
            // last argument.
            SetupButtonBinding(FindViewById<Button>(Resource.Id.ExtDocButton), Logic.ExtDokumenteCommand, false);

            //
            // Search and Message
            //
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.toolbar_search_text), Logic, "FullTextSearch");

            // Light background marks an active toggle, dark an inactive one. The same rule is used
            // for every toggle button below.
            SetupSetterBinding(_overviewButton, Logic, "OverviewOn", new Action<bool, Button>((bool value, Button btn) =>
            {
                // The setter is called with the bound flag and the button. GetColor with a null
                // theme reads the colour resource without theme attributes, so a toggle can only
                // take one of the two toolbar colours.
                if (value) { btn.SetBackgroundColor(Resources.GetColor(Resource.Color.toolbarLightBackground, null)); }
                else { btn.SetBackgroundColor(Resources.GetColor(Resource.Color.toolbarDarkBackground, null)); }
            }));

            // Each mode button reflects only its own flag, so its colour says nothing about the
            // other mode's flag.
            SetupSetterBinding(_listviewButton, Logic, "ListviewOn", new Action<bool, Button>((bool value, Button btn) =>
            {
                if (value) { btn.SetBackgroundColor(Resources.GetColor(Resource.Color.toolbarLightBackground, null)); }
                else { btn.SetBackgroundColor(Resources.GetColor(Resource.Color.toolbarDarkBackground, null)); }
            }));

            // A measure button is light while its chart host and list are visible, because the
            // colour and both visibilities are read from the same PulsOn flag.
            SetupSetterBinding(pulseButton, Logic, "PulsOn", new Action<bool, Button>((val, v) =>
                {
                    if (val) { v.SetBackgroundColor(Resources.GetColor(Resource.Color.toolbarLightBackground, null)); }
                    else { v.SetBackgroundColor(Resources.GetColor(Resource.Color.toolbarDarkBackground, null)); }
                }));

            // The property name TemperaturOn is given as a string, so it must match the logic's
            // property exactly for the colour to follow the toggle.
            SetupSetterBinding(temperaturButton, Logic, "TemperaturOn", new Action<bool, Button>((val, v) =>
            {
                if (val) { v.SetBackgroundColor(Resources.GetColor(Resource.Color.toolbarLightBackground, null)); }
                else { v.SetBackgroundColor(Resources.GetColor(Resource.Color.toolbarDarkBackground, null)); }
            }));

            SetupSetterBinding(blutdruckButton, Logic, "BlutDruckOn", new Action<bool, Button>((val, v) =>
            {
                if (val) { v.SetBackgroundColor(Resources.GetColor(Resource.Color.toolbarLightBackground, null)); }
                else { v.SetBackgroundColor(Resources.GetColor(Resource.Color.toolbarDarkBackground, null)); }
            }));

            SetupSetterBinding(blutzuckerButton, Logic, "BlutZuckerOn", new Action<bool, Button>((val, v) =>
            {
                if (val) { v.SetBackgroundColor(Resources.GetColor(Resource.Color.toolbarLightBackground, null)); }
                else { v.SetBackgroundColor(Resources.GetColor(Resource.Color.toolbarDarkBackground, null)); }
            }));

            SetupSetterBinding(gewichtButton, Logic, "GewichtOn", new Action<bool, Button>((val, v) =>
            {
                if (val) { v.SetBackgroundColor(Resources.GetColor(Resource.Color.toolbarLightBackground, null)); }
                else { v.SetBackgroundColor(Resources.GetColor(Resource.Color.toolbarDarkBackground, null)); }
            }));

            SetupSetterBinding(bMIButton, Logic, "BMIOn", new Action<bool, Button>((val, v) =>
            {
                if (val) { v.SetBackgroundColor(Resources.GetColor(Resource.Color.toolbarLightBackground, null)); }
                else { v.SetBackgroundColor(Resources.GetColor(Resource.Color.toolbarDarkBackground, null)); }
            }));

            SetupSetterBinding(grosseButton, Logic, "GrosseOn", new Action<bool, Button>((val, v) =>
            {
                if (val) { v.SetBackgroundColor(Resources.GetColor(Resource.Color.toolbarLightBackground, null)); }
                else { v.SetBackgroundColor(Resources.GetColor(Resource.Color.toolbarDarkBackground, null)); }
            }));

            // AtemfreqOn uses the same light-for-true, dark-for-false rule as every other toggle
            // in this method.
            SetupSetterBinding(atemfreqButton, Logic, "AtemfreqOn", new Action<bool, Button>((val, v) =>
            {
                if (val) { v.SetBackgroundColor(Resources.GetColor(Resource.Color.toolbarLightBackground, null)); }
                else { v.SetBackgroundColor(Resources.GetColor(Resource.Color.toolbarDarkBackground, null)); }
            }));

            SetupSetterBinding(o2Button, Logic, "O2On", new Action<bool, Button>((val, v) =>
            {
                if (val) { v.SetBackgroundColor(Resources.GetColor(Resource.Color.toolbarLightBackground, null)); }
                else { v.SetBackgroundColor(Resources.GetColor(Resource.Color.toolbarDarkBackground, null)); }
            }));

            SetupSetterBinding(kniehoheButton, Logic, "KniehoheOn", new Action<bool, Button>((val, v) =>
            {
                if (val) { v.SetBackgroundColor(Resources.GetColor(Resource.Color.toolbarLightBackground, null)); }
                else { v.SetBackgroundColor(Resources.GetColor(Resource.Color.toolbarDarkBackground, null)); }
            }));

            SetupSetterBinding(quickwertButton, Logic, "QuickwertOn", new Action<bool, Button>((val, v) =>
            {
                if (val) { v.SetBackgroundColor(Resources.GetColor(Resource.Color.toolbarLightBackground, null)); }
                else { v.SetBackgroundColor(Resources.GetColor(Resource.Color.toolbarDarkBackground, null)); }
            }));

            // The custom toggle is the last of the twelve measure colour bindings. Each one
            // repeats the same lambda, so a change to the colour rule has to be made in every
            // copy.
            SetupSetterBinding(customButton, Logic, "CustomOn", new Action<bool, Button>((val, v) =>
            {
                if (val) { v.SetBackgroundColor(Resources.GetColor(Resource.Color.toolbarLightBackground, null)); }
                else { v.SetBackgroundColor(Resources.GetColor(Resource.Color.toolbarDarkBackground, null)); }
            }));


            // The main list is bound to FilteredVitalwerteList, so the search text in
            // FullTextSearch narrows it. Selection is tracked in CurrentVW.
            SetupListViewBinding(
                FindViewById<ListView>(Resource.Id.VitalwerteList), Logic.FilteredVitalwerteList
                , RenderVWItem
                , Logic, "CurrentVW", false);

            // The list and the chart area are bound to separate flags, ListviewOn and OverviewOn.
            SetupViewVisibilityBinding<bool>(FindViewById<ListView>(Resource.Id.VitalwerteList), Logic, "ListviewOn");
            // When OverviewOn is false, the chartWrapper view and everything inside it are hidden,
            // whatever values the twelve measure flags hold.
            SetupViewVisibilityBinding<bool>(FindViewById<View>(Resource.Id.chartWrapper), Logic, "OverviewOn");

            // The per-measure lists pass null as the selection property, so tapping a row here
            // does not change CurrentVW.
            SetupListViewBinding(FindViewById<ListView>(Resource.Id.pulse), Logic.PulsVitalwerteList
                , RenderPulseItem
                , Logic, null, false);

            // Every per-measure list has its own render method. The list and the method must
            // match, because each renderer binds the texts of one measure only.
            SetupListViewBinding(FindViewById<ListView>(Resource.Id.temperatur), Logic.TemperaturVitalwerteList
                , RenderTempItem
                , Logic, null, false);

            // The blood pressure list uses RenderBlutDruckItem, which fills the shared row with
            // Item.BlutdruckText2, Item.BlutdruckText3 and Item.BlutdruckWarning.
            SetupListViewBinding(FindViewById<ListView>(Resource.Id.blutdruck), Logic.BlutDruckVitalwerteList
                , RenderBlutDruckItem
                , Logic, null, false);

            SetupListViewBinding(FindViewById<ListView>(Resource.Id.blutzucker), Logic.BlutZuckerVitalwerteList
                , RenderBlutZuckerItem
                , Logic, null, false);

            SetupListViewBinding(FindViewById<ListView>(Resource.Id.gewicht), Logic.GewichtVitalwerteList
                , RenderGewichtItem
                , Logic, null, false);

            // The BMI list pairs BMIVitalwerteList with RenderBMIItem, which fills two text lines
            // instead of three.
            SetupListViewBinding(FindViewById<ListView>(Resource.Id.bmi), Logic.BMIVitalwerteList
                , RenderBMIItem
                , Logic, null, false);

            SetupListViewBinding(FindViewById<ListView>(Resource.Id.grosse), Logic.GrosseVitalwerteList
                , RenderGrosseItem
                , Logic, null, false);

            SetupListViewBinding(FindViewById<ListView>(Resource.Id.atemfreq), Logic.AtemfreqVitalwerteList
                , RenderAtemfreqItem
                , Logic, null, false);

            SetupListViewBinding(FindViewById<ListView>(Resource.Id.o2), Logic.O2VitalwerteList
                , RenderO2Item
                , Logic, null, false);

            SetupListViewBinding(FindViewById<ListView>(Resource.Id.kniehohe), Logic.KniehoheVitalwerteList
                , RenderKniehoheItem
                , Logic, null, false);

            SetupListViewBinding(FindViewById<ListView>(Resource.Id.quickwert), Logic.QuickwertVitalwerteList
                , RenderQuickwertItem
                , Logic, null, false);

            // The custom list closes the twelve list bindings. Like the others, it passes Logic as
            // source and false as the last argument.
            SetupListViewBinding(FindViewById<ListView>(Resource.Id.custom), Logic.CustomVitalwerteList
                , RenderCustomItem
                , Logic, null, false);

            // Chart and list of one measure share a single toggle, so they always appear and
            // disappear together.
            SetupViewVisibilityBinding<bool>(FindViewById<RelativeLayout>(Resource.Id.pulse_chart), Logic, "PulsOn");
            // The pulse list and its chart host are separate views bound to the same flag, so
            // moving one of them in the layout does not break their shared visibility.
            SetupViewVisibilityBinding<bool>(FindViewById<ListView>(Resource.Id.pulse), Logic, "PulsOn");

            SetupViewVisibilityBinding<bool>(FindViewById<RelativeLayout>(Resource.Id.temperatur_chart), Logic, "TemperaturOn");
            // Temperature follows the same pairing: the temperatur_chart host and the temperatur
            // list both read TemperaturOn.
            SetupViewVisibilityBinding<bool>(FindViewById<ListView>(Resource.Id.temperatur), Logic, "TemperaturOn");

            SetupViewVisibilityBinding<bool>(FindViewById<RelativeLayout>(Resource.Id.blutdruck_chart), Logic, "BlutDruckOn");
            SetupViewVisibilityBinding<bool>(FindViewById<ListView>(Resource.Id.blutdruck), Logic, "BlutDruckOn");

            SetupViewVisibilityBinding<bool>(FindViewById<RelativeLayout>(Resource.Id.blutzucker_chart), Logic, "BlutZuckerOn");
            SetupViewVisibilityBinding<bool>(FindViewById<ListView>(Resource.Id.blutzucker), Logic, "BlutZuckerOn");

            SetupViewVisibilityBinding<bool>(FindViewById<RelativeLayout>(Resource.Id.gewicht_chart), Logic, "GewichtOn");
            SetupViewVisibilityBinding<bool>(FindViewById<ListView>(Resource.Id.gewicht), Logic, "GewichtOn");

            SetupViewVisibilityBinding<bool>(FindViewById<RelativeLayout>(Resource.Id.bmi_chart), Logic, "BMIOn");
            SetupViewVisibilityBinding<bool>(FindViewById<ListView>(Resource.Id.bmi), Logic, "BMIOn");

            SetupViewVisibilityBinding<bool>(FindViewById<RelativeLayout>(Resource.Id.grosse_chart), Logic, "GrosseOn");
            SetupViewVisibilityBinding<bool>(FindViewById<ListView>(Resource.Id.grosse), Logic, "GrosseOn");

            SetupViewVisibilityBinding<bool>(FindViewById<RelativeLayout>(Resource.Id.atemfreq_chart), Logic, "AtemfreqOn");
            SetupViewVisibilityBinding<bool>(FindViewById<ListView>(Resource.Id.atemfreq), Logic, "AtemfreqOn");

            SetupViewVisibilityBinding<bool>(FindViewById<RelativeLayout>(Resource.Id.o2_chart), Logic, "O2On");
            SetupViewVisibilityBinding<bool>(FindViewById<ListView>(Resource.Id.o2), Logic, "O2On");

            SetupViewVisibilityBinding<bool>(FindViewById<RelativeLayout>(Resource.Id.kniehohe_chart), Logic, "KniehoheOn");
            SetupViewVisibilityBinding<bool>(FindViewById<ListView>(Resource.Id.kniehohe), Logic, "KniehoheOn");

            SetupViewVisibilityBinding<bool>(FindViewById<RelativeLayout>(Resource.Id.quickwert_chart), Logic, "QuickwertOn");
            SetupViewVisibilityBinding<bool>(FindViewById<ListView>(Resource.Id.quickwert), Logic, "QuickwertOn");

            SetupViewVisibilityBinding<bool>(FindViewById<RelativeLayout>(Resource.Id.custom_chart), Logic, "CustomOn");
            SetupViewVisibilityBinding<bool>(FindViewById<ListView>(Resource.Id.custom), Logic, "CustomOn");

            // Charts are redrawn only in response to changes in these per-measure collections.
            // Each handler checks its own toggle first. These subscriptions are removed again in
            // OnNavigatedFrom, so the logic does not keep calling into a fragment that has left.
            Logic.PulsVitalwerteList.CollectionChanged += PulsVitalwerteList_CollectionChanged;
            // Method groups are used so that the -= in OnNavigatedFrom builds equal delegates and
            // removes exactly these handlers. Each handler runs on whichever thread raises
            // CollectionChanged.
            Logic.TemperaturVitalwerteList.CollectionChanged += TemperaturVitalwerteList_CollectionChanged;
            Logic.BlutDruckVitalwerteList.CollectionChanged += BlutDruckVitalwerteList_CollectionChanged;
            Logic.BlutZuckerVitalwerteList.CollectionChanged += BlutZuckerVitalwerteList_CollectionChanged;
            Logic.GewichtVitalwerteList.CollectionChanged += GewichtVitalwerteList_CollectionChanged;
            Logic.BMIVitalwerteList.CollectionChanged += BMIVitalwerteList_CollectionChanged;
            Logic.GrosseVitalwerteList.CollectionChanged += GrosseVitalwerteList_CollectionChanged;
            Logic.AtemfreqVitalwerteList.CollectionChanged += AtemfreqVitalwerteList_CollectionChanged;
            Logic.O2VitalwerteList.CollectionChanged += O2VitalwerteList_CollectionChanged;
            Logic.KniehoheVitalwerteList.CollectionChanged += KniehoheVitalwerteList_CollectionChanged;
            Logic.QuickwertVitalwerteList.CollectionChanged += QuickwertVitalwerteList_CollectionChanged;
            // Every collection subscribed here has its matching removal in OnNavigatedFrom, listed
            // in the same order.
            Logic.CustomVitalwerteList.CollectionChanged += CustomVitalwerteList_CollectionChanged;

            // The no-data message follows the count of the unfiltered VitalwerteList. It stays
            // hidden when a search filters every row out.
            SetupSetterBinding(FindViewById<View>(Resource.Id.VitalwerteNoDataMessage), Logic.VitalwerteList, "Count"
                , new Action<int, View>((value, v) => { v.Visibility = value == 0 ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone; }));

            // This placeholder is tied to the list mode itself, not to the count of entries.
            SetupSetterBinding(FindViewById<View>(Resource.Id.VitalwerteList_noData), Logic, "ListviewOn"
                , new Action<bool, View>((value, v) => { v.Visibility = value ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone; }));

        }
        #endregion

        #region Events
        /// <summary>
        /// Unsubscribes every handler added in OnCreateBindings. The two lists of handlers must
        /// stay in step, or a handler would outlive the view.
        /// </summary>
        protected override void OnNavigatedFrom(NavigationEventArgs args)
        {
            // The base navigation handling runs before the collection handlers are detached.
            base.OnNavigatedFrom(args);

            // Removing a handler that is not attached leaves the event unchanged, so these lines
            // work even if the subscriptions were never made. They do need Logic and each of its
            // lists to be non-null.
            Logic.PulsVitalwerteList.CollectionChanged -= PulsVitalwerteList_CollectionChanged;
            Logic.TemperaturVitalwerteList.CollectionChanged -= TemperaturVitalwerteList_CollectionChanged;
            Logic.BlutDruckVitalwerteList.CollectionChanged -= BlutDruckVitalwerteList_CollectionChanged;
            Logic.BlutZuckerVitalwerteList.CollectionChanged -= BlutZuckerVitalwerteList_CollectionChanged;
            Logic.GewichtVitalwerteList.CollectionChanged -= GewichtVitalwerteList_CollectionChanged;
            Logic.BMIVitalwerteList.CollectionChanged -= BMIVitalwerteList_CollectionChanged;
            Logic.GrosseVitalwerteList.CollectionChanged -= GrosseVitalwerteList_CollectionChanged;
            Logic.AtemfreqVitalwerteList.CollectionChanged -= AtemfreqVitalwerteList_CollectionChanged;
            Logic.O2VitalwerteList.CollectionChanged -= O2VitalwerteList_CollectionChanged;
            Logic.KniehoheVitalwerteList.CollectionChanged -= KniehoheVitalwerteList_CollectionChanged;
            Logic.QuickwertVitalwerteList.CollectionChanged -= QuickwertVitalwerteList_CollectionChanged;
            Logic.CustomVitalwerteList.CollectionChanged -= CustomVitalwerteList_CollectionChanged;
        }

        /// <summary>
        /// Skips the redraw while the custom chart is hidden. The chart is only updated on the next
        /// collection change after it is shown, not at the moment the toggle is switched.
        /// </summary>
        private void CustomVitalwerteList_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // The event arguments are not looked at. An add, remove, replace, move or reset each
            // leads to the same full rebuild from the current list contents.
            if (Logic.CustomOn)
            {
                RefreshCustomwertChart();
            }
        }

        private void QuickwertVitalwerteList_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Each raised change rebuilds the whole chart once. Entries added one by one therefore
            // cause one rebuild per entry while QuickwertOn is true.
            if (Logic.QuickwertOn)
            {
                RefreshQuickwertChart();
            }
        }

        private void KniehoheVitalwerteList_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // While KniehoheOn is false the change is dropped, and the chart keeps what its last
            // rebuild drew until a later change arrives with the flag on.
            if (Logic.KniehoheOn)
            {
                RefreshKniehoheChart();
            }
        }

        private void O2VitalwerteList_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // O2On is read when the change is raised, not when the handler was attached, so a
            // toggle flipped in between takes effect at once.
            if (Logic.O2On)
            {
                RefreshO2Chart();
            }
        }

        private void AtemfreqVitalwerteList_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (Logic.AtemfreqOn)
            {
                RefreshAtemfreqChart();
            }
        }

        private void GrosseVitalwerteList_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (Logic.GrosseOn)
            {
                RefreshGrosseChart();
            }
        }

        private void BMIVitalwerteList_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // The BMI chart is gated by BMIOn and fed from BMIVitalwerteList, the same flag and
            // list that the BMI button and BMI list use.
            if (Logic.BMIOn)
            {
                RefreshBMIChart();
            }
        }

        private void GewichtVitalwerteList_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (Logic.GewichtOn)
            {
                RefreshGewichtChart();
            }
        }

        private void BlutZuckerVitalwerteList_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (Logic.BlutZuckerOn)
            {
                RefreshBlutZuckerChart();
            }
        }

        private void BlutDruckVitalwerteList_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // A blood pressure change leads to RefreshBlutDruckChart, which builds a range column
            // series, unlike the scatter series used elsewhere.
            if (Logic.BlutDruckOn)
            {
                RefreshBlutDruckChart();
            }
        }

        private void TemperaturVitalwerteList_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // The temperature chart is rebuilt only while TemperaturOn is true, at the moment
            // TemperaturVitalwerteList raises its change.
            if (Logic.TemperaturOn)
            {
                RefreshTemperaturChart();
            }
        }

        /// <summary>
        /// Same rule as the other handlers: the chart is only rebuilt while its toggle is on.
        /// </summary>
        private void PulsVitalwerteList_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (Logic.PulsOn)
            {
                RefreshPulseChart();
            }
        }
        #endregion

        #region Charts
        /// <summary>
        /// Rebuilds the pulse chart from PulsVitalwerteList. It is called only from the list's
        /// change handler while PulsOn is true, so a hidden chart is not rebuilt.
        /// </summary>
        private void RefreshPulseChart()
        {
            // Create & define chart
            SfChart chart = pulse_chart;

            // A new PrimaryAxis replaces the axis from any earlier refresh, so the x range
            // reflects TimeRangeMin and TimeRangeMax as they stand at this call.
            chart.PrimaryAxis = CreateXAxis();
            // With a tick every 5 and round padding, pulse values from 62 to 97 give an axis from
            // 60 to 100.
            var yAxis = CreateYAxis();
            // An interval of 5 beats per minute per tick. Round padding widens the axis range out
            // to whole intervals.
            yAxis.Interval = 5;
            yAxis.RangePadding = NumericalPadding.Round;
            // The title is a unit label only. The plotted values are the Puls values exactly as
            // stored.
            yAxis.Title.Text = "1/min";
            chart.SecondaryAxis = yAxis;

            // Clear series in case of refresh
            chart.Series.Clear();

            // CreateScatterSeries supplies the shared colour, labels and marker size, so only the
            // data source and binding paths are set here.
            ScatterSeries scatterSeries = CreateScatterSeries();

            // Entries are plotted only when both the pulse value and the measurement date are set;
            // entries missing either are left out of the chart. An empty result gives an empty
            // chart with axes only.
            scatterSeries.ItemsSource = Logic.PulsVitalwerteList
                .Where(x => x.Item.BO.Puls.HasValue && x.Item.BO.MessungDatum.HasValue)
                .Select(x => new ChartDataPoint(x.Item.BO.MessungDatum.Value.ToJavaDate(), x.Item.BO.Puls.Value))
                .ToList<ChartDataPoint>();

            // ChartDataPoint exposes XValue and YValue, and the series reads these names through
            // the binding paths.
            scatterSeries.XBindingPath = "XValue";
            // ToList takes a snapshot at refresh time. Editing an entry's values later does not
            // move its point until the list raises another change.
            scatterSeries.YBindingPath = "YValue";

            // The translation is looked up on every refresh, so the title follows the current
            // language. The second argument is the fallback text used when no translation exists.
            chart.Title.Text = ((DORRIVIKApplication)BelmerelApplicationBase.Current).GetStringTranslation("VitalwerteEditView_Puls", "PulseXX");

            // Add series to chart
            chart.Series.Add(scatterSeries);
        }

        private void RefreshTemperaturChart()
        {

            // Create & define chart
            SfChart chart = temp_chart;

            chart.PrimaryAxis = CreateXAxis();
            // With 1-degree ticks and round padding, readings from 36.4 to 38.2 give an axis from
            // 36 to 39.
            var yAxis = CreateYAxis();
            // Ticks every 1 degree.
            yAxis.Interval = 1;
            yAxis.RangePadding = NumericalPadding.Round;
            yAxis.Title.Text = "˚C";

            chart.SecondaryAxis = yAxis;

            // Clear series in case of refresh
            chart.Series.Clear();

            ScatterSeries scatterSeries = CreateScatterSeries();

            // Points are placed by MessungDatum, while the list rows show VitalwerteDatum, so a
            // point's position and the date in its row can differ.
            scatterSeries.ItemsSource = Logic.TemperaturVitalwerteList
                .Where(x => x.Item.BO.Temperatur.HasValue && x.Item.BO.MessungDatum.HasValue)
                .Select(x => new ChartDataPoint(x.Item.BO.MessungDatum.Value.ToJavaDate(), x.Item.BO.Temperatur.Value))
                .ToList<ChartDataPoint>();

            scatterSeries.XBindingPath = "XValue";
            scatterSeries.YBindingPath = "YValue";

            // The title key is VitalwerteEditView_Temperatur, with Temperature as the fallback.
            chart.Title.Text = ((DORRIVIKApplication)BelmerelApplicationBase.Current).GetStringTranslation("VitalwerteEditView_Temperatur", "Temperature");

            // Add series to chart
            chart.Series.Add(scatterSeries);
        }

        /// <summary>
        /// Blood pressure is drawn as a range column per measurement, spanning from the diastolic
        /// to the systolic value, instead of as a scatter.
        /// </summary>
        private void RefreshBlutDruckChart()
        {
            // Create & define chart
            SfChart chart = blutdruck_chart;

            chart.PrimaryAxis = CreateXAxis();
            // With a tick every 10 mmHg and round padding, a diastolic value of 78 and a systolic
            // value of 142 give an axis from 70 to 150.
            var yAxis = CreateYAxis();
            // Ticks every 10 mmHg.
            yAxis.Interval = 10;
            yAxis.RangePadding = NumericalPadding.Round;
            yAxis.Title.Text = "mmHg";

            chart.SecondaryAxis = yAxis;

            // Clear series in case of refresh
            chart.Series.Clear();

            // This series is built here rather than by CreateScatterSeries, so its palette and
            // label settings are repeated in this method.
            RangeColumnSeries rangeClusteredColumnSeries = new RangeColumnSeries();
            rangeClusteredColumnSeries.ColorModel.ColorPalette = ChartColorPalette.Custom;
            // A custom palette with one entry gives every column the same colour.
            rangeClusteredColumnSeries.ColorModel.CustomColors = new List<Android.Graphics.Color>()
            {
                Resources.GetColor(Resource.Color.belmerel_blau, null),
            };
            // Each point is built from five arguments: date, systolic, systolic, diastolic,
            // diastolic. Low and High are bound by name below, so the column takes its ends from
            // those fields. For example, 130/85 gives one column between 85 and 130.
            rangeClusteredColumnSeries.ItemsSource = Logic.BlutDruckVitalwerteList
                .Where(x => x.Item.BO.BlutdruckSys.HasValue && x.Item.BO.BlutdruckDia.HasValue && x.Item.BO.MessungDatum.HasValue)
                .Select(x => new ChartDataPoint(x.Item.BO.MessungDatum.Value.ToJavaDate(), x.Item.BO.BlutdruckSys.Value, x.Item.BO.BlutdruckSys.Value, x.Item.BO.BlutdruckDia.Value, x.Item.BO.BlutdruckDia.Value))
                .ToList<ChartDataPoint>();

            // Value labels are shown on the columns in belmerel_blau on a
            // belmerel_rot_lightContrast background, while the scatter series set no label
            // background.
            rangeClusteredColumnSeries.DataMarker.ShowLabel = true;
            rangeClusteredColumnSeries.DataMarker.LabelStyle.TextColor = Resources.GetColor(Resource.Color.belmerel_blau, null);
            rangeClusteredColumnSeries.DataMarker.LabelStyle.BackgroundColor = Resources.GetColor(Resource.Color.belmerel_rot_lightContrast, null);
            rangeClusteredColumnSeries.XBindingPath = "XValue";
            // Low and High name the ChartDataPoint properties the range series reads, in the same
            // way as XBindingPath.
            rangeClusteredColumnSeries.Low = "Low";
            // Low and High only pick the right ends together with the argument order of the
            // five-argument ChartDataPoint constructor above. Changing one without the other makes
            // the columns read other values.
            rangeClusteredColumnSeries.High = "High";

            chart.Title.Text = ((DORRIVIKApplication)BelmerelApplicationBase.Current).GetStringTranslation("VitalwerteEditView_Blutdruck", "Blutdruck");

            // Add series to chart
            chart.Series.Add(rangeClusteredColumnSeries);
        }

        /// <summary>
        /// Plots Blutzucker against MessungDatum with 1-unit ticks and mmol/l as the axis title,
        /// for example an axis from 5 to 9 for values between 5.4 and 8.7.
        /// </summary>
        private void RefreshBlutZuckerChart()
        {
            // Create & define chart
            SfChart chart = blutzucker_chart;

            chart.PrimaryAxis = CreateXAxis();
            var yAxis = CreateYAxis();
            yAxis.Interval = 1;
            yAxis.RangePadding = NumericalPadding.Round;
            yAxis.Title.Text = "mmol/l";

            chart.SecondaryAxis = yAxis;

            // Clear series in case of refresh
            chart.Series.Clear();

            ScatterSeries scatterSeries = CreateScatterSeries();

            // An entry with a Blutzucker value but no MessungDatum is missing from the chart, but
            // it stays in BlutZuckerVitalwerteList and so in the list under the chart.
            scatterSeries.ItemsSource = Logic.BlutZuckerVitalwerteList
                .Where(x => x.Item.BO.Blutzucker.HasValue && x.Item.BO.MessungDatum.HasValue)
                .Select(x => new ChartDataPoint(x.Item.BO.MessungDatum.Value.ToJavaDate(), x.Item.BO.Blutzucker.Value))
                .ToList<ChartDataPoint>();

            scatterSeries.XBindingPath = "XValue";
            scatterSeries.YBindingPath = "YValue";

            chart.Title.Text = ((DORRIVIKApplication)BelmerelApplicationBase.Current).GetStringTranslation("VitalwerteEditView_Blutzucker", "Bloodsugar");

            // Add series to chart
            chart.Series.Add(scatterSeries);
        }

        /// <summary>
        /// Same scatter pattern for Gewicht with 1-unit ticks: weights from 70.2 to 74.8 give an
        /// axis from 70 to 75.
        /// </summary>
        private void RefreshGewichtChart()
        {
            // Create & define chart
            SfChart chart = gewicht_chart;

            chart.PrimaryAxis = CreateXAxis();
            var yAxis = CreateYAxis();
            yAxis.Interval = 1;
            yAxis.RangePadding = NumericalPadding.Round;
            yAxis.Title.Text = "Kg";

            chart.SecondaryAxis = yAxis;

            // Clear series in case of refresh
            chart.Series.Clear();

            ScatterSeries scatterSeries = CreateScatterSeries();

            // Gewicht is read from the stored entry's business object, and entries without a
            // weight or a measurement date are left out.
            scatterSeries.ItemsSource = Logic.GewichtVitalwerteList
                .Where(x => x.Item.BO.Gewicht.HasValue && x.Item.BO.MessungDatum.HasValue)
                .Select(x => new ChartDataPoint(x.Item.BO.MessungDatum.Value.ToJavaDate(), x.Item.BO.Gewicht.Value))
                .ToList<ChartDataPoint>();

            scatterSeries.XBindingPath = "XValue";
            scatterSeries.YBindingPath = "YValue";

            chart.Title.Text = ((DORRIVIKApplication)BelmerelApplicationBase.Current).GetStringTranslation("VitalwerteEditView_Gewicht", "Weight");

            // Add series to chart
            chart.Series.Add(scatterSeries);
        }

        /// <summary>
        /// BMI is read from the adapter (x.BMI), not from the stored business object, because it is
        /// a derived value. Its axis title is left empty.
        /// </summary>
        private void RefreshBMIChart()
        {
            // Create & define chart
            SfChart chart = bmi_chart;

            chart.PrimaryAxis = CreateXAxis();
            var yAxis = CreateYAxis();
            yAxis.Interval = 1;
            yAxis.RangePadding = NumericalPadding.Round;
            // An empty string leaves the BMI y axis without a visible unit label.
            yAxis.Title.Text = "";

            chart.SecondaryAxis = yAxis;

            // Clear series in case of refresh
            chart.Series.Clear();

            ScatterSeries scatterSeries = CreateScatterSeries();

            // The filter tests x.BMI on the adapter, while the date still comes from the stored
            // entry's MessungDatum.
            scatterSeries.ItemsSource = Logic.BMIVitalwerteList
                .Where(x => x.BMI.HasValue && x.Item.BO.MessungDatum.HasValue)
                .Select(x => new ChartDataPoint(x.Item.BO.MessungDatum.Value.ToJavaDate(), x.BMI.Value))
                .ToList<ChartDataPoint>();

            scatterSeries.XBindingPath = "XValue";
            scatterSeries.YBindingPath = "YValue";

            chart.Title.Text = ((DORRIVIKApplication)BelmerelApplicationBase.Current).GetStringTranslation("VitalwerteView_BMI2", "BMI");

            // Add series to chart
            chart.Series.Add(scatterSeries);
        }

        /// <summary>
        /// Grosse is plotted with 1-unit ticks and the title m, so heights between 1.62 and 1.80
        /// give an axis from 1 to 2 with ticks at 1 and 2 only.
        /// </summary>
        private void RefreshGrosseChart()
        {
            // Create & define chart
            SfChart chart = grosse_chart;

            chart.PrimaryAxis = CreateXAxis();
            var yAxis = CreateYAxis();
            yAxis.Interval = 1;
            yAxis.RangePadding = NumericalPadding.Round;
            yAxis.Title.Text = "m";

            chart.SecondaryAxis = yAxis;

            // Clear series in case of refresh
            chart.Series.Clear();

            ScatterSeries scatterSeries = CreateScatterSeries();

            // Grosse values are read from the stored entry's business object, and entries lacking
            // Grosse or MessungDatum are skipped.
            scatterSeries.ItemsSource = Logic.GrosseVitalwerteList
                .Where(x => x.Item.BO.Grosse.HasValue && x.Item.BO.MessungDatum.HasValue)
                .Select(x => new ChartDataPoint(x.Item.BO.MessungDatum.Value.ToJavaDate(), x.Item.BO.Grosse.Value))
                .ToList<ChartDataPoint>();

            scatterSeries.XBindingPath = "XValue";
            scatterSeries.YBindingPath = "YValue";

            chart.Title.Text = ((DORRIVIKApplication)BelmerelApplicationBase.Current).GetStringTranslation("VitalwerteEditView_Grosse", "Height");

            // Add series to chart
            chart.Series.Add(scatterSeries);
        }

        /// <summary>
        /// Atemfreq is plotted with 1-unit ticks and the title 1/min, the same unit label as the
        /// pulse chart but with a finer tick.
        /// </summary>
        private void RefreshAtemfreqChart()
        {
            // Create & define chart
            SfChart chart = atemfreq_chart;

            chart.PrimaryAxis = CreateXAxis();
            var yAxis = CreateYAxis();
            yAxis.Interval = 1;
            yAxis.RangePadding = NumericalPadding.Round;
            yAxis.Title.Text = "1/min";

            chart.SecondaryAxis = yAxis;

            // Clear series in case of refresh
            chart.Series.Clear();

            ScatterSeries scatterSeries = CreateScatterSeries();

            scatterSeries.ItemsSource = Logic.AtemfreqVitalwerteList
                .Where(x => x.Item.BO.AtemFreq.HasValue && x.Item.BO.MessungDatum.HasValue)
                .Select(x => new ChartDataPoint(x.Item.BO.MessungDatum.Value.ToJavaDate(), x.Item.BO.AtemFreq.Value))
                .ToList<ChartDataPoint>();

            scatterSeries.XBindingPath = "XValue";
            scatterSeries.YBindingPath = "YValue";

            chart.Title.Text = ((DORRIVIKApplication)BelmerelApplicationBase.Current).GetStringTranslation("VitalwerteEditView_Atemfrequenz", "Atemfrequenz");

            // Add series to chart
            chart.Series.Add(scatterSeries);
        }

        /// <summary>
        /// O2 is plotted with 1-unit ticks. Readings from 93 to 98 give an axis from 93 to 98,
        /// because both ends already sit on whole intervals.
        /// </summary>
        private void RefreshO2Chart()
        {
            // Create & define chart
            SfChart chart = o2_chart;

            chart.PrimaryAxis = CreateXAxis();
            var yAxis = CreateYAxis();
            yAxis.Interval = 1;
            yAxis.RangePadding = NumericalPadding.Round;
            yAxis.Title.Text = "O2";

            chart.SecondaryAxis = yAxis;

            // Clear series in case of refresh
            chart.Series.Clear();

            ScatterSeries scatterSeries = CreateScatterSeries();

            scatterSeries.ItemsSource = Logic.O2VitalwerteList
                .Where(x => x.Item.BO.O2.HasValue && x.Item.BO.MessungDatum.HasValue)
                .Select(x => new ChartDataPoint(x.Item.BO.MessungDatum.Value.ToJavaDate(), x.Item.BO.O2.Value))
                .ToList<ChartDataPoint>();

            scatterSeries.XBindingPath = "XValue";
            scatterSeries.YBindingPath = "YValue";

            chart.Title.Text = ((DORRIVIKApplication)BelmerelApplicationBase.Current).GetStringTranslation("VitalwerteEditView_Sauerstoffsattigung", "Sauerstoffsattigung");

            // Add series to chart
            chart.Series.Add(scatterSeries);
        }

        /// <summary>
        /// Kniehohe uses 5-unit ticks with cm as the title, so values from 48 to 53 give an axis
        /// from 45 to 55.
        /// </summary>
        private void RefreshKniehoheChart()
        {
            // Create & define chart
            SfChart chart = kniehohe_chart;

            chart.PrimaryAxis = CreateXAxis();
            var yAxis = CreateYAxis();
            // Ticks every 5 cm.
            yAxis.Interval = 5;
            yAxis.RangePadding = NumericalPadding.Round;
            yAxis.Title.Text = "cm";

            chart.SecondaryAxis = yAxis;

            // Clear series in case of refresh
            chart.Series.Clear();

            ScatterSeries scatterSeries = CreateScatterSeries();

            scatterSeries.ItemsSource = Logic.KniehoheVitalwerteList
                .Where(x => x.Item.BO.Kniehohe.HasValue && x.Item.BO.MessungDatum.HasValue)
                .Select(x => new ChartDataPoint(x.Item.BO.MessungDatum.Value.ToJavaDate(), x.Item.BO.Kniehohe.Value))
                .ToList<ChartDataPoint>();

            scatterSeries.XBindingPath = "XValue";
            scatterSeries.YBindingPath = "YValue";

            chart.Title.Text = ((DORRIVIKApplication)BelmerelApplicationBase.Current).GetStringTranslation("VitalwerteEditView_Kniehoehe", "Kniehohe");

            // Add series to chart
            chart.Series.Add(scatterSeries);
        }

        /// <summary>
        /// Quickwert uses 5-unit ticks with % as the title, so values from 72 to 88 give an axis
        /// from 70 to 90.
        /// </summary>
        private void RefreshQuickwertChart()
        {
            // Create & define chart
            SfChart chart = quickwert_chart;

            chart.PrimaryAxis = CreateXAxis();
            var yAxis = CreateYAxis();
            // Ticks every 5 percent.
            yAxis.Interval = 5;
            yAxis.RangePadding = NumericalPadding.Round;
            yAxis.Title.Text = "%";

            chart.SecondaryAxis = yAxis;

            // Clear series in case of refresh
            chart.Series.Clear();

            ScatterSeries scatterSeries = CreateScatterSeries();

            scatterSeries.ItemsSource = Logic.QuickwertVitalwerteList
                .Where(x => x.Item.BO.Quickwert.HasValue && x.Item.BO.MessungDatum.HasValue)
                .Select(x => new ChartDataPoint(x.Item.BO.MessungDatum.Value.ToJavaDate(), x.Item.BO.Quickwert.Value))
                .ToList<ChartDataPoint>();

            scatterSeries.XBindingPath = "XValue";
            scatterSeries.YBindingPath = "YValue";

            chart.Title.Text = ((DORRIVIKApplication)BelmerelApplicationBase.Current).GetStringTranslation("VitalwerteEditView_Quickwert", "Quickwert");

            // Add series to chart
            chart.Series.Add(scatterSeries);
        }

        /// <summary>
        /// The custom-value chart sets no interval, so the chart library chooses the tick spacing.
        /// The title is also left empty because the unit of this spare value is not fixed here.
        /// </summary>
        private void RefreshCustomwertChart()
        {
            // Create & define chart
            SfChart chart = custom_chart;

            chart.PrimaryAxis = CreateXAxis();
            var yAxis = CreateYAxis();
            // Round padding still applies without an explicit interval, so the ends snap to
            // whatever interval the chart library picks.
            yAxis.RangePadding = NumericalPadding.Round;
            yAxis.Title.Text = "";

            chart.SecondaryAxis = yAxis;

            // Clear series in case of refresh
            chart.Series.Clear();

            ScatterSeries scatterSeries = CreateScatterSeries();

            scatterSeries.ItemsSource = Logic.CustomVitalwerteList
                .Where(x => x.Item.BO.Customwert.HasValue && x.Item.BO.MessungDatum.HasValue)
                .Select(x => new ChartDataPoint(x.Item.BO.MessungDatum.Value.ToJavaDate(), x.Item.BO.Customwert.Value))
                .ToList<ChartDataPoint>();

            scatterSeries.XBindingPath = "XValue";
            scatterSeries.YBindingPath = "YValue";

            // The chart title key is VitalwerteEditView_Reserve, with Reserve as the fallback,
            // matching the Reserve: label in the main list rows.
            chart.Title.Text = ((DORRIVIKApplication)BelmerelApplicationBase.Current).GetStringTranslation("VitalwerteEditView_Reserve", "Reserve");

            // Add series to chart
            chart.Series.Add(scatterSeries);
        }

        /// <summary>
        /// Charts are created in code rather than in the layout. Only the title colour is set here;
        /// the axes and series are set by each Refresh method.
        /// </summary>
        private SfChart CreateChart()
        {
            // The chart takes the fragment's Activity as its context, so charts can only be built
            // while the fragment is attached to an activity.
            SfChart chart = new SfChart(this.Activity);

            // Only the title colour is set when the chart is created. The title text, axes and
            // series wait for the first Refresh.
            chart.Title.SetTextColor(Resources.GetColor(Resource.Color.belmerel_blau, null));

            return chart;
        }

        /// <summary>
        /// Builds a new date axis on each refresh so that it picks up the current TimeRangeMin and
        /// TimeRangeMax from the logic. Ticks are placed by day and labelled as day.month.year.
        /// </summary>
        private ChartAxis CreateXAxis()
        {
            // Days as the interval type places the ticks on whole days, and Auto range padding is
            // left to the chart library.
            var xAxis = new DateTimeAxis
            {
                IntervalType = DateTimeIntervalType.Days,
                RangePadding = DateTimeRangePadding.Auto,
            };

            // The minimum is cut to midnight of TimeRangeMin, so points from earlier in that first
            // day are not clipped.
            xAxis.Minimum = Logic.TimeRangeMin.Date.ToJavaDate();
            // The maximum is the start of the day after TimeRangeMax. Measurements taken during
            // the last day therefore still fall inside the axis. For example, a max of 14.03 10:30
            // gives an axis end of 15.03 00:00.
            xAxis.Maximum = Logic.TimeRangeMax.Date.AddDays(1).ToJavaDate();
            // Ticks are drawn inside the plot area rather than outside the axis line.
            xAxis.TickPosition = AxisElementPosition.Inside;

            // The label size comes from the barchartText dimension passed through Misc.PxToFontDp.
            // The y-axis labels and title use the same value.
            xAxis.LabelStyle.TextSize = Misc.PxToFontDp(Resources.GetDimension(Resource.Dimension.barchartText));
            xAxis.LabelStyle.TextColor = Resources.GetColor(Resource.Color.belmerel_blau, null);
            // dd.MM.yyyy prints a two-digit day and month and a four-digit year, separated by
            // dots. No time of day appears on the axis.
            xAxis.LabelStyle.LabelFormat = "dd.MM.yyyy";

            return xAxis;
        }

        /// <summary>
        /// Shared y-axis styling for all measure charts. Each Refresh method sets its own interval,
        /// padding and unit title after calling this.
        /// </summary>
        private NumericalAxis CreateYAxis()
        {
            // A fresh axis is made on every call, so settings one Refresh method adds, such as an
            // interval, do not carry over to another chart.
            var yAxis = new NumericalAxis();
            yAxis.LabelStyle.TextSize = Misc.PxToFontDp(Resources.GetDimension(Resource.Dimension.barchartText));
            yAxis.LabelStyle.TextColor = Resources.GetColor(Resource.Color.belmerel_blau, null);

            // The axis title gets the same colour and size as the labels. Its text is the unit
            // each Refresh method sets.
            yAxis.Title.TextColor = Resources.GetColor(Resource.Color.belmerel_blau, null);
            yAxis.Title.TextSize = Misc.PxToFontDp(Resources.GetDimension(Resource.Dimension.barchartText));

            return yAxis;
        }

        /// <summary>
        /// Shared scatter styling: one custom palette colour and a visible value label on every
        /// point. Both height and width are 15, so the markers are square.
        /// </summary>
        private ScatterSeries CreateScatterSeries()
        {
            // A fresh series is made on every call. The Refresh methods clear the old series from
            // the chart before adding this one.
            ScatterSeries scatterSeries = new ScatterSeries();
            scatterSeries.ColorModel.ColorPalette = ChartColorPalette.Custom;
            scatterSeries.ColorModel.CustomColors = new List<Android.Graphics.Color>()
                    {
                        Resources.GetColor(Resource.Color.belmerel_blau, null),
                    };
            // Value labels are shown for each point in belmerel_blau, the same colour as the
            // markers.
            scatterSeries.DataMarker.ShowLabel = true;
            scatterSeries.DataMarker.LabelStyle.TextColor = Resources.GetColor(Resource.Color.belmerel_blau, null);
            scatterSeries.ScatterHeight = 15;
            scatterSeries.ScatterWidth = 15;

            return scatterSeries;
        }
        #endregion

        #region ListView Rendering
        /// <summary>
        /// Renders one row of the main list with all measures. Each measure block is shown only
        /// while its Show flag on the adapter is true.
        /// </summary>
        private View RenderVWItem(VitalwerteVL.VWAdapter item, int position, IEnumerable<VitalwerteVL.VWAdapter> items, View convertView, ViewGroup parent)
        {
            // Rows are recycled. Because of that, the old bindings on a reused view are removed
            // before new ones are set, so values from another entry do not carry over.
            if (convertView == null) convertView = Activity.LayoutInflater.Inflate(Resource.Layout.VitalwerteListItem, null);

            // A tap on the row runs OpenCommand with the entry's GlobalID.
            SetupClickBinding(convertView, Logic.OpenCommand, item.Item.BO.GlobalID);

            // The tag colour is converted from the tag's colour value. With no tag, the row falls
            // back to the normal list background.
            RemoveBindings(convertView.FindViewById<RelativeLayout>(Resource.Id.reitertyp_text));
            // The setter receives the entry's ReiterTyp through the path Item.ReiterTyp, or null
            // when the entry has no tag.
            SetupSetterBinding<ReiterTypBO, RelativeLayout>(convertView.FindViewById<RelativeLayout>(Resource.Id.reitertyp_text), item, "Item.ReiterTyp", new Action<ReiterTypBO, RelativeLayout>((reiter, ll) =>
            {
                if (reiter == null)
                {
                    // With no tag, the host is reset to the list background. Without this branch,
                    // a recycled row would keep the tag colour of the entry it showed before.
                    ll.SetBackgroundColor(Activity.Resources.GetColor(Resource.Color.listItemBackground, null));
                    return;
                }

                // The colour converter gets the UI language as its culture argument.
                ll.SetBackgroundColor((Android.Graphics.Color)_colorCnv.Convert(reiter.BO.Color, null, Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
            }));
            // The second tag host, reitertyp_text2, gets the same rule and the same source, so
            // both coloured areas of a row show one colour.
            RemoveBindings(convertView.FindViewById<RelativeLayout>(Resource.Id.reitertyp_text2));
            SetupSetterBinding<ReiterTypBO, RelativeLayout>(convertView.FindViewById<RelativeLayout>(Resource.Id.reitertyp_text2), item, "Item.ReiterTyp", new Action<ReiterTypBO, RelativeLayout>((reiter, ll) =>
            {
                if (reiter == null)
                {
                    ll.SetBackgroundColor(Activity.Resources.GetColor(Resource.Color.listItemBackground, null));
                    return;
                }

                ll.SetBackgroundColor((Android.Graphics.Color)_colorCnv.Convert(reiter.BO.Color, null, Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
            }));

            // ---------------Toprow--------------
            TextView txt = convertView.FindViewById<TextView>(Resource.Id.topItemText);
            RemoveBindings(txt);
            // The top row shows VitalwerteDatum through the date converter with no parameter,
            // unlike the chart lists, which split the value into date and time.
            SetupTextViewBinding<object>(txt, item, "Item.BO.VitalwerteDatum", _dateTimeCnv);

            txt = convertView.FindViewById<TextView>(Resource.Id.createdBy);
            RemoveBindings(txt);
            // CreatedBy is read from the adapter's Item and shown in the top row next to the date.
            SetupTextViewBinding(txt, item, "Item.CreatedBy");

            // The edit, tag and delete buttons all pass the item's GlobalID as the command
            // parameter.
            SetupButtonBinding(convertView.FindViewById<Button>(Resource.Id.editButton), Logic.EditCommand, item.Item.GlobalID, false);
            // The buttons pass item.Item.GlobalID, whereas the row click above passes
            // item.Item.BO.GlobalID.
            SetupButtonBinding(convertView.FindViewById<Button>(Resource.Id.reiterButton), Logic.ReiterCommand, item.Item.GlobalID, false);
            SetupButtonBinding(convertView.FindViewById<Button>(Resource.Id.deleteButton), Logic.DeleteCommand, item.Item.GlobalID, false);

            txt = convertView.FindViewById<TextView>(Resource.Id.datumText);
            RemoveBindings(txt);
            // This row shows MessungDatum, the same date the charts use for their x values.
            SetupTextViewBinding<object>(txt, item, "Item.BO.MessungDatum", _dateTimeCnv);
            // This call passes no text key and no default text, only the dialog and element names
            // and a final true, unlike the label calls that follow.
            UICustMgr.CustomizeElement(this, txt, null, null, "VitalwerteDialog", "_datumEreignis", null, true);

            // Labels are customised on every render, recycled rows included, because these label
            // views get no bindings to clear.
            UICustMgr.CustomizeElement(this, convertView.FindViewById<TextView>(Resource.Id.datumLabel), "VitalwerteView_MessungDatum", "Date of measure:", "VitalwerteDialog", "cdotLabel10");


            // ---------------Pulsrow--------------
            txt = convertView.FindViewById<TextView>(Resource.Id.pulsText);
            RemoveBindings(txt);
            // Each measure block binds its visibility to one Show flag, together with its value,
            // trend arrow and warning.
            SetupViewVisibilityBinding(txt, item, "ShowPuls");
            // The pulse text comes from Item.PulsText, while the warning below is read from the
            // adapter's own PulsWarning.
            SetupTextViewBinding(txt, item, "Item.PulsText");

            txt = convertView.FindViewById<TextView>(Resource.Id.pulsLabel);
            RemoveBindings(txt);
            SetupViewVisibilityBinding(txt, item, "ShowPuls");
            UICustMgr.CustomizeElement(this, txt, "VitalwerteView_Puls", "Pulse:", "VitalwerteDialog", "lblBezeichnung");

            // The img variable is reused for every measure block below, and each block looks up
            // its own image id first.
            ImageView img = convertView.FindViewById<ImageView>(Resource.Id.pulsImage);
            RemoveBindings(img);
            SetupViewVisibilityBinding(img, item, "ShowPuls");
            // The trend comes in as a nullable int, and GetTrendIcon turns it into the arrow
            // shown.
            SetupSetterBinding(img, item, "PulsTrend",
                new Action<Nullable<int>, ImageView>((trend, iv) =>
                {
                    // A null trend gives a null drawable, which removes the arrow. Any integer
                    // picks one of three arrows by its sign.
                    iv.SetImageDrawable(GetTrendIcon(trend));
                }));

            txt = convertView.FindViewById<TextView>(Resource.Id.pulsWarning);
            RemoveBindings(txt);
            SetupViewVisibilityBinding(txt, item, "ShowPuls");
            // When ShowPuls is false, the warning is hidden together with its value, label and
            // arrow, but its text binding stays in place.
            SetupTextViewBinding(txt, item, "PulsWarning");

            // ---------------Temperaturrow--------------
            txt = convertView.FindViewById<TextView>(Resource.Id.temperaturText);
            RemoveBindings(txt);
            SetupViewVisibilityBinding(txt, item, "ShowTemperatur");
            // The temperature block repeats the pulse pattern with ShowTemperatur: text, label,
            // arrow and warning each get the flag before their own content binding.
            SetupTextViewBinding(txt, item, "Item.TemperaturText");

            txt = convertView.FindViewById<TextView>(Resource.Id.temperaturLabel);
            RemoveBindings(txt);
            SetupViewVisibilityBinding(txt, item, "ShowTemperatur");
            UICustMgr.CustomizeElement(this, txt, "VitalwerteView_Temperatur", "Temperature:", "VitalwerteDialog", "lblTemp");

            img = convertView.FindViewById<ImageView>(Resource.Id.temperaturImage);
            RemoveBindings(img);
            SetupViewVisibilityBinding(img, item, "ShowTemperatur");
            SetupSetterBinding(img, item, "TemperaturTrend",
                new Action<Nullable<int>, ImageView>((trend, iv) =>
                {
                    iv.SetImageDrawable(GetTrendIcon(trend));
                }));

            txt = convertView.FindViewById<TextView>(Resource.Id.temperaturWarning);
            RemoveBindings(txt);
            SetupViewVisibilityBinding(txt, item, "ShowTemperatur");
            SetupTextViewBinding(txt, item, "TemperaturWarning");

            // ---------------Blutdruckrow--------------
            txt = convertView.FindViewById<TextView>(Resource.Id.blutdruckText);
            RemoveBindings(txt);
            SetupViewVisibilityBinding(txt, item, "ShowBlutdruck");
            // Blood pressure arrives as one text, Item.BlutdruckText, and its label is the view
            // with the id blutdruckDiaLabel.
            SetupTextViewBinding(txt, item, "Item.BlutdruckText");

            txt = convertView.FindViewById<TextView>(Resource.Id.blutdruckDiaLabel);
            RemoveBindings(txt);
            SetupViewVisibilityBinding(txt, item, "ShowBlutdruck");
            UICustMgr.CustomizeElement(this, txt, "VitalwerteView_Blutdruck", "Blutdruck:", "VitalwerteDialog", "lblDruckSys");

            img = convertView.FindViewById<ImageView>(Resource.Id.blutdruckImage);
            RemoveBindings(img);
            SetupViewVisibilityBinding(img, item, "ShowBlutdruck");
            SetupSetterBinding(img, item, "BlutdruckTrend",
                new Action<Nullable<int>, ImageView>((trend, iv) =>
                {
                    iv.SetImageDrawable(GetTrendIcon(trend));
                }));

            txt = convertView.FindViewById<TextView>(Resource.Id.blutdruckWarning);
            RemoveBindings(txt);
            SetupViewVisibilityBinding(txt, item, "ShowBlutdruck");
            SetupTextViewBinding(txt, item, "BlutdruckWarning");

            // ---------------Blutzuckerrow--------------
            txt = convertView.FindViewById<TextView>(Resource.Id.blutzuckerText);
            RemoveBindings(txt);
            SetupViewVisibilityBinding(txt, item, "ShowBlutzucker");
            SetupTextViewBinding(txt, item, "Item.BlutzuckerText");

            txt = convertView.FindViewById<TextView>(Resource.Id.blutzuckerLabel);
            RemoveBindings(txt);
            SetupViewVisibilityBinding(txt, item, "ShowBlutzucker");
            UICustMgr.CustomizeElement(this, txt, "VitalwerteView_Blutzucker", "Blutzucker:", "VitalwerteDialog", "lblZucker");

            img = convertView.FindViewById<ImageView>(Resource.Id.blutzuckerImage);
            RemoveBindings(img);
            SetupViewVisibilityBinding(img, item, "ShowBlutzucker");
            SetupSetterBinding(img, item, "BlutzuckerTrend",
                new Action<Nullable<int>, ImageView>((trend, iv) =>
                {
                    iv.SetImageDrawable(GetTrendIcon(trend));
                }));

            txt = convertView.FindViewById<TextView>(Resource.Id.blutzuckerWarning);
            RemoveBindings(txt);
            SetupViewVisibilityBinding(txt, item, "ShowBlutzucker");
            SetupTextViewBinding(txt, item, "BlutzuckerWarning");

            // ---------------Gewichtrow--------------
            txt = convertView.FindViewById<TextView>(Resource.Id.gewichtText);
            RemoveBindings(txt);
            SetupViewVisibilityBinding(txt, item, "ShowGewicht");
            SetupTextViewBinding(txt, item, "Item.GewichtText");

            txt = convertView.FindViewById<TextView>(Resource.Id.gewichtLabel);
            RemoveBindings(txt);
            SetupViewVisibilityBinding(txt, item, "ShowGewicht");
            UICustMgr.CustomizeElement(this, txt, "VitalwerteView_Gewicht", "Gewicht:", "VitalwerteDialog", "lblGewicht");

            img = convertView.FindViewById<ImageView>(Resource.Id.gewichtImage);
            RemoveBindings(img);
            SetupViewVisibilityBinding(img, item, "ShowGewicht");
            SetupSetterBinding(img, item, "GewichtTrend",
                new Action<Nullable<int>, ImageView>((trend, iv) =>
                {
                    iv.SetImageDrawable(GetTrendIcon(trend));
                }));

            txt = convertView.FindViewById<TextView>(Resource.Id.gewichtWarning);
            RemoveBindings(txt);
            SetupViewVisibilityBinding(txt, item, "ShowGewicht");
            SetupTextViewBinding(txt, item, "GewichtWarning");

            // ---------------BMIrow--------------
            txt = convertView.FindViewById<TextView>(Resource.Id.bmiText);
            RemoveBindings(txt);
            SetupViewVisibilityBinding(txt, item, "ShowBMI");
            // BMIText is read from the adapter itself rather than from Item, unlike the other
            // measure texts in this row.
            SetupTextViewBinding(txt, item, "BMIText");

            txt = convertView.FindViewById<TextView>(Resource.Id.bmiLabel);
            RemoveBindings(txt);
            SetupViewVisibilityBinding(txt, item, "ShowBMI");
            UICustMgr.CustomizeElement(this, txt, "VitalwerteView_BMI", "BMI:", "VitalwerteDialog", "cdotLabel2");

            img = convertView.FindViewById<ImageView>(Resource.Id.bmiImage);
            RemoveBindings(img);
            SetupViewVisibilityBinding(img, item, "ShowBMI");
            SetupSetterBinding(img, item, "BMITrend",
                new Action<Nullable<int>, ImageView>((trend, iv) =>
                {
                    iv.SetImageDrawable(GetTrendIcon(trend));
                }));

            txt = convertView.FindViewById<TextView>(Resource.Id.bmiWarning);
            RemoveBindings(txt);
            SetupViewVisibilityBinding(txt, item, "ShowBMI");
            SetupTextViewBinding(txt, item, "BMIWarning");

            // ---------------Grosserow--------------
            txt = convertView.FindViewById<TextView>(Resource.Id.grosseText);
            RemoveBindings(txt);
            SetupViewVisibilityBinding(txt, item, "ShowGrosse");
            SetupTextViewBinding(txt, item, "Item.GrosseText");

            txt = convertView.FindViewById<TextView>(Resource.Id.grosseLabel);
            RemoveBindings(txt);
            SetupViewVisibilityBinding(txt, item, "ShowGrosse");
            UICustMgr.CustomizeElement(this, txt, "VitalwerteView_Grosse", "Grosse:", "VitalwerteDialog", "lblGroesse");

            img = convertView.FindViewById<ImageView>(Resource.Id.grosseImage);
            RemoveBindings(img);
            SetupViewVisibilityBinding(img, item, "ShowGrosse");
            SetupSetterBinding(img, item, "GrosseTrend",
                new Action<Nullable<int>, ImageView>((trend, iv) =>
                {
                    iv.SetImageDrawable(GetTrendIcon(trend));
                }));

            txt = convertView.FindViewById<TextView>(Resource.Id.grosseWarning);
            RemoveBindings(txt);
            SetupViewVisibilityBinding(txt, item, "ShowGrosse");
            SetupTextViewBinding(txt, item, "GrosseWarning");

            // ---------------Atemrow--------------
            txt = convertView.FindViewById<TextView>(Resource.Id.atemText);
            RemoveBindings(txt);
            SetupViewVisibilityBinding(txt, item, "ShowAtem");
            // The Atem block is gated by ShowAtem and shows Item.AtemText, names that differ from
            // the Atemfreq names used by the chart and its flag.
            SetupTextViewBinding(txt, item, "Item.AtemText");

            txt = convertView.FindViewById<TextView>(Resource.Id.atemLabel);
            RemoveBindings(txt);
            SetupViewVisibilityBinding(txt, item, "ShowAtem");
            UICustMgr.CustomizeElement(this, txt, "VitalwerteView_Atem", "Atemfrequenz:", "VitalwerteDialog", "lblFrequenz");

            img = convertView.FindViewById<ImageView>(Resource.Id.atemImage);
            RemoveBindings(img);
            SetupViewVisibilityBinding(img, item, "ShowAtem");
            SetupSetterBinding(img, item, "AtemTrend",
                new Action<Nullable<int>, ImageView>((trend, iv) =>
                {
                    iv.SetImageDrawable(GetTrendIcon(trend));
                }));

            txt = convertView.FindViewById<TextView>(Resource.Id.atemWarning);
            RemoveBindings(txt);
            SetupViewVisibilityBinding(txt, item, "ShowAtem");
            SetupTextViewBinding(txt, item, "AtemWarning");

            // ---------------O2row--------------
            txt = convertView.FindViewById<TextView>(Resource.Id.o2Text);
            RemoveBindings(txt);
            SetupViewVisibilityBinding(txt, item, "ShowO2");
            SetupTextViewBinding(txt, item, "Item.O2Text");

            txt = convertView.FindViewById<TextView>(Resource.Id.o2Label);
            RemoveBindings(txt);
            SetupViewVisibilityBinding(txt, item, "ShowO2");
            UICustMgr.CustomizeElement(this, txt, "VitalwerteView_O2", "Sauerstoffsättigung:", "VitalwerteDialog", "lblSauerstoff");

            img = convertView.FindViewById<ImageView>(Resource.Id.o2Image);
            RemoveBindings(img);
            SetupViewVisibilityBinding(img, item, "ShowO2");
            SetupSetterBinding(img, item, "O2Trend",
                new Action<Nullable<int>, ImageView>((trend, iv) =>
                {
                    iv.SetImageDrawable(GetTrendIcon(trend));
                }));

            txt = convertView.FindViewById<TextView>(Resource.Id.o2Warning);
            RemoveBindings(txt);
            SetupViewVisibilityBinding(txt, item, "ShowO2");
            SetupTextViewBinding(txt, item, "O2Warning");

            // ---------------Kniehöherow--------------
            txt = convertView.FindViewById<TextView>(Resource.Id.kniehoheText);
            RemoveBindings(txt);
            SetupViewVisibilityBinding(txt, item, "ShowKniehohe");
            SetupTextViewBinding(txt, item, "Item.KniehoheText");

            txt = convertView.FindViewById<TextView>(Resource.Id.kniehoheLabel);
            RemoveBindings(txt);
            SetupViewVisibilityBinding(txt, item, "ShowKniehohe");
            UICustMgr.CustomizeElement(this, txt, "VitalwerteView_Kniehohe", "Kniehöhe:", "VitalwerteDialog", "lblKniehohe");

            img = convertView.FindViewById<ImageView>(Resource.Id.kniehoheImage);
            RemoveBindings(img);
            SetupViewVisibilityBinding(img, item, "ShowKniehohe");
            SetupSetterBinding(img, item, "KniehoheTrend",
                new Action<Nullable<int>, ImageView>((trend, iv) =>
                {
                    iv.SetImageDrawable(GetTrendIcon(trend));
                }));

            txt = convertView.FindViewById<TextView>(Resource.Id.kniehoheWarning);
            RemoveBindings(txt);
            SetupViewVisibilityBinding(txt, item, "ShowKniehohe");
            SetupTextViewBinding(txt, item, "KniehoheWarning");

            // ---------------Quickwertrow--------------
            txt = convertView.FindViewById<TextView>(Resource.Id.quickwertText);
            RemoveBindings(txt);
            SetupViewVisibilityBinding(txt, item, "ShowQuickwert");
            SetupTextViewBinding(txt, item, "Item.QuickwertText");

            txt = convertView.FindViewById<TextView>(Resource.Id.quickwertLabel);
            RemoveBindings(txt);
            SetupViewVisibilityBinding(txt, item, "ShowQuickwert");
            UICustMgr.CustomizeElement(this, txt, "VitalwerteView_Quickwert", "Quickwert:", "VitalwerteDialog", "lblQuickwert");

            img = convertView.FindViewById<ImageView>(Resource.Id.quickwertImage);
            RemoveBindings(img);
            SetupViewVisibilityBinding(img, item, "ShowQuickwert");
            SetupSetterBinding(img, item, "QuickwertTrend",
                new Action<Nullable<int>, ImageView>((trend, iv) =>
                {
                    iv.SetImageDrawable(GetTrendIcon(trend));
                }));

            txt = convertView.FindViewById<TextView>(Resource.Id.quickwertWarning);
            RemoveBindings(txt);
            SetupViewVisibilityBinding(txt, item, "ShowQuickwert");
            SetupTextViewBinding(txt, item, "QuickwertWarning");

            // ---------------Customrow--------------
            txt = convertView.FindViewById<TextView>(Resource.Id.customText);
            RemoveBindings(txt);
            SetupViewVisibilityBinding(txt, item, "ShowCustomwert");
            // The custom block binds Item.CustomText but is gated by ShowCustomwert, a name that
            // differs from its text and trend properties.
            SetupTextViewBinding(txt, item, "Item.CustomText");

            txt = convertView.FindViewById<TextView>(Resource.Id.customLabel);
            RemoveBindings(txt);
            SetupViewVisibilityBinding(txt, item, "ShowCustomwert");
            // The label key is VitalwerteView_Custom, with Reserve: as the fallback.
            UICustMgr.CustomizeElement(this, txt, "VitalwerteView_Custom", "Reserve:", "VitalwerteDialog", "lblReserve");

            img = convertView.FindViewById<ImageView>(Resource.Id.customImage);
            RemoveBindings(img);
            SetupViewVisibilityBinding(img, item, "ShowCustomwert");
            SetupSetterBinding(img, item, "CustomTrend",
                new Action<Nullable<int>, ImageView>((trend, iv) =>
                {
                    iv.SetImageDrawable(GetTrendIcon(trend));
                }));

            txt = convertView.FindViewById<TextView>(Resource.Id.customWarning);
            RemoveBindings(txt);
            SetupViewVisibilityBinding(txt, item, "ShowCustomwert");
            SetupTextViewBinding(txt, item, "CustomWarning");

            // When a view was passed in, that same object is returned, now carrying the bindings
            // just set for this entry.
            return convertView;
        }

        /// <summary>
        /// Maps a nullable trend number to an arrow icon. Null gives no icon, so the bound
        /// ImageView is cleared. A positive value shows the downward arrow, a negative one the
        /// upward arrow, and zero the thick right arrow. For example, trend 3 shows the downward
        /// arrow and trend -2 the upward one.
        /// </summary>
        private Drawable GetTrendIcon(Nullable<int> trend)
        {
            // d starts as null and stays null unless a trend value is present.
            Drawable d = null;

            // Comparisons on a nullable int are false for null. Without this check, a null trend
            // would fall through to the else branch and show the thick right arrow.
            if (trend != null)
            {
                // The sign of the trend is all that counts here; its size never changes the icon.
                if (trend > 0) d = Activity.Resources.GetDrawable(Resource.Drawable.ic_arrow_downward);
                else if (trend < 0) d = Activity.Resources.GetDrawable(Resource.Drawable.ic_arrow_upward);
                else d = Activity.Resources.GetDrawable(Resource.Drawable.ic_arrow_thick_right);
            }

            // Returns null when the trend is null. SetImageDrawable(null) then removes any arrow
            // left over from a recycled row.
            return d;
        }


        /// <summary>
        /// Renders one row in a single-measure list under a chart. All measures share the
        /// VitalwerteChartListItem layout and its puls-named ids. Only the bound properties differ
        /// from one measure to the next.
        /// </summary>
        private View RenderPulseItem(VitalwerteVL.VWAdapter item, int position, IEnumerable<VitalwerteVL.VWAdapter> items, View convertView, ViewGroup parent)
        {
            // The layout is inflated only when the list has no view to recycle. A reused view
            // keeps its old bindings until the RemoveBindings calls below.
            if (convertView == null) convertView = Activity.LayoutInflater.Inflate(Resource.Layout.VitalwerteChartListItem, null);

            // Only one tag host, reitertyp_text, is coloured in a chart list row, while the main
            // list row colours two.
            RemoveBindings(convertView.FindViewById<RelativeLayout>(Resource.Id.reitertyp_text));
            SetupSetterBinding<ReiterTypBO, RelativeLayout>(convertView.FindViewById<RelativeLayout>(Resource.Id.reitertyp_text), item, "Item.ReiterTyp", new Action<ReiterTypBO, RelativeLayout>((reiter, ll) =>
            {
                if (reiter == null)
                {
                    ll.SetBackgroundColor(Activity.Resources.GetColor(Resource.Color.listItemBackground, null));
                    return;
                }

                // Same tag colour rule as in the main list rows, including the fallback to
                // listItemBackground.
                ll.SetBackgroundColor((Android.Graphics.Color)_colorCnv.Convert(reiter.BO.Color, null, Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
            }));
            // A long press opens a popup with details, edit and tag. Each action runs the matching
            // command for this entry.
            convertView.Tag = new TagContent<VitalwerteVL.VWAdapter>(item);
            // Removing first keeps exactly one handler on a recycled row. Without the -=, each
            // reuse would add another handler, and one long press would open one popup per earlier
            // render.
            convertView.LongClick -= ChartItem_LongClick;
            convertView.LongClick += ChartItem_LongClick;
            // A short tap runs OpenCommand with the entry's BO GlobalID. The long press is handled
            // separately, so both gestures work on the same row.
            SetupClickBinding(convertView, Logic.OpenCommand, item.Item.BO.GlobalID);

            // Date and time are bound to VitalwerteDatum, not to MessungDatum, which places this
            // entry's point in the chart.
            TextView txt = convertView.FindViewById<TextView>(Resource.Id.pulsDate);
            RemoveBindings(txt);
            // The same date field is bound twice, with the converter parameters date and time, to
            // show the date and the time separately.
            SetupTextViewBinding<object>(txt, item, "Item.BO.VitalwerteDatum", _dateTimeCnv, "date");

            txt = convertView.FindViewById<TextView>(Resource.Id.pulsTime);
            RemoveBindings(txt);
            SetupTextViewBinding<object>(txt, item, "Item.BO.VitalwerteDatum", _dateTimeCnv, "time");

            txt = convertView.FindViewById<TextView>(Resource.Id.pulsText2);
            RemoveBindings(txt);
            // Item.PulsText2 and Item.PulsText3 fill the two text lines here, while the main list
            // row uses Item.PulsText.
            SetupTextViewBinding(txt, item, "Item.PulsText2");

            txt = convertView.FindViewById<TextView>(Resource.Id.pulsText3);
            RemoveBindings(txt);
            SetupTextViewBinding(txt, item, "Item.PulsText3");

            txt = convertView.FindViewById<TextView>(Resource.Id.pulsWarning);
            RemoveBindings(txt);
            // The warning comes from Item.PulsWarning, while the main list row binds the adapter's
            // own PulsWarning.
            SetupTextViewBinding(txt, item, "Item.PulsWarning");

            txt = convertView.FindViewById<TextView>(Resource.Id.createdBy);
            RemoveBindings(txt);
            // Every chart list renderer ends with the same CreatedBy binding.
            SetupTextViewBinding(txt, item, "Item.CreatedBy");

            return convertView;
        }

        /// <summary>
        /// The long press on a measure list row. The row's Tag holds the entry it shows now, so a
        /// recycled row opens the popup once, for its current entry.
        /// </summary>
        private void ChartItem_LongClick(object sender, View.LongClickEventArgs e)
        {
            // sender is the row view that a renderer attached this handler to.
            View view = (View)sender;
            // A new PopupMenu is made for each long press and anchored at the pressed row, so no
            // menu or click handler is shared between presses.
            PopupMenu menu = new PopupMenu(Activity, view);

            // The as-cast gives null for a view whose Tag is not a TagContent, and reading Content
            // would then throw. Every renderer that attaches this handler sets the Tag first.
            ShowPopupMenu(menu, (view.Tag as TagContent<VitalwerteVL.VWAdapter>).Content);
            // Show is called only after ShowPopupMenu has filled the menu and attached its click
            // handler.
            menu.Show();
        }

        /// <summary>
        /// Fills a popup menu from a menu resource and sets translated titles. Each item runs its
        /// command only when CanExecute allows it for the entry's GlobalID.
        /// </summary>
        private void ShowPopupMenu(PopupMenu menu, VitalwerteVL.VWAdapter vwa)
        {
            // The menu is inflated from Resource.Drawable.popup_menu. FindItem below returns null
            // for an id the resource lacks, and SetTitle would then throw.
            menu.Inflate(Resource.Drawable.popup_menu);

            // Titles are translated each time a menu is built, with English fallbacks when no
            // translation exists.
            menu.Menu.FindItem(Resource.Id.item_details).SetTitle(((DORRIVIKApplication)DORRIVIKApplication.Current).GetStringTranslation("VitalwerteView_Details", "Details"));
            menu.Menu.FindItem(Resource.Id.item_edit).SetTitle(((DORRIVIKApplication)DORRIVIKApplication.Current).GetStringTranslation("VitalwerteView_Edit", "Edit"));
            menu.Menu.FindItem(Resource.Id.item_reiter).SetTitle(((DORRIVIKApplication)DORRIVIKApplication.Current).GetStringTranslation("VitalwerteView_Reiter", "Set/Clear Reiter"));

            // The lambda captures vwa, so each item acts on the entry this menu was opened for,
            // even if the row is recycled while the menu is open.
            menu.MenuItemClick += (s, a) =>
            {
                // An item id not named in the switch falls through with no action.
                switch (a.Item.ItemId)
                {
                    case Resource.Id.item_details:
                        // Details runs OpenCommand with Item.GlobalID, while a short tap on the
                        // row passes Item.BO.GlobalID.
                        if (Logic.OpenCommand.CanExecute(vwa.Item.GlobalID))
                        {
                            Logic.OpenCommand.Execute(vwa.Item.GlobalID);
                        }
                        break;

                    case Resource.Id.item_edit:
                        // If CanExecute returns false, the edit is skipped and the menu gives no
                        // other feedback.
                        if (Logic.EditCommand.CanExecute(vwa.Item.GlobalID))
                        {
                            Logic.EditCommand.Execute(vwa.Item.GlobalID);
                        }
                        break;

                    case Resource.Id.item_reiter:
                        // Set/Clear Reiter runs ReiterCommand, the same command as the tag button
                        // in the main list rows.
                        if (Logic.ReiterCommand.CanExecute(vwa.Item.GlobalID))
                        {
                            Logic.ReiterCommand.Execute(vwa.Item.GlobalID);
                        }
                        break;

                }
            };
        }

        /// <summary>
        /// Temperature row: fills the shared row with Item.TemperaturText2, Item.TemperaturText3
        /// and Item.TemperaturWarning, plus the common date, time, tag colour, gestures and
        /// CreatedBy.
        /// </summary>
        private View RenderTempItem(VitalwerteVL.VWAdapter item, int position, IEnumerable<VitalwerteVL.VWAdapter> items, View convertView, ViewGroup parent)
        {
            if (convertView == null) convertView = Activity.LayoutInflater.Inflate(Resource.Layout.VitalwerteChartListItem, null);

            RemoveBindings(convertView.FindViewById<RelativeLayout>(Resource.Id.reitertyp_text));
            SetupSetterBinding<ReiterTypBO, RelativeLayout>(convertView.FindViewById<RelativeLayout>(Resource.Id.reitertyp_text), item, "Item.ReiterTyp", new Action<ReiterTypBO, RelativeLayout>((reiter, ll) =>
            {
                if (reiter == null)
                {
                    ll.SetBackgroundColor(Activity.Resources.GetColor(Resource.Color.listItemBackground, null));
                    return;
                }

                ll.SetBackgroundColor((Android.Graphics.Color)_colorCnv.Convert(reiter.BO.Color, null, Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
            }));
            convertView.Tag = new TagContent<VitalwerteVL.VWAdapter>(item);
            // The same remove-then-add pair as in the pulse rows keeps a single long press handler
            // on a recycled temperature row.
            convertView.LongClick -= ChartItem_LongClick;
            convertView.LongClick += ChartItem_LongClick;
            // A short tap opens the entry through OpenCommand with its BO GlobalID, as in every
            // chart list.
            SetupClickBinding(convertView, Logic.OpenCommand, item.Item.BO.GlobalID);

            TextView txt = convertView.FindViewById<TextView>(Resource.Id.pulsDate);
            RemoveBindings(txt);
            SetupTextViewBinding<object>(txt, item, "Item.BO.VitalwerteDatum", _dateTimeCnv, "date");

            txt = convertView.FindViewById<TextView>(Resource.Id.pulsTime);
            RemoveBindings(txt);
            SetupTextViewBinding<object>(txt, item, "Item.BO.VitalwerteDatum", _dateTimeCnv, "time");

            txt = convertView.FindViewById<TextView>(Resource.Id.pulsText2);
            RemoveBindings(txt);
            SetupTextViewBinding(txt, item, "Item.TemperaturText2");

            txt = convertView.FindViewById<TextView>(Resource.Id.pulsText3);
            RemoveBindings(txt);
            SetupTextViewBinding(txt, item, "Item.TemperaturText3");

            txt = convertView.FindViewById<TextView>(Resource.Id.pulsWarning);
            RemoveBindings(txt);
            SetupTextViewBinding(txt, item, "Item.TemperaturWarning");

            txt = convertView.FindViewById<TextView>(Resource.Id.createdBy);
            RemoveBindings(txt);
            SetupTextViewBinding(txt, item, "Item.CreatedBy");

            return convertView;
        }

        /// <summary>
        /// Blood pressure row: Item.BlutdruckText2, Item.BlutdruckText3 and Item.BlutdruckWarning
        /// fill the shared text ids, around the common date, time, tag colour and gestures.
        /// </summary>
        private View RenderBlutDruckItem(VitalwerteVL.VWAdapter item, int position, IEnumerable<VitalwerteVL.VWAdapter> items, View convertView, ViewGroup parent)
        {
            if (convertView == null) convertView = Activity.LayoutInflater.Inflate(Resource.Layout.VitalwerteChartListItem, null);

            RemoveBindings(convertView.FindViewById<RelativeLayout>(Resource.Id.reitertyp_text));
            SetupSetterBinding<ReiterTypBO, RelativeLayout>(convertView.FindViewById<RelativeLayout>(Resource.Id.reitertyp_text), item, "Item.ReiterTyp", new Action<ReiterTypBO, RelativeLayout>((reiter, ll) =>
            {
                if (reiter == null)
                {
                    ll.SetBackgroundColor(Activity.Resources.GetColor(Resource.Color.listItemBackground, null));
                    return;
                }

                ll.SetBackgroundColor((Android.Graphics.Color)_colorCnv.Convert(reiter.BO.Color, null, Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
            }));
            convertView.Tag = new TagContent<VitalwerteVL.VWAdapter>(item);
            convertView.LongClick -= ChartItem_LongClick;
            convertView.LongClick += ChartItem_LongClick;
            SetupClickBinding(convertView, Logic.OpenCommand, item.Item.BO.GlobalID);

            TextView txt = convertView.FindViewById<TextView>(Resource.Id.pulsDate);
            RemoveBindings(txt);
            // The date and time fields show VitalwerteDatum, while the range column for this entry
            // sits at MessungDatum in the chart above.
            SetupTextViewBinding<object>(txt, item, "Item.BO.VitalwerteDatum", _dateTimeCnv, "date");

            txt = convertView.FindViewById<TextView>(Resource.Id.pulsTime);
            RemoveBindings(txt);
            SetupTextViewBinding<object>(txt, item, "Item.BO.VitalwerteDatum", _dateTimeCnv, "time");

            txt = convertView.FindViewById<TextView>(Resource.Id.pulsText2);
            RemoveBindings(txt);
            SetupTextViewBinding(txt, item, "Item.BlutdruckText2");

            txt = convertView.FindViewById<TextView>(Resource.Id.pulsText3);
            RemoveBindings(txt);
            SetupTextViewBinding(txt, item, "Item.BlutdruckText3");

            txt = convertView.FindViewById<TextView>(Resource.Id.pulsWarning);
            RemoveBindings(txt);
            SetupTextViewBinding(txt, item, "Item.BlutdruckWarning");

            txt = convertView.FindViewById<TextView>(Resource.Id.createdBy);
            RemoveBindings(txt);
            SetupTextViewBinding(txt, item, "Item.CreatedBy");

            return convertView;
        }

        /// <summary>
        /// Blutzucker row: Item.BlutzuckerText2, Item.BlutzuckerText3 and Item.BlutzuckerWarning,
        /// plus the common fields and gestures.
        /// </summary>
        private View RenderBlutZuckerItem(VitalwerteVL.VWAdapter item, int position, IEnumerable<VitalwerteVL.VWAdapter> items, View convertView, ViewGroup parent)
        {
            if (convertView == null) convertView = Activity.LayoutInflater.Inflate(Resource.Layout.VitalwerteChartListItem, null);

            RemoveBindings(convertView.FindViewById<RelativeLayout>(Resource.Id.reitertyp_text));
            SetupSetterBinding<ReiterTypBO, RelativeLayout>(convertView.FindViewById<RelativeLayout>(Resource.Id.reitertyp_text), item, "Item.ReiterTyp", new Action<ReiterTypBO, RelativeLayout>((reiter, ll) =>
            {
                if (reiter == null)
                {
                    ll.SetBackgroundColor(Activity.Resources.GetColor(Resource.Color.listItemBackground, null));
                    return;
                }

                ll.SetBackgroundColor((Android.Graphics.Color)_colorCnv.Convert(reiter.BO.Color, null, Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
            }));
            convertView.Tag = new TagContent<VitalwerteVL.VWAdapter>(item);
            convertView.LongClick -= ChartItem_LongClick;
            convertView.LongClick += ChartItem_LongClick;
            SetupClickBinding(convertView, Logic.OpenCommand, item.Item.BO.GlobalID);

            TextView txt = convertView.FindViewById<TextView>(Resource.Id.pulsDate);
            RemoveBindings(txt);
            SetupTextViewBinding<object>(txt, item, "Item.BO.VitalwerteDatum", _dateTimeCnv, "date");

            txt = convertView.FindViewById<TextView>(Resource.Id.pulsTime);
            RemoveBindings(txt);
            SetupTextViewBinding<object>(txt, item, "Item.BO.VitalwerteDatum", _dateTimeCnv, "time");

            txt = convertView.FindViewById<TextView>(Resource.Id.pulsText2);
            RemoveBindings(txt);
            // The lowercase z in Item.BlutzuckerText2 differs from the BlutZucker spelling of the
            // flag and list, so the two spellings cannot be swapped.
            SetupTextViewBinding(txt, item, "Item.BlutzuckerText2");

            txt = convertView.FindViewById<TextView>(Resource.Id.pulsText3);
            RemoveBindings(txt);
            SetupTextViewBinding(txt, item, "Item.BlutzuckerText3");

            txt = convertView.FindViewById<TextView>(Resource.Id.pulsWarning);
            RemoveBindings(txt);
            SetupTextViewBinding(txt, item, "Item.BlutzuckerWarning");

            txt = convertView.FindViewById<TextView>(Resource.Id.createdBy);
            RemoveBindings(txt);
            SetupTextViewBinding(txt, item, "Item.CreatedBy");

            return convertView;
        }

        /// <summary>
        /// Gewicht row: Item.GewichtText2, Item.GewichtText3 and Item.GewichtWarning, plus the
        /// common fields and gestures.
        /// </summary>
        private View RenderGewichtItem(VitalwerteVL.VWAdapter item, int position, IEnumerable<VitalwerteVL.VWAdapter> items, View convertView, ViewGroup parent)
        {
            if (convertView == null) convertView = Activity.LayoutInflater.Inflate(Resource.Layout.VitalwerteChartListItem, null);

            RemoveBindings(convertView.FindViewById<RelativeLayout>(Resource.Id.reitertyp_text));
            SetupSetterBinding<ReiterTypBO, RelativeLayout>(convertView.FindViewById<RelativeLayout>(Resource.Id.reitertyp_text), item, "Item.ReiterTyp", new Action<ReiterTypBO, RelativeLayout>((reiter, ll) =>
            {
                if (reiter == null)
                {
                    ll.SetBackgroundColor(Activity.Resources.GetColor(Resource.Color.listItemBackground, null));
                    return;
                }

                ll.SetBackgroundColor((Android.Graphics.Color)_colorCnv.Convert(reiter.BO.Color, null, Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
            }));
            convertView.Tag = new TagContent<VitalwerteVL.VWAdapter>(item);
            convertView.LongClick -= ChartItem_LongClick;
            convertView.LongClick += ChartItem_LongClick;
            SetupClickBinding(convertView, Logic.OpenCommand, item.Item.BO.GlobalID);

            TextView txt = convertView.FindViewById<TextView>(Resource.Id.pulsDate);
            RemoveBindings(txt);
            SetupTextViewBinding<object>(txt, item, "Item.BO.VitalwerteDatum", _dateTimeCnv, "date");

            txt = convertView.FindViewById<TextView>(Resource.Id.pulsTime);
            RemoveBindings(txt);
            // The time is the same VitalwerteDatum value as the date above, shown through the
            // converter parameter time.
            SetupTextViewBinding<object>(txt, item, "Item.BO.VitalwerteDatum", _dateTimeCnv, "time");

            txt = convertView.FindViewById<TextView>(Resource.Id.pulsText2);
            RemoveBindings(txt);
            SetupTextViewBinding(txt, item, "Item.GewichtText2");

            txt = convertView.FindViewById<TextView>(Resource.Id.pulsText3);
            RemoveBindings(txt);
            SetupTextViewBinding(txt, item, "Item.GewichtText3");

            txt = convertView.FindViewById<TextView>(Resource.Id.pulsWarning);
            RemoveBindings(txt);
            SetupTextViewBinding(txt, item, "Item.GewichtWarning");

            txt = convertView.FindViewById<TextView>(Resource.Id.createdBy);
            RemoveBindings(txt);
            SetupTextViewBinding(txt, item, "Item.CreatedBy");

            return convertView;
        }

        /// <summary>
        /// BMI row: binds Item.BMIText into the first text line and Item.BMIWarning into the
        /// warning, with no second measure line.
        /// </summary>
        private View RenderBMIItem(VitalwerteVL.VWAdapter item, int position, IEnumerable<VitalwerteVL.VWAdapter> items, View convertView, ViewGroup parent)
        {
            if (convertView == null) convertView = Activity.LayoutInflater.Inflate(Resource.Layout.VitalwerteChartListItem, null);

            RemoveBindings(convertView.FindViewById<RelativeLayout>(Resource.Id.reitertyp_text));
            SetupSetterBinding<ReiterTypBO, RelativeLayout>(convertView.FindViewById<RelativeLayout>(Resource.Id.reitertyp_text), item, "Item.ReiterTyp", new Action<ReiterTypBO, RelativeLayout>((reiter, ll) =>
            {
                if (reiter == null)
                {
                    ll.SetBackgroundColor(Activity.Resources.GetColor(Resource.Color.listItemBackground, null));
                    return;
                }

                ll.SetBackgroundColor((Android.Graphics.Color)_colorCnv.Convert(reiter.BO.Color, null, Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
            }));
            convertView.Tag = new TagContent<VitalwerteVL.VWAdapter>(item);
            convertView.LongClick -= ChartItem_LongClick;
            convertView.LongClick += ChartItem_LongClick;
            SetupClickBinding(convertView, Logic.OpenCommand, item.Item.BO.GlobalID);

            TextView txt = convertView.FindViewById<TextView>(Resource.Id.pulsDate);
            RemoveBindings(txt);
            // The date binding is removed and set again on every render, as in the other chart
            // lists, so a recycled row shows this entry's date.
            SetupTextViewBinding<object>(txt, item, "Item.BO.VitalwerteDatum", _dateTimeCnv, "date");

            txt = convertView.FindViewById<TextView>(Resource.Id.pulsTime);
            RemoveBindings(txt);
            SetupTextViewBinding<object>(txt, item, "Item.BO.VitalwerteDatum", _dateTimeCnv, "time");

            txt = convertView.FindViewById<TextView>(Resource.Id.pulsText2);
            RemoveBindings(txt);
            // BMI and height rows bind no third text line, so that line keeps whatever the layout
            // holds.
            SetupTextViewBinding(txt, item, "Item.BMIText");

            txt = convertView.FindViewById<TextView>(Resource.Id.pulsWarning);
            RemoveBindings(txt);
            SetupTextViewBinding(txt, item, "Item.BMIWarning");

            txt = convertView.FindViewById<TextView>(Resource.Id.createdBy);
            RemoveBindings(txt);
            SetupTextViewBinding(txt, item, "Item.CreatedBy");

            return convertView;
        }

        /// <summary>
        /// Grosse row: Item.GrosseText2 and Item.GrosseWarning only, with the usual date, time, tag
        /// colour, gestures and CreatedBy.
        /// </summary>
        private View RenderGrosseItem(VitalwerteVL.VWAdapter item, int position, IEnumerable<VitalwerteVL.VWAdapter> items, View convertView, ViewGroup parent)
        {
            if (convertView == null) convertView = Activity.LayoutInflater.Inflate(Resource.Layout.VitalwerteChartListItem, null);

            RemoveBindings(convertView.FindViewById<RelativeLayout>(Resource.Id.reitertyp_text));
            SetupSetterBinding<ReiterTypBO, RelativeLayout>(convertView.FindViewById<RelativeLayout>(Resource.Id.reitertyp_text), item, "Item.ReiterTyp", new Action<ReiterTypBO, RelativeLayout>((reiter, ll) =>
            {
                if (reiter == null)
                {
                    ll.SetBackgroundColor(Activity.Resources.GetColor(Resource.Color.listItemBackground, null));
                    return;
                }

                ll.SetBackgroundColor((Android.Graphics.Color)_colorCnv.Convert(reiter.BO.Color, null, Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
            }));
            convertView.Tag = new TagContent<VitalwerteVL.VWAdapter>(item);
            convertView.LongClick -= ChartItem_LongClick;
            convertView.LongClick += ChartItem_LongClick;
            SetupClickBinding(convertView, Logic.OpenCommand, item.Item.BO.GlobalID);

            TextView txt = convertView.FindViewById<TextView>(Resource.Id.pulsDate);
            RemoveBindings(txt);
            SetupTextViewBinding<object>(txt, item, "Item.BO.VitalwerteDatum", _dateTimeCnv, "date");

            txt = convertView.FindViewById<TextView>(Resource.Id.pulsTime);
            RemoveBindings(txt);
            SetupTextViewBinding<object>(txt, item, "Item.BO.VitalwerteDatum", _dateTimeCnv, "time");

            txt = convertView.FindViewById<TextView>(Resource.Id.pulsText2);
            RemoveBindings(txt);
            // Grosse binds Item.GrosseText2 into the first text line, and the third line gets no
            // binding in this method.
            SetupTextViewBinding(txt, item, "Item.GrosseText2");

            txt = convertView.FindViewById<TextView>(Resource.Id.pulsWarning);
            RemoveBindings(txt);
            SetupTextViewBinding(txt, item, "Item.GrosseWarning");

            txt = convertView.FindViewById<TextView>(Resource.Id.createdBy);
            RemoveBindings(txt);
            SetupTextViewBinding(txt, item, "Item.CreatedBy");

            return convertView;
        }

        /// <summary>
        /// Atemfreq row uses the Atem-named texts Item.AtemText2, Item.AtemText3 and
        /// Item.AtemWarning, while its list and flag use Atemfreq.
        /// </summary>
        private View RenderAtemfreqItem(VitalwerteVL.VWAdapter item, int position, IEnumerable<VitalwerteVL.VWAdapter> items, View convertView, ViewGroup parent)
        {
            if (convertView == null) convertView = Activity.LayoutInflater.Inflate(Resource.Layout.VitalwerteChartListItem, null);

            RemoveBindings(convertView.FindViewById<RelativeLayout>(Resource.Id.reitertyp_text));
            SetupSetterBinding<ReiterTypBO, RelativeLayout>(convertView.FindViewById<RelativeLayout>(Resource.Id.reitertyp_text), item, "Item.ReiterTyp", new Action<ReiterTypBO, RelativeLayout>((reiter, ll) =>
            {
                if (reiter == null)
                {
                    ll.SetBackgroundColor(Activity.Resources.GetColor(Resource.Color.listItemBackground, null));
                    return;
                }

                ll.SetBackgroundColor((Android.Graphics.Color)_colorCnv.Convert(reiter.BO.Color, null, Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
            }));
            convertView.Tag = new TagContent<VitalwerteVL.VWAdapter>(item);
            // The long press handler is reset on this row exactly as in the other eleven chart
            // list renderers.
            convertView.LongClick -= ChartItem_LongClick;
            convertView.LongClick += ChartItem_LongClick;
            SetupClickBinding(convertView, Logic.OpenCommand, item.Item.BO.GlobalID);

            TextView txt = convertView.FindViewById<TextView>(Resource.Id.pulsDate);
            RemoveBindings(txt);
            SetupTextViewBinding<object>(txt, item, "Item.BO.VitalwerteDatum", _dateTimeCnv, "date");

            txt = convertView.FindViewById<TextView>(Resource.Id.pulsTime);
            RemoveBindings(txt);
            SetupTextViewBinding<object>(txt, item, "Item.BO.VitalwerteDatum", _dateTimeCnv, "time");

            txt = convertView.FindViewById<TextView>(Resource.Id.pulsText2);
            RemoveBindings(txt);
            SetupTextViewBinding(txt, item, "Item.AtemText2");

            txt = convertView.FindViewById<TextView>(Resource.Id.pulsText3);
            RemoveBindings(txt);
            SetupTextViewBinding(txt, item, "Item.AtemText3");

            txt = convertView.FindViewById<TextView>(Resource.Id.pulsWarning);
            RemoveBindings(txt);
            SetupTextViewBinding(txt, item, "Item.AtemWarning");

            txt = convertView.FindViewById<TextView>(Resource.Id.createdBy);
            RemoveBindings(txt);
            SetupTextViewBinding(txt, item, "Item.CreatedBy");

            return convertView;
        }

        /// <summary>
        /// O2 row: Item.O2Text2, Item.O2Text3 and Item.O2Warning, plus the common fields and
        /// gestures.
        /// </summary>
        private View RenderO2Item(VitalwerteVL.VWAdapter item, int position, IEnumerable<VitalwerteVL.VWAdapter> items, View convertView, ViewGroup parent)
        {
            if (convertView == null) convertView = Activity.LayoutInflater.Inflate(Resource.Layout.VitalwerteChartListItem, null);

            RemoveBindings(convertView.FindViewById<RelativeLayout>(Resource.Id.reitertyp_text));
            SetupSetterBinding<ReiterTypBO, RelativeLayout>(convertView.FindViewById<RelativeLayout>(Resource.Id.reitertyp_text), item, "Item.ReiterTyp", new Action<ReiterTypBO, RelativeLayout>((reiter, ll) =>
            {
                if (reiter == null)
                {
                    ll.SetBackgroundColor(Activity.Resources.GetColor(Resource.Color.listItemBackground, null));
                    return;
                }

                ll.SetBackgroundColor((Android.Graphics.Color)_colorCnv.Convert(reiter.BO.Color, null, Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
            }));
            convertView.Tag = new TagContent<VitalwerteVL.VWAdapter>(item);
            convertView.LongClick -= ChartItem_LongClick;
            convertView.LongClick += ChartItem_LongClick;
            SetupClickBinding(convertView, Logic.OpenCommand, item.Item.BO.GlobalID);

            TextView txt = convertView.FindViewById<TextView>(Resource.Id.pulsDate);
            RemoveBindings(txt);
            SetupTextViewBinding<object>(txt, item, "Item.BO.VitalwerteDatum", _dateTimeCnv, "date");

            txt = convertView.FindViewById<TextView>(Resource.Id.pulsTime);
            RemoveBindings(txt);
            SetupTextViewBinding<object>(txt, item, "Item.BO.VitalwerteDatum", _dateTimeCnv, "time");

            txt = convertView.FindViewById<TextView>(Resource.Id.pulsText2);
            RemoveBindings(txt);
            // The O2 texts come from the adapter's Item, while the chart above reads O2 from
            // Item.BO.
            SetupTextViewBinding(txt, item, "Item.O2Text2");

            txt = convertView.FindViewById<TextView>(Resource.Id.pulsText3);
            RemoveBindings(txt);
            SetupTextViewBinding(txt, item, "Item.O2Text3");

            txt = convertView.FindViewById<TextView>(Resource.Id.pulsWarning);
            RemoveBindings(txt);
            SetupTextViewBinding(txt, item, "Item.O2Warning");

            txt = convertView.FindViewById<TextView>(Resource.Id.createdBy);
            RemoveBindings(txt);
            SetupTextViewBinding(txt, item, "Item.CreatedBy");

            return convertView;
        }

        /// <summary>
        /// Kniehohe row: Item.KniehoheText2, Item.KniehoheText3 and Item.KniehoheWarning, plus the
        /// common fields and gestures.
        /// </summary>
        private View RenderKniehoheItem(VitalwerteVL.VWAdapter item, int position, IEnumerable<VitalwerteVL.VWAdapter> items, View convertView, ViewGroup parent)
        {
            if (convertView == null) convertView = Activity.LayoutInflater.Inflate(Resource.Layout.VitalwerteChartListItem, null);

            RemoveBindings(convertView.FindViewById<RelativeLayout>(Resource.Id.reitertyp_text));
            SetupSetterBinding<ReiterTypBO, RelativeLayout>(convertView.FindViewById<RelativeLayout>(Resource.Id.reitertyp_text), item, "Item.ReiterTyp", new Action<ReiterTypBO, RelativeLayout>((reiter, ll) =>
            {
                if (reiter == null)
                {
                    ll.SetBackgroundColor(Activity.Resources.GetColor(Resource.Color.listItemBackground, null));
                    return;
                }

                ll.SetBackgroundColor((Android.Graphics.Color)_colorCnv.Convert(reiter.BO.Color, null, Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
            }));
            convertView.Tag = new TagContent<VitalwerteVL.VWAdapter>(item);
            convertView.LongClick -= ChartItem_LongClick;
            convertView.LongClick += ChartItem_LongClick;
            SetupClickBinding(convertView, Logic.OpenCommand, item.Item.BO.GlobalID);

            TextView txt = convertView.FindViewById<TextView>(Resource.Id.pulsDate);
            RemoveBindings(txt);
            SetupTextViewBinding<object>(txt, item, "Item.BO.VitalwerteDatum", _dateTimeCnv, "date");

            txt = convertView.FindViewById<TextView>(Resource.Id.pulsTime);
            RemoveBindings(txt);
            SetupTextViewBinding<object>(txt, item, "Item.BO.VitalwerteDatum", _dateTimeCnv, "time");

            txt = convertView.FindViewById<TextView>(Resource.Id.pulsText2);
            RemoveBindings(txt);
            SetupTextViewBinding(txt, item, "Item.KniehoheText2");

            txt = convertView.FindViewById<TextView>(Resource.Id.pulsText3);
            RemoveBindings(txt);
            // The third line shows Item.KniehoheText3, bound fresh for each render after its old
            // binding is cleared.
            SetupTextViewBinding(txt, item, "Item.KniehoheText3");

            txt = convertView.FindViewById<TextView>(Resource.Id.pulsWarning);
            RemoveBindings(txt);
            SetupTextViewBinding(txt, item, "Item.KniehoheWarning");

            txt = convertView.FindViewById<TextView>(Resource.Id.createdBy);
            RemoveBindings(txt);
            SetupTextViewBinding(txt, item, "Item.CreatedBy");

            return convertView;
        }

        /// <summary>
        /// Quickwert row: Item.QuickwertText2, Item.QuickwertText3 and Item.QuickwertWarning, plus
        /// the common fields and gestures.
        /// </summary>
        private View RenderQuickwertItem(VitalwerteVL.VWAdapter item, int position, IEnumerable<VitalwerteVL.VWAdapter> items, View convertView, ViewGroup parent)
        {
            if (convertView == null) convertView = Activity.LayoutInflater.Inflate(Resource.Layout.VitalwerteChartListItem, null);

            RemoveBindings(convertView.FindViewById<RelativeLayout>(Resource.Id.reitertyp_text));
            SetupSetterBinding<ReiterTypBO, RelativeLayout>(convertView.FindViewById<RelativeLayout>(Resource.Id.reitertyp_text), item, "Item.ReiterTyp", new Action<ReiterTypBO, RelativeLayout>((reiter, ll) =>
            {
                if (reiter == null)
                {
                    ll.SetBackgroundColor(Activity.Resources.GetColor(Resource.Color.listItemBackground, null));
                    return;
                }

                ll.SetBackgroundColor((Android.Graphics.Color)_colorCnv.Convert(reiter.BO.Color, null, Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
            }));
            convertView.Tag = new TagContent<VitalwerteVL.VWAdapter>(item);
            convertView.LongClick -= ChartItem_LongClick;
            convertView.LongClick += ChartItem_LongClick;
            SetupClickBinding(convertView, Logic.OpenCommand, item.Item.BO.GlobalID);

            TextView txt = convertView.FindViewById<TextView>(Resource.Id.pulsDate);
            RemoveBindings(txt);
            SetupTextViewBinding<object>(txt, item, "Item.BO.VitalwerteDatum", _dateTimeCnv, "date");

            txt = convertView.FindViewById<TextView>(Resource.Id.pulsTime);
            RemoveBindings(txt);
            SetupTextViewBinding<object>(txt, item, "Item.BO.VitalwerteDatum", _dateTimeCnv, "time");

            txt = convertView.FindViewById<TextView>(Resource.Id.pulsText2);
            RemoveBindings(txt);
            // The first text line takes Item.QuickwertText2, so Item.QuickwertText from the main
            // list row does not appear here.
            SetupTextViewBinding(txt, item, "Item.QuickwertText2");

            txt = convertView.FindViewById<TextView>(Resource.Id.pulsText3);
            RemoveBindings(txt);
            SetupTextViewBinding(txt, item, "Item.QuickwertText3");

            txt = convertView.FindViewById<TextView>(Resource.Id.pulsWarning);
            RemoveBindings(txt);
            SetupTextViewBinding(txt, item, "Item.QuickwertWarning");

            txt = convertView.FindViewById<TextView>(Resource.Id.createdBy);
            RemoveBindings(txt);
            SetupTextViewBinding(txt, item, "Item.CreatedBy");

            return convertView;
        }

        /// <summary>
        /// Custom row: binds Item.CustomText2, Item.CustomText3 and Item.CustomWarning for the
        /// entries in CustomVitalwerteList.
        /// </summary>
        private View RenderCustomItem(VitalwerteVL.VWAdapter item, int position, IEnumerable<VitalwerteVL.VWAdapter> items, View convertView, ViewGroup parent)
        {
            if (convertView == null) convertView = Activity.LayoutInflater.Inflate(Resource.Layout.VitalwerteChartListItem, null);

            RemoveBindings(convertView.FindViewById<RelativeLayout>(Resource.Id.reitertyp_text));
            SetupSetterBinding<ReiterTypBO, RelativeLayout>(convertView.FindViewById<RelativeLayout>(Resource.Id.reitertyp_text), item, "Item.ReiterTyp", new Action<ReiterTypBO, RelativeLayout>((reiter, ll) =>
            {
                if (reiter == null)
                {
                    ll.SetBackgroundColor(Activity.Resources.GetColor(Resource.Color.listItemBackground, null));
                    return;
                }

                ll.SetBackgroundColor((Android.Graphics.Color)_colorCnv.Convert(reiter.BO.Color, null, Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
            }));
            convertView.Tag = new TagContent<VitalwerteVL.VWAdapter>(item);
            convertView.LongClick -= ChartItem_LongClick;
            // The handler is reattached after removal, so a recycled custom row carries one long
            // press handler tied to the entry in its current Tag.
            convertView.LongClick += ChartItem_LongClick;
            SetupClickBinding(convertView, Logic.OpenCommand, item.Item.BO.GlobalID);

            TextView txt = convertView.FindViewById<TextView>(Resource.Id.pulsDate);
            RemoveBindings(txt);
            SetupTextViewBinding<object>(txt, item, "Item.BO.VitalwerteDatum", _dateTimeCnv, "date");

            txt = convertView.FindViewById<TextView>(Resource.Id.pulsTime);
            RemoveBindings(txt);
            SetupTextViewBinding<object>(txt, item, "Item.BO.VitalwerteDatum", _dateTimeCnv, "time");

            txt = convertView.FindViewById<TextView>(Resource.Id.pulsText2);
            RemoveBindings(txt);
            // Item.CustomText2 fills the first text line; the chart above plots Customwert from
            // the business object instead of these texts.
            SetupTextViewBinding(txt, item, "Item.CustomText2");

            txt = convertView.FindViewById<TextView>(Resource.Id.pulsText3);
            RemoveBindings(txt);
            SetupTextViewBinding(txt, item, "Item.CustomText3");

            txt = convertView.FindViewById<TextView>(Resource.Id.pulsWarning);
            RemoveBindings(txt);
            SetupTextViewBinding(txt, item, "Item.CustomWarning");

            txt = convertView.FindViewById<TextView>(Resource.Id.createdBy);
            RemoveBindings(txt);
            SetupTextViewBinding(txt, item, "Item.CreatedBy");

            return convertView;
        }
        #endregion
    }
}
