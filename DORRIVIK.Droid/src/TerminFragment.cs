/*
 * Builds the week-based Termin screen and keeps it in sync with a TerminVL logic object.
 * OnCreateRootView inflates the layout and hooks up the two mode buttons, which switch the logic's
 * OverviewOn and ListviewOn flags. OnCreateBindings then ties the search, command buttons, week
 * navigation, captions, a filtered list and fourteen weekday lists to that same logic object.
 * RenderItem, RenderItem2 and RenderItem2MD build the rows for those lists. Each one rebinds a
 * possibly recycled row to its item and hands the item's GlobalID to the edit, reiter, delete and
 * open commands.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System;
using Zendanix.Belmerel.Mobile;
using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Android;
using AndroidX.Fragment.App;
using Java.IO;
using Android.Content.PM;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;
using Android.Content.Res;
using System.Collections;
using System.IO.Compression;
using Java.Util;

namespace DORRIVIK.Droid
{
    /// <summary>
    /// AdjustPan moves the window so a focused field such as the search box stays visible above the
    /// soft keyboard instead of resizing the layout. StateUnchanged leaves the keyboard as it was
    /// when the screen appears. The registration makes the view available under the key "TERMIN"
    /// for phone, tablet and desktop forms on every platform.
    /// </summary>
    [Activity(Label = "EDKMDroid.App", MainLauncher = false, Icon = "@drawable/applogo_icon", WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateUnchanged)]
    [ViewRegistration("TERMIN", DeviceFormEnum.Phone | DeviceFormEnum.Tablet | DeviceFormEnum.Desktop, DevicePlatformEnum.All)]
    public class TerminFragment : EDKMFragmentBase
    {
        private static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
        /// <summary>
        /// This is static, so every instance of the fragment and every row renderer shares one
        /// converter. It turns a ReiterTyp color into the Android color used for the row's side
        /// strips.
        /// </summary>
        private static SolidColorConverter _colorCnv = new SolidColorConverter();
        private static UpdateRightConverter _updateRightCnv = new UpdateRightConverter();

        /// <summary>
        /// These are set in OnCreateRootView and used again in OnCreateBindings for the highlight
        /// setters. They must already be assigned when the bindings are created.
        /// </summary>
        private Button _overviewButton;
        private Button _listviewButton;

        private ListView _mon_List;
        private ListView _tue_List;
        private ListView _wed_List;
        private ListView _thu_List;
        private ListView _fri_List;
        private ListView _sat_List;
        private ListView _sun_List;

        #region FragmentBase implementation
        /// <summary>
        /// The object built here is what the Logic property below casts back to TerminVL.
        /// </summary>
        protected override ViewLogicBase CreateViewLogic()
        {
            return new TerminVL();
        }

        /// <summary>
        /// The hard cast throws InvalidCastException if base.Logic holds anything other than a
        /// TerminVL. It relies on base.Logic being the object that CreateViewLogic returns.
        /// </summary>
        protected TerminVL Logic => (TerminVL)base.Logic;

        /// <summary>
        /// Inflates with a null parent, so the returned view is not yet attached to the container.
        /// Both mode buttons are kept in fields, and their click handlers are attached only once
        /// per created view.
        /// </summary>
        protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
        {
            View view = inflater.Inflate(Resource.Layout.Termineview, null);

            _overviewButton = view.FindViewById<Button>(Resource.Id.termineview_overview_btn);
            _overviewButton.Click += _overviewButton_Click;

            _listviewButton = view.FindViewById<Button>(Resource.Id.termineview_listview_btn);
            _listviewButton.Click += _listviewButton_Click;

            return view;
        }

        /// <summary>
        /// Only ever sets the flag to true. Nothing in this fragment clears ListviewOn or
        /// OverviewOn, so switching one mode off depends on the logic object's property setters.
        /// </summary>
        private void _listviewButton_Click(object sender, EventArgs e)
        {
            Logic.ListviewOn = true;
        }

        private void _overviewButton_Click(object sender, EventArgs e)
        {
            Logic.OverviewOn = true;
        }

        /// <summary>
        /// Each call passes a customization key and a fallback text that is used when no customized
        /// text exists for that key.
        /// </summary>
        protected override void OnCustomizeControls()
        {
            base.OnCustomizeControls();

            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.list_no_data), "Global_NoData", "(no data available)");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.global_search_lbl), "Global_Search", "Search");
            UICustMgr.CustomizeElement(this, FindViewById<Button>(Resource.Id.tev_thisweek_btn), "TerminView_CurrentWeek", "Diese Woche");
        }

        /// <summary>
        /// Every binding targets the one Logic instance, so a property change there updates all
        /// controls bound to it. All fifteen list bindings name CurrentTERMIN as the selection
        /// property, so every list shares one selected appointment.
        /// </summary>
        protected override void OnCreateBindings()
        {
            base.OnCreateBindings();

            // The progress bar shows only while LongActionInProgress is true. The search box is
            // tied to FullTextSearch, and the refresh button runs RefreshCommand.
            SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.global_longaction_spg), Logic, nameof(Logic.LongActionInProgress));
            SetupButtonBinding(FindViewById<Button>(Resource.Id.global_search_refresh_btn), Logic.RefreshCommand);
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.global_search_tbx), Logic, nameof(Logic.FullTextSearch));

            SetupButtonBinding(FindViewById<Button>(Resource.Id.global_add_btn), Logic.AddCommand);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.global_extdok_btn), Logic.ExtDokumenteCommand);

            // The left, right and this-week buttons only run commands. WeekCaption is what shows
            // the week that results from them.
            SetupButtonBinding(FindViewById<Button>(Resource.Id.tev_left_btn), Logic.LeftCommand);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.tev_right_btn), Logic.RightCommand);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.tev_thisweek_btn), Logic.ThisWeekCommand);
            SetupTextViewBinding(FindViewById<TextView>(Resource.Id.tev_caption_lbl), Logic, nameof(Logic.WeekCaption));

            // The overview container and the detail area at tev_termindetail_rl both follow
            // OverviewOn. The filtered list view follows ListviewOn, so the two modes are shown or
            // hidden independently.
            SetupViewVisibilityBinding(FindViewById<RelativeLayout>(Resource.Id.tev_overview_rl), Logic, nameof(Logic.OverviewOn));

            // Highlights the active mode button. When OverviewOn is true the button gets
            // bluesignal_current, and when it is false it falls back to mildmenu_mild. The list
            // button setter below works the same way on ListviewOn.
            SetupSetterBinding<bool, Button>(_overviewButton, Logic, nameof(Logic.OverviewOn),
                (value,btn) =>
                {
                    if (value)
                        btn.SetBackgroundColor(Resources.GetColor(Resource.Color.bluesignal_current, null));
                    else
                        btn.SetBackgroundColor(Resources.GetColor(Resource.Color.mildmenu_mild, null));
                }
            );

            SetupSetterBinding<bool, Button>(_listviewButton, Logic, nameof(Logic.ListviewOn),
                (value, btn) =>
                {
                    if (value)
                        btn.SetBackgroundColor(Resources.GetColor(Resource.Color.bluesignal_current, null));
                    else
                        btn.SetBackgroundColor(Resources.GetColor(Resource.Color.mildmenu_mild, null));
                }
            );

            // This is the list-mode view. It renders every entry of FilteredTerminList with the
            // full detail layout of RenderItem.
            SetupListViewBinding<TerminBO>(FindViewById<ListView>(Resource.Id.tev_termin_lv), Logic.FilteredTerminList, RenderItem, Logic, nameof(Logic.CurrentTERMIN));
            SetupViewVisibilityBinding(FindViewById<ListView>(Resource.Id.tev_termin_lv), Logic, nameof(Logic.ListviewOn));
            SetupViewVisibilityBinding(FindViewById<View>(Resource.Id.tev_termindetail_rl), Logic, nameof(Logic.OverviewOn));

            // These are the overview columns, one per weekday, each fed from its own day list and
            // drawn with the compact RenderItem2 layout.
            SetupListViewBinding<TerminBO>(FindViewById<ListView>(Resource.Id.mon_termin_lv), Logic.MondayTerminList, RenderItem2, Logic, nameof(Logic.CurrentTERMIN));
            SetupListViewBinding<TerminBO>(FindViewById<ListView>(Resource.Id.tue_termin_lv), Logic.TuesdayTerminList, RenderItem2, Logic, nameof(Logic.CurrentTERMIN));
            SetupListViewBinding<TerminBO>(FindViewById<ListView>(Resource.Id.wed_termin_lv), Logic.WednesdayTerminList, RenderItem2, Logic, nameof(Logic.CurrentTERMIN));
            SetupListViewBinding<TerminBO>(FindViewById<ListView>(Resource.Id.thu_termin_lv), Logic.ThursdayTerminList, RenderItem2, Logic, nameof(Logic.CurrentTERMIN));
            SetupListViewBinding<TerminBO>(FindViewById<ListView>(Resource.Id.fri_termin_lv), Logic.FridayTerminList, RenderItem2, Logic, nameof(Logic.CurrentTERMIN));
            SetupListViewBinding<TerminBO>(FindViewById<ListView>(Resource.Id.sat_termin_lv), Logic.SaturdayTerminList, RenderItem2, Logic, nameof(Logic.CurrentTERMIN));
            SetupListViewBinding<TerminBO>(FindViewById<ListView>(Resource.Id.sun_termin_lv), Logic.SundayTerminList, RenderItem2, Logic, nameof(Logic.CurrentTERMIN));

            // This second set of per-day lists holds TerminVL.TerminAdapter items instead of
            // TerminBO. They are drawn with RenderItem2MD.
            SetupListViewBinding<TerminVL.TerminAdapter>(FindViewById<ListView>(Resource.Id.mon_termin_no_detail_lv), Logic.MondayMDTerminList, RenderItem2MD, Logic, nameof(Logic.CurrentTERMIN));
            SetupListViewBinding<TerminVL.TerminAdapter>(FindViewById<ListView>(Resource.Id.tue_termin_no_detail_lv), Logic.TuesdayMDTerminList, RenderItem2MD, Logic, nameof(Logic.CurrentTERMIN));
            SetupListViewBinding<TerminVL.TerminAdapter>(FindViewById<ListView>(Resource.Id.wed_termin_no_detail_lv), Logic.WednesdayMDTerminList, RenderItem2MD, Logic, nameof(Logic.CurrentTERMIN));
            SetupListViewBinding<TerminVL.TerminAdapter>(FindViewById<ListView>(Resource.Id.thu_termin_no_detail_lv), Logic.ThursdayMDTerminList, RenderItem2MD, Logic, nameof(Logic.CurrentTERMIN));
            SetupListViewBinding<TerminVL.TerminAdapter>(FindViewById<ListView>(Resource.Id.fri_termin_no_detail_lv), Logic.FridayMDTerminList, RenderItem2MD, Logic, nameof(Logic.CurrentTERMIN));
            SetupListViewBinding<TerminVL.TerminAdapter>(FindViewById<ListView>(Resource.Id.sat_termin_no_detail_lv), Logic.SaturdayMDTerminList, RenderItem2MD, Logic, nameof(Logic.CurrentTERMIN));
            SetupListViewBinding<TerminVL.TerminAdapter>(FindViewById<ListView>(Resource.Id.sun_termin_no_detail_lv), Logic.SundayMDTerminList, RenderItem2MD, Logic, nameof(Logic.CurrentTERMIN));

            // The seven day headers above the overview columns take their texts from the logic's
            // per-day caption properties.
            SetupTextViewBinding(FindViewById<TextView>(Resource.Id.mon_termin_lbl), Logic, nameof(Logic.MondayCaption));
            SetupTextViewBinding(FindViewById<TextView>(Resource.Id.tue_termin_lbl), Logic, nameof(Logic.TuesdayCaption));
            SetupTextViewBinding(FindViewById<TextView>(Resource.Id.wed_termin_lbl), Logic, nameof(Logic.WednesdayCaption));
            SetupTextViewBinding(FindViewById<TextView>(Resource.Id.thu_termin_lbl), Logic, nameof(Logic.ThursdayCaption));
            SetupTextViewBinding(FindViewById<TextView>(Resource.Id.fri_termin_lbl), Logic, nameof(Logic.FridayCaption));
            SetupTextViewBinding(FindViewById<TextView>(Resource.Id.sat_termin_lbl), Logic, nameof(Logic.SaturdayCaption));
            SetupTextViewBinding(FindViewById<TextView>(Resource.Id.sun_termin_lbl), Logic, nameof(Logic.SundayCaption));

            // The empty-state view watches only FilteredTerminList.Count, not the weekday lists.
            // For example, a Count of 0 makes it Visible and a Count of 3 makes it Gone.
            SetupSetterBinding<int, View>(FindViewById<View>(Resource.Id.list_no_data), Logic.FilteredTerminList, "Count", (value, v) => v.Visibility = value == 0 ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone);
        }

        /// <summary>
        /// Builds one full-detail row for the list mode. Android hands back a previously used row
        /// as convertView, so each control has its old bindings removed before it is bound to the
        /// new item.
        /// </summary>
        View RenderItem(TerminBO item, int position, IEnumerable<TerminBO> items, View convertView, ViewGroup parent)
        {
            // A new TerminDetails layout is inflated only when there is no row to reuse.
            View view = convertView ?? LayoutInflater.FromContext(Activity).Inflate(Resource.Layout.TerminDetails, null);

            RemoveBindings(view);
            // A tap anywhere on the row runs OpenCommand with this item's GlobalID as its
            // parameter.
            SetupClickBinding(view, Logic.OpenCommand, item.GlobalID);

            RemoveBindings(view.FindViewById<RelativeLayout>(Resource.Id.td_reiter_ll));
            // A null ReiterTyp gives the strip the neutral mildmenu_mild color. Otherwise the
            // converter gets the type's color, the parameter "mild" and the current UI language
            // code such as "de", and its result is cast to an Android color.
            SetupSetterBinding<ReiterTypBO, RelativeLayout>(view.FindViewById<RelativeLayout>(Resource.Id.td_reiter_ll), item, nameof(TerminBO.ReiterTyp),
                (reiter, ll) =>
                {
                    if (reiter == null)
                        ll.SetBackgroundColor(Resources.GetColor(Resource.Color.mildmenu_mild, null));
                    else
                        ll.SetBackgroundColor((Android.Graphics.Color)_colorCnv.Convert(reiter.BO.Color,"mild",System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
                }
            );

            RemoveBindings(view.FindViewById<RelativeLayout>(Resource.Id.td_reiter_rl));
            // This repeats the same color rule for the second strip, td_reiter_rl, so both strips
            // always show the same color.
            SetupSetterBinding<ReiterTypBO, RelativeLayout>(view.FindViewById<RelativeLayout>(Resource.Id.td_reiter_rl), item, nameof(TerminBO.ReiterTyp),
                (reiter, ll) =>
                {
                    if (reiter == null)
                        ll.SetBackgroundColor(Resources.GetColor(Resource.Color.mildmenu_mild, null));
                    else
                        ll.SetBackgroundColor((Android.Graphics.Color)_colorCnv.Convert(reiter.BO.Color, "mild", System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
                }
            );

            // This is set once per render rather than bound. The reservation image appears only
            // when item.Serie is not null and is removed from layout otherwise.
            view.FindViewById<ImageView>(Resource.Id.td_reservation_img).Visibility = item.Serie == null ? ViewStates.Gone : ViewStates.Visible;

            TextView tv = view.FindViewById<TextView>(Resource.Id.td_explaination_lbl);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, nameof(TerminBO.ItemCaption));

            tv = view.FindViewById<TextView>(Resource.Id.td_createdby_lbl);
            RemoveBindings(tv);
            // nameof only supplies the string "CreatedBy", so the binding receives that name for
            // the TerminBO item regardless of the TerminDefBO type named here.
            SetupTextViewBinding(tv, item, nameof(TerminDefBO.CreatedBy));

            RemoveBindings(view.FindViewById<Button>(Resource.Id.td_edit_btn));
            // Each action button is rebound with the current item's GlobalID, so a reused row
            // never acts on the item it showed before.
            SetupButtonBinding(view.FindViewById<Button>(Resource.Id.td_edit_btn), Logic.EditCommand, item.GlobalID);
            RemoveBindings(view.FindViewById<Button>(Resource.Id.td_reiter_btn));
            SetupButtonBinding(view.FindViewById<Button>(Resource.Id.td_reiter_btn), Logic.ReiterCommand, item.GlobalID);
            RemoveBindings(view.FindViewById<Button>(Resource.Id.td_delete_btn));
            SetupButtonBinding(view.FindViewById<Button>(Resource.Id.td_delete_btn), Logic.DeleteCommand, item.GlobalID);

            // Each button's enabled state follows the item's own EditEnabled, ReiterEnabled and
            // DeleteEnabled flags.
            SetupViewEnabledBinding(view.FindViewById<Button>(Resource.Id.td_edit_btn), item, nameof(TerminBO.EditEnabled));
            SetupViewEnabledBinding(view.FindViewById<Button>(Resource.Id.td_reiter_btn), item, nameof(TerminBO.ReiterEnabled));
            SetupViewEnabledBinding(view.FindViewById<Button>(Resource.Id.td_delete_btn), item, nameof(TerminBO.DeleteEnabled));

            tv = view.FindViewById<TextView>(Resource.Id.td_fromto_lbl);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, nameof(TerminBO.FromTo));
            // The value label and its caption label are customized separately. The value is
            // matched by component and element with identification on, and the caption gets a key
            // plus fallback text.
            UICustMgr.CustomizeElement(this, tv, mComponentElement: "dtVon", mComponentName: "TerminDialog", mIdentification: true);
            UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.td_fromto_cp_lbl), "TerminView_FromTo", "From / To:", "TerminDialog", "lblVon");

            tv = view.FindViewById<TextView>(Resource.Id.td_terminkat_lbl);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, nameof(TerminBO.TerminKatName));
            UICustMgr.CustomizeElement(this, tv, mComponentElement: "cbTerminkat", mComponentName: "TerminDialog", mIdentification: true);
            UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.td_terminkat_cp_lbl), "TerminView_TerminKategorie", "Terminkategorie:", "TerminDialog", "lblTerminkat");

            tv = view.FindViewById<TextView>(Resource.Id.td_ma_lbl);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, nameof(TerminBO.MitarbeiterInfo));
            UICustMgr.CustomizeElement(this, tv, mComponentElement: "gridMitarbeiter", mComponentName: "TerminDialog", mIdentField: "mitarbeiterid", mIdentification: true);
            UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.td_ma_cp_lbl), "TerminView_Mitarbeiter", "Mitarbeiter:", "TerminDialog", "gridMitarbeiter", "mitarbeiterid");

            tv = view.FindViewById<TextView>(Resource.Id.td_fp_lbl);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, nameof(TerminBO.FachPersonInfo));
            UICustMgr.CustomizeElement(this, tv, mComponentElement: "gridFachpersonen", mComponentName: "TerminDialog", mIdentField: "fachpersonid", mIdentification: true);
            UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.td_fp_cp_lbl), "TerminView_FachPerson", "Fachperson:", "TerminDialog", "gridFachpersonen", "fachpersonid");

            tv = view.FindViewById<TextView>(Resource.Id.td_rg_lbl);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, nameof(TerminBO.RaumGeratInfo));
            UICustMgr.CustomizeElement(this, tv, mComponentElement: "gridRaumgeraet", mComponentName: "TerminDialog", mIdentField: "raumgeraetid", mIdentification: true);
            UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.td_rg_cp_lbl), "TerminView_Resources", "Resources:", "TerminDialog", "gridRaumgeraet", "raumgeraetid");

            tv = view.FindViewById<TextView>(Resource.Id.td_remark_lbl);
            RemoveBindings(tv);
            // This binding path is written as the literal string "BO.Bemerkung" rather than with
            // nameof.
            SetupTextViewBinding(tv, item, "BO.Bemerkung");
            UICustMgr.CustomizeElement(this, tv, mComponentElement: "tbBemerkung", mComponentName: "TerminDialog", mIdentification: true);
            UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.td_remark_cp_lbl), "TerminView_Bemerkung", "Bemerkung:", "TerminDialog", "lblBemerkung");

            return view;
        }

        /// <summary>
        /// Builds the compact row used in the weekday columns. It uses the same rebinding order as
        /// RenderItem but shows fewer fields and hides any that are empty.
        /// </summary>
        View RenderItem2(TerminBO item, int position, IEnumerable<TerminBO> items, View convertView, ViewGroup parent)
        {
            View view = convertView ?? LayoutInflater.FromContext(Activity).Inflate(Resource.Layout.TerminDetails2, null);

            RemoveBindings(view);
            SetupClickBinding(view, Logic.OpenCommand, item.GlobalID);

            RemoveBindings(view.FindViewById<RelativeLayout>(Resource.Id.td_reiter_ll));
            SetupSetterBinding<ReiterTypBO, RelativeLayout>(view.FindViewById<RelativeLayout>(Resource.Id.td_reiter_ll), item, nameof(TerminBO.ReiterTyp),
                (reiter, ll) =>
                {
                    if (reiter == null)
                        ll.SetBackgroundColor(Resources.GetColor(Resource.Color.mildmenu_mild, null));
                    else
                        ll.SetBackgroundColor((Android.Graphics.Color)_colorCnv.Convert(reiter.BO.Color, "mild", System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
                }
            );

            RemoveBindings(view.FindViewById<Button>(Resource.Id.td_edit_btn));
            SetupButtonBinding(view.FindViewById<Button>(Resource.Id.td_edit_btn), Logic.EditCommand, item.GlobalID);
            RemoveBindings(view.FindViewById<Button>(Resource.Id.td_reiter_btn));
            SetupButtonBinding(view.FindViewById<Button>(Resource.Id.td_reiter_btn), Logic.ReiterCommand, item.GlobalID);
            RemoveBindings(view.FindViewById<Button>(Resource.Id.td_delete_btn));
            SetupButtonBinding(view.FindViewById<Button>(Resource.Id.td_delete_btn), Logic.DeleteCommand, item.GlobalID);

            SetupViewEnabledBinding(view.FindViewById<Button>(Resource.Id.td_edit_btn), item, nameof(TerminBO.EditEnabled));
            SetupViewEnabledBinding(view.FindViewById<Button>(Resource.Id.td_reiter_btn), item, nameof(TerminBO.ReiterEnabled));
            SetupViewEnabledBinding(view.FindViewById<Button>(Resource.Id.td_delete_btn), item, nameof(TerminBO.DeleteEnabled));

            TextView tv;

            tv = view.FindViewById<TextView>(Resource.Id.td_fromto_lbl);
            RemoveBindings(tv);
            // This binds FromToTime instead of FromTo, which is the property the full-detail row
            // shows.
            SetupTextViewBinding(tv, item, nameof(TerminBO.FromToTime));

            tv = view.FindViewById<TextView>(Resource.Id.td_remark_lbl);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "BO.Bemerkung");
            // Identification is turned off here, while the person and resource labels below keep
            // it on.
            UICustMgr.CustomizeElement(this, tv, mComponentElement: "tbBemerkung", mComponentName: "TerminDialog", mIdentification: false);

            // The remark label gets a second binding on the same view for visibility. If Bemerkung
            // is null or "" the label is Gone and takes no space, and if it is "x" it is Visible.
            SetupSetterBinding<string, TextView>(tv, item, "BO.Bemerkung", (info, tv) =>
            {
                if (String.IsNullOrEmpty(info))
                    tv.Visibility = ViewStates.Gone;
                else
                    tv.Visibility = ViewStates.Visible;
            }
            );

            tv = view.FindViewById<TextView>(Resource.Id.td_ma_lbl);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, nameof(TerminBO.MitarbeiterInfo));
            UICustMgr.CustomizeElement(this, tv, mComponentElement: "gridMitarbeiter", mComponentName: "TerminDialog", mIdentField: "mitarbeiterid", mIdentification: true);

            // The same empty-hides rule applies to the employee, specialist and room/device
            // labels, so a compact row only grows by the lines that have text.
            SetupSetterBinding<string, TextView>(tv, item, nameof(item.MitarbeiterInfo), (info, tv) =>
            {
                if (String.IsNullOrEmpty(info))
                    tv.Visibility = ViewStates.Gone;
                else
                    tv.Visibility = ViewStates.Visible;
            }
            );

            tv = view.FindViewById<TextView>(Resource.Id.td_fp_lbl);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, nameof(TerminBO.FachPersonInfo));
            UICustMgr.CustomizeElement(this, tv, mComponentElement: "gridFachpersonen", mComponentName: "TerminDialog", mIdentField: "fachpersonid", mIdentification: true);

            SetupSetterBinding<string, TextView>(tv, item, nameof(item.FachPersonInfo), (info, tv) =>
            {
                if (String.IsNullOrEmpty(info))
                    tv.Visibility = ViewStates.Gone;
                else
                    tv.Visibility = ViewStates.Visible;
            }
            );

            tv = view.FindViewById<TextView>(Resource.Id.td_rg_lbl);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, nameof(TerminBO.RaumGeratInfo));
            UICustMgr.CustomizeElement(this, tv, mComponentElement: "gridRaumgeraet", mComponentName: "TerminDialog", mIdentField: "raumgeraetid", mIdentification: true);

            SetupSetterBinding<string, TextView>(tv, item, nameof(item.RaumGeratInfo), (info, tv) =>
            {
                if (String.IsNullOrEmpty(info))
                    tv.Visibility = ViewStates.Gone;
                else
                    tv.Visibility = ViewStates.Visible;
            }
            );

            tv = view.FindViewById<TextView>(Resource.Id.td_terminkat_lbl);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, nameof(TerminBO.TerminKatName));
            // The category label gets no visibility setter, so it stays in the row even when
            // TerminKatName is empty.
            UICustMgr.CustomizeElement(this, tv, mComponentElement: "cbTerminkat", mComponentName: "TerminDialog", mIdentification: false);

            return view;
        }

        /// <summary>
        /// Builds rows for the TerminAdapter lists. It reads GlobalID, Text, EndItem and the
        /// enabled and ReiterTyp flags from the adapter item.
        /// </summary>
        View RenderItem2MD(TerminVL.TerminAdapter item, int position, IEnumerable<TerminVL.TerminAdapter> items, View convertView, ViewGroup parent)
        {
            View view = convertView ?? LayoutInflater.FromContext(Activity).Inflate(Resource.Layout.TerminDetails2MD, null);

            RemoveBindings(view);
            SetupClickBinding(view, Logic.OpenCommand, item.GlobalID);

            RemoveBindings(view.FindViewById<RelativeLayout>(Resource.Id.td_reiter_ll));
            // nameof(TerminBO.ReiterTyp) only yields the name "ReiterTyp", and the binding is
            // given the adapter item as its source.
            SetupSetterBinding<ReiterTypBO, RelativeLayout>(view.FindViewById<RelativeLayout>(Resource.Id.td_reiter_ll), item, nameof(TerminBO.ReiterTyp),
                (reiter, ll) =>
                {
                    if (reiter == null)
                        ll.SetBackgroundColor(Resources.GetColor(Resource.Color.mildmenu_mild, null));
                    else
                        ll.SetBackgroundColor((Android.Graphics.Color)_colorCnv.Convert(reiter.BO.Color, "mild", System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
                }
            );

            RemoveBindings(view.FindViewById<Button>(Resource.Id.td_edit_btn));
            SetupButtonBinding(view.FindViewById<Button>(Resource.Id.td_edit_btn), Logic.EditCommand, item.GlobalID);
            RemoveBindings(view.FindViewById<Button>(Resource.Id.td_reiter_btn));
            SetupButtonBinding(view.FindViewById<Button>(Resource.Id.td_reiter_btn), Logic.ReiterCommand, item.GlobalID);
            RemoveBindings(view.FindViewById<Button>(Resource.Id.td_delete_btn));
            SetupButtonBinding(view.FindViewById<Button>(Resource.Id.td_delete_btn), Logic.DeleteCommand, item.GlobalID);

            SetupViewEnabledBinding(view.FindViewById<Button>(Resource.Id.td_reiter_btn), item, nameof(TerminBO.ReiterEnabled));
            SetupViewEnabledBinding(view.FindViewById<Button>(Resource.Id.td_delete_btn), item, nameof(TerminBO.DeleteEnabled));
            // Edit enablement is set through a plain setter here, not through
            // SetupViewEnabledBinding. The result is the same: Enabled mirrors EditEnabled.
            SetupSetterBinding<bool, Button>(view.FindViewById<Button>(Resource.Id.td_edit_btn), item, nameof(TerminBO.EditEnabled),
                (info, b) =>
                {
                    if (info)
                        b.Enabled = true;
                    else
                        b.Enabled = false;
                }
            );

            TextView tv;

            tv = view.FindViewById<TextView>(Resource.Id.td_remark_lbl);
            RemoveBindings(tv);
            // The remark label shows the adapter's Text, and no empty-hides rule is applied to it.
            SetupTextViewBinding(tv, item, nameof(TerminVL.TerminAdapter.Text));

            // The three action buttons are visible only on rows whose EndItem is true. For
            // example, a row with EndItem false shows just its text and color strip, with no edit,
            // reiter or delete buttons.
            SetupSetterBinding<bool, Button>(view.FindViewById<Button>(Resource.Id.td_edit_btn), item, nameof(TerminVL.TerminAdapter.EndItem),
                (info, b) =>
                {
                    if (!info)
                        b.Visibility = ViewStates.Gone;
                    else
                        b.Visibility = ViewStates.Visible;
                }
            );
            SetupSetterBinding<bool, Button>(view.FindViewById<Button>(Resource.Id.td_reiter_btn), item, nameof(TerminVL.TerminAdapter.EndItem),
                (info, b) =>
                {
                    if (!info)
                        b.Visibility = ViewStates.Gone;
                    else
                        b.Visibility = ViewStates.Visible;
                }
            );
            SetupSetterBinding<bool, Button>(view.FindViewById<Button>(Resource.Id.td_delete_btn), item, nameof(TerminVL.TerminAdapter.EndItem),
                (info, b) =>
                {
                    if (!info)
                        b.Visibility = ViewStates.Gone;
                    else
                        b.Visibility = ViewStates.Visible;
                }
            );

            return view;
        }
        #endregion
    }
}
