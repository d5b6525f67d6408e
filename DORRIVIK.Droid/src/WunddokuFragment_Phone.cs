/*
 * Shows a phone screen of wound documentation entries taken from a WunddokuVL view logic object,
 * and places numbered markers on a body image for each filtered entry that has coordinates.
 * OnCreateRootView inflates the layout and caches the list view. OnCreateBindings then binds the
 * progress bar, toolbar buttons, search box and list to the logic. It also subscribes to
 * FilteredWunddokuList changes and draws the markers once, and OnRemoveBindings drops that
 * subscription. RenderWundItem fills each reused list row, clearing a row's earlier bindings
 * before binding it to its new entry.
 */
using System;

namespace DORRIVIK.Droid
{
    using System.Collections.Specialized;
    using System.Linq;
    using System.Threading;
    using Android.App;
    using Android.Content.Res;
    using Android.Graphics;
    using Android.Views;
    using Android.Widget;
    using Zendanix.Belmerel.Android;
    using Zendanix.Belmerel.Shared;
    using AndroidX.Fragment.App;
    using DORRIVIK.Shared;

    [Activity( Label = "EDKMDroid.App", MainLauncher = false, Icon = "@drawable/applogo_icon", WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateUnchanged )]
    [ViewRegistrationAttribute( "WUNDDOKU", DeviceFormEnum.Phone, DevicePlatformEnum.Android )]
    public class WunddokuFragment_Phone : EDKMFragmentBase
    {
        /// <summary>
        /// Static converters are created once and shared by every instance of this fragment and by
        /// every rendered row.
        /// </summary>
        private static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
        private static SolidColorConverter _colorCnv = new SolidColorConverter();


        private static UpdateRightConverter _updateRightCnv = new UpdateRightConverter();
        /// <summary>
        /// Set in OnCreateRootView and handed to the list binding in OnCreateBindings, so
        /// OnCreateRootView must run first.
        /// </summary>
        private ListView _wund_List;
        private ScrollView _scroll;

        /// <summary>
        /// The Logic property below casts base.Logic to WunddokuVL, so the cast succeeds only if
        /// base.Logic holds a WunddokuVL such as the one returned here.
        /// </summary>
        protected override Zendanix.Belmerel.Shared.ViewLogicBase CreateViewLogic()
        {
            return new DORRIVIK.Shared.VL.WunddokuVL();
        }

        protected DORRIVIK.Shared.VL.WunddokuVL Logic
        {
            get
            {
                return (DORRIVIK.Shared.VL.WunddokuVL)base.Logic;
            }
        }


        /// <summary>
        /// Ignores the event details and rebuilds every marker from scratch, so adds, removes,
        /// moves and resets are all handled the same way.
        /// </summary>
        private void WunddokuList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            //  Bild einblenden je nach Wunden
            var i = FindViewById<RelativeLayout>(Resource.Id.body_wunde);
            // Clears the old markers first, otherwise each change would stack a second copy of
            // every marker on top of the first.
            i.RemoveAllViews();
            foreach (var wunddok in Logic.FilteredWunddokuList)
            {

                // An entry gets a marker only when both WundX and WundY are set; entries missing
                // either coordinate are skipped.
                if (wunddok.BO.WundX.HasValue)
                {
                    if (wunddok.BO.WundY.HasValue)
                    {
                        TextView tv1 = new TextView(this.Activity);
                        tv1.SetWidth((int)Misc.DpToPx(40));
                        tv1.SetHeight((int)Misc.DpToPx(40));
                        tv1.Gravity = GravityFlags.Center;
                        tv1.Text = wunddok.BO.WundNr.ToString();
                        var param1 = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
                        // Coordinates are stored on a 370 by 500 reference grid and scaled to the
                        // container's layout width and height, then shifted by half the 40dp
                        // marker so the circle is centred on the point. With a 740px width, WundX
                        // 185 and 40dp = 80px, the margin is 740*185/370 - 40 = 330. The
                        // multiplication comes before the division, and the division is integer,
                        // so the result is truncated. This relies on body_wunde having fixed pixel
                        // sizes in its layout parameters.
                        param1.LeftMargin = i.LayoutParameters.Width * wunddok.BO.WundX.Value / 370 - ((int)Misc.DpToPx(40) / 2);
                        param1.TopMargin = i.LayoutParameters.Height * wunddok.BO.WundY.Value / 500 - ((int)Misc.DpToPx(40) / 2);
                        tv1.LayoutParameters = param1;
                        // GetDimension already returns pixels, so the Px unit keeps the size from
                        // being scaled a second time.
                        tv1.SetTextSize(Android.Util.ComplexUnitType.Px, this.Resources.GetDimension(Resource.Dimension.global_medium_font_size));
                        tv1.SetTextColor(Resources.GetColor(Resource.Color.white, null));
                        tv1.SetBackgroundResource(Resource.Drawable.circlebackground);
                        i.AddView(tv1);
                    }
                }
            }
        }



        protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
        {
            var root = inflater.Inflate(Resource.Layout.fragment_wunddoku, null);
            _wund_List = root.FindViewById<ListView>(Resource.Id.wund_list);
            _scroll = root.FindViewById<ScrollView>(Resource.Id.main_scroll);
            return root;
        }



        /// <summary>
        /// Each click handler runs its command on the current entry's GlobalID, but only when an
        /// entry is selected and the command's CanExecute allows it for that ID.
        /// </summary>
        private void _openButton_Click(object sender, EventArgs e)
        {
            if (Logic.CurrentWundDoku != null && Logic.OpenCommand.CanExecute(Logic.CurrentWundDoku.GlobalID))
            {
                Logic.OpenCommand.Execute(Logic.CurrentWundDoku.GlobalID);
            }
        }

        private void _deleteButton_Click(object sender, EventArgs e)
        {
            if (Logic.CurrentWundDoku != null && Logic.DeleteCommand.CanExecute(Logic.CurrentWundDoku.GlobalID))
            {
                Logic.DeleteCommand.Execute(Logic.CurrentWundDoku.GlobalID);
            }
        }

        private void _editButton_Click(object sender, EventArgs e)
        {
            if (Logic.CurrentWundDoku != null && Logic.EditCommand.CanExecute(Logic.CurrentWundDoku.GlobalID))
            {
                Logic.EditCommand.Execute(Logic.CurrentWundDoku.GlobalID);
            }
        }

        private void _reiterButton_Click(object sender, EventArgs e)
        {
            if (Logic.CurrentWundDoku != null && Logic.ReiterCommand.CanExecute(Logic.CurrentWundDoku.GlobalID))
            {
                Logic.ReiterCommand.Execute(Logic.CurrentWundDoku.GlobalID);
            }
        }

        private void _leftrightButton_Click(object sender, EventArgs e)
        {
            // Flips the property panel between shown and hidden on each click.
            Logic.PropertyPanelFS.Visible = !Logic.PropertyPanelFS.Visible;
        }

        private void _listviewButton_Click(object sender, EventArgs e)
        {

        }

        private void _overviewButton_Click(object sender, EventArgs e)
        {

        }

