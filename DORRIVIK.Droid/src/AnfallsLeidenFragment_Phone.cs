/*
 * Shows a phone screen that lists AnfallsLeidenBO records, with an AnfallsLeidenVL instance as its
 * logic object. Layout inflation, caption customization and binding setup are handled in separate
 * overrides, and each override calls its base version first. The screen-level controls are bound
 * to logic commands and properties: the progress bar, refresh, search text, add and external
 * documents. The list view is bound to FilteredAnfallsLeidenList and draws each row through
 * RenderItem. Rows may be recycled, so every bound control in a row drops its old bindings before
 * being bound to the new item.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Text;
using System.Threading;

using ZXing;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.AppCompat.App;

using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Mobile;
using Zendanix.Belmerel.Android;
using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;

namespace DORRIVIK.Droid
{
    /// <summary>
    /// The Activity attribute uses AdjustPan, so the soft keyboard pans the window instead of
    /// resizing it, and StateUnchanged, which leaves the keyboard's visibility as it was.
    /// </summary>
    [
        Zendanix.Belmerel.Shared.ViewRegistrationAttribute("ANFALLSLEIDEN",
        Zendanix.Belmerel.Shared.DeviceFormEnum.Phone, Zendanix.Belmerel.Shared.DevicePlatformEnum.Android),
        Activity(Label = "DORRIVIKDroid.App", MainLauncher = false, Icon = "@drawable/applogo_icon", WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateUnchanged)
    ]
    public class
    AnfallsLeidenFragment_Phone
        : DORRIVIKFragmentBase
    {
        /// <summary>
        /// These static converters are shared by every instance and every rendered row, so they
        /// must not hold per-row state.
        /// </summary>
        private static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
        private static SolidColorConverter _colorCnv = new SolidColorConverter();

        private static UpdateRightConverter _updateRightCnv = new UpdateRightConverter();

        /// <summary>
        /// The Logic property below casts base.Logic to AnfallsLeidenVL, so any other return type
        /// here makes that cast throw InvalidCastException.
        /// </summary>
        protected override ViewLogicBase CreateViewLogic()
        {
            return new AnfallsLeidenVL();
        }
        protected AnfallsLeidenVL Logic { get { return (AnfallsLeidenVL)base.Logic; } }

        /// <summary>
        /// The layout is inflated with a null parent, so layout_* attributes on the layout's root
        /// element are not resolved against a container.
        /// </summary>
        protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
        {
            return inflater.Inflate(Resource.Layout.AnfallsLeidenFragment, null);
        }

        /// <summary>
        /// Each call passes a view together with a key string and an English caption for that view.
        /// </summary>
        protected override void OnCustomizeControls()
        {
            base.OnCustomizeControls();

            UICustMgr.CustomizeElement(this,
                FindViewById<View>(Resource.Id.tvNoData), "Global_NoData", "(no data available)");
            
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tvSearch), "Global_Search", "Search");
        }

        protected override void OnCreateBindings()
        {
            base.OnCreateBindings();

            // The progress bar's visibility follows the logic's LongActionInProgress property.
            SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.pbActionInProgress), Logic, "LongActionInProgress");

            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnRefresh), Logic.RefreshCommand);
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbAnfallsleidenSearch), Logic, "FullTextSearch");

            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnAdd), Logic.AddCommand);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnExtDokumente), Logic.ExtDokumenteCommand);

            // Rows come from the filtered list, not the full one, and RenderItem creates or
            // refills each row view.
            SetupListViewBinding(FindViewById<ListView>(Resource.Id.lvAnfallsLeiden), Logic.FilteredAnfallsLeidenList, RenderItem, Logic, "CurrentGESP");

            // The no-data label tracks the list's Count: a count of 0 makes it Visible, while a
            // count of 3 makes it Gone.
            SetupSetterBinding<int, View>(FindViewById<View>(Resource.Id.tvNoData),
                Logic.FilteredAnfallsLeidenList, "Count", (value, v) =>
                {
                    v.Visibility = (value == 0) ? ViewStates.Visible : ViewStates.Gone;
                });
        }

        /// <summary>
        /// Reuses convertView when the list supplies one and inflates a new AnfallsLeidenRow only
        /// when it is null.
        /// </summary>
        private View RenderItem(AnfallsLeidenBO item, int position, IEnumerable<AnfallsLeidenBO> items, View convertView, ViewGroup parent)
        {
            View root = convertView;

            if (root == null)
            {
                root = Activity.LayoutInflater.Inflate(Resource.Layout.AnfallsLeidenRow, null);
            }

            // A recycled row still carries bindings from the item it showed before, so these are
            // removed first. The click then passes this item's GlobalID to OpenCommand.
            RemoveBindings(root);
            SetupClickBinding(root, Logic.OpenCommand, item.GlobalID);

            RemoveBindings(root.FindViewById<RelativeLayout>(Resource.Id.rlIndicationLeft));
            // The left and right indicators get the same colour from ReiterTyp. A null ReiterTyp
            // gives transparent; otherwise BO.Color is converted with "mild" and the current UI
            // culture's two-letter language code.
            SetupSetterBinding<ReiterTypBO, RelativeLayout>(root.FindViewById<RelativeLayout>(Resource.Id.rlIndicationLeft), item, "ReiterTyp", (reiter, ll) =>
            {
                if (reiter == null)
                {
                    ll.SetBackgroundColor(Resources.GetColor(Resource.Color.transparent, null));
                }
                else
                {
                    ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, "mild", Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
                }
            }
            );

            RemoveBindings(root.FindViewById<RelativeLayout>(Resource.Id.rlIndicationRight));
            SetupSetterBinding<ReiterTypBO, RelativeLayout>(root.FindViewById<RelativeLayout>(Resource.Id.rlIndicationRight), item, "ReiterTyp", (reiter, ll) =>
            {
                if (reiter == null)
                {
                    ll.SetBackgroundColor(Resources.GetColor(Resource.Color.transparent, null));
                }
                else
                {
                    ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, "mild", Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
                }
            }
            );



            TextView erDatum = root.FindViewById<TextView>(Resource.Id.tvErstellungsdatum);
            RemoveBindings(erDatum);
            // AnfallsDatum is formatted through the shared date converter, in the same way as
            // EreignisDatum further down.
            SetupTextViewBinding(erDatum, item, "BO.AnfallsDatum", _dateTimeCnv);

            TextView erAutor = root.FindViewById<TextView>(Resource.Id.tvErstellungsautor);
            RemoveBindings(erAutor);
            SetupTextViewBinding(erAutor, item, "CreatedBy");

            RemoveBindings(root.FindViewById<Button>(Resource.Id.btnEdit));
            // Edit, Reiter and Delete each send this item's GlobalID to their own logic command.
            SetupButtonBinding(root.FindViewById<Button>(Resource.Id.btnEdit), Logic.EditCommand, item.GlobalID);

            RemoveBindings(root.FindViewById<Button>(Resource.Id.btnReiter));
            SetupButtonBinding(root.FindViewById<Button>(Resource.Id.btnReiter), Logic.ReiterCommand, item.GlobalID);

            RemoveBindings(root.FindViewById<Button>(Resource.Id.btnDelete));
            SetupButtonBinding(root.FindViewById<Button>(Resource.Id.btnDelete), Logic.DeleteCommand, item.GlobalID);

            // The enabled bindings are set after the RemoveBindings calls on these buttons, so
            // they stay in place for the current item.
            SetupViewEnabledBinding(root.FindViewById<Button>(Resource.Id.btnEdit), item, "EditEnabled");
            SetupViewEnabledBinding(root.FindViewById<Button>(Resource.Id.btnReiter), item, "ReiterEnabled");
            SetupViewEnabledBinding(root.FindViewById<Button>(Resource.Id.btnDelete), item, "DeleteEnabled");

            TextView tv;

            tv = root.FindViewById<TextView>(Resource.Id.tvErstDauer);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "BO.EreignisDatum", _dateTimeCnv);
            // Value fields pass null for the key and caption, plus a dialog name, a control name
            // and true. Caption labels instead pass a key and a German fallback caption with the
            // same dialog name.
            UICustMgr.CustomizeElement(this, tv, null, null, "AnfallsleidenDialog", "_datumEreignis", null, true);

            UICustMgr.CustomizeElement(this, root.FindViewById<TextView>(Resource.Id.tView), "AnfallsLeidenView_EreignisDatum", "Ereignis Datum:", "AnfallsleidenDialog", "cdotLabel1");


            tv = root.FindViewById<TextView>(Resource.Id.tvAnfallsort);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "BO.Ort");
            UICustMgr.CustomizeElement(this, tv, null, null, "AnfallsleidenDialog", "tbAnfallsOrt", null, true);

            UICustMgr.CustomizeElement(this, root.FindViewById<TextView>(Resource.Id.tvAnfallsortCaption), "AnfallsLeidenView_Anfallsort", "Anfallsort:", "AnfallsleidenDialog", "lblAnfallsOrt");


            tv = root.FindViewById<TextView>(Resource.Id.tvAnfallsart);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "AnfallsArtName");
            UICustMgr.CustomizeElement(this, tv, null, null, "AnfallsleidenDialog", "cbAnfallsArt", null, true);

            UICustMgr.CustomizeElement(this, root.FindViewById<TextView>(Resource.Id.tvAnfallsartCaption), "AnfallsLeidenView_Anfallsart", "Anfallsart:", "AnfallsleidenDialog", "lblAnfallsArt");

            // The returned view may be the recycled convertView, now bound to the current item.
            return root;
        }
    }
}
