/*
 * Shows a searchable list of FMAdapter items on Android and binds its toolbar, search box and list
 * to a FreiheitMassnahmeVL, which CreateViewLogic supplies and Logic exposes. RenderItem fills
 * each recycled row. It clears old bindings before adding new ones, binds texts, colours and
 * button commands to the row's item, and sizes a nested ListView of detail entries that
 * RenderDetailItem draws. Rows whose layout has a more button record their item in
 * _moreButtonItems, so MoreButton_Click can offer two actions through a dialog; rows without that
 * button bind two separate buttons instead. OnViewActionRequested answers detail requests by
 * showing a dialog and marking the request handled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using AndroidX.Fragment.App;
using Android.Views;
using Android.Widget;
using Android.App;

using System.Threading.Tasks;
using Zendanix.Belmerel.Android;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.VL;
using DORRIVIK.Shared;

namespace DORRIVIK.Droid
{
    /// <summary>
    /// Registered under the key FREIHEITMASS for phone and tablet forms on Android. The soft input
    /// mode pans the window rather than resizing it when the keyboard opens, and it leaves the
    /// keyboard state unchanged.
    /// </summary>
    [Activity(Label = "EDKMDroid.App", MainLauncher = false, Icon = "@drawable/applogo_icon", WindowSoftInputMode = Android.Views.SoftInput.AdjustPan |
    Android.Views.SoftInput.StateUnchanged)]
    [ViewRegistration("FREIHEITMASS", DeviceFormEnum.Phone | DeviceFormEnum.Tablet, DevicePlatformEnum.Android)]
    public class FreiheitMassnahmeFragment : EDKMFragmentBase
    {
        /// <summary>
        /// Links a more button to the item last rendered into its row. RenderItem passes each
        /// button and its current item to Set on every render, and MoreButton_Click looks up the
        /// clicking button here and ignores clicks from buttons it does not find.
        /// </summary>
        private Dictionary<Button, FreiheitMassnahmeVL.FMAdapter> _moreButtonItems = new Dictionary<Button, FreiheitMassnahmeVL.FMAdapter>();

        /// <summary>
        /// Static, so every instance of this fragment shares it. It is the converter for the date
        /// text bindings in both row renderers.
        /// </summary>
        private static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
        /// <summary>
        /// Turns a ReiterTypBO color into a background color. It is called with the "mild" variant
        /// and the current UI culture's two-letter language code.
        /// </summary>
        private static SolidColorConverter _colorCnv = new SolidColorConverter();
        private static UpdateRightConverter _updateRightCnv = new UpdateRightConverter();

        /// <summary>
        /// Logic casts base.Logic back to FreiheitMassnahmeVL, so that cast holds only while this
        /// factory returns that type.
        /// </summary>
        protected override ViewLogicBase CreateViewLogic()
        {
            return new FreiheitMassnahmeVL();
        }

        protected FreiheitMassnahmeVL Logic
        {
            get { return (FreiheitMassnahmeVL)base.Logic; }
        }

        /// <summary>
        /// Inflates with a null root, so the layout is not attached to container here.
        /// </summary>
        protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
        {
            return inflater.Inflate(Resource.Layout.fragment_freiheitmassnahme, null);
        }

        #region Customize
        /// <summary>
        /// Each element gets a customisation key and a default text: the no-data instruction and
        /// the search label.
        /// </summary>
        protected override void OnCustomizeControls()
        {
            base.OnCustomizeControls();

            this.UICustMgr.CustomizeElement(this, this.FindViewById<View>(Resource.Id.instructionTextView), "Global_NoData", "(no data available)");
            this.UICustMgr.CustomizeElement(this, this.FindViewById<TextView>(Resource.Id.globalSearchLbl), "Global_Search", "Search");

        }
        #endregion

        /// <summary>
        /// The busy indicator's visibility follows LongActionInProgress, the refresh, add and
        /// external documents buttons run their commands, and the search input is bound to
        /// FullTextSearch.
        /// </summary>
        protected override void OnCreateBindings()
        {
            base.OnCreateBindings();

            this.SetupViewVisibilityBinding(this.FindViewById<ProgressBar>(Resource.Id.globalBusyIndicator), this.Logic, "LongActionInProgress");
            this.SetupButtonBinding(this.FindViewById<Button>(Resource.Id.refreshBtn), this.Logic.RefreshCommand);
            this.SetupEditTextBinding(this.FindViewById<EditText>(Resource.Id.globalSearchInput), this.Logic, "FullTextSearch");
            this.SetupButtonBinding(this.FindViewById<Button>(Resource.Id.addBtn), this.Logic.AddCommand);
            this.SetupButtonBinding(this.FindViewById<Button>(Resource.Id.extdokumenteButton), this.Logic.ExtDokumenteCommand);

            // The list shows FilteredFreiheitMassnahmeList with each row drawn by RenderItem, and
            // CurrentFM is named as the property for its current item.
            SetupListViewBinding<FreiheitMassnahmeVL.FMAdapter>(this.FindViewById<ListView>(Resource.Id.itemsListView), this.Logic.FilteredFreiheitMassnahmeList, RenderItem, this.Logic, "CurrentFM");
            // The no-data instruction is shown only while the filtered list is empty. For example,
            // Count 0 makes it Visible, and Count 3 makes it Gone.
            SetupSetterBinding<int, View>(this.FindViewById<View>(Resource.Id.instructionTextView), this.Logic.FilteredFreiheitMassnahmeList, "Count",
                            (int value, View v) => { v.Visibility = value == 0 ? ViewStates.Visible : ViewStates.Gone; });
        }
        /// <summary>
        /// List adapter callback. It reuses convertView when one is given, and every bound child is
        /// cleared with RemoveBindings before new bindings are added. Without the clearing, a
        /// recycled row would still react to the item it showed before.
        /// </summary>
        private View RenderItem(FreiheitMassnahmeVL.FMAdapter item, int position, IEnumerable<FreiheitMassnahmeVL.FMAdapter> items, View convertView, ViewGroup parent)
        {
            View view = convertView;
            if (view == null) // no view to re-use, create new
                view = ((Activity)this.Activity).LayoutInflater.Inflate(Resource.Layout.freiheitmassnahmeview_listitem, null);


            // in case the view item contains WebViews or EditTexts, we must remove the bindings first, otherwise we'll get
            // cross-posting between views and wrong data displayed
            this.RemoveBindings(view);

            // A tap anywhere on the row runs OpenCommand with the item's GlobalID.
            this.SetupClickBinding(view, this.Logic.OpenCommand, item.Item.GlobalID);

            // Each button's earlier click binding is removed first, so a recycled row does not run
            // the command for its previous item as well.
            var btn = view.FindViewById<Button>(Resource.Id.reiterBtn);
            this.RemoveBindings(btn);
            this.SetupClickBinding(view.FindViewById<Button>(Resource.Id.reiterBtn), this.Logic.ReiterCommand, item.Item.GlobalID);

            btn = view.FindViewById<Button>(Resource.Id.deleteBtn);
            this.RemoveBindings(btn);
            this.SetupClickBinding(view.FindViewById<Button>(Resource.Id.deleteBtn), this.Logic.DeleteCommand, item.Item.GlobalID);

            // The enabled state of these two buttons follows the item's ReiterEnabled and
            // DeleteEnabled.
            this.SetupViewEnabledBinding(view.FindViewById<Button>(Resource.Id.reiterBtn), item, "ReiterEnabled");
            this.SetupViewEnabledBinding(view.FindViewById<Button>(Resource.Id.deleteBtn), item, "DeleteEnabled");

            this.RemoveBindings(view.FindViewById<RelativeLayout>(Resource.Id.reiterInfoTypLayout));
            // render reiter color
            this.SetupSetterBinding<ReiterTypBO, RelativeLayout>(view.FindViewById<RelativeLayout>(Resource.Id.reiterInfoTypLayout), item.Item, "ReiterTyp", (reiter, ll) =>
            { if (reiter == null) ll.SetBackgroundColor(this.Resources.GetColor(Resource.Color.reiterTyp0_mildBackgroundTransparent, null)); else ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, "mild", System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName)); });

            // Both layouts get the same colour from ReiterTyp. A null value falls back to the
            // transparent default colour resource; otherwise the color is run through _colorCnv.
            this.RemoveBindings(view.FindViewById<RelativeLayout>(Resource.Id.reiterTypLayout));
            // render reiter 
            this.SetupSetterBinding<ReiterTypBO, RelativeLayout>(view.FindViewById<RelativeLayout>(Resource.Id.reiterTypLayout), item.Item, "ReiterTyp", (reiter, ll) =>
            { if (reiter == null) ll.SetBackgroundColor(this.Resources.GetColor(Resource.Color.reiterTyp0_mildBackgroundTransparent, null)); else ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, "mild", System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName)); });

            // The creation date goes through _dateTimeCnv, so its display format is decided by
            // that converter, not here.
            var lbl = view.FindViewById<TextView>(Resource.Id.dtLabel);
            this.RemoveBindings(lbl);
            this.SetupTextViewBinding<object>(lbl, item, "Item.BO.CreatedOn", _dateTimeCnv);

            lbl = view.FindViewById<TextView>(Resource.Id.nameLabel);
            this.RemoveBindings(lbl);
            this.SetupTextViewBinding(lbl, item, "CreatedBy");

            lbl = view.FindViewById<TextView>(Resource.Id.cdotLabel6ID);
            this.UICustMgr.CustomizeElement(this, lbl, "WunddokuView_WundNr", "Nr:");

            lbl = view.FindViewById<TextView>(Resource.Id.wundNrLabel);
            // When Nr has no value, the label is cleared directly instead of bound, so a recycled
            // row does not keep the previous item's number. The setter writes only when the value
            // is present.
            if (item.Item.BO.Nr.HasValue)
            {
                this.RemoveBindings(lbl);
                this.SetupSetterBinding<int?, TextView>(lbl, item.Item.BO, "Nr", (nr, tv) =>
                {
                    if (nr.HasValue)
                        tv.Text = nr.Value.ToString();
                });
            }
            else
            {
                lbl.Text = string.Empty;
            }

            // Row layouts differ. With a more button, the two actions are offered through a
            // dialog; without one, the layout is expected to hold the separate absetzen and
            // Überprüfung buttons, which are bound below.
            var moreBtn = view.FindViewById<Button>(Resource.Id.moreBtn);
            if (moreBtn != null)
            {
                // Re-keys this button to the current item, so a later click acts on what the row
                // shows now and not on the item it was first created for.
                this._moreButtonItems.Set(moreBtn, item);

                // Unsubscribing before subscribing keeps a single MoreButton_Click handler on the
                // button, however often its row is rebound.
                moreBtn.Click -= MoreButton_Click;
                moreBtn.Click += MoreButton_Click;
            }
            else
            {
                // Each button gets its text customised, its old click binding removed and its
                // command bound to the item's GlobalID. Its enabled state then follows the item's
                // matching flag.
                var btnVorzAbgesetzen = view.FindViewById<Button>(Resource.Id.vorzAbsetzenBtn);
                this.UICustMgr.CustomizeElement(this, btnVorzAbgesetzen, "FreiheitMassnahmeView_VorzeitigAbsetzen", "Vorz. absetzen", "EinschrMassnForm", "_bt_Vorzeitig", null, true);
                this.RemoveBindings(btnVorzAbgesetzen);
                this.SetupClickBinding(btnVorzAbgesetzen, this.Logic.VorzeitigAbsetzenCommand, item.Item.GlobalID);

                var btnUberprufung = view.FindViewById<Button>(Resource.Id.uberprufungBtn);
                this.UICustMgr.CustomizeElement(this, btnUberprufung, "FreiheitMassnahmeView_Uberprufung", "Überprüfen", "EinschrMassnForm", "_btUeberprüfung", null, true);
                this.RemoveBindings(btnUberprufung);
                this.SetupClickBinding(btnUberprufung, this.Logic.UberprufungCommand, item.Item.GlobalID);

                this.SetupViewEnabledBinding(view.FindViewById<Button>(Resource.Id.vorzAbsetzenBtn), item, "VorzeitigAbsetzenEnabled");
                this.SetupViewEnabledBinding(view.FindViewById<Button>(Resource.Id.uberprufungBtn), item, "UberprufungEnabled");
            }

            // The from-to label takes Item.FromTo as text and is also customised. The
            // CustomizeElement call passes null key and default, so only the other arguments apply
            // to it.
            lbl = view.FindViewById<TextView>(Resource.Id.fromtoLabel);
            this.RemoveBindings(lbl);
            this.SetupTextViewBinding(lbl, item, "Item.FromTo");
            this.UICustMgr.CustomizeElement(this, lbl, null, null, "EinschrMassnCtr", "dtVon", null, true);

            this.UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.cdotLabel6), "FreiheitMassnahmeView_FromTo", "Von - Bis:", "EinschrMassnCtr", "lblVon");

            // Each field below follows the same order: remove bindings, bind the value, then
            // customise the value label and its header.
            lbl = view.FindViewById<TextView>(Resource.Id.cbGrund);
            this.RemoveBindings(lbl);
            this.SetupTextViewBinding(lbl, item, "Item.EinschrGrundName");
            this.UICustMgr.CustomizeElement(this, lbl, null, null, "EinschrMassnCtr", "cbGrund", null, true);

            this.UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.cdotLabel8), "FreiheitMassnahmeView_EinschrGrund", "Einschränkungsgrund:", "EinschrMassnCtr", "lblGrund");

            lbl = view.FindViewById<TextView>(Resource.Id.naechsteUberpruefungLabel);
            this.RemoveBindings(lbl);
            this.SetupTextViewBinding<object>(lbl, item, "Item.UberprufungDatum", _dateTimeCnv);
            this.UICustMgr.CustomizeElement(this, lbl, null, null, "EinschrMassnCtr", "_dtUberprufung", null, true);

            this.UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.cdotLabel13), "FreiheitMassnahmeView_NachsteUberprufungDatum", "Nächste Überprüfung:", "EinschrMassnCtr", "cdotLabel13");

            lbl = view.FindViewById<TextView>(Resource.Id.cbArt);
            this.RemoveBindings(lbl);
            this.SetupTextViewBinding(lbl, item, "Item.EinschrArtName");
            this.UICustMgr.CustomizeElement(this, lbl, null, null, "EinschrMassnCtr", "cbArt", null, true);

            this.UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.cdotLablel39), "FreiheitMassnahmeView_EinschrArt", "Einschränkungsart:", "EinschrMassnCtr", "lblKosten");

            lbl = view.FindViewById<TextView>(Resource.Id.tbArtKomment);
            this.RemoveBindings(lbl);
            this.SetupTextViewBinding(lbl, item, "Item.BO.EinschrArtBemerkung");
            this.UICustMgr.CustomizeElement(this, lbl, null, null, "EinschrMassnCtr", "tbArtKomm", null, true);

            this.UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.cdotLabel38), "FreiheitMassnahmeView_EinschrArtBemerkung", "Kommentar zur Einschränkungsart:", "lblArtKomm", "lblAbwVon");

            // Computed once from VorzeitigAbgesetztDatumPresent and applied to the three value
            // labels and their headers, so all six show or hide together. It is set on every
            // render, so a recycled row always takes the current item's state.
            var vaVisibility = item.Item.VorzeitigAbgesetztDatumPresent ? ViewStates.Visible : ViewStates.Gone;

            lbl = view.FindViewById<TextView>(Resource.Id.vorzeitigVonLabel);
            this.RemoveBindings(lbl);
            this.SetupTextViewBinding(lbl, item, "Item.VorzeitigAbgesetztDatumText");
            lbl.Visibility = vaVisibility;
            this.UICustMgr.CustomizeElement(this, lbl, null, null, "EinschrMassnForm", "_gridEinschrmassn", "vorzeitig_dte", false);

            lbl = view.FindViewById<TextView>(Resource.Id.vorzeitigVonHeaderLbl);
            lbl.Visibility = vaVisibility;
            this.UICustMgr.CustomizeElement(this, lbl, "FreiheitMassnahmeView_VorzeitigAbgesetztDatum", "Datum vorzeitig abg.:", "EinschrMassnForm", "_gridEinschrmassn", "vorzeitig_dte", true);

            lbl = view.FindViewById<TextView>(Resource.Id.vorzeitigVisumLabel);
            this.RemoveBindings(lbl);
            this.SetupTextViewBinding(lbl, item, "Item.VorzeitigAbgesetztVisumName");
            lbl.Visibility = vaVisibility;
            this.UICustMgr.CustomizeElement(this, lbl, null, null, "EinschrMassnForm", "_gridEinschrmassn", "vorzeitig_id", false);

            lbl = view.FindViewById<TextView>(Resource.Id.vorzeitigVisumHeaderLbl);
            lbl.Visibility = vaVisibility;
            this.UICustMgr.CustomizeElement(this, lbl, "FreiheitMassnahmeView_VorzeitigAbgesetztVisum", "Vorzeitig abg. visum:", "EinschrMassnForm", "_gridEinschrmassn", "vorzeitig_id", true);

            lbl = view.FindViewById<TextView>(Resource.Id.vorzeitigBemerkungLabel);
            this.RemoveBindings(lbl);
            this.SetupTextViewBinding(lbl, item, "Item.VorzeitigAbgesetztBemerkung");
            lbl.Visibility = vaVisibility;
            this.UICustMgr.CustomizeElement(this, lbl, null, null, "EinschrMassnForm", "_gridEinschrmassn", "vorzeitig_bem", false);

            lbl = view.FindViewById<TextView>(Resource.Id.vorzeitigBemerkungHeaderLbl);
            lbl.Visibility = vaVisibility;
            this.UICustMgr.CustomizeElement(this, lbl, "FreiheitMassnahmeView_VorzeitigAbgesetztBemerkung", "Vorzeitig abg. bemerkung:", "EinschrMassnForm", "_gridEinschrmassn", "vorzeitig_bem", true);

            // details
            var detailLv = view.FindViewById<ListView>(Resource.Id.itemsListView2);
            this.RemoveBindings(detailLv);
            // The nested list shows the item's DetailEntries, with each entry drawn by
            // RenderDetailItem.
            this.SetupListViewBinding<FreiheitMassnahmeDetailBO>(detailLv, item.Item.DetailEntries, RenderDetailItem, this.Logic);

            // The nested ListView sits inside a row, so its height is set here from an estimate.
            // It does not come from the measured content.
            var lvParams = ((View)view.FindViewById<ListView>(Resource.Id.itemsListView2)).LayoutParameters;
            int rows = 0;

            // Counts the non-empty text fields across all entries. These match the three labels
            // RenderDetailItem hides when empty, and each counted one adds 20 dp below.
            if (item.Item.DetailEntries.Count > 0)
            {
                foreach (var t in item.Item.DetailEntries)
                {
                    if (!string.IsNullOrEmpty(t.BO.BeteiligtePersonen))
                        ++rows;
                    if (!string.IsNullOrEmpty(t.BO.WasGepruft))
                        ++rows;
                    if (!string.IsNullOrEmpty(t.BO.Entscheidung))
                        ++rows;
                }

                // The detail layout is inflated only to read reiterLayout's height; the inflated
                // view is not added anywhere.
                var inflater = ((Android.App.Activity)this.Activity).LayoutInflater.Inflate(Resource.Layout.freiheitmassnahmeview_detail_listitem, null);
                var reiterLayout = inflater.FindViewById<RelativeLayout>(Resource.Id.reiterLayout);
                // Worked example: if that height converts to 50 dp, tempHeight is 60. Three
                // entries with four non-empty fields give 3 * 60 + 4 * 20 = 260 dp, which is
                // converted back to pixels.
                int tempHeight = (int)Misc.PxToDp(reiterLayout.LayoutParameters.Height) + 10;

                int rowCount = item.Item.DetailEntries.Count * tempHeight;
                if (rows > 0)
                    rowCount += rows * 20;

                lvParams.Height = (int)Misc.DpToPx(rowCount);
            }
            else
            {
                // With no detail entries, the list is kept at 5 dp rather than its layout height.
                lvParams.Height = (int)Misc.DpToPx(5);
            }
            return view;
        }

        /// <summary>
        /// Draws one detail entry of the nested list and reuses convertView when given. Each of its
        /// three text fields, together with its header, is hidden when the bound text is empty.
        /// That rule matches the row count in RenderItem's height estimate.
        /// </summary>
        private View RenderDetailItem(FreiheitMassnahmeDetailBO item, int position, IEnumerable<FreiheitMassnahmeDetailBO> items, View convertView, ViewGroup parent)
        {
            View view = convertView;
            if (view == null) // no view to re-use, create new
                view = ((Activity)this.Activity).LayoutInflater.Inflate(Resource.Layout.freiheitmassnahmeview_detail_listitem, null);

            // render reiter 
            this.RemoveBindings(view.FindViewById<RelativeLayout>(Resource.Id.reiterInfoTypLayout));
            // Uses the same colour rule as RenderItem: the transparent default for a null
            // ReiterTyp, otherwise the converted mild colour.
            this.SetupSetterBinding<ReiterTypBO, RelativeLayout>(view.FindViewById<RelativeLayout>(Resource.Id.reiterInfoTypLayout), item, "ReiterTyp", (reiter, ll) =>
            { if (reiter == null) ll.SetBackgroundColor(this.Resources.GetColor(Resource.Color.reiterTyp0_mildBackgroundTransparent, null)); else ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, "mild", System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName)); });

            var lbl = view.FindViewById<TextView>(Resource.Id.naechsteUePLbl);
            this.RemoveBindings(lbl);
            // Two date fields of the entry, each formatted by _dateTimeCnv.
            this.SetupTextViewBinding<object>(lbl, item, "BO.UberprufungDatum", _dateTimeCnv);
            this.UICustMgr.CustomizeElement(this, lbl, null, null, "EinschrMassnDetailDialog", "_dtUberPrufAm", null, true);

            this.UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.cdotLabel4), "FreiheitMassnahmeView_UberprufungDatum", "Überprüfung am:", "EinschrMassnDetailDialog", "cdotLabel4");

            lbl = view.FindViewById<TextView>(Resource.Id.schlossGrundLbl);
            this.RemoveBindings(lbl);
            this.SetupTextViewBinding<object>(lbl, item, "BO.NachsteUberprufungDatum", _dateTimeCnv);
            this.UICustMgr.CustomizeElement(this, lbl, null, null, "EinschrMassnDetailDialog", "_nachsteUberPruf", null, true);

            this.UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.cdotLabel3), "FreiheitMassnahmeView_NachsteUberprufungDatum", "Nächste Überprüfung:", "EinschrMassnDetailDialog", "cdotLabel3");

            // Edit and delete run ReiterDetailCommand and DeleteDetailCommand with the detail
            // entry's GlobalID, not the parent item's ID.
            var btn = view.FindViewById<Button>(Resource.Id.editBtn);
            this.RemoveBindings(btn);
            this.SetupClickBinding(btn, this.Logic.ReiterDetailCommand, item.GlobalID);

            var eBtn = view.FindViewById<Button>(Resource.Id.delBtn);
            this.RemoveBindings(eBtn);
            this.SetupClickBinding(eBtn, this.Logic.DeleteDetailCommand, item.GlobalID);

            lbl = view.FindViewById<TextView>(Resource.Id.beteiligtePersLabel);
            this.RemoveBindings(lbl);
            this.SetupTextViewBinding(lbl, item, "BO.BeteiligtePersonen");
            lbl.Visibility = ViewStates.Visible;
            view.FindViewById<TextView>(Resource.Id.cdotLabel5).Visibility = ViewStates.Visible;
            this.UICustMgr.CustomizeElement(this, lbl, null, null, "EinschrMassnDetailDialog", "_beteiligte_txt", null, true);

            this.UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.cdotLabel5), "FreiheitMassnahmeView_BeteiligtePersonen", "Beteiligte Personen:", "EinschrMassnDetailDialog", "lblKosten");

            // The text binding has already set the label at this point, so an empty value hides
            // both the label and its header. Both are made visible again before they are
            // customised, so a recycled view does not keep Gone from its earlier use.
            if (lbl.Text == "")
            {
                lbl.Visibility = ViewStates.Gone;
                view.FindViewById<TextView>(Resource.Id.cdotLabel5).Visibility = ViewStates.Gone;
            }

            // Same show, bind, then hide-if-empty order as above, applied to WasGepruft and its
            // header cdotLabel1.
            lbl = view.FindViewById<TextView>(Resource.Id.wasGepruftLbl);
            this.RemoveBindings(lbl);
            this.SetupTextViewBinding(lbl, item, "BO.WasGepruft");
            lbl.Visibility = ViewStates.Visible;
            view.FindViewById<TextView>(Resource.Id.cdotLabel1).Visibility = ViewStates.Visible;
            this.UICustMgr.CustomizeElement(this, lbl, null, null, "EinschrMassnDetailDialog", "_was_txt", null, true);

            this.UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.cdotLabel1), "FreiheitMassnahmeView_WasGepruft", "Was wurde geprüft:", "EinschrMassnDetailDialog", "cdotLabel1");

            if (lbl.Text == "")
            {
                lbl.Visibility = ViewStates.Gone;
                view.FindViewById<TextView>(Resource.Id.cdotLabel1).Visibility = ViewStates.Gone;
            }

            // Same order again, applied to Entscheidung and its header cdotLabel2.
            lbl = view.FindViewById<TextView>(Resource.Id.entscheidungLabel);
            this.RemoveBindings(lbl);
            this.SetupTextViewBinding(lbl, item, "BO.Entscheidung");
            lbl.Visibility = ViewStates.Visible;
            view.FindViewById<TextView>(Resource.Id.cdotLabel2).Visibility = ViewStates.Visible;
            this.UICustMgr.CustomizeElement(this, lbl, null, null, "EinschrMassnDetailDialog", "_entscheidung_txt", null, true);

            this.UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.cdotLabel2), "FreiheitMassnahmeView_Entscheidung", "Entscheidung:", "EinschrMassnDetailDialog", "cdotLabel2");

            if (lbl.Text == "")
            {
                lbl.Visibility = ViewStates.Gone;
                view.FindViewById<TextView>(Resource.Id.cdotLabel2).Visibility = ViewStates.Gone;
            }

            return view;
        }

        /// <summary>
        /// The base class gets the request first, and this method acts only if the request is still
        /// unhandled. For FreiheitMassnahmeDetailArgs it shows the detail dialog, sets Choosen to
        /// true only on Ok and marks the request handled whatever the result. Other request types
        /// pass through unhandled.
        /// </summary>
        protected override async Task OnViewActionRequested(ViewRequestArgs e)
        {
            await base.OnViewActionRequested(e);

            if (e.Handled)
                return;

            if (e is FreiheitMassnahmeDetailArgs)
            {
                FreiheitMassnahmeDetailArgs bm = e as FreiheitMassnahmeDetailArgs;
                FreiheitMassnahmeDetailDialog d = new FreiheitMassnahmeDetailDialog(this.Activity);

                var dlgResult = await d.ShowDialogAsync(bm);
                if (dlgResult.Result == DialogResultEnum.Ok)
                    bm.Choosen = true;
                e.Handled = true;
                return;

            }
        }

        /// <summary>
        /// Ignores senders that are not Buttons and buttons absent from _moreButtonItems. Otherwise
        /// it offers Überprüfen and Vorz. absetzen in a dialog, enabled by the item's
        /// UberprufungEnabled and VorzeitigAbsetzenEnabled flags, and runs the chosen command with
        /// the item's GlobalID.
        /// </summary>
        private async void MoreButton_Click(object sender, EventArgs e)
        {
            if (!(sender is Button))
                return;
            FreiheitMassnahmeVL.FMAdapter item;
            if (!this._moreButtonItems.TryGetValue(sender as Button, out item))
                return;

            // IDs 1 and 2 are matched by the switch below. The labels use the same translation
            // keys as the separate buttons in RenderItem.
            var actions = new List<ActionDescriptor>{  new ActionDescriptor()
                                         { ID = 1, DisplayName = EDKMApplication.Current.GetStringTranslation("FreiheitMassnahmeView_Uberprufung", "Überprüfen"), IconName = string.Empty, Enabled = item.UberprufungEnabled, Selected = false },
                                         new ActionDescriptor()
                                         { ID = 2, DisplayName = EDKMApplication.Current.GetStringTranslation("FreiheitMassnahmeView_VorzeitigAbsetzen", "Vorz. absetzen"), IconName = string.Empty, Enabled = item.VorzeitigAbsetzenEnabled, Selected = false },
                                     };

            BrowseActionDialog dlg = new BrowseActionDialog(this.Activity);
            var dlgResult = await dlg.ShowDialogAsync(actions);
            if (dlgResult.Result == DialogResultEnum.Ok)
            {
                // Only the first Selected action is used. If the dialog returns Ok with none
                // selected, nothing runs.
                var s = dlgResult.Data.FirstOrDefault(x => x.Selected);
                if (s == null)
                    return;
                switch (s.ID)
                {
                    case 1:
                        // CanExecute is checked again before Execute, so a command that cannot run
                        // with this GlobalID is skipped silently.
                        if (this.Logic.UberprufungCommand.CanExecute(item.Item.GlobalID))
                        {
                            this.Logic.UberprufungCommand.Execute(item.Item.GlobalID);
                        }
                        break;
                    case 2:
                        if (this.Logic.VorzeitigAbsetzenCommand.CanExecute(item.Item.GlobalID))
                        {
                            this.Logic.VorzeitigAbsetzenCommand.Execute(item.Item.GlobalID);
                        }
                        break;
                }
            }
        }
    }
}
