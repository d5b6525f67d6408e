/*
 * Shows a list of wound documentation records for the Android app and lets the user open, edit,
 * delete or tag the selected one. The fragment builds its views, wires the buttons, localises the
 * labels and then binds everything to a WunddokuVL logic object, which holds the lists, the
 * selection, the mode flags and the commands. One selection, CurrentWundDoku, is shared by the row
 * list and the overview lists. The detail panel shows CurrentWundStage, and a body chart gets a
 * numbered marker for each filtered record that has coordinates. OnCreateBindings and
 * OnRemoveBindings must run as a pair, because the chart handler is attached in the first and
 * detached in the second.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Collections.Specialized;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Android;
using AndroidX.Fragment.App;
using DORRIVIK.Shared.VL;
using EDKMShared = DORRIVIK.Shared;
using DORRIVIK.Shared;
using Newtonsoft.Json;
using Android.Views.InputMethods;

namespace DORRIVIK.Droid
{
    /// <summary>
    /// WindowSoftInputMode combines AdjustPan with StateUnchanged. When the keyboard opens, the
    /// window pans to keep the focused field, such as the search box, in view instead of resizing
    /// the layout, and the keyboard keeps whatever visibility it had before.
    /// </summary>
    [Activity(Label = "EDKMDroid.App", MainLauncher = false, Icon = "@drawable/applogo_icon", WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateUnchanged)]
    [ViewRegistration("WUNDDOKU", DeviceFormEnum.Phone | DeviceFormEnum.Tablet, DevicePlatformEnum.Android)]
    public class WunddokuFragment : EDKMFragmentBase
    {
        /// <summary>
        /// These converters are static, so every instance of the fragment shares them. The date
        /// converter formats the row date, and the colour converter turns a tag colour plus a
        /// variant name and a language code into an Android colour.
        /// </summary>
        static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
        static SolidColorConverter _colorCnv = new SolidColorConverter();
        static UpdateRightConverter _updateRightCnv = new UpdateRightConverter();

        /// <summary>
        /// The mode buttons are kept as fields because OnCreateBindings needs them again. It binds
        /// their background colour and calls the overview click handler directly at the end.
        /// </summary>
        Button _overviewButton, _listviewButton;
        /// <summary>
        /// Both arrow buttons go to one shared handler. Their visibility bindings show only one of
        /// them at a time.
        /// </summary>
        Button _leftButton, _rightButton;
        /// <summary>
        /// These are the top-level action buttons of the root layout. Each list row has buttons
        /// with the same resource ids, but those are looked up inside the row view and bound per
        /// item, so they never touch these fields.
        /// </summary>
        Button _reiterButton, _editButton, _deleteButton, _openButton;
        int _overviewRenderCount;


        /// <summary>
        /// The base class calls this factory to create its logic object. The Logic property below
        /// casts that object back to WunddokuVL, and the cast works only because this method
        /// returns exactly that type.
        /// </summary>
        protected override ViewLogicBase CreateViewLogic()
        {
            return new EDKMShared.VL.WunddokuVL();
        }

        /// <summary>
        /// This is a typed view of the base logic. Any access before the base has created the logic
        /// object, or with a logic of another type, would fail here, so it is used only in handlers
        /// and bindings that run after creation.
        /// </summary>
        protected EDKMShared.VL.WunddokuVL Logic => (EDKMShared.VL.WunddokuVL)base.Logic;


        // Override this method to create your own view hierarchy for the root view.

        protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
        {
            // Inflating with a null parent means the layout's root layout attributes are not
            // resolved against a container here. The returned view becomes the root, and the
            // buttons below are taken from it.
            View root = inflater.Inflate(Resource.Layout.WunddokuView, null);

            _overviewButton = root.FindViewById<Button>(Resource.Id.overviewButton);
            // Both mode buttons set a flag on the logic object directly rather than running a
            // command. Highlighting the active one is left to the setter bindings.
            _overviewButton.Click += _overviewButton_Click;

            _listviewButton = root.FindViewById<Button>(Resource.Id.listviewButton);
            _listviewButton.Click += _listviewButton_Click;

            _leftButton = root.FindViewById<Button>(Resource.Id.leftButton);
            // Left and right share one click handler on purpose. Whichever arrow is visible at the
            // time is the one that flips the property panel.
            _leftButton.Click += _leftrightButton_Click;
            _rightButton = root.FindViewById<Button>(Resource.Id.rightButton);
            _rightButton.Click += _leftrightButton_Click;

            _reiterButton = root.FindViewById<Button>(Resource.Id.reiterButton);
            // Tag, edit, delete and open are wired to handlers that read CurrentWundDoku when
            // tapped, not to bound commands. The selected record is therefore resolved at tap
            // time.
            _reiterButton.Click += _reiterButton_Click;
            _editButton = root.FindViewById<Button>(Resource.Id.editButton);
            _editButton.Click += _editButton_Click;
            _deleteButton = root.FindViewById<Button>(Resource.Id.deleteButton);
            _deleteButton.Click += _deleteButton_Click;
            _openButton = root.FindViewById<Button>(Resource.Id.openButton);
            _openButton.Click += _openButton_Click;
            // Handlers are attached to these fresh views once per created root. A second call of
            // this method builds a new root, and the fields then point to its buttons.
            return root;
        }

        /// <summary>
        /// The command parameter is the GlobalID of the selected record. The row buttons in
        /// RenderWundItem pass the GlobalID of their own item, so a tap here and a tap on a row's
        /// button reach the same command with the same kind of key.
        /// </summary>
        private void _openButton_Click(object sender, EventArgs e)
        {
            // Every action button checks for a selection and CanExecute before it runs. A tap
            // while nothing is selected, or while the command is disabled, does nothing.
            if (Logic.CurrentWundDoku != null && Logic.OpenCommand.CanExecute(Logic.CurrentWundDoku.GlobalID))
                Logic.OpenCommand.Execute(Logic.CurrentWundDoku.GlobalID);
        }

        /// <summary>
        /// CanExecute is asked with the same ID that is then given to Execute. A command that
        /// rejects this record is not run at all, even if the delete button was left enabled.
        /// </summary>
        private void _deleteButton_Click(object sender, EventArgs e)
        {
            if (Logic.CurrentWundDoku != null && Logic.DeleteCommand.CanExecute(Logic.CurrentWundDoku.GlobalID))
                Logic.DeleteCommand.Execute(Logic.CurrentWundDoku.GlobalID);
        }

        /// <summary>
        /// Follows the same selection and CanExecute guard as the open button, with EditCommand.
        /// </summary>
        private void _editButton_Click(object sender, EventArgs e)
        {
            if (Logic.CurrentWundDoku != null && Logic.EditCommand.CanExecute(Logic.CurrentWundDoku.GlobalID))
                Logic.EditCommand.Execute(Logic.CurrentWundDoku.GlobalID);
        }

        /// <summary>
        /// Runs the tag command for the selected record under the same two-part guard.
        /// </summary>
        private void _reiterButton_Click(object sender, EventArgs e)
        {
            if (Logic.CurrentWundDoku != null && Logic.ReiterCommand.CanExecute(Logic.CurrentWundDoku.GlobalID))
                Logic.ReiterCommand.Execute(Logic.CurrentWundDoku.GlobalID);
        }

        /// <summary>
        /// One handler serves both arrow buttons because each one only flips the panel visibility.
        /// </summary>
        private void _leftrightButton_Click(object sender, EventArgs e)
        {
            // Reading and then writing the same Visible flag makes this a pure toggle. Starting
            // from false, one tap gives true and a second tap gives false again, which swaps which
            // arrow is shown.
            Logic.PropertyPanelFS.Visible = !Logic.PropertyPanelFS.Visible;
        }

        private void _listviewButton_Click(object sender, EventArgs e)
        {
            // Only ListviewOn is set here. OverviewOn is not cleared in this handler, so turning
            // off the other mode depends on the logic object.
            Logic.ListviewOn = true;
        }

        private void _overviewButton_Click(object sender, EventArgs e)
        {
            // Sets OverviewOn and leaves ListviewOn alone. It is also called from OnCreateBindings
            // with a null EventArgs, which is fine because neither argument is read.
            Logic.OverviewOn = true;
        }

        protected override void OnCustomizeControls()
        {
            // The base customisation runs first, so the per-element calls below are applied after
            // it for these views.
            base.OnCustomizeControls();

            // Labels and values are customised by key, with a fallback text when no customised
            // text exists. Value fields pass null texts and the trailing true flag.
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.emptyTextView), "Global_NoData", "(no data available)");

            // Each label is customised by a text key and a fallback, and then by the dialog name
            // "WundversorgungDialog" with the element's own name. Label and value come in pairs,
            // and the value of each pair follows its label on the next line.
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.cdotLabel1), "WunddokuView_GultigVonBisDatum", "From / To:", "WundversorgungDialog", "cdotLabel1");
            // A value field gets no text key or fallback, only the dialog and element name plus
            // the trailing true flag. Its text comes from the data bindings rather than from
            // customisation.
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.dtValid), null, null, "WundversorgungDialog", "dtValid", null, true);
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.cdotLabel27), "WundEditView_Wundtyp", "Wundtyp:", "WundversorgungDialog", "cdotLabel27");
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id._cbWundtyp), null, null, "WundversorgungDialog", "_cbWundtyp", null, true);
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.lblHerkunft), "WundEditView_Herkunft", "Herkunft:", "WundversorgungDialog", "lblHerkunft");
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.cbHerkunft), null, null, "WundversorgungDialog", "cbHerkunft", null, true);
            // The main view uses "WundEditView_" keys for these labels, while the list rows in
            // RenderWundItem use "WunddokuView_" keys. Changing a customised text under one prefix
            // therefore does not change the other view.
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.lblKontaktKomm), "WundEditView_LokalisationsBeschreibung", "Lokalisations beschreibung:", "WundversorgungDialog", "lblKontaktKomm");
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.tbLokalization), null, null, "WundversorgungDialog", "tbLokalization", null, true);
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.lblBezugsperson), "WundEditView_Klassifikation", "Klassifikation:", "WundversorgungDialog", "lblBezugsperson");
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.cbKlassifikation), null, null, "WundversorgungDialog", "cbKlassifikation", null, true);
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.cdotLabel2), "WundEditView_Flache", "Fläche:", "WundversorgungDialog", "cdotLabel2");
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.tbFlaeche), null, null, "WundversorgungDialog", "tbFlaeche", null, true);
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.cdotLabel3), "WundEditView_Tiefe", "Tiefe:", "WundversorgungDialog", "cdotLabel3");
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.tbTiefe), null, null, "WundversorgungDialog", "tbTiefe", null, true);
            // The element names passed as strings match the resource id names, so renaming an id
            // in the layout also means changing the string here to keep the customisation.
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.ckTaschen), "WundEditView_Taschenbildung", "Taschenbildung:", "WundversorgungDialog", "ckTaschen");
            // Each value field reuses the key of the checkbox label next to it.
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.cbTachenbildung), null, null, "WundversorgungDialog", "ckTaschen", null, true);
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.ckUnter), "WundEditView_Unterminierung", "Unterminierung:", "WundversorgungDialog", "ckUnter");
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.cbUnterminierung), null, null, "WundversorgungDialog", "ckUnter", null, true);
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.cdotLabel4), "WundEditView_Nekrose", "Nekrose:", "WundversorgungDialog", "cdotLabel4");
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.cbNekrose), null, null, "WundversorgungDialog", "cbNekrose", null, true);
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.cdotLabel5), "WundEditView_Infektionszeichen", "Infektionszeichen:", "WundversorgungDialog", "cdotLabel5");
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.cbInfektion), null, null, "WundversorgungDialog", "cbInfektion", null, true);
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.cdotLabel6), "WundEditView_Exsudation", "Exsudation:", "WundversorgungDialog", "cdotLabel6");
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.cbExsudation), null, null, "WundversorgungDialog", "cbExsudation", null, true);
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.cdotLabel7), "WundEditView_Granulation", "Granulation:", "WundversorgungDialog", "cdotLabel7");
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.cbGranulation), null, null, "WundversorgungDialog", "cbGranulation", null, true);
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.cdotLabel8), "WundEditView_Epithelbildung", "Epithelbildung:", "WundversorgungDialog", "cdotLabel8");
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.cbEpithel), null, null, "WundversorgungDialog", "cbEpithel", null, true);
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.cdotLabel9), "WundEditView_Wundgeruch", "Wundgeruch:", "WundversorgungDialog", "cdotLabel9");
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.cbGeruch), null, null, "WundversorgungDialog", "cbGeruch", null, true);
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.lblFragen), "WundEditView_KommentarZumWundgeruch", "Kommentar zum Wundgeruch:", "WundversorgungDialog", "lblFragen");
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.tbGeruchKommentar), null, null, "WundversorgungDialog", "tbGeruchKommentar", null, true);
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.cdotLabel10), "WundEditView_Wundumgebung", "Wundumgebung:", "WundversorgungDialog", "cdotLabel10");
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.cbUmgebung), null, null, "WundversorgungDialog", "cbUmgebung", null, true);
            // The long fallback text is used only when no customised text exists for
            // "WundEditView_HinweiseZurWundpflege_Bemerkungen". The row view uses a different key
            // and fallback for the same field.
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.cdotLabel11), "WundEditView_HinweiseZurWundpflege_Bemerkungen", "Hinweise zur Wundpflege/ Bemerkungen:", "WundversorgungDialog", "cdotLabel11");
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.tbHinweise), null, null, "WundversorgungDialog", "tbHinweise", null, true);
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.cdotLabel12), "WundEditView_Wundreinigung", "Wundreinigung:", "WundversorgungDialog", "cdotLabel12");
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id._cbWVWundreinigung), null, null, "WundversorgungDialog", "_cbWVWundreinigung", null, true);
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.cdotLabel13), "WundEditView_WundreinigungBemerkung", "Bemerkung:", "WundversorgungDialog", "cdotLabel13");
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id._txtWundreinigungBem), null, null, "WundversorgungDialog", "_txtWundreinigungBem", null, true);
            // The label ids do not follow the order of their numbers: cdotLabel20 belongs to local
            // disinfection and cdotLabel14 to its remark. Pairs are matched by the value id that
            // follows, not by the label number.
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.cdotLabel20),        "WundEditView_LokaleDesinfektion", "Lokale Desinfektion:", "WundversorgungDialog", "cdotLabel20");
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id._cbWVLokaleDesinfektion), null, null, "WundversorgungDialog", "_cbWVLokaleDesinfektion", null, true);
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.cdotLabel14), "WundEditView_LokaleDesinfektionBemerkung", "Bemerkung:", "WundversorgungDialog", "cdotLabel14");
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id._txtLokaleDesinfektionBem), null, null, "WundversorgungDialog", "_txtLokaleDesinfektionBem", null, true);
            // The wound filler pair uses cdotLabel22 for the label and cdotLabel15 for the remark
            // label. The remark value follows on the next lines.
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.cdotLabel22),      "WundEditView_Wundfuller", "Wundfüller:", "WundversorgungDialog", "cdotLabel22");
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id._cbWVWundfuller),     null, null, "WundversorgungDialog", "_cbWVWundfuller", null, true);
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.cdotLabel15), "WundEditView_WundfullerBemerkung", "Bemerkung:", "WundversorgungDialog", "cdotLabel15");
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id._txtWundfullerBem), null, null, "WundversorgungDialog", "_txtWundfullerBem", null, true);
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.cdotLabel21),         "WundEditView_Wundabdecker", "Wundabdecker:", "WundversorgungDialog", "cdotLabel21");
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id._cbWVWundabdecker),   null, null, "WundversorgungDialog", "_cbWVWundabdecker", null, true);
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.cdotLabel16), "WundEditView_WundabdeckerBemerkung", "Bemerkung:", "WundversorgungDialog", "cdotLabel16");
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id._txtWundabdeckerBem), null, null, "WundversorgungDialog", "_txtWundabdeckerBem", null, true);
            // The resource id and the element name "_cbWVVakuumversiegelun" are used exactly as
            // they stand. Changing only one of them would break the lookup or the customisation.
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.cdotLabel23),              "WundEditView_Vakuumversiegelung", "Vakuumversiegelung:", "WundversorgungDialog", "cdotLabel23");
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id._cbWVVakuumversiegelun),   null, null, "WundversorgungDialog", "_cbWVVakuumversiegelun", null, true);
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.cdotLabel17), "WundEditView_VakuumversiegelungBemerkung", "Bemerkung:", "WundversorgungDialog", "cdotLabel17");
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id._txtVakuumversiegelun), null, null, "WundversorgungDialog", "_txtVakuumversiegelun", null, true);
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.cdotLabel24),     "WundEditView_Wundrandschutz", "Wundrandschutz:", "WundversorgungDialog", "cdotLabel24");
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id._cbWVWundrandschutz), null, null, "WundversorgungDialog", "_cbWVWundrandschutz", null, true);
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.cdotLabel18), "WundEditView_WundrandschutzBemerkung", "Bemerkung:", "WundversorgungDialog", "cdotLabel18");
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id._txtWundrandschutzBem), null, null, "WundversorgungDialog", "_txtWundrandschutzBem", null, true);
            // Last pair of this section. Each of the treatment sections follows the same label,
            // value, remark label, remark value pattern.
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.cdotLabel25),     "WundEditView_EinbindenFixation", "Einbinden/Fixation:", "WundversorgungDialog", "cdotLabel25");
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id._cbWVEinbinden),      null, null, "WundversorgungDialog", "_cbWVEinbinden", null, true);
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.cdotLabel19), "WundEditView_EinbindenFixationBemerkung", "Bemerkung:", "WundversorgungDialog", "cdotLabel19");
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id._txtEinbindenBem),    null, null, "WundversorgungDialog", "_txtEinbindenBem", null, true);
        }

        protected override void OnCreateBindings()
		{
			// The base bindings are set up first. The fragment-specific bindings below are added
			// on top of them.
			base.OnCreateBindings();

            // The progress bar is visible while LongActionInProgress is true and hidden otherwise.
            SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.progressBar), Logic, nameof(Logic.LongActionInProgress));

            // Refresh, new and external documents are bound straight to commands with no
            // parameter, so unlike the action buttons they do not depend on a selected record.
            SetupButtonBinding(FindViewById<Button>(Resource.Id.refreshListButton), Logic.RefreshCommand);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.newButton), Logic.AddCommand);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.extDokumenteButton), Logic.ExtDokumenteCommand);

            // Typing in the search box writes FullTextSearch on the logic object. The lists and
            // the chart below read FilteredWunddokuList, not WunddokuList, so they are the parts
            // that follow the search.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.txtSearch), Logic, nameof(Logic.FullTextSearch));

            // Highlights whichever mode button is active. OverviewOn and ListviewOn are set
            // separately by the two click handlers, so keeping them exclusive is left to the logic
            // object.
            SetupSetterBinding<bool, Button>(_overviewButton, Logic, nameof(Logic.OverviewOn), (value, btn) =>
            {
                // Example: when OverviewOn becomes true, the overview button gets the controlest
                // colour; when it becomes false it returns to the navbar colour. The list view
                // button follows the same rule with ListviewOn.
                if (value)
                    btn.SetBackgroundColor(Resources.GetColor(Resource.Color.controlest, null));
                else
                    btn.SetBackgroundColor(Resources.GetColor(Resource.Color.navbar, null));
            });
            // This is the same colour rule as for the overview button, driven by ListviewOn
            // instead.
            SetupSetterBinding<bool, Button>(_listviewButton, Logic, nameof(Logic.ListviewOn), (value, btn) =>
            {
                if (value)
                    btn.SetBackgroundColor(Resources.GetColor(Resource.Color.controlest, null));
                else
                    btn.SetBackgroundColor(Resources.GetColor(Resource.Color.navbar, null));
            });

            // Selecting a row in any of these lists writes to CurrentWundDoku, so the list view
            // and both overview lists share one selection.
            SetupListViewBinding<WunddokuBO>(FindViewById<ListView>(Resource.Id.ListView01),
                Logic.FilteredWunddokuList, RenderWundItem, Logic, nameof(Logic.CurrentWundDoku));


            // The tablet layout has separate left and right overview lists, while other layouts
            // have only rightList. Which layout is present is detected by whether leftList exists.
            if (FindViewById<ListView>(Resource.Id.leftList) != null)
            {
                // The left list view is fed from RightWunddokuList and the right list view from
                // LeftWunddokuList. The crossing is deliberate in the code as written, so swapping
                // the two changes which records appear on which side.
                SetupListViewBinding<WunddokuBO>(FindViewById<ListView>(Resource.Id.leftList), Logic.RightWunddokuList, RenderWundOverviewItem, Logic, nameof(Logic.CurrentWundDoku));
                // In the tablet layout both overview lists are bound to CurrentWundDoku, so
                // choosing a tile on either side changes the one shared selection.
                SetupListViewBinding<WunddokuBO>(FindViewById<ListView>(Resource.Id.rightList), Logic.LeftWunddokuList, RenderWundOverviewItem, Logic, nameof(Logic.CurrentWundDoku));
            }
            else
            {
                // Without a left list, the single overview list shows the full filtered list.
                SetupListViewBinding<WunddokuBO>(FindViewById<ListView>(Resource.Id.rightList), Logic.FilteredWunddokuList, RenderWundOverviewItem, Logic, nameof(Logic.CurrentWundDoku));
            }

            // ListView01 holds the row list and OverView01 holds the overview lists. Each
            // container is shown while its own mode flag is true.
            SetupViewVisibilityBinding(FindViewById<View>(Resource.Id.ListView01), Logic, nameof(Logic.ListviewOn));
            SetupViewVisibilityBinding(FindViewById<View>(Resource.Id.OverView01), Logic, nameof(Logic.OverviewOn));

            // The trailing true inverts the binding: the left button is visible while the property
            // panel is hidden, and the right button is visible while it is shown. Together the two
            // act as one toggle.
            SetupViewVisibilityBinding(FindViewById<Button>(Resource.Id.leftButton), Logic.PropertyPanelFS, nameof(Logic.PropertyPanelFS.Visible), true);
            // The right arrow is bound without inversion, so it is shown exactly while the
            // property panel is visible.
            SetupViewVisibilityBinding(FindViewById<Button>(Resource.Id.rightButton), Logic.PropertyPanelFS, nameof(Logic.PropertyPanelFS.Visible));
            // The add grid appears and disappears together with the property panel.
            SetupViewVisibilityBinding(FindViewById<GridLayout>(Resource.Id.verticalAddGrid), Logic.PropertyPanelFS, nameof(Logic.PropertyPanelFS.Visible));
            // The navigation buttons run LeftCommand and RightCommand on the logic object. They
            // are separate from leftButton and rightButton, which only toggle the panel locally.
            SetupButtonBinding(FindViewById<Button>(Resource.Id.leftNavigationButton), Logic.LeftCommand);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.rightNavigationButton), Logic.RightCommand);
            // The vertical property block is shown while Visible is true. It pairs with datenbzw
            // on the next binding, which uses the opposite state.
            SetupViewVisibilityBinding(FindViewById<RelativeLayout>(Resource.Id.verticalWunddokuProperties), Logic.PropertyPanelFS, nameof(Logic.PropertyPanelFS.Visible));
            // Also inverted, so this block and the property panel take turns in the same space.
            SetupViewVisibilityBinding(FindViewById<RelativeLayout>(Resource.Id.datenbzw), Logic.PropertyPanelFS, nameof(Logic.PropertyPanelFS.Visible), true);

            // The empty-state text and the details panel are driven by the count of the unfiltered
            // WunddokuList. A search that matches nothing still shows the details panel and no
            // empty text.
            SetupSetterBinding<int, View>(FindViewById<View>(Resource.Id.emptyTextView), Logic.WunddokuList, "Count", (value, v) =>
            {
                // Example: with a Count of 0, the empty text is visible and detailsInfo is gone;
                // with a Count of 3, the empty text is gone and detailsInfo is visible.
                v.Visibility = value == 0 ? ViewStates.Visible : ViewStates.Gone;
                // Details are hidden exactly when the empty text is shown, so the two never appear
                // together.
                FindViewById<RelativeLayout>(Resource.Id.detailsInfo).Visibility = value == 0 ? ViewStates.Gone : ViewStates.Visible;
            });

            // With false these action buttons show only while OverviewOn is false. They are hidden
            // in overview mode, where the list items carry their own buttons.
            SetupViewVisibilityBinding(FindViewById<Button>(Resource.Id.openButton), Logic, nameof(Logic.OverviewOn), false);
            // Edit follows the same rule as open and is hidden while the overview is on.
            SetupViewVisibilityBinding(FindViewById<Button>(Resource.Id.editButton), Logic, nameof(Logic.OverviewOn), false);
            SetupViewVisibilityBinding(FindViewById<Button>(Resource.Id.deleteButton), Logic, nameof(Logic.OverviewOn), false);
            SetupViewVisibilityBinding(FindViewById<Button>(Resource.Id.reiterButton), Logic, nameof(Logic.OverviewOn), false);
            // relativeLayout33 is hidden in overview mode together with the four action buttons.
            SetupViewVisibilityBinding(FindViewById<RelativeLayout>(Resource.Id.relativeLayout33), Logic, nameof(Logic.OverviewOn), false);
            // Enabled state follows a path through CurrentWundDoku. The false argument keeps the
            // button disabled while nothing is selected.
            SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.openButton), Logic, "CurrentWundDoku.OpenEnabled", false);
            // Edit is enabled from CurrentWundDoku.EditEnabled, with the same disabled default
            // when no record is selected.
            SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.editButton), Logic, "CurrentWundDoku.EditEnabled", false);
            // Delete is enabled from CurrentWundDoku.DeleteEnabled, disabled when nothing is
            // selected.
            SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.deleteButton), Logic, "CurrentWundDoku.DeleteEnabled", false);
            // Tag is enabled from CurrentWundDoku.ReiterEnabled. Enabled state and the CanExecute
            // check in the click handler are two separate gates.
            SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.reiterButton), Logic, "CurrentWundDoku.ReiterEnabled", false);

            // The detail fields bind to CurrentWundStage, not CurrentWundDoku, so they show the
            // selected stage of the record.
            SetupTextViewBinding(FindViewById<TextView>(Resource.Id.dtValid), Logic, "CurrentWundStage.FromTo");
            // The paths ending in "Name" or "Info" read display texts from the stage itself. The
            // paths through "BO." read the remark fields of the stage's underlying record.
            SetupTextViewBinding(FindViewById<TextView>(Resource.Id._cbWundtyp), Logic, "CurrentWundStage.WundtypName");
            // Here the detail panel reads HerkunfttypName, while the list rows bind HerkunftName
            // on the record.
            SetupTextViewBinding(FindViewById<TextView>(Resource.Id.cbHerkunft), Logic, "CurrentWundStage.HerkunfttypName");
            // LokalisationBemerkung is a free-text remark read through the stage's BO, not a
            // display name.
            SetupTextViewBinding(FindViewById<TextView>(Resource.Id.tbLokalization), Logic, "CurrentWundStage.BO.LokalisationBemerkung");
            SetupTextViewBinding(FindViewById<TextView>(Resource.Id.cbKlassifikation), Logic, "CurrentWundStage.KlassifikationName");
            SetupTextViewBinding(FindViewById<TextView>(Resource.Id.tbFlaeche), Logic, "CurrentWundStage.FlacheInfo");
            SetupTextViewBinding(FindViewById<TextView>(Resource.Id.tbTiefe), Logic, "CurrentWundStage.TiefeInfo");
            SetupTextViewBinding(FindViewById<TextView>(Resource.Id.cbTachenbildung), Logic, "CurrentWundStage.TachenbildungName");
            SetupTextViewBinding(FindViewById<TextView>(Resource.Id.cbUnterminierung), Logic, "CurrentWundStage.UnterminierungName");
            SetupTextViewBinding(FindViewById<TextView>(Resource.Id.cbNekrose), Logic, "CurrentWundStage.NekroseName");
            SetupTextViewBinding(FindViewById<TextView>(Resource.Id.cbInfektion), Logic, "CurrentWundStage.InfektionzeichenName");
            SetupTextViewBinding(FindViewById<TextView>(Resource.Id.cbExsudation), Logic, "CurrentWundStage.ExsudationName");
            SetupTextViewBinding(FindViewById<TextView>(Resource.Id.cbGranulation), Logic, "CurrentWundStage.GranulationName");
            SetupTextViewBinding(FindViewById<TextView>(Resource.Id.cbEpithel), Logic, "CurrentWundStage.EpithelbildungName");
            SetupTextViewBinding(FindViewById<TextView>(Resource.Id.cbGeruch), Logic, "CurrentWundStage.WundgeruchName");
            // The odour comment comes from the BO of the stage, next to the odour name bound on
            // the line before.
            SetupTextViewBinding(FindViewById<TextView>(Resource.Id.tbGeruchKommentar), Logic, "CurrentWundStage.BO.WundgeruchBemerkung");
            SetupTextViewBinding(FindViewById<TextView>(Resource.Id.cbUmgebung), Logic, "CurrentWundStage.WundumgebungName");
            SetupTextViewBinding(FindViewById<TextView>(Resource.Id.tbHinweise), Logic, "CurrentWundStage.BO.WundpflegeBemerkung");
            // From here to the end, each treatment shows a name from the stage and then its remark
            // from the stage's BO.
            SetupTextViewBinding(FindViewById<TextView>(Resource.Id._cbWVWundreinigung), Logic, "CurrentWundStage.WundReinigungName");
            SetupTextViewBinding(FindViewById<TextView>(Resource.Id._txtWundreinigungBem), Logic, "CurrentWundStage.BO.WundreinigungBemerkung");
            SetupTextViewBinding(FindViewById<TextView>(Resource.Id._cbWVLokaleDesinfektion), Logic, "CurrentWundStage.LokaleDesinfektionName");
            SetupTextViewBinding(FindViewById<TextView>(Resource.Id._txtLokaleDesinfektionBem), Logic, "CurrentWundStage.BO.LokaleDesinfektionBemerkung");
            SetupTextViewBinding(FindViewById<TextView>(Resource.Id._cbWVWundfuller), Logic, "CurrentWundStage.WundfullerName");
            SetupTextViewBinding(FindViewById<TextView>(Resource.Id._txtWundfullerBem), Logic, "CurrentWundStage.BO.WundfullerBemerkung");
            SetupTextViewBinding(FindViewById<TextView>(Resource.Id._cbWVWundabdecker), Logic, "CurrentWundStage.WundabdeckerName");
            SetupTextViewBinding(FindViewById<TextView>(Resource.Id._txtWundabdeckerBem), Logic, "CurrentWundStage.BO.WundabdeckerBemerkung");
            SetupTextViewBinding(FindViewById<TextView>(Resource.Id._cbWVVakuumversiegelun), Logic, "CurrentWundStage.VakuumversiegelungName");
            SetupTextViewBinding(FindViewById<TextView>(Resource.Id._txtVakuumversiegelun), Logic, "CurrentWundStage.BO.VakuumversiegelungBemerkung");
            SetupTextViewBinding(FindViewById<TextView>(Resource.Id._cbWVWundrandschutz), Logic, "CurrentWundStage.WundrandschutzName");
            SetupTextViewBinding(FindViewById<TextView>(Resource.Id._cbWVWundabdecker), Logic, "CurrentWundStage.WundabdeckerName");
            // The wound edge protection remark is read from the stage's BO, like the other
            // treatment remarks.
            SetupTextViewBinding(FindViewById<TextView>(Resource.Id._txtWundrandschutzBem), Logic, "CurrentWundStage.BO.WundrandschutzBemerkung");
            SetupTextViewBinding(FindViewById<TextView>(Resource.Id._cbWVEinbinden), Logic, "CurrentWundStage.EinbindenName");
            // This is the last detail binding. Every detail view is now tied to CurrentWundStage,
            // so a new stage refreshes them all.
            SetupTextViewBinding(FindViewById<TextView>(Resource.Id._txtEinbindenBem), Logic, "CurrentWundStage.BO.EinbindenBemerkung");

            // The handler is attached after the list bindings are set up. It is removed again in
            // OnRemoveBindings, which keeps repeated bind cycles from adding a second handler.
            Logic.FilteredWunddokuList.CollectionChanged += WunddokuList_CollectionChanged;

            // Starts the screen in overview mode by going through the same path as a user tap, so
            // the button colours and the panel visibility follow the OverviewOn binding.
            _overviewButton_Click(_overviewButton, null);
        }

        protected override void OnRemoveBindings()
        {
            // Base bindings are removed first, and then the collection handler is detached.
            base.OnRemoveBindings();

            // This must pair with the subscription in OnCreateBindings. Otherwise the logic object
            // keeps a reference to this fragment and rebuilds markers into a view that is gone.
            Logic.FilteredWunddokuList.CollectionChanged -= WunddokuList_CollectionChanged;
        }

        /// <summary>
        /// Runs on every change of the filtered list, whatever the change kind, so it also covers
        /// resets, for example when the full-text search changes.
        /// </summary>
        private void WunddokuList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The markers on the body chart are rebuilt from scratch on every change of the
            // filtered list. Removing all views first keeps markers of filtered-out or deleted
            // records from staying on screen, and it keeps markers from piling up when they are
            // added again.
            var rl = FindViewById<RelativeLayout>(Resource.Id.wundview);
            rl.RemoveAllViews();

            // The whole filtered list is walked on every event, so the event arguments are not
            // used. The chart ends up matching the list as it is after the change.
            foreach(var x in Logic.FilteredWunddokuList)
            {
                // Records without both coordinates get no marker on the chart. They still appear
                // in the lists.
                if (x.BO.WundX != null && x.BO.WundY != null)
                {
                    // Each marker is a 40dp square text view that shows the wound number, drawn
                    // over the wound drawable.
                    TextView tv = new TextView(Activity);
                    // Width and height are set in pixels converted from 40dp, so the marker has
                    // the same physical size on screens of any density.
                    tv.SetWidth((int)Misc.DpToPx(40));
                    tv.SetHeight((int)Misc.DpToPx(40));
                    tv.Gravity = GravityFlags.Center;
                    tv.Text = x.BO.WundNr.ToString();
                    // The layout params ask for wrap content. The fixed size comes from SetWidth
                    // and SetHeight, and the params only carry the margins.
                    RelativeLayout.LayoutParams layoutParams = new RelativeLayout.LayoutParams(
                        ViewGroup.LayoutParams.WrapContent, 
                        ViewGroup.LayoutParams.WrapContent);
                    // Marker centre is placed by scaling WundX against a base width of 370 and
                    // WundY against a base height of 500 to the container's layout size, then
                    // shifting back by half the 40dp marker. Example: if the container is 740 px
                    // wide and WundX is 185, the left margin is 740*185/370 = 370 px minus half
                    // the marker width. The arithmetic is integer, so the product is computed
                    // before the division and the result truncates toward zero.
                    layoutParams.LeftMargin = rl.LayoutParameters.Width * (x.BO.WundX.Value) / 370 - (int)Misc.DpToPx(40) / 2;
                    // The vertical position uses the same scheme with a base height of 500. This
                    // relies on the layout params of the wound view holding fixed pixel sizes;
                    // with a MatchParent or WrapContent size the value is negative and the marker
                    // lands off the chart.
                    layoutParams.TopMargin = rl.LayoutParameters.Height * (x.BO.WundY.Value) / 500 - (int)Zendanix.Belmerel.Android.Misc.DpToPx(40) / 2;
                    // The params are attached before AddView. The relative layout places the
                    // marker by its left and top margins from the top-left corner of the chart.
                    tv.LayoutParameters = layoutParams;
                    // GetDimension returns the dimension already in pixels, so the text size is
                    // set with the Px unit to avoid converting it twice.
                    tv.SetTextSize(Android.Util.ComplexUnitType.Px, Resources.GetDimension(Resource.Dimension.textRegular));
                    tv.SetTextColor(Resources.GetColor(Resource.Color.text, null));
                    // The wound drawable is the marker background, so the number is drawn on top
                    // of it.
                    tv.SetBackgroundResource(Resource.Drawable.wunde);
                    // Markers are added in list order, so a later record's marker is drawn over an
                    // earlier one where they overlap.
                    rl.AddView(tv);
                }
            }
        }

        /// <summary>
        /// Builds or recycles one row of the list view. Every binding on a recycled view is removed
        /// before the new one is set, so that events from the previous item cannot update this row.
        /// </summary>
        private View RenderWundItem(WunddokuBO item, int position, IEnumerable<WunddokuBO> items, View convertView, ViewGroup parent)
		{
			// A recycled convertView still carries the bindings and margins of its previous item.
			// The rest of the method resets those before the row is reused.
			var mainView = convertView;

			// A new row is inflated only when there is no view to recycle.
			if (mainView == null)
			{
				// The row layout is inflated without a parent, in the same way as the root view.
				mainView = Activity.LayoutInflater.Inflate(Resource.Layout.WunddokuListItemView, null);
			}

			// Remove old bindings, if the view is recycled or was in editing/mailsenden mode.
			RemoveBindings(mainView);

			// Create new bindings.
            SetupClickBinding(mainView, Logic.OpenCommand, item.GlobalID);

            // Both colour strips, assigned and unassigned, get the same tag binding, so on a row
            // they always show the same colour.
            RemoveBindings(mainView.FindViewById<RelativeLayout>(Resource.Id.colorViewAssigned));
            // The marker colour comes from the record's tag type through the "mild" colour
            // variant. A record without a tag falls back to the navbar colour.
            SetupSetterBinding<ReiterTypBO, RelativeLayout>(mainView.FindViewById<RelativeLayout>(Resource.Id.colorViewAssigned), item, "ReiterTyp", (reiter, ll) => 
            {
                // A null tag type gives the navbar colour. Otherwise the tag's colour is converted
                // with the "mild" variant and the two-letter language code of the current UI
                // culture.
                if (reiter == null)
                    ll.SetBackgroundColor(Resources.GetColor(Resource.Color.navbar, null));
                else
                    ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, "mild", Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
            });
            // Clears the unassigned strip's old binding before it is bound to this item's tag
            // type.
            RemoveBindings(mainView.FindViewById<RelativeLayout>(Resource.Id.colorViewUnAssigned));
            SetupSetterBinding<ReiterTypBO, RelativeLayout>(mainView.FindViewById<RelativeLayout>(Resource.Id.colorViewUnAssigned), item, "ReiterTyp", (reiter, ll) => 
            {
                if (reiter == null)
                    ll.SetBackgroundColor(Resources.GetColor(Resource.Color.navbar, null));
                else
                    ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, "mild", Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
            });

            // Finds the date view, then clears and rebinds it to BO.WunddokuDatum for this item.
            var tv = mainView.FindViewById<TextView>(Resource.Id.itemDatetoView);
            RemoveBindings(tv);
            // The date is formatted through the shared DateTimeConverter.
            SetupTextViewBinding(tv, item, "BO.WunddokuDatum", _dateTimeCnv);

            // The top layout's size is the reference for placing the number view in the block
            // below.
            var topLayout = mainView.FindViewById<LinearLayout>(Resource.Id.topLayout);
            // The number view is cleared of its old binding before it is bound to BO.WundNr.
            tv = mainView.FindViewById<TextView>(Resource.Id.itemNrView);
            RemoveBindings(tv);
            // An item without a wound number shows empty text rather than a stale number from a
            // recycled view.
            SetupSetterBinding(tv, item, "BO.WundNr", (int? wund, TextView textView) => { if (wund.HasValue) textView.Text = wund.Value.ToString(); else textView.Text = "";});

            // Only records that carry both coordinates are repositioned. A recycled view keeps the
            // margins from its previous item when the new item has no coordinates, because nothing
            // resets them here.
            if (item.BO.WundX.HasValue && item.BO.WundY.HasValue)
            {
                // Copying from tv's current params keeps its width and height. Only the two
                // margins are replaced.
                LinearLayout.LayoutParams layoutParams = new LinearLayout.LayoutParams(tv.LayoutParameters);
                // Same 370 by 500 scaling as the body chart markers, but relative to the item's
                // top layout and centred by half of the number view's own layout width and height.
                // Those sizes must be fixed in the item layout for the offset to mean anything.
                layoutParams.LeftMargin = topLayout.LayoutParameters.Width * (item.BO.WundX.Value) / 370 - tv.LayoutParameters.Width / 2;
                // Example: with a top layout of 370 by 500 px, a number view of 40 by 40 px, WundX
                // 100 and WundY 250, the left margin is 370*100/370 - 20 = 80 and the top margin
                // is 500*250/500 - 20 = 230.
                layoutParams.TopMargin = topLayout.LayoutParameters.Height * (item.BO.WundY.Value) / 500 - tv.LayoutParameters.Height / 2;
                // The new params take effect when they are assigned back to the view. Changing the
                // margins on a copy alone would not move it.
                tv.LayoutParameters = layoutParams;
            }

            // Shows the record's creator through the CreatedBy property of the item wrapper, not
            // through BO.
            tv = mainView.FindViewById<TextView>(Resource.Id.itemUser);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "CreatedBy");

            // The row's edit button shares its resource id with the top-level edit button. It is
            // found inside this row, so each row binds its own button to this item's GlobalID.
            RemoveBindings(mainView.FindViewById<Button>(Resource.Id.editButton));
            SetupButtonBinding(mainView.FindViewById<Button>(Resource.Id.editButton), Logic.EditCommand, item.GlobalID);
            RemoveBindings(mainView.FindViewById<Button>(Resource.Id.reiterButton));
            // The row's tag button runs ReiterCommand with this row's GlobalID, independent of the
            // current selection.
            SetupButtonBinding(mainView.FindViewById<Button>(Resource.Id.reiterButton), Logic.ReiterCommand, item.GlobalID);
            RemoveBindings(mainView.FindViewById<Button>(Resource.Id.deleteButton));
            // The row's delete button passes this item's GlobalID, so deleting from a row does not
            // depend on which record is selected.
            SetupButtonBinding(mainView.FindViewById<Button>(Resource.Id.deleteButton), Logic.DeleteCommand, item.GlobalID);

            // Edit, delete and tag are each enabled from the item's own flags and are disabled
            // when a flag is missing.
            SetupViewEnabledBinding(mainView.FindViewById<Button>(Resource.Id.editButton), item, nameof(WunddokuBO.EditEnabled), false);
            SetupViewEnabledBinding(mainView.FindViewById<Button>(Resource.Id.deleteButton), item, nameof(WunddokuBO.DeleteEnabled), false);
            SetupViewEnabledBinding(mainView.FindViewById<Button>(Resource.Id.reiterButton), item, nameof(WunddokuBO.ReiterEnabled), false);

            // The number label is customised by key and fallback only, without a dialog or element
            // name.
            var label = mainView.FindViewById<TextView>(Resource.Id.nrLabel);
            UICustMgr.CustomizeElement(this, label, "WunddokuView_WundNr", "Nr:");

            // This binds the number view a second time without removing the first binding, so both
            // bindings write the same text.
            tv = mainView.FindViewById<TextView>(Resource.Id.itemNrView);
            SetupSetterBinding(tv, item, "BO.WundNr", (int? wund, TextView textView) => { if (wund.HasValue) textView.Text = wund.Value.ToString(); else textView.Text = "";});

            // Each field block below follows one order: find the label and the value, clear and
            // rebind the value, customise the value, then customise the label.
            label = mainView.FindViewById<TextView>(Resource.Id.cdotLabel1);
            tv = mainView.FindViewById<TextView>(Resource.Id.dtValid);
            RemoveBindings(tv);
            // The row binds FromTo on the item, while the detail panel binds FromTo on
            // CurrentWundStage.
            SetupTextViewBinding(tv, item, "FromTo");
            UICustMgr.CustomizeElement(this, tv, null, null, "WundversorgungDialog", "dtValid", null, true);
            // The row uses the fallback "Valid from/to:" under a "WunddokuView_" key, which
            // differs from the "From / To:" text of the main view.
            UICustMgr.CustomizeElement(this, label, "WunddokuView_GultigVonBisDatum", "Valid from/to:", "WundversorgungDialog", "cdotLabel1");

            label = mainView.FindViewById<TextView>(Resource.Id.cdotLabel27);
            tv = mainView.FindViewById<TextView>(Resource.Id._cbWundtyp);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "WundtypName");
            UICustMgr.CustomizeElement(this, tv, null, null, "WundversorgungDialog", "_cbWundtyp", null, true);
            UICustMgr.CustomizeElement(this, label, "WunddokuView_Wundtyp", "Wundtyp:", "WundversorgungDialog", "cdotLabel27");

            label = mainView.FindViewById<TextView>(Resource.Id.lblHerkunft);
            tv = mainView.FindViewById<TextView>(Resource.Id.cbHerkunft);
            RemoveBindings(tv);
            // The origin in a row comes from HerkunftName on the item.
            SetupTextViewBinding(tv, item, "HerkunftName");
            UICustMgr.CustomizeElement(this, tv, null, null, "WundversorgungDialog", "cbHerkunft", null, true);
            UICustMgr.CustomizeElement(this, label, "WunddokuView_Herkunft", "Herkunft:", "WundversorgungDialog", "lblHerkunft");

            label = mainView.FindViewById<TextView>(Resource.Id.lblBezugsperson);
            tv = mainView.FindViewById<TextView>(Resource.Id.cbKlassifikation);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "KlassifikationName");
            UICustMgr.CustomizeElement(this, tv, null, null, "WundversorgungDialog", "cbKlassifikation", null, true);
            UICustMgr.CustomizeElement(this, label, "WunddokuView_Klassifikation", "Klassifikation:", "WundversorgungDialog", "lblBezugsperson");

            label = mainView.FindViewById<TextView>(Resource.Id.lblKontaktKomm);
            tv = mainView.FindViewById<TextView>(Resource.Id.tbLokalization);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "BO.LokalisationBemerkung");
            UICustMgr.CustomizeElement(this, tv, null, null, "WundversorgungDialog", "tbLokalization", null, true);
            // The row label uses the key "WunddokuView_Lokalisation" with the fallback
            // "Lokalisation:", which is shorter than the main view's label.
            UICustMgr.CustomizeElement(this, label, "WunddokuView_Lokalisation", "Lokalisation:", "WundversorgungDialog", "lblKontaktKomm");

            label = mainView.FindViewById<TextView>(Resource.Id.cdotLabel2);
            tv = mainView.FindViewById<TextView>(Resource.Id.tbFlaeche);
            // These two bindings are not cleared before they are set, unlike the fields around
            // them.
            SetupTextViewBinding(tv, item, "FlacheInfo");
            // The area value gets its customisation with the dialog and element name, as in the
            // main view.
            UICustMgr.CustomizeElement(this, tv, null, null, "WundversorgungDialog", "tbFlaeche", null, true);
            UICustMgr.CustomizeElement(this, label, "WunddokuView_Flache", "Fläche:", "WundversorgungDialog", "cdotLabel2");

            label = mainView.FindViewById<TextView>(Resource.Id.cdotLabel3);
            tv = mainView.FindViewById<TextView>(Resource.Id.tbTiefe);
            SetupTextViewBinding(tv, item, "TiefeInfo");
            UICustMgr.CustomizeElement(this, tv, null, null, "WundversorgungDialog", "tbTiefe", null, true);
            UICustMgr.CustomizeElement(this, label, "WunddokuView_Tiefe", "Tiefe:", "WundversorgungDialog", "cdotLabel3");

            label = mainView.FindViewById<TextView>(Resource.Id.ckTaschen);
            tv = mainView.FindViewById<TextView>(Resource.Id.cbTachenbildung);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "TachenbildungName");
            // As in the main view, the pocket value uses the element name "ckTaschen" of its
            // label.
            UICustMgr.CustomizeElement(this, tv, null, null, "WundversorgungDialog", "ckTaschen", null, true);
            UICustMgr.CustomizeElement(this, label, "WunddokuView_Taschenbildung", "Taschenbildung:", "WundversorgungDialog", "ckTaschen");

            label = mainView.FindViewById<TextView>(Resource.Id.ckUnter);
            tv = mainView.FindViewById<TextView>(Resource.Id.cbUnterminierung);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "UnterminierungName");
            // The undermining value reuses the label's element name "ckUnter", matching the main
            // view.
            UICustMgr.CustomizeElement(this, tv, null, null, "WundversorgungDialog", "ckUnter", null, true);
            UICustMgr.CustomizeElement(this, label, "WunddokuView_Unterminierung", "Unterminierung:", "WundversorgungDialog", "ckUnter");

            label = mainView.FindViewById<TextView>(Resource.Id.cdotLabel4);
            tv = mainView.FindViewById<TextView>(Resource.Id.cbNekrose);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "NekroseName");
            UICustMgr.CustomizeElement(this, tv, null, null, "WundversorgungDialog", "cbNekrose", null, true);
            UICustMgr.CustomizeElement(this, label, "WunddokuView_Nekrose", "Nekrose:", "WundversorgungDialog", "cdotLabel4");

            label = mainView.FindViewById<TextView>(Resource.Id.cdotLabel5);
            tv = mainView.FindViewById<TextView>(Resource.Id.cbInfektion);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "InfektionzeichenName");
            UICustMgr.CustomizeElement(this, tv, null, null, "WundversorgungDialog", "cbInfektion", null, true);
            UICustMgr.CustomizeElement(this, label, "WunddokuView_Infektionszeichen", "Infektionszeichen:", "WundversorgungDialog", "cdotLabel5");

            label = mainView.FindViewById<TextView>(Resource.Id.cdotLabel6);
            tv = mainView.FindViewById<TextView>(Resource.Id.cbExsudation);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "ExsudationName");
            UICustMgr.CustomizeElement(this, tv, null, null, "WundversorgungDialog", "cbExsudation", null, true);
            UICustMgr.CustomizeElement(this, label, "WunddokuView_Exsudation", "Exsudation:", "WundversorgungDialog", "cdotLabel6");

            label = mainView.FindViewById<TextView>(Resource.Id.cdotLabel7);
            tv = mainView.FindViewById<TextView>(Resource.Id.cbGranulation);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "GranulationName");
            UICustMgr.CustomizeElement(this, tv, null, null, "WundversorgungDialog", "cbGranulation", null, true);
            UICustMgr.CustomizeElement(this, label, "WunddokuView_Granulation", "Granulation:", "WundversorgungDialog", "cdotLabel7");

            label = mainView.FindViewById<TextView>(Resource.Id.cdotLabel8);
            tv = mainView.FindViewById<TextView>(Resource.Id.cbEpithel);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "EpithelbildungName");
            UICustMgr.CustomizeElement(this, tv, null, null, "WundversorgungDialog", "cbEpithel", null, true);
            UICustMgr.CustomizeElement(this, label, "WunddokuView_Epithelbildung", "Epithelbildung:", "WundversorgungDialog", "cdotLabel8");

            label = mainView.FindViewById<TextView>(Resource.Id.cdotLabel9);
            tv = mainView.FindViewById<TextView>(Resource.Id.cbGeruch);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "WundgeruchName");
            UICustMgr.CustomizeElement(this, tv, null, null, "WundversorgungDialog", "cbGeruch", null, true);
            UICustMgr.CustomizeElement(this, label, "WunddokuView_Wundgeruch", "Wundgeruch:", "WundversorgungDialog", "cdotLabel9");

            label = mainView.FindViewById<TextView>(Resource.Id.lblFragen);
            tv = mainView.FindViewById<TextView>(Resource.Id.tbGeruchKommentar);
            RemoveBindings(tv);
            // The odour comment is read from the record's BO, unlike the name fields above, which
            // come from the item.
            SetupTextViewBinding(tv, item, "BO.WundgeruchBemerkung");
            UICustMgr.CustomizeElement(this, tv, null, null, "WundversorgungDialog", "tbGeruchKommentar", null, true);
            UICustMgr.CustomizeElement(this, label, "WunddokuView_KommentarZumWundgeruch", "Kommentar zum Wundgeruch:", "WundversorgungDialog", "lblFragen");

            label = mainView.FindViewById<TextView>(Resource.Id.cdotLabel10);
            tv = mainView.FindViewById<TextView>(Resource.Id.cbUmgebung);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "WundumgebungName");
            UICustMgr.CustomizeElement(this, tv, null, null, "WundversorgungDialog", "cbUmgebung", null, true);
            UICustMgr.CustomizeElement(this, label, "WunddokuView_Wundumgebung", "Wundumgebung:", "WundversorgungDialog", "cdotLabel10");

            label = mainView.FindViewById<TextView>(Resource.Id.cdotLabel11);
            tv = mainView.FindViewById<TextView>(Resource.Id.tbHinweise);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "BO.WundpflegeBemerkung");
            UICustMgr.CustomizeElement(this, tv, null, null, "WundversorgungDialog", "tbHinweise", null, true);
            // The remark label uses the key "WunddokuView_Hinweise" with its own fallback text.
            UICustMgr.CustomizeElement(this, label, "WunddokuView_Hinweise", "Hinweise zur Wundpflege / Bemerkungen:", "WundversorgungDialog", "cdotLabel11");

            label = mainView.FindViewById<TextView>(Resource.Id.cdotLabel12);
            tv = mainView.FindViewById<TextView>(Resource.Id._cbWVWundreinigung);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "WundReinigungName");
            UICustMgr.CustomizeElement(this, tv, null, null, "WundversorgungDialog", "_cbWVWundreinigung", null, true);
            UICustMgr.CustomizeElement(this, label, "WunddokuView_Wundreinigung", "Wundreinigung:", "WundversorgungDialog", "cdotLabel12");

            label = mainView.FindViewById<TextView>(Resource.Id.cdotLabel31);
            tv = mainView.FindViewById<TextView>(Resource.Id._cbWVWundreinigung);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "WundReinigungName");
            UICustMgr.CustomizeElement(this, tv, null, null, "WundversorgungDialog", "_cbWVWundreinigung", null, true);
            UICustMgr.CustomizeElement(this, label, "WunddokuView_Wundreinigung", "Wundreinigung:", "WundversorgungDialog", "cdotLabel12");

            label = mainView.FindViewById<TextView>(Resource.Id.cdotLabel13);
            tv = mainView.FindViewById<TextView>(Resource.Id._txtWundreinigungBem);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "BO.WundreinigungBemerkung");
            UICustMgr.CustomizeElement(this, tv, null, null, "WundversorgungDialog", "_txtWundreinigungBem", null, true);
            UICustMgr.CustomizeElement(this, label, "WunddokuView_WundreinigungBemerkung", "Bemerkung:", "WundversorgungDialog", "cdotLabel13");

            label = mainView.FindViewById<TextView>(Resource.Id.cdotLabel20);
            tv = mainView.FindViewById<TextView>(Resource.Id._cbWVLokaleDesinfektion);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "LokaleDesinfektionName");
            UICustMgr.CustomizeElement(this, tv, null, null, "WundversorgungDialog", "_cbWVLokaleDesinfektion", null, true);
            UICustMgr.CustomizeElement(this, label, "WunddokuView_LokaleDesinfektion", "Lokale Desinfektion:", "WundversorgungDialog", "cdotLabel20");

            // In the row, the dressing section comes before the filler section, which is the
            // reverse of the main view's order.
            label = mainView.FindViewById<TextView>(Resource.Id.cdotLabel21);
            tv = mainView.FindViewById<TextView>(Resource.Id._cbWVWundabdecker);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "WundabdeckerName");
            UICustMgr.CustomizeElement(this, tv, null, null, "WundversorgungDialog", "_cbWVWundabdecker", null, true);
            UICustMgr.CustomizeElement(this, label, "WunddokuView_Wundabdecker", "Wundabdecker:", "WundversorgungDialog", "cdotLabel21");

            label = mainView.FindViewById<TextView>(Resource.Id.cdotLabel16);
            tv = mainView.FindViewById<TextView>(Resource.Id._txtWundabdeckerBem);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "BO.WundabdeckerBemerkung");
            UICustMgr.CustomizeElement(this, tv, null, null, "WundversorgungDialog", "_txtWundabdeckerBem", null, true);
            UICustMgr.CustomizeElement(this, label, "WunddokuView_WundabdeckerBemerkung", "Bemerkung:", "WundversorgungDialog", "cdotLabel16");

            label = mainView.FindViewById<TextView>(Resource.Id.cdotLabel22);
            tv = mainView.FindViewById<TextView>(Resource.Id._cbWVWundfuller);
            RemoveBindings(tv);
            // The filler name and then its remark are bound, each after its old binding is
            // cleared.
            SetupTextViewBinding(tv, item, "WundfullerName");
            UICustMgr.CustomizeElement(this, tv, null, null, "WundversorgungDialog", "_cbWVWundfuller", null, true);
            UICustMgr.CustomizeElement(this, label, "WunddokuView_Wundfuller", "Wundfüller:", "WundversorgungDialog", "cdotLabel22");

            label = mainView.FindViewById<TextView>(Resource.Id.cdotLabel15);
            tv = mainView.FindViewById<TextView>(Resource.Id._txtWundfullerBem);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "BO.WundfullerBemerkung");
            UICustMgr.CustomizeElement(this, tv, null, null, "WundversorgungDialog", "_txtWundfullerBem", null, true);
            UICustMgr.CustomizeElement(this, label, "WunddokuView_WundfullerBemerkung", "Bemerkung:", "WundversorgungDialog", "cdotLabel15");

            label = mainView.FindViewById<TextView>(Resource.Id.cdotLabel23);
            tv = mainView.FindViewById<TextView>(Resource.Id._cbWVVakuumversiegelun);
            RemoveBindings(tv);
            // The vacuum sealing value uses the same id spelling as in the main view.
            SetupTextViewBinding(tv, item, "VakuumversiegelungName");
            UICustMgr.CustomizeElement(this, tv, null, null, "WundversorgungDialog", "_cbWVVakuumversiegelun", null, true);
            UICustMgr.CustomizeElement(this, label, "WunddokuView_Vakuumversiegelung", "Vakuumversiegelung:", "WundversorgungDialog", "cdotLabel23");

            label = mainView.FindViewById<TextView>(Resource.Id.cdotLabel17);
            tv = mainView.FindViewById<TextView>(Resource.Id._txtVakuumversiegelun);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "BO.VakuumversiegelungBemerkung");
            UICustMgr.CustomizeElement(this, tv, null, null, "WundversorgungDialog", "_txtVakuumversiegelun", null, true);
            UICustMgr.CustomizeElement(this, label, "WunddokuView_VakuumversiegelungBemerkung", "Bemerkung:", "WundversorgungDialog", "cdotLabel17");

            label = mainView.FindViewById<TextView>(Resource.Id.cdotLabel24);
            tv = mainView.FindViewById<TextView>(Resource.Id._cbWVWundrandschutz);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "WundrandschutzName");
            UICustMgr.CustomizeElement(this, tv, null, null, "WundversorgungDialog", "_cbWVWundrandschutz", null, true);
            UICustMgr.CustomizeElement(this, label, "WunddokuView_Wundrandschutz", "Wundrandschutz:", "WundversorgungDialog", "cdotLabel24");

            label = mainView.FindViewById<TextView>(Resource.Id.cdotLabel18);
            tv = mainView.FindViewById<TextView>(Resource.Id._txtWundrandschutzBem);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "BO.WundrandschutzBemerkung");
            UICustMgr.CustomizeElement(this, tv, null, null, "WundversorgungDialog", "_txtWundrandschutzBem", null, true);
            UICustMgr.CustomizeElement(this, label, "WunddokuView_WundrandschutzBemerkung", "Bemerkung:", "WundversorgungDialog", "cdotLabel18");

            label = mainView.FindViewById<TextView>(Resource.Id.cdotLabel25);
            tv = mainView.FindViewById<TextView>(Resource.Id._cbWVEinbinden);
            RemoveBindings(tv);
            // Einbinden is the last treatment name in the row, followed by its remark.
            SetupTextViewBinding(tv, item, "EinbindenName");
            UICustMgr.CustomizeElement(this, tv, null, null, "WundversorgungDialog", "_cbWVEinbinden", null, true);
            UICustMgr.CustomizeElement(this, label, "WunddokuView_EinbindenFixation", "Einbinden/Fixation:", "WundversorgungDialog", "cdotLabel25");

            label = mainView.FindViewById<TextView>(Resource.Id.cdotLabel19);
            tv = mainView.FindViewById<TextView>(Resource.Id._txtEinbindenBem);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "BO.EinbindenBemerkung");
            UICustMgr.CustomizeElement(this, tv, null, null, "WundversorgungDialog", "_txtEinbindenBem", null, true);
            UICustMgr.CustomizeElement(this, label, "WunddokuView_EinbindenFixationBemerkung", "Bemerkung:", "WundversorgungDialog", "cdotLabel19");

            // The same view object is returned whether it was recycled or newly inflated, so the
            // list adapter can reuse it for the next item.
            return mainView;
        }

        /// <summary>
        /// Builds or recycles one compact tile of the overview list with the number, the type, the
        /// classification and the cleaning value.
        /// </summary>
        private View RenderWundOverviewItem(WunddokuBO item, int position, IEnumerable<WunddokuBO> items, View convertView, ViewGroup parent)
		{
			// Tiles are recycled in the same way as rows, but from a separate, smaller layout.
			var mainView = convertView;

			if (mainView == null)
			{
				// This compact tile layout has only the number, type, classification and cleaning
				// fields plus the colour strip.
				mainView = Activity.LayoutInflater.Inflate(Resource.Layout.WunddokuOverviewListItemView, null);
			}

            // Counts how many times overview tiles are rendered. The count is only incremented in
            // the code shown.
            _overviewRenderCount++;

            // The colour strip's old binding is cleared before it is bound to the tag type.
            RemoveBindings(mainView.FindViewById<RelativeLayout>(Resource.Id.colorViewAssigned));
            SetupSetterBinding<ReiterTypBO, RelativeLayout>(mainView.FindViewById<RelativeLayout>(Resource.Id.colorViewAssigned), item, "ReiterTyp", (reiter, ll) => 
            {
                // Without a tag the tile uses the overview colour, and with a tag it uses the
                // default variant of the tag colour, not the "mild" one.
                if (reiter == null)
                    ll.SetBackgroundColor(Resources.GetColor(Resource.Color.wundoverviewcolor, null));
                else
                    ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, null, Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
            });

            // The tile's number view is bound to BO.WundNr, which shows empty text when there is
            // no number.
            var tv = mainView.FindViewById<TextView>(Resource.Id.itemNrView);
            // This binding is set without first removing the previous one on a recycled tile.
            SetupSetterBinding(tv, item, "BO.WundNr", (int? wund, TextView textView) => { if (wund.HasValue) textView.Text = wund.Value.ToString(); else textView.Text = "";});

            // Each label is fetched first and customised after its value is bound. The order has
            // no effect on the result, since the two calls touch different views.
            var label = mainView.FindViewById<TextView>(Resource.Id.cdotLabel27);

            tv = mainView.FindViewById<TextView>(Resource.Id._cbWundtyp);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "WundtypName");
            // The tile labels use the short keys shared with the medication view.
            UICustMgr.CustomizeElement(this, label, "MedikationView_Typ", "Typ:");

            // The classification label reuses the lblBezugsperson id, as in the row layout.
            label = mainView.FindViewById<TextView>(Resource.Id.lblBezugsperson);

            // Classification text comes from KlassifikationName on the item, after the old binding
            // is removed.
            tv = mainView.FindViewById<TextView>(Resource.Id.cbKlassifikation);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "KlassifikationName");
            UICustMgr.CustomizeElement(this, label, "MedikationView_Klassif", "Klassif.:");

            // The cleaning label uses cdotLabel12, the same id the row layout uses for cleaning.
            label = mainView.FindViewById<TextView>(Resource.Id.cdotLabel12);

            // The cleaning value is bound to WundReinigungName, the last of the three fields on a
            // tile.
            tv = mainView.FindViewById<TextView>(Resource.Id._cbWVWundreinigung);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "WundReinigungName");
            UICustMgr.CustomizeElement(this, label, "MedikationView_Rein", "Rein.:");

			// Only the colour, number, type, classification and cleaning are bound on a tile. Any
			// other views in the tile layout keep what they had.
			return mainView;
		}

    }
}
