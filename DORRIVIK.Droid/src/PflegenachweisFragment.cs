/*
 * A fragment that shows care records in five switchable sections, each made of a caption, a
 * one-row header list and a data list bound to a collection on PflegenachweisVL. OnCreateRootView
 * inflates the layout and wires the section and arrow buttons, whose handlers only flip flags on
 * the view logic. OnCreateBindings then ties those flags, the commands, the selected record
 * (CurrentPN) and the detail panel to the views, so every visible change follows a change on the
 * logic side. Rows are drawn by RenderItem, which rebinds recycled row views to the new item. The
 * header lists share one placeholder item that RenderHeaderItem turns into column captions.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Text;
using System.Collections.ObjectModel;

using Android.App;
using Android.Widget;
using Android.OS;
using Android.Views;
using Android.Content;
using Android.Graphics;
using OBA = Zendanix.Belmerel.Android;
using AndroidX.Fragment.App;
using AndroidX.AppCompat.App;

using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;
using DORRIVIK.Droid;

using Android.Views.InputMethods;

namespace DORRIVIK.Droid
{
    /// <summary>
    /// Registers this view under the LEISTUNGSNACHWEIS2 key for every device form on the Android
    /// platform.
    /// </summary>
    [Zendanix.Belmerel.Shared.ViewRegistration("LEISTUNGSNACHWEIS2", Zendanix.Belmerel.Shared.DeviceFormEnum.All, Zendanix.Belmerel.Shared.DevicePlatformEnum.Android)]
    [Activity(Label = "DORRIVIKDroid.App", MainLauncher = false, Icon = "@drawable/applogo_icon", WindowSoftInputMode = Android.Views.SoftInput.AdjustPan | Android.Views.SoftInput.StateUnchanged)]
    public class PflegenachweisFragment : DORRIVIKFragmentBase
    {
        /// <summary>
        /// The converters are static, so each one is shared by every instance of this fragment. The
        /// ones used here format the date caption, turn a tab's stored color into an Android color,
        /// and build the text of the done button.
        /// </summary>
        private static FormatConverter _formatCnv = new FormatConverter();
        private static UpdateRightConverter _updateRightCnv = new UpdateRightConverter();
        private static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
        private static OBA.SolidColorConverter _colorCnv = new OBA.SolidColorConverter();
        private static DecimalToStringConverter _decToStringCnv = new DecimalToStringConverter();
        private static SchichtToStringConverter _schichtToStringCnv = new SchichtToStringConverter();
        private static PNErledigtTextConverter _pnErledigtTextConverter = new PNErledigtTextConverter();
        /// <summary>
        /// Section toggle buttons. Their background color follows the matching flag on the view
        /// logic through the setter bindings in OnCreateBindings.
        /// </summary>
        private Button _onPLAdditionalButton;
        private Button _onPLButton;
        private Button _onMEDButton;
        private Button _onVERORDButton;
        private Button _onINJButton;

        /// <summary>
        /// Both arrow buttons share one click handler that flips the property panel flag. Their
        /// visibility is bound to that same flag.
        /// </summary>
        private Button _leftButton;
        private Button _rightButton;

        /// <summary>
        /// References to the five data lists, looked up once when the root view is created.
        /// </summary>
        private ListView _pl_List;
        private ListView _plplus_List;
        private ListView _med_List;
        private ListView _verord_List;
        private ListView _inj_List;

        /// <summary>
        /// Each lambda puts off reading Resources until Get is called. A fragment can only reach
        /// its Resources once it is attached to a context, which is not yet the case in the
        /// constructor. RenderItem reads these colors for every row.
        /// </summary>
        private SafeCachedValue<Android.Graphics.Color> _appBackColor;
        private SafeCachedValue<Android.Graphics.Color> _appForeColor;
        private SafeCachedValue<Android.Graphics.Color> _pnErledigtColor;
        private SafeCachedValue<Android.Graphics.Color> _pnNichtErledigtColor;
        private SafeCachedValue<Android.Graphics.Color> _pnGeneratedColor;
        private SafeCachedValue<Android.Graphics.Color> _appBackAccentColor;
        private SafeCachedValue<Android.Graphics.Color> _negativeSignalColor;

        /// <summary>
        /// Shared by all five header list views. It holds the single placeholder that
        /// LoadGridHeaders adds, so each header list draws one row of column captions.
        /// </summary>
        private ObservableCollection<PflegenachweisBO> _headerList = new ObservableCollection<PflegenachweisBO>();

        public PflegenachweisFragment()
        {
            EnableVLCaching = false;
            _appBackColor = new SafeCachedValue<Android.Graphics.Color>(() => Resources.GetColor(Resource.Color.BackColor, null));
            _appForeColor = new SafeCachedValue<Android.Graphics.Color>(() => Resources.GetColor(Resource.Color.ForeColor, null));
            _negativeSignalColor = new SafeCachedValue<Android.Graphics.Color>(() => Resources.GetColor(Resource.Color.NegativeSignalColor, null));
            _pnErledigtColor = new SafeCachedValue<Android.Graphics.Color>(() => Resources.GetColor(Resource.Color.PNErledigtColor, null));
            _pnNichtErledigtColor = new SafeCachedValue<Android.Graphics.Color>(() => Resources.GetColor(Resource.Color.PNNichtErledigtColor, null));
            _pnGeneratedColor = new SafeCachedValue<Android.Graphics.Color>(() => Resources.GetColor(Resource.Color.PNGenerated, null));
            _appBackAccentColor = new SafeCachedValue<Android.Graphics.Color>(() => Resources.GetColor(Resource.Color.BackAccentColor, null));
        }

        /// <summary>
        /// Factory the base class uses for the view logic. The Logic property below casts
        /// base.Logic back to PflegenachweisVL and relies on it being the object returned here.
        /// </summary>
        protected override ViewLogicBase CreateViewLogic()
        {
            return new PflegenachweisVL();
        }

        protected PflegenachweisVL Logic
        {
            get
            {
                return (PflegenachweisVL)base.Logic;
            }
        }

        /// <summary>
        /// The layout is inflated with no parent. Fields are filled and click handlers attached
        /// here, before OnCreateBindings runs, which relies on the same buttons being present.
        /// </summary>
        protected override Android.Views.View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
        {
            var view = inflater.Inflate(Resource.Layout.pflegenachweis, null);

            _onPLAdditionalButton = view.FindViewById<Button>(Resource.Id.OnPLAdditionalButton);
            _onPLAdditionalButton.Click += _onPLAdditionalButton_Click;

            _onPLButton = view.FindViewById<Button>(Resource.Id.OnPLButton);
            _onPLButton.Click += _onPLButton_Click;

            _onMEDButton = view.FindViewById<Button>(Resource.Id.OnMEDButton);
            _onMEDButton.Click += _onMEDButton_Click;

            _onVERORDButton = view.FindViewById<Button>(Resource.Id.OnVERORDButton);
            _onVERORDButton.Click += _onVERORDButton_Click;

            _onINJButton = view.FindViewById<Button>(Resource.Id.OnINJButton);
            _onINJButton.Click += _onINJButton_Click;

            _leftButton = view.FindViewById<Button>(Resource.Id.LeftButton);
            _leftButton.Click += _leftrightButton_Click;

            _rightButton = view.FindViewById<Button>(Resource.Id.RightButton);
            _rightButton.Click += _leftrightButton_Click;

            _plplus_List = view.FindViewById<ListView>(Resource.Id.PN_PLPlus_ListView);
            _pl_List = view.FindViewById<ListView>(Resource.Id.PN_PL_ListView);            
            _med_List = view.FindViewById<ListView>(Resource.Id.PN_Med_ListView);
            _verord_List = view.FindViewById<ListView>(Resource.Id.PN_Verord_ListView);
            _inj_List = view.FindViewById<ListView>(Resource.Id.PN_INJ_ListView);

            return view;
        }

        /// <summary>
        /// Each click flips PropertyPanelFS.Visible. The visibility bindings in OnCreateBindings
        /// then show or hide the arrow buttons and the two information panels from that one flag.
        /// </summary>
        private void _leftrightButton_Click(object sender, EventArgs e)
        {
            Logic.PropertyPanelFS.Visible = !Logic.PropertyPanelFS.Visible;
        }

        /// <summary>
        /// Like the other section handlers, this only flips a flag on the view logic. The section's
        /// visibility and the button color change through the bindings, not here.
        /// </summary>
        private void _onINJButton_Click(object sender, EventArgs e)
        {
            Logic.InjektionOn = !Logic.InjektionOn;
        }

        private void _onVERORDButton_Click(object sender, EventArgs e)
        {
            Logic.VerordnungOn = !Logic.VerordnungOn;
        }

        private void _onMEDButton_Click(object sender, EventArgs e)
        {
            Logic.MedikationOn = !Logic.MedikationOn;
        }

        private void _onPLButton_Click(object sender, EventArgs e)
        {
            Logic.PflegeleistungOn = !Logic.PflegeleistungOn;
        }

            private void _onPLAdditionalButton_Click(object sender, EventArgs e)
        {
            Logic.PflegeleistungAdditionalOn = !Logic.PflegeleistungAdditionalOn;
        }

        /// <summary>
        /// Caption controls get a translation key and a fallback text. Their detail counterparts
        /// pass null for both and share only the form, grid and column arguments with their
        /// caption.
        /// </summary>
        protected override void OnCustomizeControls()
        {
            base.OnCustomizeControls();

            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.pg_NoDataGrid), "Global_NoData", "(no data available)");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.FullTextSearch_Caption), "Global_Search", "Search");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.PN_PLPlus_Header_TextView), "PflegenachweisView_PflegenachweisPlus", "Pflegenachweis zusätzlicher Aufwand");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.PN_PL_Header_TextView), "PflegenachweisView_Pflegenachweis", "Pflegenachweis");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.PN_Med_Header_TextView), "PflegenachweisView_Medikament", "Medikament");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.PN_Verord_Header_TextView), "PflegenachweisView_Verordnung", "Verordnung");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.PN_INJ_Header_TextView), "PflegenachweisView_Injektion", "Injektion");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.Kommentar_Caption), "PflegenachweisView_Kommentar", "Kommentar", "PflegenachweisForm", "cdotGrid1", "massnahmentid");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.Kommentar_TextView), null, null, "PflegenachweisForm", "cdotGrid1", "massnahmentid");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.PGKommentar_Caption), "PflegenachweisView_Zielbeschreibung", "Zielbeschreibung", "PflegenachweisForm", "cdotGrid1", "beschreibung");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.PGKommentar_TextView), null, null, "PflegenachweisForm", "cdotGrid1", "beschreibung");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.PFStatusInfo_TextView), "PflegenachweisView_ErledigtProperty", "Done", "PflegenachweisForm", "cdotGrid1", "zeitpunkt");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.PFStatusInfoDetail_TextView), null, null, "PflegenachweisForm", "cdotGrid1", "zeitpunkt");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.ErstellerInfo_TextView), "PflegenachweisView_Created", "Created", "PflegenachweisForm", "cdotGrid1", "zeitpunkt");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.ErstellerInfoDetail_TextView), null, null, "PflegenachweisForm", "cdotGrid1", "zeitpunkt");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.BESCHRkommentar_TextView), "PflegenachweisView_BeschreibungColumn", "Beschreibung", "PflegenachweisForm", "cdotGrid1", "beschreibung");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.BESCHRkommentarDetail_TextView), null, null, "PflegenachweisForm", "cdotGrid1", "beschreibung");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.VERLAUFkommentar_TextView), "PflegenachweisView_VerlaufColumn", "Verlaufsdokumentation", "PflegenachweisForm", "cdotGrid1", "verlaufsdoku");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.VERLAUFkommentarDetail_TextView), null, null, "PflegenachweisForm", "cdotGrid1", "verlaufsdoku");
        }

        /// <summary>
        /// LoadGridHeaders runs first so that _headerList already holds its placeholder when the
        /// five header lists are bound further down.
        /// </summary>
        protected override void OnCreateBindings()
        {
            base.OnCreateBindings();

            LoadGridHeaders();

            SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.progressBarData), Logic, "ProgressIndicator");
            
            SetupButtonBinding(FindViewById<Button>(Resource.Id.RefreshButton), Logic.RefreshCommand);
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.FullTextSearch_EditText), Logic, "FullTextSearch");
            // Years up to and including 2000 count as "no date" and blank the caption. For
            // example, a default DateTimeOffset (year 1) shows nothing, while a date in a later
            // year shows as a short date ("d") in the current UI language, after conversion to the
            // device's local time.
            SetupSetterBinding(FindViewById<TextView>(Resource.Id.VerordnungButton_TextView), Logic, nameof(PflegenachweisVL.CurrentDate), (DateTimeOffset dt, TextView view) =>
            {
                if (dt.Year > 2000)
                    view.Text = _formatCnv.Convert(dt.LocalDateTime, "d", Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName).ToString();
                else
                    view.Text = "";
                
            });
            // The weekday comes from formatting the DayOfWeek enum, which yields its English name
            // such as "Monday" rather than a localized name. The same year cutoff as above blanks
            // it.
            SetupSetterBinding(FindViewById<TextView>(Resource.Id.VerordnungButton_TextView_DetailTopPart), Logic, nameof(PflegenachweisVL.CurrentDate), (DateTimeOffset dt, TextView view) =>
            {
                if (dt.Year > 2000)
                    view.Text = string.Format("{0}", dt.DayOfWeek).ToString();
                else
                    view.Text = "";

            });
            // The arrow buttons run the logic's Left and Right commands. Going by the date
            // captions bound above, these are the controls that step through dates.
            SetupButtonBinding(FindViewById<Button>(Resource.Id.LeftArrowButton), Logic.LeftCommand);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.RightArrowButton), Logic.RightCommand);

            // Each toggle button shows HeaderColor while its section is on and BackAccentColor
            // while it is off. These colors are read from Resources on every change rather than
            // from the cached values.
            SetupSetterBinding(_onPLAdditionalButton, Logic, nameof(Logic.PflegeleistungAdditionalOn), (bool on, Android.Widget.Button v) =>
            {
                if (on)
                    _onPLAdditionalButton.SetBackgroundColor(Resources.GetColor(Resource.Color.HeaderColor, null));
                else
                    _onPLAdditionalButton.SetBackgroundColor(Resources.GetColor(Resource.Color.BackAccentColor, null));                
            });

            SetupSetterBinding(_onPLButton, Logic, nameof(Logic.PflegeleistungOn), (bool on, Android.Widget.Button v) =>
            {
                if (on)
                    _onPLButton.SetBackgroundColor(Resources.GetColor(Resource.Color.HeaderColor, null));
                else
                    _onPLButton.SetBackgroundColor(Resources.GetColor(Resource.Color.BackAccentColor, null));
            });

            SetupSetterBinding(_onMEDButton, Logic, nameof(Logic.MedikationOn), (bool on, Android.Widget.Button v) =>
            {
                if (on)
                    _onMEDButton.SetBackgroundColor(Resources.GetColor(Resource.Color.HeaderColor, null));
                else
                    _onMEDButton.SetBackgroundColor(Resources.GetColor(Resource.Color.BackAccentColor, null));
            });

            SetupSetterBinding(_onVERORDButton, Logic, nameof(Logic.VerordnungOn), (bool on, Android.Widget.Button v) =>
            {
                if (on)
                    _onVERORDButton.SetBackgroundColor(Resources.GetColor(Resource.Color.HeaderColor, null));
                else
                    _onVERORDButton.SetBackgroundColor(Resources.GetColor(Resource.Color.BackAccentColor, null));
            });

            SetupSetterBinding(_onINJButton, Logic, nameof(Logic.InjektionOn), (bool on, Android.Widget.Button v) =>
            {
                if (on)
                    _onINJButton.SetBackgroundColor(Resources.GetColor(Resource.Color.HeaderColor, null));
                else
                    _onINJButton.SetBackgroundColor(Resources.GetColor(Resource.Color.BackAccentColor, null));
            });

            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.FullTextSearch_EditText), Logic, nameof(Logic.FullTextSearch));

            // A lambda is passed instead of a value, so the id is taken from whatever CurrentPN is
            // when the binding reads it, not from the record selected at setup time.
            SetupButtonBinding(FindViewById<Button>(Resource.Id.OpenButton), Logic.OpenCommand, () => Logic.CurrentPN.GlobalID);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.ReiterButton), Logic.ReiterCommand, () => Logic.CurrentPN.GlobalID);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.DeleteButton), Logic.DeleteCommand, () => Logic.CurrentPN.GlobalID);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.ExtDokumenteButton), Logic.ExtDokumenteCommand);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.AddButton), Logic.AddCommand);

            // Each section pairs a header list bound to the shared _headerList with a data list
            // bound to its own collection on the logic. The data list also names CurrentPN as its
            // selection property, so picking a row updates the detail bindings below.
            SetupListViewBinding(FindViewById<ListView>(Resource.Id.PN_PLPlus_ListViewHeader), _headerList, RenderHeaderItem, Logic);
            SetupListViewBinding(FindViewById<ListView>(Resource.Id.PN_PLPlus_ListView), Logic.PN_PLPlus_List, RenderItem, Logic, nameof(Logic.CurrentPN), true);

            SetupListViewBinding(FindViewById<ListView>(Resource.Id.PN_PL_ListViewHeader), _headerList, RenderHeaderItem, Logic);
            SetupListViewBinding(FindViewById<ListView>(Resource.Id.PN_PL_ListView), Logic.PN_PL_List, RenderItem, Logic, nameof(Logic.CurrentPN), true);

            SetupListViewBinding(FindViewById<ListView>(Resource.Id.PN_Med_ListViewHeader), _headerList, RenderHeaderItem, Logic);
            SetupListViewBinding(FindViewById<ListView>(Resource.Id.PN_Med_ListView), Logic.PN_MED_List, RenderItem, Logic, nameof(Logic.CurrentPN), true);

            SetupListViewBinding(FindViewById<ListView>(Resource.Id.PN_Verord_ListViewHeader), _headerList, RenderHeaderItem, Logic);
            SetupListViewBinding(FindViewById<ListView>(Resource.Id.PN_Verord_ListView), Logic.PN_VERORD_List, RenderItem, Logic, nameof(Logic.CurrentPN), true);

            SetupListViewBinding(FindViewById<ListView>(Resource.Id.PN_INJ_ListViewHeader), _headerList, RenderHeaderItem, Logic);
            SetupListViewBinding(FindViewById<ListView>(Resource.Id.PN_INJ_ListView), Logic.PN_INJ_List, RenderItem, Logic, nameof(Logic.CurrentPN), true);

            // Caption, header list and data list of a section all follow the same flag, so
            // switching a section off hides it completely.
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.PN_PLPlus_Header_TextView), Logic, nameof(Logic.PflegeleistungAdditionalOn));
            SetupViewVisibilityBinding(FindViewById<ListView>(Resource.Id.PN_PLPlus_ListViewHeader), Logic, nameof(Logic.PflegeleistungAdditionalOn));
            SetupViewVisibilityBinding(FindViewById<ListView>(Resource.Id.PN_PLPlus_ListView), Logic, nameof(Logic.PflegeleistungAdditionalOn));

            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.PN_PL_Header_TextView), Logic, nameof(Logic.PflegeleistungOn));
            SetupViewVisibilityBinding(FindViewById<ListView>(Resource.Id.PN_PL_ListViewHeader), Logic, nameof(Logic.PflegeleistungOn));
            SetupViewVisibilityBinding(FindViewById<ListView>(Resource.Id.PN_PL_ListView), Logic, nameof(Logic.PflegeleistungOn));

            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.PN_Med_Header_TextView), Logic, nameof(Logic.MedikationOn));
            SetupViewVisibilityBinding(FindViewById<ListView>(Resource.Id.PN_Med_ListViewHeader), Logic, nameof(Logic.MedikationOn));
            SetupViewVisibilityBinding(FindViewById<ListView>(Resource.Id.PN_Med_ListView), Logic, nameof(Logic.MedikationOn));

            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.PN_Verord_Header_TextView), Logic, nameof(Logic.VerordnungOn));
            SetupViewVisibilityBinding(FindViewById<ListView>(Resource.Id.PN_Verord_ListViewHeader), Logic, nameof(Logic.VerordnungOn));
            SetupViewVisibilityBinding(FindViewById<ListView>(Resource.Id.PN_Verord_ListView), Logic, nameof(Logic.VerordnungOn));

            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.PN_INJ_Header_TextView), Logic, nameof(Logic.InjektionOn));
            SetupViewVisibilityBinding(FindViewById<ListView>(Resource.Id.PN_INJ_ListViewHeader), Logic, nameof(Logic.InjektionOn));
            SetupViewVisibilityBinding(FindViewById<ListView>(Resource.Id.PN_INJ_ListView), Logic, nameof(Logic.InjektionOn));

            // LeftButton and InformationDetailGridView are bound with an extra true argument that
            // RightButton and InformationGridView do not get. All four still follow the single
            // PropertyPanelFS.Visible flag.
            SetupViewVisibilityBinding(FindViewById<Button>(Resource.Id.LeftButton), Logic.PropertyPanelFS, nameof(Logic.PropertyPanelFS.Visible), true);
            SetupViewVisibilityBinding(FindViewById<Button>(Resource.Id.RightButton), Logic.PropertyPanelFS, nameof(Logic.PropertyPanelFS.Visible));

            SetupViewVisibilityBinding(FindViewById<GridLayout>(Resource.Id.InformationGridView), Logic.PropertyPanelFS, nameof(Logic.PropertyPanelFS.Visible));
            SetupViewVisibilityBinding(FindViewById<RelativeLayout>(Resource.Id.InformationDetailGridView), Logic.PropertyPanelFS, nameof(Logic.PropertyPanelFS.Visible), true);

            // These paths run through CurrentPN, so the detail texts are re-read whenever the
            // selected record or the named nested property changes.
            SetupTextViewBinding(FindViewById<TextView>(Resource.Id.Kommentar_TextView), Logic, "CurrentPN.BO.ErledigtBemerkung");
            SetupTextViewBinding(FindViewById<TextView>(Resource.Id.PGKommentar_TextView), Logic, "CurrentPN.TaskInfo");
            SetupTextViewBinding(FindViewById<TextView>(Resource.Id.PFStatusInfoDetail_TextView), Logic, "CurrentPN.ErledigtInfo");
            SetupTextViewBinding(FindViewById<TextView>(Resource.Id.ErstellerInfoDetail_TextView), Logic, "CurrentPN.CreatedInfo");
            SetupTextViewBinding(FindViewById<TextView>(Resource.Id.BESCHRkommentarDetail_TextView), Logic, "CurrentPN.BeschreibungKommentar");
            SetupTextViewBinding(FindViewById<TextView>(Resource.Id.VERLAUFkommentarDetail_TextView), Logic, "CurrentPN.BO.VerlaufBemerkung");

            // The done-status detail text is shown only while the selected record's BO.Erledigt is
            // true.
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.PFStatusInfoDetail_TextView), Logic, "CurrentPN.BO.Erledigt");
            
            // Gone, unlike Invisible, also frees the placeholder's layout space when there is data
            // to show.
            SetupSetterBinding(FindViewById<View>(Resource.Id.pg_NoDataGrid), Logic.NoDataFS, "Visible", (bool value, Android.Views.View v) =>
            {
                v.Visibility = value ? ViewStates.Visible : ViewStates.Gone;
            });
        }

        /// <summary>
        /// Renders one data row. The list may hand back a recycled convertView that still carries
        /// bindings to an earlier item, so every bound subview has its bindings removed before new
        /// ones are set up. Without this, the old item would keep writing into the reused row.
        /// Because the bindings are attached to the item's properties, the row updates in place
        /// when the item changes.
        /// </summary>
        private Android.Views.View RenderItem(PflegenachweisBO item, int position, IEnumerable<PflegenachweisBO> items,
                View convertView, ViewGroup parent)
        {
            // A new row is inflated only when there is no view to recycle.
            var view = convertView ?? Activity.LayoutInflater.Inflate(Resource.Layout.pflegenachweisrow2, null);

            var templayout = view.FindViewById<RelativeLayout>(Resource.Id.ReiterLinkerRand_LinearLayout);
            RemoveBindings(templayout);
            // The left edge takes the tab type's color through the color converter. With no tab
            // type it falls back to the app background color.
            SetupSetterBinding(templayout, item, nameof(item.ReiterTyp), (ReiterTypBO reiter, RelativeLayout ll) =>
            {
                if (reiter == null)
                    ll.SetBackgroundColor(_appBackColor.Get());
                else
                    ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, null, Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));            
            });

            var createdByView = view.FindViewById<TextView>(Resource.Id.CreatedByText_TextView);
            // CreatedBy is assigned once rather than bound, so a later change to it appears only
            // when the row is rendered again. Only its text color is bound, through HasError.
            createdByView.Text = item.CreatedBy;
            RemoveBindings(createdByView);
            SetupSetterBinding(createdByView, item, nameof(item.HasError), (bool haserror, TextView v) =>
            {
                if (haserror)
                    v.SetTextColor(_negativeSignalColor.Get());
                else
                    v.SetTextColor(_appForeColor.Get());
            });

            var statusviewLL = view.FindViewById<RelativeLayout>(Resource.Id.ErledigtStateLinearLayout);
            RemoveBindings(statusviewLL);
            // Item1 is the done flag and Item2 the timestamp. For example, (true, a time) gives
            // the done color, (false, a time) gives the not-done color, and a null time gives the
            // generated color whatever the flag.
            SetupSetterBinding(statusviewLL, item, nameof(item.ErledigtState), (Tuple<bool, DateTimeOffset?> es, RelativeLayout ll) =>
            {
                if(es.Item1 == true && es.Item2 != null)
                    ll.SetBackgroundColor(_pnErledigtColor.Get());
                else if(es.Item1 == false && es.Item2 != null)
                    ll.SetBackgroundColor(_pnNichtErledigtColor.Get());
                else if(es.Item2 == null)
                    ll.SetBackgroundColor(_pnGeneratedColor.Get());
                else
                    ll.SetBackgroundColor(_appBackAccentColor.Get());
            });

            var timeview = view.FindViewById<TextView>(Resource.Id.TimeSollIst_TextView);
            RemoveBindings(timeview);
            SetupTextViewBinding(timeview, item, nameof(item.SollIstVonBis));
            SetupSetterBinding(timeview, item, nameof(item.HasError), (bool haserror, TextView v) =>
            {
                if (haserror)
                    v.SetTextColor(_negativeSignalColor.Get());
                else
                    v.SetTextColor(_appForeColor.Get());
            });

            var timeiconview = view.FindViewById<TextView>(Resource.Id.TimeIcon_View);
            // Invisible keeps the icon's space in the row, whereas Gone would remove it.
            timeiconview.Visibility = item.BO.ZeitPt ? ViewStates.Visible : ViewStates.Invisible;

            var breichview = view.FindViewById<Button>(Resource.Id.ErledigtText_TextView);
            RemoveBindings(breichview);
            // The row's item is passed as the command parameter, so the command acts on this
            // record rather than on CurrentPN.
            SetupButtonBinding(breichview, Logic.ErledigtCommand, item, true);
            // Bound to Self, so a single change notification refreshes the text, colors, enabled
            // state and visibility together. The background is the accent color once ErledigtDatum
            // is set and the done color while it is null. Error rows get the negative signal text
            // color.
            SetupSetterBinding(breichview, item, nameof(item.Self), (PflegenachweisBO pn, Button b) =>
            {
                b.Text = _pnErledigtTextConverter.Convert(pn, null, Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName);
                if (pn.HasError)
                    b.SetTextColor(_negativeSignalColor.Get());
                //Abgeändert für buntes Design
                else
                {
                    if (pn.BO.ErledigtDatum != null)
                        b.SetTextColor(_appForeColor.Get());
                    else
                        b.SetTextColor(_appForeColor.Get());
                }

                if (pn.BO.ErledigtDatum != null)
                    b.SetBackgroundColor(_appBackAccentColor.Get());
                else
                    b.SetBackgroundColor(_pnErledigtColor.Get());

                b.Enabled = pn.ErledigtEnabled;
                b.Visibility = pn.ErledigtVisible ? ViewStates.Visible : ViewStates.Gone;
            });

            var breichformview = view.FindViewById<RelativeLayout>(Resource.Id.ErledigtMeldungForm);
            RemoveBindings(breichformview);
            // Shown exactly when the done button is hidden, so ErledigtVisible switches the row
            // between the button and this form.
            SetupSetterBinding(breichformview, item, nameof(item.Self), (PflegenachweisBO pn, RelativeLayout rl) =>
            {
                rl.Visibility = pn.ErledigtVisible ? ViewStates.Gone : ViewStates.Visible;
            });

            // Start, stop and cancel each tie visibility to their enabled flag, so a button that
            // cannot be used is removed from the row rather than greyed out.
            var startview = view.FindViewById<Button>(Resource.Id.StartButton);
            RemoveBindings(startview);
            SetupButtonBinding(startview, Logic.StartCommand, item, true);
            SetupSetterBinding(startview, item, nameof(item.Self), (PflegenachweisBO pn, Button b) =>
            {
                b.Enabled = pn.StartEnabled;
                b.Visibility = pn.StartEnabled ? ViewStates.Visible : ViewStates.Gone;
            });

            var stopview = view.FindViewById<Button>(Resource.Id.StopButton);
            RemoveBindings(stopview);
            SetupButtonBinding(stopview, Logic.StopCommand, item, true);
            SetupSetterBinding(stopview, item, nameof(item.Self), (PflegenachweisBO pn, Button b) =>
            {
                b.Enabled = pn.StopEnabled;
                b.Visibility = pn.StopEnabled ? ViewStates.Visible : ViewStates.Gone;
            });

            var cancelview = view.FindViewById<Button>(Resource.Id.CancelButton);
            RemoveBindings(cancelview);
            SetupButtonBinding(cancelview, Logic.CancelCommand, item, true);
            SetupSetterBinding(cancelview, item, nameof(item.Self), (PflegenachweisBO pn, Button b) =>
            {
                b.Enabled = pn.CancelEnabled;
                b.Visibility = pn.CancelEnabled ? ViewStates.Visible : ViewStates.Gone;
            });

            var taskview = view.FindViewById<TextView>(Resource.Id.Massnahme_TextView);
            RemoveBindings(taskview);
            SetupTextViewBinding(taskview, item, nameof(item.TaskInfo));
            SetupSetterBinding(taskview, item, nameof(item.HasError), (bool haserror, TextView v) =>
            {
                if (haserror)
                    v.SetTextColor(_negativeSignalColor.Get());
                else
                    v.SetTextColor(_appForeColor.Get());
            });

            // FindViewById returns null when the inflated row layout has no such view. The
            // description and history columns are bound only when the layout contains them.
            var kommentarview = view.FindViewById<TextView>(Resource.Id.Beschreibung_TextView);
            if(kommentarview != null)
            {
                RemoveBindings(kommentarview);
                SetupTextViewBinding(kommentarview, item, nameof(item.BeschreibungKommentar));
                SetupSetterBinding(kommentarview, item, nameof(item.HasError), (bool haserror, TextView v) =>
                {
                    if (haserror)
                        v.SetTextColor(_negativeSignalColor.Get());
                    else
                        v.SetTextColor(_appForeColor.Get());
                });
            }            

            var onpnkommentarview = view.FindViewById<TextView>(Resource.Id.VERLAUFkommentarDetail_TextView);
            if (onpnkommentarview != null)
            {
                RemoveBindings(onpnkommentarview);
                // A dotted path, since VerlaufBemerkung sits on the nested BO object rather than
                // on the item itself.
                SetupTextViewBinding(onpnkommentarview, item, "BO.VerlaufBemerkung");
                SetupSetterBinding(onpnkommentarview, item, nameof(item.HasError), (bool haserror, TextView v) =>
                {
                    if (haserror)
                        v.SetTextColor(_negativeSignalColor.Get());
                    else
                        v.SetTextColor(_appForeColor.Get());
                });
            }

            // Quantity and duration follow the same pattern as the other text columns: the text
            // comes from the item, and the color turns to the negative signal color while HasError
            // is true.
            var mengeview = view.FindViewById<TextView>(Resource.Id.MengeButton_TextView);
            RemoveBindings(mengeview);
            SetupTextViewBinding(mengeview, item, nameof(item.MengeSollIst));
            SetupSetterBinding(mengeview, item, nameof(item.HasError), (bool haserror, TextView v) =>
            {
                if (haserror)
                    v.SetTextColor(_negativeSignalColor.Get());
                else
                    v.SetTextColor(_appForeColor.Get());
            });

            var dauerview = view.FindViewById<TextView>(Resource.Id.PflegedauerButton_TextView);
            RemoveBindings(dauerview);
            SetupTextViewBinding(dauerview, item, nameof(item.DauerSollIst));
            SetupSetterBinding(dauerview, item, nameof(item.HasError), (bool haserror, TextView v) =>
            {
                if (haserror)
                    v.SetTextColor(_negativeSignalColor.Get());
                else
                    v.SetTextColor(_appForeColor.Get());
            });

            return view;
        }

        /// <summary>
        /// Renders the column captions for a header list. The placeholder item is never read.
        /// Captions are set again on every call, including on a recycled view, so translations are
        /// always applied.
        /// </summary>
        private Android.Views.View RenderHeaderItem(PflegenachweisBO item, int position, IEnumerable<PflegenachweisBO> items,
                View convertView, ViewGroup parent)
        {
            var view = convertView ?? Activity.LayoutInflater.Inflate(Resource.Layout.pflegenachweisrowheader, null);

            // The header background is read from Resources here rather than from the cached accent
            // color.
            view.FindViewById<RelativeLayout>(Resource.Id.ColumnHeader_LinearLayout).SetBackgroundColor(Resources.GetColor(Resource.Color.BackAccentColor, null));

            // Both words come from the application's translation lookup with a fallback. With the
            // fallbacks, the time column caption reads "Soll/Ist".
            var soll = ((Zendanix.Belmerel.Shared.BelmerelApplicationBase)DORRIVIK.Droid.EDKMApplication.Current).GetStringTranslation("PflegenachweisView_SollColumn", "Soll");
            var ist = ((Zendanix.Belmerel.Shared.BelmerelApplicationBase)DORRIVIK.Droid.EDKMApplication.Current).GetStringTranslation("PflegenachweisView_IstColumn", "Ist");
            var sollist = string.Format("{0}/{1}", soll, ist);
            view.FindViewById<TextView>(Resource.Id.TimeSollIst_TextView).Text = sollist;

            // Unlike the other captions, the measure column passes an extra true argument to
            // CustomizeElement.
            UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.Massnahme_TextView), "PflegenachweisView_MassnahmeColumn", "Masnahme", "PflegenachweisForm", "cdotGrid1", "mma", true);

            // Description and history captions are set only when the header layout contains those
            // views, matching the optional columns in RenderItem.
            if(view.FindViewById<TextView>(Resource.Id.Beschreibung_TextView)!=null)
                UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.Beschreibung_TextView), "PflegenachweisView_BeschreibungColumn", "Beschreibung", "PflegenachweisForm", "cdotGrid1", "beschreibung");

            if (view.FindViewById<TextView>(Resource.Id.VERLAUFkommentarDetail_TextView) != null)
                UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.VERLAUFkommentarDetail_TextView), "PflegenachweisView_VerlaufColumn", "Verlauf", "PflegenachweisForm", "cdotGrid1", "verlaufsdoku");

            UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.MengeButton_TextView), "PflegenachweisView_MengeColumn", "Menge", "PflegenachweisForm", "cdotGrid1", "menge");
            UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.PflegedauerButton_TextView), "PflegenachweisView_DauerColumn", "Dauer", "PflegenachweisForm", "cdotGrid1", "pldauer");

            return view;
        }

        /// <summary>
        /// Builds the single placeholder item shown by every header list. It is called from
        /// OnCreateBindings and replaces any earlier item, so each list keeps one header row.
        /// </summary>
        private void LoadGridHeaders()
        {
            // The placeholder is built from empty definition objects. It only gives each header
            // list one item to render, since RenderHeaderItem reads none of its fields.
            var header = new PflegenachweisBO(new PflegenachweisDefBO(), new PflegeberichtDefBO());

            _headerList.Clear();
            _headerList.Add(header);
        }
    }
}
