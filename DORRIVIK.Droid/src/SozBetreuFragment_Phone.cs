/*
 * Runs the phone screen that lists SozBetreuBO entries for a SozBetreuVL view logic, which it
 * creates. The screen inflates its layout and sets localized texts on two labels. It binds a
 * progress bar, a refresh, an add and a documents button, a search box and the filtered list to
 * that logic. A "no data" label shows only when the filtered list is empty. RenderItem fills each
 * list row, reusing a recycled row where one is given. It clears the row's earlier bindings and
 * binds colors, texts and per-row buttons that pass the entry's GlobalID to the logic's commands.
 */
using System;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.OS;
using System.Collections.Generic;
using Android.Content;
using DORRIVIK.Localizations;
using Syncfusion.SfDataGrid;
using AndroidX.Fragment.App;
using Zendanix.Belmerel.Shared;
using Color = Android.Graphics.Color;
using ZXing;
using ZXing.Mobile;
using AndroidX.AppCompat.App;
using Android.Content.Res;
using System.Threading;

using DORRIVIK.Droid;
using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;
using Zendanix.Belmerel.Android;
using Zendanix.Belmerel.Mobile;
using Syncfusion.SfPdfViewer.Android;


namespace DORRIVIK.Droid
{
    /// <summary>
    /// The ViewRegistration attribute registers this screen under the key "SOZBETREU" for phone
    /// devices on Android.
    /// </summary>
    [Android.App.Activity (Label = "EDKMDroid.App", MainLauncher = false, Icon = "@drawable/applogo_icon", WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateUnchanged)]
    [ViewRegistration("SOZBETREU", DeviceFormEnum.Phone, DevicePlatformEnum.Android)]
    public class SozBetreuFragment_Phone : EDKMFragmentBase
    {
        // Converters that can be used throughout the user interface:
        static Zendanix.Belmerel.Shared.DateTimeConverter _dateTimeCnv = new DateTimeConverter();
        /// <summary>
        /// Shared by every instance, since it is static; RenderItem uses it to turn a tab type's
        /// color into the "mild" shade for the current UI language.
        /// </summary>
        static SolidColorConverter _colorCnv = new SolidColorConverter();
        static UpdateRightConverter _updateRightCnv = new UpdateRightConverter();

        protected override ViewLogicBase CreateViewLogic()
        {
            return new SozBetreuVL();
        }

        /// <summary>
        /// The cast succeeds only while base.Logic holds the SozBetreuVL from CreateViewLogic; any
        /// other type throws InvalidCastException.
        /// </summary>
        protected SozBetreuVL Logic
        {
            get
            { 
                return (SozBetreuVL)base.Logic;
            }
        }

        protected override View OnCreateRootView (LayoutInflater inflater, ViewGroup container)
        {
            // Passing null as the root inflates the layout without attaching it to any parent.
            return inflater.Inflate(Resource.Layout.SozBetreu_Phone, null);
        }

    	protected override void OnCustomizeControls ()
        {
            base.OnCustomizeControls ();
            // Each call passes a customization key plus the fallback text to show when no
            // customized text exists.
            UICustMgr.CustomizeElement(this,FindViewById<View>(Resource.Id.lblNoDataAvailable3),"Global_NoData", "(no data available)");
            UICustMgr.CustomizeElement(this,FindViewById<TextView>(Resource.Id.btnFilter),"Global_Search", "Search");
        }

