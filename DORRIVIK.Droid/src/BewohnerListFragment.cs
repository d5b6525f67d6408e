/*
 * Shows a list of BewohnerBO items bound to a BewohnerListVL, in whichever ListView or GridView
 * the inflated layout contains. The overridden hooks supply the view logic, the root layout,
 * translated label texts and the bindings that tie the search field, status spinner, buttons,
 * progress bar and list to the logic's properties and commands. Each row, in list or grid, is
 * drawn by RenderBewohnerItem, which rebinds a possibly recycled view to its item. A filter
 * settings request coming back from the logic is answered by opening a dialog.
 */
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Zendanix.Belmerel.Android;
using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Shared.Extensions;
using DORRIVIK.Shared;
using DORRIVIK.Shared.Backend;
using DORRIVIK.Shared.VL;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace DORRIVIK.Droid
{

    [Activity(Label = "EDKMDroid.App",
        MainLauncher = false,
        Icon = "@drawable/applogo_icon",
        WindowSoftInputMode = SoftInput.StateUnchanged | SoftInput.AdjustPan)]
    [ViewRegistration("BewohnerListView", DeviceFormEnum.Phone | DeviceFormEnum.Tablet | DeviceFormEnum.Desktop, DevicePlatformEnum.Android)]
    public partial class BewohnerListFragment : EDKMFragmentBase
    {
        private static System.Random _randomNumber = new System.Random(DateTime.Now.Millisecond);
        private static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
        private static FormatConverter _formatCnv = new FormatConverter();
        /// <summary>
        /// These converters are static, so one instance of each is shared by every fragment and
        /// every rendered row.
        /// </summary>
        private static BewohnerNameConverter _bewNameCnv = new BewohnerNameConverter();
        private static BewohnerPlaceInfoConverter _bewPlaceCnv = new BewohnerPlaceInfoConverter();
        private static BirthdayToAgeConverter _bewAgeCnv = new BirthdayToAgeConverter();
        private static SolidColorConverter _colorCnv = new SolidColorConverter();
        /// <summary>
        /// Static translations are looked up once, when the class is first used, so they keep the
        /// language that was active at that moment.
        /// </summary>
        private static string _geburtsdatumMsg = EDKMApplication.Current.GetStringTranslation("BewohnerListView_Geburtsdatum", "Date of birth:");
        private static string _medizinischeAllergieMsg = EDKMApplication.Current.GetStringTranslation("BewohnerListView_MedizinischeAllergie", "Alergy:");
        private static string _falligkeitenMsg = EDKMApplication.Current.GetStringTranslation("BewohnerListView_Falligkeiten", "Fälligkeiten:");
        private static string _pflegeStufeMsg = EDKMApplication.Current.GetStringTranslation("BewohnerListView_PflegeStufe", "Pflegestufe:");
        /// <summary>
        /// This text is taken from DORRIVIKApplicationSource rather than EDKMApplication, and
        /// prefixes the observation line of each row.
        /// </summary>
        private static string _beobachtungMsg = DORRIVIK.Shared.DORRIVIKApplicationSource.Application.GetStringTranslation("BewohnerBO_Beobachtung", "Beobachtungsphase");

        public BewohnerListFragment()
        {
        }

        /// <summary>
        /// The instance returned here is what the Logic property below casts back to
        /// BewohnerListVL.
        /// </summary>
        protected override ViewLogicBase CreateViewLogic()
        {
            return new BewohnerListVL();
        }

        /// <summary>
        /// Hides the base Logic with a typed view; the cast relies on base.Logic holding the object
        /// created by CreateViewLogic.
        /// </summary>
        protected new BewohnerListVL Logic
        {
            get { return (BewohnerListVL)base.Logic; }
        }

        protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
        {
            return inflater.Inflate(Resource.Layout.BewohnerListView, null);
        }

        /// <summary>
        /// Sets the search label, status label and empty-list text from translation keys, with the
        /// given English texts as fallbacks.
        /// </summary>
        protected override void OnCustomizeControls()
        {
            base.OnCustomizeControls();
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.FullTextSearchLabel), "Global_Search", "Search:", null, null, null, false, false);
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.BewohnerStatusLabel), "BewohnerListView_Status", "Status:", null, null, null, false, false);
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.NoDataView), "Global_NoData", "(no data available)", null, null, null, false, false);
        }

        protected override void OnCreateBindings()
        {
            base.OnCreateBindings();
            // The progress bar is shown or hidden as LongActionInProgress on the logic changes.
            SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.ProgressBar), Logic, "LongActionInProgress");
            SetupButtonBinding(FindViewById<Button>(Resource.Id.ReloadButton), Logic.ReloadBWListCommand, false);
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.FullTextSearchEdit), Logic, "FullTextSearch");
            SetupSpinnerBinding<LookUpItemBO>(FindViewById<Spinner>(Resource.Id.BewohnerStatusSpinner), Logic.BewohnerStatusList, RenderBewohnerStatusItem, Logic, "CurrentBewohnerStatus", true);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.FilterSettingsButton), Logic.FilterSettingsCommand, false);
            SetupTextViewBinding(FindViewById<TextView>(Resource.Id.HausStationInfoText), Logic, "HausStationInfo");

            // A layout may hold a ListView, a GridView or both; each present one is bound to the
            // same filtered list and row renderer.
            var listView = FindViewById<ListView>(Resource.Id.BewohnerListView);
            if (listView != null)
                SetupListViewBinding<BewohnerBO>(listView, Logic.FilteredBewohnerList, RenderBewohnerItem, null, null, false);

            var gridView = FindViewById<GridView>(Resource.Id.BewohnerGridView);
            if (gridView != null)
                SetupGridViewBinding<BewohnerBO>(gridView, Logic.FilteredBewohnerList, RenderBewohnerItem, null, null);

            // The empty-data view follows the Count of the filtered list: at 0 it is visible, at
            // any other count it is gone.
            SetupSetterBinding<int, View>(FindViewById<View>(Resource.Id.NoDataView), Logic.FilteredBewohnerList, "Count",
                (value, v) => v.Visibility = value == 0 ? ViewStates.Visible : ViewStates.Gone, null);
        }

        private View RenderBewohnerStatusItem(LookUpItemBO item, int position, IEnumerable<LookUpItemBO> items, View convertView, ViewGroup parent)
        {
            // Reuses the recycled spinner view when one is given; a null item yields an empty
            // label instead of an exception.
            var view = convertView ?? Activity.LayoutInflater.Inflate(Resource.Layout.BewohnerStatusItem, null);
            var text = view.FindViewById<TextView>(Resource.Id.StatusText);
            text.Text = item != null ? item.BO.Bezeichnung : string.Empty;
            return view;
        }

        private View RenderBewohnerItem(BewohnerBO item, int position, IEnumerable<BewohnerBO> items, View convertView, ViewGroup parent)
        {
            // Recycled row views still carry bindings to the item they showed before, so they are
            // removed before binding to this item; otherwise updates to the old item would rewrite
            // this row.
            var view = convertView ?? Activity.LayoutInflater.Inflate(Resource.Layout.BewohnerItem, null);
            RemoveBindings(view);
            SetupClickBinding<BewohnerBO>(view, Logic.OpenBewohnerCommand, item);

            var textView = view.FindViewById<TextView>(Resource.Id.BewohnerName);
            if (textView != null)
            {
                RemoveBindings(textView);
                // Binding to "Self" rebuilds the whole name line from the item; empty age or
                // Pflegestufe parts are left out, so name "X" with no age and Pflegestufe "2"
                // gives "X, 2".
                SetupSetterBinding<BewohnerBO, TextView>(textView, item, "Self", (bw, v) =>
                {
                    var name = _bewNameCnv.Convert(bw, null, Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName);
                    var age = _bewAgeCnv.Convert(bw.BO.Geburtsdatum, "label", Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName);
                    var pflegestufe = bw.Pflegestufe;
                    var stringBuilder = new StringBuilder();
                    stringBuilder.Append(name);
                    if (!string.IsNullOrEmpty(age))
                        stringBuilder.Append(", " + age);
                    if (!string.IsNullOrEmpty(pflegestufe))
                        stringBuilder.Append(", " + pflegestufe);
                    v.Text = stringBuilder.ToString();
                }, null);
            }

            textView = view.FindViewById<TextView>(Resource.Id.BewohnerPlace);
            if (textView != null)
            {
                RemoveBindings(textView);
                // The place text is produced by the place converter with the parameter
                // "zimmerbett".
                SetupTextViewBinding<BewohnerBO>(textView, item, "", _bewPlaceCnv, "zimmerbett");
            }

            textView = view.FindViewById<TextView>(Resource.Id.BirthdayText);
            // Unlike the other views here, BirthdayText is used without a null check, so the row
            // layout must contain it.
            if (item.BO.Geburtsdatum.HasValue)
            {
                RemoveBindings(textView);
                // Only the date part is formatted, with the short date pattern "d" and the UI
                // language code passed to the converter.
                SetupSetterBinding<DateTimeOffset?, TextView>(textView, item, "BO.Geburtsdatum",
                    (dt, v) => v.Text = _formatCnv.Convert(dt?.Date, "d", Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName), null);
            }
            else
                textView.Text = string.Empty;

            // The allergy text is bound only when the layout has the allergy label.
            textView = view.FindViewById<TextView>(Resource.Id.AllergieLabel);
            if (textView != null)
            {
                textView.Text = _medizinischeAllergieMsg;
                textView = view.FindViewById<TextView>(Resource.Id.AllergieText);
                RemoveBindings(textView);
                SetupTextViewBinding(textView, item, "BO.MedikamentenAllergie");
            }

            textView = view.FindViewById<TextView>(Resource.Id.FaelligkeitenLabel);
            UICustMgr.CustomizeElement(this, textView, "BewohnerListView_Falligkeiten", "Fälligkeiten:", null, null, null, false, false);

            textView = view.FindViewById<TextView>(Resource.Id.FaelligkeitenText);
            // Due items are bound for every resident, whether or not a birth date is recorded.
            RemoveBindings(textView);
            SetupTextViewBinding(textView, item, "BO.Faelligkeiten");

            textView = view.FindViewById<TextView>(Resource.Id.BeobachtungText);
            if (textView != null)
            {
                RemoveBindings(textView);
                // Bound on the item's ID; the matching entry is looked up in the logic's
                // BewohnerBeobachtungList when the setter runs, and only the first match is shown.
                SetupSetterBinding<int, TextView>(textView, item, "ID", (bwid, v) =>
                {
                    var bwbeo = this.Logic.BewohnerBeobachtungList.FirstOrDefault(x => x.BO.BewohnerID == bwid);
                    if (bwbeo != null)
                    {
                        StringBuilder stringBuilder = new StringBuilder();
                        // "{0:d}" formats with the thread's current culture, while the converters
                        // above receive the UI culture's language code.
                        var dt1 = string.Format("{0:d}", bwbeo.VonDate.LocalDateTime);
                        var dt2 = string.Format("{0:d}", bwbeo.BisDate.LocalDateTime);

                        var bezeichnung = string.Empty;
                        // The observation type name comes from the look-up cache and stays empty
                        // when no cached item has that ID, giving e.g. "label: 01.02 - 03.02 "
                        // with a trailing space.
                        var beobachtungTyp = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Beobachtungstyp).FirstOrDefault(x => x.ID == bwbeo.BO.BeobachtungTypID);
                        if (beobachtungTyp != null)
                            bezeichnung = beobachtungTyp.BO.Bezeichnung;

                        stringBuilder.Append(string.Format("{0}: {1} - {2} {3}", _beobachtungMsg, dt1, dt2, bezeichnung));
                        v.Text = stringBuilder.ToString();
                    }
                    else
                        v.Text = null;
                }, null);
            }

            var imageView = view.FindViewById<ImageView>(Resource.Id.BirthdayIcon);
            if (imageView != null)
            {
                RemoveBindings(imageView);
                // The birthday icon is visible only while IsBirthday is true.
                SetupSetterBinding<bool, ImageView>(imageView, item, "IsBirthday",
                    (value, image) => image.Visibility = value ? ViewStates.Visible : ViewStates.Gone, null);
            }

            imageView = view.FindViewById<ImageView>(Resource.Id.ReaIcon);
            if (imageView != null)
            {
                RemoveBindings(imageView);
                // A null REA value counts as false and hides the icon.
                SetupSetterBinding<bool?, ImageView>(imageView, item, "BO.REA",
                    (value, image) => image.Visibility = value.GetValueOrDefault() ? ViewStates.Visible : ViewStates.Gone, null);
            }

            imageView = view.FindViewById<ImageView>(Resource.Id.BewohnerPhoto);
            if (imageView != null)
            {
                RemoveBindings(imageView);
                // The photo is loaded by GlobalID; bewohner_default is the drawable passed for
                // when no photo is available.
                SetupImageBinding(imageView, item, "GlobalID", EnumBinaryDataType.BewohnerPhoto, Resource.Drawable.bewohner_default);
            }

            // Maps the six display slots to their layout and text views; either may be null if the
            // layout lacks it, which the loop below checks.
            var gesundInfoViews = new Dictionary<int, (RelativeLayout Layout, TextView Text)>
            {
                { 1, (view.FindViewById<RelativeLayout>(Resource.Id.GesundInfoLayout1), view.FindViewById<TextView>(Resource.Id.GesundInfoText1)) },
                { 2, (view.FindViewById<RelativeLayout>(Resource.Id.GesundInfoLayout2), view.FindViewById<TextView>(Resource.Id.GesundInfoText2)) },
                { 3, (view.FindViewById<RelativeLayout>(Resource.Id.GesundInfoLayout3), view.FindViewById<TextView>(Resource.Id.GesundInfoText3)) },
                { 4, (view.FindViewById<RelativeLayout>(Resource.Id.GesundInfoLayout4), view.FindViewById<TextView>(Resource.Id.GesundInfoText4)) },
                { 5, (view.FindViewById<RelativeLayout>(Resource.Id.GesundInfoLayout5), view.FindViewById<TextView>(Resource.Id.GesundInfoText5)) },
                { 6, (view.FindViewById<RelativeLayout>(Resource.Id.GesundInfoLayout6), view.FindViewById<TextView>(Resource.Id.GesundInfoText6)) },
            };

            // infoIndex runs across all slots, so each of the twelve GesundInfo properties is used
            // at most once and non-empty entries are packed into the slots in order.
            int infoIndex = 0;
            for (int slot = 1; slot <= 6; slot++)
            {
                string info = null;
                Color color = Color.Transparent;
                // Skips empty properties until one has text; for example, with only GesundInfo2
                // and GesundInfo4 filled, slot 1 gets index 2 and slot 2 gets index 4. With more
                // than six filled, those after the sixth are not shown.
                while (infoIndex < 12)
                {
                    infoIndex++;
                    info = item.BO.GetStringPropertyValueOrNull(string.Format("GesundInfo{0}", infoIndex));
                    int? flagColor = item.BO.GetValuePropertyStructValue<int>(string.Format("FlagColor{0}", infoIndex));
                    // A background color is used only when both a flag color and text exist;
                    // otherwise the slot stays transparent.
                    color = flagColor.HasValue && !string.IsNullOrEmpty(info)
                        ? _colorCnv.Convert(flagColor, null, Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName)
                        : Color.Transparent;
                    if (!string.IsNullOrEmpty(info))
                        break;
                }

                // Every slot is written, even when no property remains, so a recycled row loses
                // the texts and colors of its previous item.
                var infoText = gesundInfoViews[slot].Text;
                if (infoText != null)
                    infoText.Text = info;

                var infoLayout = gesundInfoViews[slot].Layout;
                if (infoLayout != null)
                    infoLayout.SetBackgroundColor(color);
            }

            return view;
        }

        protected override async Task OnViewActionRequested(ViewRequestArgs e)
        {
            await base.OnViewActionRequested(e);
            // The base handling runs first; only filter settings requests open the dialog, all
            // other requests are left as the base handled them.
            if (e is BewohnerlistFilterSettingsArgs filterArgs)
            {
                var dialog = new BewohnerlistFilterSettingsDialog(Activity);
                await dialog.ShowDialogAsync(filterArgs);
                // Marked handled only after the dialog has been awaited and closed.
                e.Handled = true;
            }
        }
    }
}
