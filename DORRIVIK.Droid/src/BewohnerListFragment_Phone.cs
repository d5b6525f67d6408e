/*
 * Shows a phone-layout list of BewohnerBO rows that a BewohnerListVL drives, and binds the
 * screen's controls to that logic object. A progress bar, reload button, full-text filter, status
 * spinner, filter settings button, location label and the list itself each follow a logic property
 * or command. The no-data label follows the count of the filtered list. Each list row is rebuilt
 * by RenderBewohnerItem, which clears old bindings on recycled views before binding the new item.
 * Filter settings requests raised by the logic open a dialog in OnViewActionRequested.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Shared.Extensions;
using DORRIVIK.Droid.PlatformHelpers;
using static Zendanix.Belmerel.Shared.ViewLogicBase;
using AndroidX.Fragment.App;
using DORRIVIK.Shared;
using DORRIVIK.Shared.Backend;
using DORRIVIK.Shared.VL;
using ZXing.Mobile;
using Zendanix.Belmerel.Android;

namespace DORRIVIK.Droid
{
    /// <summary>
    /// ViewRegistration maps the view name "BewohnerListView" to this class for the phone form on
    /// Android.
    /// </summary>
    [Activity(Label = "EDKMDroid.App", MainLauncher = false, Icon = "@drawable/applogo_icon", WindowSoftInputMode = SoftInput.StateUnchanged | SoftInput.AdjustPan)]
    [ViewRegistration("BewohnerListView", DeviceFormEnum.Phone, DevicePlatformEnum.Android)]
    public class BewohnerListFragment_Phone : EDKMFragmentBase
    {
        protected override ViewLogicBase CreateViewLogic() => new BewohnerListVL();
        /// <summary>
        /// The cast throws InvalidCastException if base.Logic holds anything other than a
        /// BewohnerListVL; CreateViewLogic is what supplies that type.
        /// </summary>
        protected BewohnerListVL Logic => (BewohnerListVL)base.Logic;

        protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
        {
            // With a null root, the layout's root layout_* attributes are not resolved against a
            // parent, and the returned view is not attached anywhere.
            View view = inflater.Inflate(Resource.Layout.fragment_bewohnerlist, null);

            return view;
        }

        protected override void OnCustomizeControls()
        {
            base.OnCustomizeControls();

            // init element stylings first
            _ = UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.BewohnerListFragmentP_NoDataLabel), $"Global_NoData", LocalizationResources.Global_NoData, null);
        }

        protected override void OnCreateBindings()
        {
            base.OnCreateBindings();

            // register for binding updates
            SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.BewohnerListFragmentP_ProgressBar), Logic, nameof(Logic.LongActionInProgress));
            SetupButtonBinding(FindViewById<Button>(Resource.Id.BewohnerListFragmentP_ReloadButton), Logic.ReloadBWListCommand);
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.BewohnerListFragmentP_FulltextFilterEntry), Logic, nameof(Logic.FullTextSearch));
            // The spinner lists Logic.BewohnerStatusList through RenderBewohnerStatusItem and
            // writes the chosen LookUpItemBO back to CurrentBewohnerStatus.
            SetupSpinnerBinding<LookUpItemBO>(FindViewById<Spinner>(Resource.Id.BewohnerListFragmentP_BWStatusSelector), Logic.BewohnerStatusList, RenderBewohnerStatusItem, Logic, nameof(Logic.CurrentBewohnerStatus), true);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.BewohnerListFragmentP_FilterSettingsButton), Logic.FilterSettingsCommand);
            SetupTextViewBinding(FindViewById<TextView>(Resource.Id.BewohnerListFragment_HausStationLabel), Logic, nameof(Logic.HausStationInfo));
            SetupListViewBinding<BewohnerBO>(FindViewById<ListView>(Resource.Id.BewohnerListFragmentP_BewohnerList), Logic.FilteredBewohnerList, RenderBewohnerItem);
            // The setter runs with the list's Count, so the label is visible only for an empty
            // list; a count of 3 gives Gone.
            SetupSetterBinding<int, View>(FindViewById<View>(Resource.Id.BewohnerListFragmentP_NoDataLabel), Logic.FilteredBewohnerList, nameof(Logic.FilteredBewohnerList.Count),
                (value, v) =>
                {
                    v.Visibility = value == 0 ? ViewStates.Visible : ViewStates.Gone;
                });
        }

        /// <summary>
        /// These converters are static, so every instance of this fragment and every row shares
        /// them.
        /// </summary>
        private static FormatConverter _formatCnv = new();
        private static BewohnerNameConverter _bewNameCnv = new();
        private static BewohnerPlaceInfoConverter _bewPlaceCnv = new();
        private static BirthdayToAgeConverter _bewAgeCnv = new();
        private static SolidColorConverter _colorCnv = new();
        /// <summary>
        /// Static initializers run once per type, so both translated strings are fixed at first use
        /// of the class and do not follow a later language change.
        /// </summary>
        private static string _medizinischeAllergieMsg = ((BelmerelApplicationBase)EDKMApplication.Current).GetStringTranslation(nameof(LocalizationResources.BewohnerListView_MedizinischeAllergie), LocalizationResources.BewohnerListView_MedizinischeAllergie);
        private static string _beobachtungMsg = EDKMApplicationSource.Application.GetStringTranslation(nameof(LocalizationResources.BewohnerBO_Beobachtung), LocalizationResources.BewohnerBO_Beobachtung);

        /// <summary>
        /// Reuses convertView when the spinner passes one and inflates generic_stringitem
        /// otherwise. A null item clears the text so a recycled view shows no stale label.
        /// </summary>
        private View RenderBewohnerStatusItem(LookUpItemBO item, int position, IEnumerable<LookUpItemBO> items, View convertView, ViewGroup parent)
        {
            View view = convertView;
            if (view == null)
            {
                view = Activity.LayoutInflater.Inflate(Resource.Layout.generic_stringitem, null);
            }

            TextView text = view.FindViewById<TextView>(Resource.Id.GenericStringItem_Text);
            if (item != null)
            {
                text.Text = item.BO.Bezeichnung;
            }
            else
            {
                text.Text = string.Empty;
            }

            return view;
        }

        /// <summary>
        /// Fills one list row for item. Because the list recycles views, each control has its old
        /// bindings removed before new ones are attached; otherwise a reused row would keep
        /// updating from the resident it showed before.
        /// </summary>
        private View RenderBewohnerItem(BewohnerBO item, int position, IEnumerable<BewohnerBO> items, View convertView, ViewGroup parent)
        {
            View view = convertView;
            if (view == null)
            {
                view = Activity.LayoutInflater.Inflate(Resource.Layout.bewohnerlist_itemview, null);
            }

            // remove bindings just in case
            RemoveBindings(view);

            // Tapping the row runs OpenBewohnerCommand with this row's item as parameter.
            SetupClickBinding(view, Logic.OpenBewohnerCommand, item);

            TextView t = view.FindViewById<TextView>(Resource.Id.BewohnerListItem_BWText);
            if (t != null)
            {
                RemoveBindings(t);
                // Joins name, age and Pflegestufe with ", " and skips empty parts; name "A", age
                // "81" and an empty Pflegestufe give "A, 81".
                SetupSetterBinding<BewohnerBO, TextView>(t, item, nameof(item.Self), (bw, v) =>
                {
                    string bwname = _bewNameCnv.Convert(bw, null, Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName);
                    string bwage = _bewAgeCnv.Convert(bw.BO.Geburtsdatum, "label", Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName);
                    string plst = bw.Pflegestufe;
                    StringBuilder sb = new StringBuilder();
                    sb.Append(bwname);
                    if (!string.IsNullOrEmpty(bwage))
                    {
                        sb.Append($", {bwage}");
                    }
                    if (!string.IsNullOrEmpty(plst))
                    {
                        sb.Append($", {plst}");
                    }

                    v.Text = sb.ToString();
                });
            }

            t = view.FindViewById<TextView>(Resource.Id.BewohnerListItem_BWLocationText);
            if (t != null)
            {
                RemoveBindings(t);
                // The empty path binds the whole item, which the place converter turns into text
                // using the "zimmerbett" parameter.
                SetupTextViewBinding(t, item, "", _bewPlaceCnv, "zimmerbett");
            }

            t = view.FindViewById<TextView>(Resource.Id.BewohnerListItem_BWBirthdayText);
            // A binding is attached only when a birth date exists; otherwise the text is cleared
            // directly.
            if (item.BO.Geburtsdatum.HasValue)
            {
                RemoveBindings(t);
                SetupSetterBinding<DateTimeOffset?, TextView>(t, item, "BO.Geburtsdatum", (dt, v) =>
                {
                    // The "d" format gives the culture's short date of the date part only.
                    v.Text = _formatCnv.Convert(dt?.Date, "d", Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName);
                });
            }
            else
            {
                t.Text = string.Empty;
            }

            t = view.FindViewById<TextView>(Resource.Id.BewohnerListItem_BWAllergyLabel);
            if (t != null)
            {
                // The allergy label gets the static translated string, and its value text is bound
                // only when the label exists in the layout.
                t.Text = _medizinischeAllergieMsg;
                t = view.FindViewById<TextView>(Resource.Id.BewohnerListItem_BWAllergyText);
                RemoveBindings(t);
                SetupTextViewBinding(t, item, "BO.MedikamentenAllergie");
            }

            t = view.FindViewById<TextView>(Resource.Id.BewohnerListItem_BWFaelligkeitenLabel);
            // Localizes the due-items label through the customization manager under the key
            // "BewohnerListView_Falligkeiten".
            _ = UICustMgr.CustomizeElement(this, t, $"BewohnerListView_Falligkeiten", LocalizationResources.BewohnerListView_Falligkeiten);

            t = view.FindViewById<TextView>(Resource.Id.BewohnerListItem_BWFaelligkeitenText);
            // Due items are bound for every resident, whether or not a birth date is recorded.
            RemoveBindings(t);
            SetupTextViewBinding(t, item, "BO.Faelligkeiten");

            t = view.FindViewById<TextView>(Resource.Id.BewohnerListItem_BeobachtungText);
            if (t != null)
            {
                RemoveBindings(t);
                // Keyed on item.ID, but the text comes from Logic.BewohnerBeobachtungList as read
                // when the setter runs, using the first entry whose BewohnerID matches.
                SetupSetterBinding<int, TextView>(t, item, nameof(item.ID), (bwid, v) =>
                {
                    var bwbeo = Logic.BewohnerBeobachtungList.FirstOrDefault(x => x.BO.BewohnerID == bwid);
                    if (bwbeo != null)
                    {
                        StringBuilder content = new StringBuilder();
                        // "{0:d}" formats with the current culture's short date after converting
                        // the offset to local time.
                        var von = string.Format("{0:d}", bwbeo.VonDate.LocalDateTime);
                        var bnach = string.Format("{0:d}", bwbeo.BisDate.LocalDateTime);
                        var btyp = string.Empty;
                        // The type name comes from the cached Beobachtungstyp lookup list; if no
                        // entry matches, btyp stays empty and the text ends with a trailing space.
                        var typ = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Beobachtungstyp).FirstOrDefault(x => x.ID == bwbeo.BO.BeobachtungTypID);
                        if (typ != null)
                        {
                            btyp = typ.BO.Bezeichnung;
                        }

                        content.Append($"{_beobachtungMsg}: {von} - {bnach} {btyp}");
                        v.Text = content.ToString();
                    }
                    else
                    {
                        // With no matching entry the text is cleared, so a recycled row drops the
                        // previous resident's observation.
                        v.Text = null;
                    }
                });
            }

            ImageView iv = view.FindViewById<ImageView>(Resource.Id.BewohnerListItem_BWBirthdayIV);
            if (iv != null)
            {
                RemoveBindings(iv);
                // The birthday icon is shown only while IsBirthday is true; otherwise it is Gone
                // and takes no space.
                SetupSetterBinding<bool, ImageView>(iv, item, nameof(item.IsBirthday),
                    (value, image) =>
                    {
                        if (value)
                        {
                            image.Visibility = ViewStates.Visible;
                        }
                        else
                        {
                            image.Visibility = ViewStates.Gone;
                        }
                    });
            }

            iv = view.FindViewById<ImageView>(Resource.Id.BewohnerListItem_WunddoppIV);
            if (iv != null)
            {
                RemoveBindings(iv);
                // BO.REA is nullable, so both null and false hide the icon; only true shows it.
                SetupSetterBinding<bool?, ImageView>(iv, item, "BO.REA",
                    (value, image) =>
                    {
                        if (value == true)
                        {
                            image.Visibility = ViewStates.Visible;
                        }
                        else
                        {
                            image.Visibility = ViewStates.Gone;
                        }
                    });
            }

            iv = view.FindViewById<ImageView>(Resource.Id.BewohnerListItem_BildIV);
            if (iv != null)
            {
                RemoveBindings(iv);
                // Loads the photo stored under the item's GlobalID as BewohnerPhoto, with
                // woman_icon_15 as the fallback drawable.
                SetupImageBinding(iv, item, nameof(item.GlobalID), EnumBinaryDataType.BewohnerPhoto, Resource.Drawable.woman_icon_15);
            }

            // index is the slot cursor shared across all six groups. It packs the filled slots
            // among GesundInfo1..12 into groups 1..6 in order. If only slots 2, 5 and 9 hold text,
            // group 1 gets slot 2, group 2 slot 5 and group 3 slot 9. Group 4 reads 10, 11 and 12
            // without finding text, and groups 5 and 6 hit the 12-slot limit at once.
            int index = 0;
            Dictionary<int, (RelativeLayout, TextView)> flaggroup = new Dictionary<int, (RelativeLayout, TextView)>
            {
                { 1, (view.FindViewById<RelativeLayout>(Resource.Id.BewohnerListItem_FlagGroup1), view.FindViewById<TextView>(Resource.Id.BewohnerListItem_BWGesundInfo1)) },
                { 2, (view.FindViewById<RelativeLayout>(Resource.Id.BewohnerListItem_FlagGroup2), view.FindViewById<TextView>(Resource.Id.BewohnerListItem_BWGesundInfo2)) },
                { 3, (view.FindViewById<RelativeLayout>(Resource.Id.BewohnerListItem_FlagGroup3), view.FindViewById<TextView>(Resource.Id.BewohnerListItem_BWGesundInfo3)) },
                { 4, (view.FindViewById<RelativeLayout>(Resource.Id.BewohnerListItem_FlagGroup4), view.FindViewById<TextView>(Resource.Id.BewohnerListItem_BWGesundInfo4)) },
                { 5, (view.FindViewById<RelativeLayout>(Resource.Id.BewohnerListItem_FlagGroup5), view.FindViewById<TextView>(Resource.Id.BewohnerListItem_BWGesundInfo5)) },
                { 6, (view.FindViewById<RelativeLayout>(Resource.Id.BewohnerListItem_FlagGroup6), view.FindViewById<TextView>(Resource.Id.BewohnerListItem_BWGesundInfo6)) },
            };

            // scan for flag group data
            for (var counter = 1; counter <= flaggroup.Count; counter++)
            {
                // Both values are definitely assigned on every path through the do-loop, including
                // the early break.
                string content;
                Color fcolor;

                // advance to next non-empty flag group cell
                do
                {
                    // There are 12 slots; once they are used up the remaining groups stay empty.
                    if (index >= 12) { content = null; fcolor = Color.Transparent; break; }
                    index++;
                    // The slot's text and its color are read by building the property names
                    // GesundInfo{index} and FlagColor{index}.
                    content = item.BO.GetStringPropertyValueOrNull($"GesundInfo{index}");
                    var color = item.BO.GetValuePropertyStructValue<int>($"FlagColor{index}");
                    // A color is used only when the slot also has text; a slot with text but no
                    // color shows its text on a transparent background.
                    if ((color != null) && !string.IsNullOrEmpty(content))
                    {
                        fcolor = _colorCnv.Convert(color, null, Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName);
                    }
                    else
                    {
                        fcolor = Color.Transparent;
                    }
                } while (string.IsNullOrEmpty(content) && (index <= 11));

                // otherwise hide the flag group
                var txtv = flaggroup[counter].Item2;
                if (txtv != null)
                {
                    // Text is written even when null so a recycled row clears a group left over
                    // from a previous item.
                    txtv.Text = content;
                }
                var rl = flaggroup[counter].Item1;
                if (rl != null)
                {
                    // A transparent background leaves an unused group with no visible color.
                    rl.SetBackgroundColor(fcolor);
                }
            }

            return view;
        }        

        protected override async Task OnViewActionRequested(ViewRequestArgs e)
        {
            // The base class handles the request first. Only filter settings requests are handled
            // here, and every other type is left to the base.
            await base.OnViewActionRequested(e);

            if (e is BewohnerlistFilterSettingsArgs)
            {
                BewohnerlistFilterSettingsArgs fa = e as BewohnerlistFilterSettingsArgs;
                BewohnerlistFilterSettingsDialog_Phone dlg = new BewohnerlistFilterSettingsDialog_Phone(Activity);
                await dlg.ShowDialogAsync(fa);
                // Handled is set only after the dialog's task has completed, so the caller sees
                // the request as handled once the dialog is finished.
                e.Handled = true;
            }
        }
    }
}
