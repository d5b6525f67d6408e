/*
 * Shows a list of test records held by a ComburTestVL view logic and lets the user search,
 * refresh, add, open, edit and delete them. The fragment overrides hooks of EDKMFragmentBase:
 * CreateViewLogic supplies the logic object, OnCreateRootView inflates the screen layout,
 * OnCustomizeControls applies customizable texts, and OnCreateBindings wires controls to logic
 * properties and commands. The list binding calls RenderItem once per visible row. RenderItem
 * fills a new or recycled row view: it clears that view's old bindings, then binds colours, texts,
 * buttons and ten result blocks to the row's item. The three static converters are shared by every
 * instance and every row.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Zendanix.Belmerel.Android;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;

#endregion

namespace DORRIVIK.Droid
{
    /// <summary>
    /// The Activity attribute sets the soft keyboard to pan the window so the focused field stays
    /// visible, and to leave the keyboard's shown or hidden state as it was. ViewRegistration tags
    /// the class with the key COMBURTEST for phone and tablet forms on Android.
    /// </summary>
    [Activity(Label = "EDKMDroid.App", MainLauncher = false, WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateUnchanged, Icon = "@drawable/applogo_icon")]
    [ViewRegistration("COMBURTEST", DeviceFormEnum.Phone | DeviceFormEnum.Tablet, DevicePlatformEnum.Android)]
    public class ComburTestFragment : EDKMFragmentBase
    {
        #region Static fields

        /// <summary>
        /// Static, so one converter serves all rows; RenderItem passes it to the binding for each
        /// item's BO.ComburTestDatum.
        /// </summary>
        static Zendanix.Belmerel.Shared.DateTimeConverter _dateTimeCnv = new Zendanix.Belmerel.Shared.DateTimeConverter();
        /// <summary>
        /// Turns a row type's colour value into the row tab colour, using the "mild" variant and
        /// the UI language.
        /// </summary>
        static SolidColorConverter _colorCnv = new SolidColorConverter();
        static UpdateRightConverter _updateRightCnv = new UpdateRightConverter();


        #endregion

        #region ViewLogic creation

        /// <summary>
        /// Returns a new ComburTestVL each time it is called. The Logic property below casts
        /// base.Logic to this type, so that cast holds only while base.Logic is the object created
        /// here.
        /// </summary>
        protected override Zendanix.Belmerel.Shared.ViewLogicBase CreateViewLogic()
        {
            return new ComburTestVL();
        }

        #endregion

        #region View Properties

        /// <summary>
        /// Typed view of base.Logic. It throws InvalidCastException if the base logic is ever some
        /// other ViewLogicBase.
        /// </summary>
        protected ComburTestVL Logic
        {
            get { return (ComburTestVL)base.Logic; }
        }

        #endregion

        #region View creation

        /// <summary>
        /// Passing null as the root means the layout's own root attributes are not resolved against
        /// a parent here; the container argument is not used.
        /// </summary>
        protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
        {
            return inflater.Inflate(Resource.Layout.quabefen_comburtest, null);
        }

        /// <summary>
        /// The base customization runs first, then the empty-list view and the search label get
        /// their text from the "Global_NoData" and "Global_Search" keys. The English strings are
        /// the fallback texts.
        /// </summary>
        protected override void OnCustomizeControls ()
        {
            base.OnCustomizeControls();

            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.ComburTest_EmptyView), "Global_NoData", "(no data available)");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.TxtSearch), "Global_Search", "Search");

        }

        /// <summary>
        /// Base bindings are set up first; each call below then ties one control to one logic
        /// property or command.
        /// </summary>
        protected override void OnCreateBindings()
        {
            base.OnCreateBindings();

            // The progress bar's visibility follows LongActionInProgress on the logic object.
            SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.loadingBar), Logic, "LongActionInProgress");

            SetupButtonBinding(FindViewById<Button>(Resource.Id.btn_refresh), Logic.RefreshCommand);
            
            // The search field is bound to the logic's FullTextSearch text.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.etSearch), Logic, "FullTextSearch");

            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnAdd), Logic.AddCommand);

            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnExtDocs), Logic.ExtDokumenteCommand);

            // Rows come from FilteredComburTestList and are drawn by RenderItem. The selected row
            // is bound to the logic's CurrentCT property.
            SetupListViewBinding(FindViewById<ListView>(Resource.Id.clv), Logic.FilteredComburTestList, RenderItem, Logic, "CurrentCT");

            // The empty view tracks the list's Count: 0 makes it Visible, and any other count (say
            // 3) makes it Gone, so it takes no space above the rows.
            SetupSetterBinding<int, View>(FindViewById<View>(Resource.Id.ComburTest_EmptyView), Logic.FilteredComburTestList, "Count"
                , (value, v) => v.Visibility = (value == 0) ? ViewStates.Visible : ViewStates.Gone);
        }

        /// <summary>
        /// Builds or refreshes one list row. convertView is a row the list may hand back for reuse,
        /// and it can still carry bindings to an earlier item. For that reason every view is
        /// cleared with RemoveBindings before it is bound to the new item. Otherwise a setter for
        /// the old item could keep writing into the row. Only the first call for a slot inflates a
        /// layout; later calls reuse the view they are given.
        /// </summary>
        private View RenderItem(ComburTestBO item, int position, IEnumerable<ComburTestBO> items, View convertView, ViewGroup parent)
        {
            var viewHolder = convertView;
            if (viewHolder == null)
            {
                // Inflated without a parent, like the root layout; the list places the returned
                // view itself.
                viewHolder = Activity.LayoutInflater.Inflate(Resource.Layout.quabefen_comburtest_item, null);
            }

            // Clears the row-level binding so the click goes to the current item. A tap runs
            // OpenCommand with this item's GlobalID as the parameter.
            RemoveBindings(viewHolder);
            SetupClickBinding(viewHolder, Logic.OpenCommand, item.GlobalID);

            RemoveBindings(viewHolder.FindViewById<RelativeLayout>(Resource.Id.comburTest_rl_rowColor));
            // The row tab colour follows the item's ReiterTyp. If it is null the tab is white.
            // Otherwise the type's BO.Color is converted in its "mild" form for the current UI
            // language's two-letter code, such as "en".
            SetupSetterBinding<ReiterTypBO, RelativeLayout>(viewHolder.FindViewById<RelativeLayout>(Resource.Id.comburTest_rl_rowColor), item, "ReiterTyp", (reiter, ll) =>
                {
                    if (reiter == null)
                        ll.SetBackgroundColor(Resources.GetColor(Resource.Color.msc_white, null));
                    else
                        ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, "mild", Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
                });

            // The second tab gets the same colour rule, so both tabs of a row always show the same
            // colour.
            RemoveBindings(viewHolder.FindViewById<RelativeLayout>(Resource.Id.comburTest_rl_rowColor_b));
            SetupSetterBinding<ReiterTypBO, RelativeLayout>(viewHolder.FindViewById<RelativeLayout>(Resource.Id.comburTest_rl_rowColor_b), item, "ReiterTyp", (reiter, ll) =>
            {
                if (reiter == null)
                    ll.SetBackgroundColor(Resources.GetColor(Resource.Color.msc_white, null));
                else
                    ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, "mild", Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
            });

            TextView tv = viewHolder.FindViewById<TextView>(Resource.Id.comburTest_lbl_status);
            RemoveBindings(tv);
            // The status label shows BO.ComburTestDatum formatted by the shared date converter; no
            // converter parameter is passed.
            SetupTextViewBinding(tv, item, "BO.ComburTestDatum", _dateTimeCnv, null);

            tv = viewHolder.FindViewById<TextView>(Resource.Id.comburTest_lbl_createdBy);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "CreatedBy");

            RemoveBindings(viewHolder.FindViewById<Button>(Resource.Id.comburTest_btn_edit));
            // The edit, reader and remove buttons each pass this item's GlobalID to their command.
            // A tap on a recycled row therefore acts on the item shown now, not the one before.
            SetupButtonBinding(viewHolder.FindViewById<Button>(Resource.Id.comburTest_btn_edit), Logic.EditCommand, item.GlobalID);

            RemoveBindings(viewHolder.FindViewById<Button>(Resource.Id.comburTest_btn_readerTest));
            SetupButtonBinding(viewHolder.FindViewById<Button>(Resource.Id.comburTest_btn_readerTest), Logic.ReiterCommand, item.GlobalID);

            RemoveBindings(viewHolder.FindViewById<Button>(Resource.Id.comburTest_btn_remove));
            SetupButtonBinding(viewHolder.FindViewById<Button>(Resource.Id.comburTest_btn_remove), Logic.DeleteCommand, item.GlobalID);

            // These enabled bindings are added after the RemoveBindings calls above for the same
            // buttons, so both the command and the enabled state stay attached. Moving them before
            // those calls would drop them.
            SetupViewEnabledBinding(viewHolder.FindViewById<Button>(Resource.Id.comburTest_btn_edit), item, "EditEnabled");
            SetupViewEnabledBinding(viewHolder.FindViewById<Button>(Resource.Id.comburTest_btn_readerTest), item, "ReiterEnabled");
            SetupViewEnabledBinding(viewHolder.FindViewById<Button>(Resource.Id.comburTest_btn_remove), item, "DeleteEnabled");

            tv = viewHolder.FindViewById<TextView>(Resource.Id.comburTest_lbl_fachpersonValue);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "FachPersonName");
            // The value field is customized against the "cbFachperson" entry of
            // ComburtestDialogNew, with no text key or fallback text, so its bound value is not
            // replaced by a fixed label.
            UICustMgr.CustomizeElement(this, tv, null, null, "ComburtestDialogNew", "cbFachperson", null, true);

            // The caption beside the value gets a text key and the fallback "Fachperson:", tied to
            // the dialog's "lblFachperson" entry.
            UICustMgr.CustomizeElement(this, viewHolder.FindViewById<TextView>(Resource.Id.comburTest_lbl_fachperson), "ComburTestView_Fachperson", "Fachperson:", "ComburtestDialogNew", "lblFachperson");

            tv = viewHolder.FindViewById<TextView>(Resource.Id.comburTest_lbl_mitarbeiterValue);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "MitarbeiterName");
            // Same pattern as the Fachperson pair: the bound value uses the "cbMitarbeiter" entry,
            // and the caption below uses a text key with a fallback.
            UICustMgr.CustomizeElement(this, tv, null, null, "ComburtestDialogNew", "cbMitarbeiter", null, true);

            UICustMgr.CustomizeElement(this, viewHolder.FindViewById<TextView>(Resource.Id.comburTest_lbl_mitarbeiter), "ComburTestView_Mitarbeiter", "Mitarbeiter:", "ComburtestDialogNew", "lblMitarbeiter");

            //UrinTyp related fields
            if (EDKMApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V12)
            {
                // Only accounts whose MaxApiVersion is V12 or higher show the urine type. In that
                // case the value is bound to UrinTypName and customized like the other value
                // fields.
                tv = viewHolder.FindViewById<TextView>(Resource.Id.tv_urinTyp);
                RemoveBindings(tv);
                SetupTextViewBinding(tv, item, "UrinTypName");
                UICustMgr.CustomizeElement(this, tv, null, null, "ComburtestDialogNew", "cbUrinTyp", null, true);

                UICustMgr.CustomizeElement(this, viewHolder.FindViewById<TextView>(Resource.Id.tv_urinTypName), "ComburTestView_UrinTyp", "Ureatype:", "ComburtestDialogNew", "lblUrinTyp");
            }
            else
            {
                // Below V12 both urine type views are set to Gone, so they take no space in the
                // row.
                viewHolder.FindViewById<TextView>(Resource.Id.tv_urinTyp).Visibility = ViewStates.Gone;
                viewHolder.FindViewById<TextView>(Resource.Id.tv_urinTypName).Visibility = ViewStates.Gone;
            }

            tv = viewHolder.FindViewById<TextView>(Resource.Id.comburTest_lbl_bemerkungValue);
            RemoveBindings(tv);
            // The remark value is bound straight to BO.Bemerkung on the item, not to a derived
            // name property.
            SetupTextViewBinding(tv, item, "BO.Bemerkung");
            UICustMgr.CustomizeElement(this, tv, null, null, "ComburtestDialogNew", "tbBemerkung", null, true);

            UICustMgr.CustomizeElement(this, viewHolder.FindViewById<TextView>(Resource.Id.comburTest_lbl_bemerkung), "ComburTestView_Bemerkung", "Bemerkung:", "ComburtestDialogNew", "lblBemerkung");

            //Leukocyten
            tv = viewHolder.FindViewById<TextView>(Resource.Id.comburTest_lbl_lc);
            // Each result block uses four views: a caption, a RelativeLayout holding the swatch,
            // the swatch image, and a short value text. The same steps repeat for all ten results,
            // from LC to Haemoglobin.
            RelativeLayout rl = viewHolder.FindViewById<RelativeLayout>(Resource.Id.comburTest_rl_lc);
            ImageView iv = viewHolder.FindViewById<ImageView>(Resource.Id.comburTest_img_lc);
            // Like the fields above, the swatch and short value views are cleared with
            // RemoveBindings before they are bound, so a recycled row drops the old item's setters.
            TextView tvShort = viewHolder.FindViewById<TextView>(Resource.Id.comburTest_lbl_lcShort);
            UICustMgr.CustomizeElement(this, tv, "ComburTestView_LC", "LC:", "ComburtestDialogNew", "lblLC");
            UICustMgr.CustomizeElement(this, rl, null, null, "ComburtestDialogNew", "lblLC");
            // Visibility is set directly, not bound, so it is worked out again on every render. If
            // HasLC is false, the caption and the swatch container both become Gone.
            tv.Visibility = item.HasLC ? ViewStates.Visible : ViewStates.Gone;
            // The container copies the caption's visibility, so a block is always shown or hidden
            // as a whole.
            rl.Visibility = tv.Visibility;
            RemoveBindings(iv);
            RemoveBindings(tvShort);
            // The image setter decodes the string at LCItem.BO.BinData with
            // BitmapMisc.DecodeBitmap. It then stretches the image to 1.122 times its width and
            // 1.212 times its height. Scaling is a drawing transform and leaves the view's layout
            // size unchanged.
            SetupSetterBinding<string, ImageView>(iv, item, "LCItem.BO.BinData", (stringdata, img) => { img.SetImageBitmap(BitmapMisc.DecodeBitmap(stringdata)); img.ScaleX = 1.122f; img.ScaleY = 1.212f; });
            // The short text shows the raw BO.Lc value next to the swatch.
            SetupTextViewBinding(tvShort, item, "BO.Lc");

            //Nitrit
            tv = viewHolder.FindViewById<TextView>(Resource.Id.comburTest_lbl_nitrit);
            // The Nitrit block repeats the LC steps, with HasNitrit, NitritItem and BO.Nitrit in
            // place of the LC members.
            rl = viewHolder.FindViewById<RelativeLayout>(Resource.Id.comburTest_rl_nitrit);
            iv = viewHolder.FindViewById<ImageView>(Resource.Id.comburTest_img_nitrit);
            tvShort = viewHolder.FindViewById<TextView>(Resource.Id.comburTest_lbl_nitritShort);
            UICustMgr.CustomizeElement(this, tv, "ComburTestView_Nitrit", "Nitrit:", "ComburtestDialogNew", "lblNitrit");
            UICustMgr.CustomizeElement(this, rl, null, null, "ComburtestDialogNew", "lblNitrit");
            tv.Visibility = item.HasNitrit ? ViewStates.Visible : ViewStates.Gone;
            rl.Visibility = tv.Visibility;
            RemoveBindings(iv);
            RemoveBindings(tvShort);
            SetupSetterBinding<string, ImageView>(iv, item, "NitritItem.BO.BinData", (stringdata, img) => { img.SetImageBitmap(BitmapMisc.DecodeBitmap(stringdata)); img.ScaleX = 1.122f; img.ScaleY = 1.212f; });
            SetupTextViewBinding(tvShort, item, "BO.Nitrit");

            //pH
            tv = viewHolder.FindViewById<TextView>(Resource.Id.comburTest_lbl_ph);
            // The pH block uses HasPH, PHItem.BO.BinData and BO.PH, with the same scale factors as
            // every other swatch.
            rl = viewHolder.FindViewById<RelativeLayout>(Resource.Id.comburTest_rl_ph);
            iv = viewHolder.FindViewById<ImageView>(Resource.Id.comburTest_img_ph);
            tvShort = viewHolder.FindViewById<TextView>(Resource.Id.comburTest_lbl_phShort);
            UICustMgr.CustomizeElement(this, tv, "ComburTestView_PH", "pH:", "ComburtestDialogNew", "lblPh");
            UICustMgr.CustomizeElement(this, rl, null, null, "ComburtestDialogNew", "lblPh");
            tv.Visibility = item.HasPH ? ViewStates.Visible : ViewStates.Gone;
            rl.Visibility = tv.Visibility;
            RemoveBindings(iv);
            RemoveBindings(tvShort);
            SetupSetterBinding<string, ImageView>(iv, item, "PHItem.BO.BinData", (stringdata, img) => { img.SetImageBitmap(BitmapMisc.DecodeBitmap(stringdata)); img.ScaleX = 1.122f; img.ScaleY = 1.212f; });
            SetupTextViewBinding(tvShort, item, "BO.PH");

            //Eiweiss
            tv = viewHolder.FindViewById<TextView>(Resource.Id.comburTest_lbl_eiweiss);
            // The Eiweiss block: its caption and container follow HasEiweiss, and its swatch comes
            // from EiweissItem.
            rl = viewHolder.FindViewById<RelativeLayout>(Resource.Id.comburTest_rl_eiweiss);
            iv = viewHolder.FindViewById<ImageView>(Resource.Id.comburTest_img_eiweiss);
            tvShort = viewHolder.FindViewById<TextView>(Resource.Id.comburTest_lbl_eiweissShort);
            UICustMgr.CustomizeElement(this, tv, "ComburTestView_Eiweiss", "Eiweiss:", "ComburtestDialogNew", "lblEiweiss");
            UICustMgr.CustomizeElement(this, rl, null, null, "ComburtestDialogNew", "lblEiweiss");
            tv.Visibility = item.HasEiweiss ? ViewStates.Visible : ViewStates.Gone;
            rl.Visibility = tv.Visibility;
            RemoveBindings(iv);
            RemoveBindings(tvShort);
            SetupSetterBinding<string, ImageView>(iv, item, "EiweissItem.BO.BinData", (stringdata, img) => { img.SetImageBitmap(BitmapMisc.DecodeBitmap(stringdata)); img.ScaleX = 1.122f; img.ScaleY = 1.212f; });
            SetupTextViewBinding(tvShort, item, "BO.Eiweiss");

            //Glucose
            tv = viewHolder.FindViewById<TextView>(Resource.Id.comburTest_lbl_glucose);
            // The Glucose block is bound to GlucoseItem for the swatch and BO.Glucose for the
            // short text.
            rl = viewHolder.FindViewById<RelativeLayout>(Resource.Id.comburTest_rl_glucose);
            iv = viewHolder.FindViewById<ImageView>(Resource.Id.comburTest_img_glucose);
            tvShort = viewHolder.FindViewById<TextView>(Resource.Id.comburTest_lbl_glucoseShort);
            UICustMgr.CustomizeElement(this, tv, "ComburTestView_Glucose", "Glucose:", "ComburtestDialogNew", "lblGlucose");
            UICustMgr.CustomizeElement(this, rl, null, null, "ComburtestDialogNew", "lblGlucose");
            tv.Visibility = item.HasGlucose ? ViewStates.Visible : ViewStates.Gone;
            rl.Visibility = tv.Visibility;
            RemoveBindings(iv);
            RemoveBindings(tvShort);
            SetupSetterBinding<string, ImageView>(iv, item, "GlucoseItem.BO.BinData", (stringdata, img) => { img.SetImageBitmap(BitmapMisc.DecodeBitmap(stringdata)); img.ScaleX = 1.122f; img.ScaleY = 1.212f; });
            SetupTextViewBinding(tvShort, item, "BO.Glucose");

            //Keton
            tv = viewHolder.FindViewById<TextView>(Resource.Id.comburTest_lbl_keton);
            // The Keton block: HasKeton decides whether it shows, and the swatch and short text
            // are cleared before they are bound again.
            rl = viewHolder.FindViewById<RelativeLayout>(Resource.Id.comburTest_rl_keton);
            iv = viewHolder.FindViewById<ImageView>(Resource.Id.comburTest_img_keton);
            tvShort = viewHolder.FindViewById<TextView>(Resource.Id.comburTest_lbl_ketonShort);
            UICustMgr.CustomizeElement(this, tv, "ComburTestView_Keton", "Keton:", "ComburtestDialogNew", "lblKeton");
            UICustMgr.CustomizeElement(this, rl, null, null, "ComburtestDialogNew", "lblKeton");
            tv.Visibility = item.HasKeton ? ViewStates.Visible : ViewStates.Gone;
            rl.Visibility = tv.Visibility;
            RemoveBindings(iv);
            RemoveBindings(tvShort);
            SetupSetterBinding<string, ImageView>(iv, item, "KetonItem.BO.BinData", (stringdata, img) => { img.SetImageBitmap(BitmapMisc.DecodeBitmap(stringdata)); img.ScaleX = 1.122f; img.ScaleY = 1.212f; });
            SetupTextViewBinding(tvShort, item, "BO.Keton");

            //Urobilinogen
            tv = viewHolder.FindViewById<TextView>(Resource.Id.comburTest_lbl_urobilinogen);
            // The Urobilinogen block follows the same pattern with its own caption key and
            // fallback "Urobilinogen:".
            rl = viewHolder.FindViewById<RelativeLayout>(Resource.Id.comburTest_rl_urobilinogen);
            iv = viewHolder.FindViewById<ImageView>(Resource.Id.comburTest_img_urobilinogen);
            tvShort = viewHolder.FindViewById<TextView>(Resource.Id.comburTest_lbl_urobilinogenShort);
            UICustMgr.CustomizeElement(this, tv, "ComburTestView_Urobilinogen", "Urobilinogen:", "ComburtestDialogNew", "lblUrobilinogen");
            UICustMgr.CustomizeElement(this, rl, null, null, "ComburtestDialogNew", "lblUrobilinogen");
            tv.Visibility = item.HasUrobilinogen ? ViewStates.Visible : ViewStates.Gone;
            rl.Visibility = tv.Visibility;
            RemoveBindings(iv);
            RemoveBindings(tvShort);
            SetupSetterBinding<string, ImageView>(iv, item, "UrobilinogenItem.BO.BinData", (stringdata, img) => { img.SetImageBitmap(BitmapMisc.DecodeBitmap(stringdata)); img.ScaleX = 1.122f; img.ScaleY = 1.212f; });
            SetupTextViewBinding(tvShort, item, "BO.Urobilinogen");

            //Bilirubin
            tv = viewHolder.FindViewById<TextView>(Resource.Id.comburTest_lbl_bilirubin);
            // The Bilirubin block: visibility comes from HasBilirubin, and the swatch is decoded
            // from BilirubinItem.BO.BinData.
            rl = viewHolder.FindViewById<RelativeLayout>(Resource.Id.comburTest_rl_bilirubin);
            iv = viewHolder.FindViewById<ImageView>(Resource.Id.comburTest_img_bilirubin);
            tvShort = viewHolder.FindViewById<TextView>(Resource.Id.comburTest_lbl_bilirubinShort);
            UICustMgr.CustomizeElement(this, tv, "ComburTestView_Bilirubin", "Bilirubin:", "ComburtestDialogNew", "lblBilirubin");
            UICustMgr.CustomizeElement(this, rl, null, null, "ComburtestDialogNew", "lblBilirubin");
            tv.Visibility = item.HasBilirubin ? ViewStates.Visible : ViewStates.Gone;
            rl.Visibility = tv.Visibility;
            RemoveBindings(iv);
            RemoveBindings(tvShort);
            SetupSetterBinding<string, ImageView>(iv, item, "BilirubinItem.BO.BinData", (stringdata, img) => { img.SetImageBitmap(BitmapMisc.DecodeBitmap(stringdata)); img.ScaleX = 1.122f; img.ScaleY = 1.212f; });
            SetupTextViewBinding(tvShort, item, "BO.Bilirubin");

            //Blut
            tv = viewHolder.FindViewById<TextView>(Resource.Id.comburTest_lbl_blut);
            // The Blut block uses HasBlut, BlutItem and BO.Blut.
            rl = viewHolder.FindViewById<RelativeLayout>(Resource.Id.comburTest_rl_blut);
            iv = viewHolder.FindViewById<ImageView>(Resource.Id.comburTest_img_blut);
            tvShort = viewHolder.FindViewById<TextView>(Resource.Id.comburTest_lbl_blutShort);
            UICustMgr.CustomizeElement(this, tv, "ComburTestView_Blut", "Blut:", "ComburtestDialogNew", "lblBlut");
            UICustMgr.CustomizeElement(this, rl, null, null, "ComburtestDialogNew", "lblBlut");
            tv.Visibility = item.HasBlut ? ViewStates.Visible : ViewStates.Gone;
            rl.Visibility = tv.Visibility;
            RemoveBindings(iv);
            RemoveBindings(tvShort);
            SetupSetterBinding<string, ImageView>(iv, item, "BlutItem.BO.BinData", (stringdata, img) => { img.SetImageBitmap(BitmapMisc.DecodeBitmap(stringdata)); img.ScaleX = 1.122f; img.ScaleY = 1.212f; });
            SetupTextViewBinding(tvShort, item, "BO.Blut");

            //Haemoglobin
            tv = viewHolder.FindViewById<TextView>(Resource.Id.comburTest_lbl_haemoglobin);
            // The Haemoglobin block is the last of the ten; its caption key is
            // "ComburTestView_Haemoglobin".
            rl = viewHolder.FindViewById<RelativeLayout>(Resource.Id.comburTest_rl_haemoglobin);
            iv = viewHolder.FindViewById<ImageView>(Resource.Id.comburTest_img_haemoglobin);
            tvShort = viewHolder.FindViewById<TextView>(Resource.Id.comburTest_lbl_haemoglobinShort);
            UICustMgr.CustomizeElement(this, tv, "ComburTestView_Haemoglobin", "Haemoglobin:", "ComburtestDialogNew", "lblHaemoglobin");
            UICustMgr.CustomizeElement(this, rl, null, null, "ComburtestDialogNew", "lblHaemoglobin");
            tv.Visibility = item.HasHaemoglobin ? ViewStates.Visible : ViewStates.Gone;
            rl.Visibility = tv.Visibility;
            RemoveBindings(iv);
            RemoveBindings(tvShort);
            SetupSetterBinding<string, ImageView>(iv, item, "HaemoglobinItem.BO.BinData", (stringdata, img) => { img.SetImageBitmap(BitmapMisc.DecodeBitmap(stringdata)); img.ScaleX = 1.122f; img.ScaleY = 1.212f; });
            SetupTextViewBinding(tvShort, item, "BO.Haemoglobin");

            // The same view object is returned whether it was reused or newly inflated, so the
            // list can hand it back as convertView later.
            return viewHolder;
        }

        #endregion
    }
}