        protected override void OnCustomizeControls()
        {
            base.OnCustomizeControls();
            // Applies customization to the empty-state panel, with "(no data available)" as its
            // default text.
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.notfound_stack), "Global_NoData", "(no data available)");
        }

        protected override void OnCreateBindings()
        {
            base.OnCreateBindings();

            // The progress bar is visible only while the logic reports LongActionInProgress.
            SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.progress_bar), Logic, "LongActionInProgress");
            SetupButtonBinding(FindViewById<Button>(Resource.Id.refresh_button), Logic.RefreshCommand, false);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.add_button), Logic.AddCommand, false);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.ext_wunden_button), Logic.ExtDokumenteCommand, false);
            // Typing in the search box writes to FullTextSearch in the logic.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.search_edittext), Logic, "FullTextSearch");

            // Rows are drawn by RenderWundItem, and the selected row is kept in sync with
            // CurrentWundDoku.
            SetupListViewBinding(_wund_List, Logic.FilteredWunddokuList, RenderWundItem, Logic, "CurrentWundDoku", true);

            // Counts the unfiltered WunddokuList, not the filtered one. The empty-state panel
            // shows and the table hides only when there are no entries at all. A count of 3 hides
            // the panel and shows the table, even if a search filters every entry out.
            SetupSetterBinding(FindViewById<View>(Resource.Id.notfound_stack), Logic.WunddokuList, "Count", (int value, View v) =>
            {
                v.Visibility = value == 0 ? ViewStates.Visible : ViewStates.Gone;
                FindViewById<RelativeLayout>(Resource.Id.table_wund).Visibility = value == 0 ? ViewStates.Gone : ViewStates.Visible;
            });

            // The event fires only on later changes, so the handler is called once by hand with a
            // Reset to draw markers for the entries already present.
            Logic.FilteredWunddokuList.CollectionChanged += WunddokuList_CollectionChanged;
            WunddokuList_CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        protected override void OnRemoveBindings()
        {
            base.OnRemoveBindings();
            // Undoes the subscription from OnCreateBindings, so the logic's collection stops
            // calling into this fragment after its bindings are removed.
            Logic.FilteredWunddokuList.CollectionChanged -= WunddokuList_CollectionChanged;
        }

        int _overviewRenderCount = 0;

        /// <summary>
        /// convertView is a recycled row from the list, or null when a new row is needed. Because a
        /// recycled row may still carry bindings to another entry, every bound child is cleared
        /// before it is bound to this item.
        /// </summary>
        private View RenderWundItem(WunddokuBO item, int position, System.Collections.Generic.IEnumerable<WunddokuBO> items, View convertView, ViewGroup parent)
        {
            var root = convertView;
            if (root == null)
            {
                root = Activity.LayoutInflater.Inflate(Resource.Layout.wunddokumentation_item, null);
            }

            RemoveBindings(root);
            // Tapping anywhere on the row runs OpenCommand with this entry's GlobalID.
            SetupClickBinding(root, Logic.OpenCommand, item.GlobalID);

            // card color
            RemoveBindings(root.FindViewById<RelativeLayout>(Resource.Id.wund_status_card));
            // The card takes the colour of the entry's ReiterTyp through the colour converter,
            // with the "mild" variant and the UI language. When no ReiterTyp is set, it falls back
            // to a transparent dark gray.
            SetupSetterBinding(root.FindViewById<RelativeLayout>(Resource.Id.wund_status_card), item, "ReiterTyp", (ReiterTypBO reiter, RelativeLayout ll) =>
            {
                if (reiter == null)
                {
                    ll.SetBackgroundColor(Resources.GetColor(Resource.Color.dark_gray_transparent, null));
                }
                else
                {
                    ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, "mild", Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
                }

            });
            RemoveBindings(root.FindViewById<RelativeLayout>(Resource.Id.wundart_header_img));
            // The header area follows the same colour rule as the card, so both change together
            // when ReiterTyp changes.
            SetupSetterBinding(root.FindViewById<RelativeLayout>(Resource.Id.wundart_header_img), item, "ReiterTyp", (ReiterTypBO reiter, RelativeLayout ll) =>
            {
                if (reiter == null)
                {
                    ll.SetBackgroundColor(Resources.GetColor(Resource.Color.dark_gray_transparent, null));
                }
                else
                {
                    ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, "mild", Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
                }

            });

            // wunde date
            var tv = root.FindViewById<TextView>(Resource.Id.wundinfo_date);
            RemoveBindings(tv);
            // The date is shown through the shared DateTimeConverter.
            SetupTextViewBinding(tv, item, "WunddokuDate", _dateTimeCnv);

            tv = root.FindViewById<TextView>(Resource.Id.created_by);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "CreatedBy");
            // Also writes the current creator text straight away, in addition to the binding.
            tv.Text = item.CreatedBy;


            // Each action button's old bindings are removed before both its command binding and
            // its enabled binding below, so the removal does not also strip the new enabled state.
            RemoveBindings(root.FindViewById<Button>(Resource.Id.edit_button));
            SetupButtonBinding(root.FindViewById<Button>(Resource.Id.edit_button), Logic.EditCommand, item.GlobalID);

            RemoveBindings(root.FindViewById<Button>(Resource.Id.reiter_button));
            SetupButtonBinding(root.FindViewById<Button>(Resource.Id.reiter_button), Logic.ReiterCommand, item.GlobalID);

            RemoveBindings(root.FindViewById<Button>(Resource.Id.delete_button));
            SetupButtonBinding(root.FindViewById<Button>(Resource.Id.delete_button), Logic.DeleteCommand, item.GlobalID);
            // The enabled bindings follow the entry's EditEnabled, DeleteEnabled and ReiterEnabled
            // flags, so an action can be greyed out for a single entry.
            SetupViewEnabledBinding(root.FindViewById<Button>(Resource.Id.edit_button), item, "EditEnabled");
            SetupViewEnabledBinding(root.FindViewById<Button>(Resource.Id.delete_button), item, "DeleteEnabled");
            SetupViewEnabledBinding(root.FindViewById<Button>(Resource.Id.reiter_button), item, "ReiterEnabled");

            tv = root.FindViewById<TextView>(Resource.Id.number_label);
            // The label is customizable, with "Nr:" as its default text.
            UICustMgr.CustomizeElement(this, tv, "WunddokuView_WundNr", "Nr:");
            tv = root.FindViewById<TextView>(Resource.Id.wund_nr_bw);
            // An entry without a wound number shows an empty label instead of a placeholder.
            SetupSetterBinding(tv, item, "BO.WundNr", (int? wund, TextView tv) =>
            {
                if (wund.HasValue)
                {
                    tv.Text = wund.Value.ToString();
                }
                else
                {
                    tv.Text = "";
                }
            });

            tv = root.FindViewById<TextView>(Resource.Id.eintrag_date);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "FromTo");
            // The value view takes the customization tied to the dtValid control of
            // WundversorgungDialog, and the call after it sets the matching label's text with a
            // default. The same pair of calls repeats for each field below.
            UICustMgr.CustomizeElement(this, tv, null, null, "WundversorgungDialog", "dtValid", null, true);
            UICustMgr.CustomizeElement(this, root.FindViewById<TextView>(Resource.Id.gultigvon), "WunddokuView_GultigVonBisDatum", "Valid from/to:", "WundversorgungDialog", "cdotLabel1");

            tv = root.FindViewById<TextView>(Resource.Id.intro_kat_med);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "WundtypName");
            UICustMgr.CustomizeElement(this, tv, null, null, "WundversorgungDialog", "_cbWundtyp", null, true);
            UICustMgr.CustomizeElement(this, root.FindViewById<TextView>(Resource.Id.inroduce_wundtype), "WunddokuView_Wundtyp", "Wundtyp:", "WundversorgungDialog", "cdotLabel27");

            tv = root.FindViewById<TextView>(Resource.Id.com_comercial_name_med);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "HerkunftName");
            UICustMgr.CustomizeElement(this, tv, null, null, "WundversorgungDialog", "cbHerkunft", null, true);
            UICustMgr.CustomizeElement(this, root.FindViewById<TextView>(Resource.Id.text_herkunft), "WunddokuView_Herkunft", "Herkunft:", "WundversorgungDialog", "lblHerkunft");

            tv = root.FindViewById<TextView>(Resource.Id.wund_classification);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "KlassifikationName");
            UICustMgr.CustomizeElement(this, tv, null, null, "WundversorgungDialog", "cbKlassifikation", null, true);
            // The classification label is customized through the lblBezugsperson control key of
            // WundversorgungDialog.
            UICustMgr.CustomizeElement(this, root.FindViewById<TextView>(Resource.Id.intro_classification), "WunddokuView_Klassifikation", "Klassifikation:", "WundversorgungDialog", "lblBezugsperson");

            tv = root.FindViewById<TextView>(Resource.Id.wund_lokalisation);
            RemoveBindings(tv);
            // Binds to a nested path on the entry's BO, not to a property on the entry itself.
            SetupTextViewBinding(tv, item, "BO.LokalisationBemerkung");
            UICustMgr.CustomizeElement(this, tv, null, null, "WundversorgungDialog", "tbLokalization", null, true);
            UICustMgr.CustomizeElement(this, root.FindViewById<TextView>(Resource.Id.wund_lokalisation_text), "WunddokuView_Lokalisation", "Lokalisation:", "WundversorgungDialog", "lblKontaktKomm");

            tv = root.FindViewById<TextView>(Resource.Id.wund_wundreinigung);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "WundReinigungName");
            UICustMgr.CustomizeElement(this, tv, null, null, "WundversorgungDialog", "_cbWVWundreinigung", null, true);
            UICustMgr.CustomizeElement(this, root.FindViewById<TextView>(Resource.Id.wund_wundreinigung_text), "WunddokuView_Wundreinigung", "Wundreinigung:", "WundversorgungDialog", "cdotLabel12");

            tv = root.FindViewById<TextView>(Resource.Id.hinweise_wundpflege);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "BO.WundpflegeBemerkung");
            UICustMgr.CustomizeElement(this, tv, null, null, "WundversorgungDialog", "tbHinweise", null, true);
            UICustMgr.CustomizeElement(this, root.FindViewById<TextView>(Resource.Id.hinweise_wundpflege_text), "WunddokuView_Hinweise", "Hinweise zur Wundpflege / Bemerkungen:", "WundversorgungDialog", "cdotLabel11");

            return root;
        }

        /// <summary>
        /// Fills a compact overview row in the same way as RenderWundItem, but with a lighter
        /// colour scheme and fewer fields. Each call increases _overviewRenderCount.
        /// </summary>
        private View RenderWundOverviewItem(WunddokuBO item, int position, System.Collections.Generic.IEnumerable<WunddokuBO> items, View convertView, ViewGroup parent)
        {
            var root = convertView;
            if (root == null)
            {
                root = Activity.LayoutInflater.Inflate(Resource.Layout.wunddokumentation_overview_item, null);
            }

            _overviewRenderCount++;

            // card color
            RemoveBindings(root.FindViewById<RelativeLayout>(Resource.Id.wund_status_card));
            // Here a missing ReiterTyp gives superlight_gray, and a set one is converted with a
            // null style instead of "mild".
            SetupSetterBinding(root.FindViewById<RelativeLayout>(Resource.Id.wund_status_card), item, "ReiterTyp", (ReiterTypBO reiter, RelativeLayout ll) =>
            {
                if (reiter == null)
                {
                    ll.SetBackgroundColor(Resources.GetColor(Resource.Color.superlight_gray, null));
                }
                else
                {
                    ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, null, Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
                }

            });

            TextView tv = root.FindViewById<TextView>(Resource.Id.wund_nr_bw);
            SetupSetterBinding(tv, item, "BO.WundNr", (int? wund, TextView tv) =>
            {
                if (wund.HasValue)
                {
                    tv.Text = wund.Value.ToString();
                }
                else
                {
                    tv.Text = "";
                }
            });


            // intro
            tv = root.FindViewById<TextView>(Resource.Id.intro_kat_med);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "WundtypName");
            // The overview labels use MedikationView keys with short defaults such as "Typ:",
            // "Klassif.:" and "Rein.:".
            UICustMgr.CustomizeElement(this, root.FindViewById<TextView>(Resource.Id.inroduce_wundtype), "MedikationView_Typ", "Typ:");

            // classification
            tv = root.FindViewById<TextView>(Resource.Id.wund_classification);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "KlassifikationName");
            UICustMgr.CustomizeElement(this, root.FindViewById<TextView>(Resource.Id.intro_classification), "MedikationView_Klassif", "Klassif.:");

            // cleaning
            tv = root.FindViewById<TextView>(Resource.Id.wund_wundreinigung);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "WundReinigungName");
            UICustMgr.CustomizeElement(this, root.FindViewById<TextView>(Resource.Id.wund_wundreinigung_text), "MedikationView_Rein", "Rein.:");

            return root;
        }
    }
}