        protected override void OnCreateBindings ()
        {
            base.OnCreateBindings ();

            SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.pb1), Logic, "LongActionInProgress");
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnRefresh), Logic.RefreshCommand, false);

            SetupEditTextBinding (FindViewById<EditText> (Resource.Id.edFilter), Logic, "FullTextSearch");

            SetupButtonBinding(FindViewById<Button>(Resource.Id.btn_Add), Logic.AddCommand, false);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btn_Dokumente), Logic.ExtDokumenteCommand, false);

            // Draws every entry of FilteredSozBetreuList through RenderItem and ties the selected
            // row to the logic's CurrentSOZBETREU property.
            SetupListViewBinding<SozBetreuBO>(
                FindViewById<ListView>(Resource.Id.lv_SOZBETREU_List),
                Logic.FilteredSozBetreuList,
                RenderItem,
                Logic, "CurrentSOZBETREU");

            // Tracks the list's Count. When a search matches nothing, Count is 0 and the label
            // becomes Visible. A count of 1 or more sets it to Gone, so it takes no space.
            SetupSetterBinding<int,View>(FindViewById<View>(Resource.Id.lblNoDataAvailable3), Logic.FilteredSozBetreuList, "Count",
                (value,v) => { v.Visibility = value == 0 ? ViewStates.Visible : ViewStates.Gone; });
        }

        private View RenderItem(SozBetreuBO item, int position, IEnumerable<SozBetreuBO> items, View convertView, ViewGroup parent)
        {
            // A recycled row arrives as convertView and is reused; a new row is inflated only when
            // none is given.
            var view = convertView ?? Activity.LayoutInflater.Inflate(Resource.Layout.SozBetreuItem_ListView, null);

            // Clears the row's old bindings first, so a recycled row does not still open the entry
            // it showed before when clicked.
            RemoveBindings(view);
            SetupClickBinding(view, Logic.OpenCommand, item.GlobalID);

            RemoveBindings(view.FindViewById<RelativeLayout>(Resource.Id.linLayBorderSOZBETREU));
            // A row without a tab type (ReiterTyp null) gets the fixed color resource. Otherwise
            // its background comes from the tab type's own color through the converter.
            SetupSetterBinding<ReiterTypBO,RelativeLayout>(view.FindViewById<RelativeLayout>(Resource.Id.linLayBorderSOZBETREU), item, "ReiterTyp", (reiter, ll) => {
                if (reiter == null) {
                    ll.SetBackgroundColor(Resources.GetColor(Resource.Color.Rainbreak_SozBez_aktiv, null));
                } else {
                    ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, "mild", Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
                }});

            RemoveBindings(view.FindViewById<RelativeLayout>(Resource.Id.linLayBar1));
            // The side bar follows the same color rule as the border, so both always match for one
            // entry.
            SetupSetterBinding<ReiterTypBO,RelativeLayout>(view.FindViewById<RelativeLayout>(Resource.Id.linLayBar1), item, "ReiterTyp", (reiter, ll) => {
                if (reiter == null) {
                    ll.SetBackgroundColor(Resources.GetColor(Resource.Color.Rainbreak_SozBez_aktiv, null));
                } else {
                    ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, "mild", Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
                }});

            var tv = view.FindViewById<TextView>(Resource.Id.tvDatum);

            // RemoveBindings(tv) runs before each field binding, so a recycled text view drops the
            // bindings it held for the entry it showed before.
            RemoveBindings(tv);
            // The date is formatted through the shared DateTimeConverter instead of being shown
            // raw.
            SetupTextViewBinding(tv, item, "BO.SozBetreuDatum", _dateTimeCnv);

            tv = view.FindViewById<TextView>(Resource.Id.txtWatch);

            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "CreatedBy");

            RemoveBindings(view.FindViewById<Button>(Resource.Id.btnEdit));
            SetupButtonBinding (view.FindViewById<Button>(Resource.Id.btnEdit), Logic.EditCommand, item.GlobalID);

            RemoveBindings(view.FindViewById<Button>(Resource.Id.btnReiter));
            SetupButtonBinding (view.FindViewById<Button>(Resource.Id.btnReiter), Logic.ReiterCommand, item.GlobalID);

            RemoveBindings(view.FindViewById<Button>(Resource.Id.btnDelAshMadinah));
            SetupButtonBinding(view.FindViewById<Button>(Resource.Id.btnDelAshMadinah), Logic.DeleteCommand, item.GlobalID);

            // These bindings are set after the RemoveBindings calls on the same buttons above, so
            // that clearing does not remove them. Each button is enabled or disabled by the
            // entry's own flag.
            SetupViewEnabledBinding(view.FindViewById<Button>(Resource.Id.btnEdit), item, "EditEnabled");
            SetupViewEnabledBinding(view.FindViewById<Button>(Resource.Id.btnReiter), item, "ReiterEnabled");
            SetupViewEnabledBinding(view.FindViewById<Button>(Resource.Id.btnDelAshMadinah), item, "DeleteEnabled");

			tv = view.FindViewById<TextView>(Resource.Id.tvName);

			RemoveBindings(tv);
			SetupTextViewBinding(tv, item, "SozBetreuName");

            // The value field is customized only through the dialog and control names, with no
            // text key or fallback. Its label below gets a key and a default text.
            UICustMgr.CustomizeElement(this, tv, null, null, "SozialbetrDialog", "cbEreignis", null, true);
            UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.tvBetreung), "SozBetreuView_Betreuung", "Betreuung:", "SozialbetrDialog", "lblEreignis");

            tv = view.FindViewById<TextView>(Resource.Id.tvComment);

            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "BO.SozBetreuBemerkung");

            UICustMgr.CustomizeElement(this, tv, null, null, "SozialbetrDialog", "tbEreignisKomm", null, true);
            UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.tvCommentTag), "SozBetreuView_SozBetreuBemerkung", "Kommentar zur Bemerkung:", "SozialbetrDialog", "lblEreignisKomm");

            tv = view.FindViewById<TextView>(Resource.Id.tvDauer);

            RemoveBindings(tv);
            // Dauer is nullable: null shows an empty text, while for example 45 shows "45".
            SetupSetterBinding<int?,TextView>(tv, item, "BO.Dauer", (dauer,tv) => {if (dauer != null) {tv.Text = dauer.Value.ToString();} else {tv.Text = "";}});

            UICustMgr.CustomizeElement(this, tv, null, null, "SozialbetrDialog", "numDauerWert", null, true);
            UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.tvDauerTag), "SozBetreuView_Dauer", "Dauer / Wert:", "SozialbetrDialog", "lblDauerWert");

            // The returned view is the one the list may pass back later as convertView, which is
            // why every binding above is cleared before being set.
            return view;
        }
    }
}
