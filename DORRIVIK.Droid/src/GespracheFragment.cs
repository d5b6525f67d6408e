/*
 * Shows a searchable list of GespracheBO records and wires the layout's widgets to a GespracheVL
 * view logic through the base fragment's binding helpers. The overrides supply the logic object,
 * the root layout, the customized captions and the bindings. The list binding calls RenderItem for
 * each row. RenderItem binds a new or recycled row view to one item: the row click and the three
 * row buttons pass the item's GlobalID to the logic's commands, and two side strips take their
 * color from the item's ReiterTyp.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Zendanix.Belmerel.Android;
using Zendanix.Belmerel.Shared;
using AndroidX.Fragment.App;
using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;
using Java.Lang;

namespace DORRIVIK.Droid
{
    [Activity(Label = "EDKMDroid.App", MainLauncher = false, Icon = "@drawable/applogo_icon", WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateUnchanged)]
    [ViewRegistration("GESPRACHE", DeviceFormEnum.Tablet | DeviceFormEnum.Phone, DevicePlatformEnum.iOS | DevicePlatformEnum.UWP | DevicePlatformEnum.Android)]
    public class GespracheFragment : EDKMFragmentBase
    {
        /// <summary>
        /// These converters are static, so a single instance serves every row that RenderItem
        /// binds, in every instance of this fragment.
        /// </summary>
        private static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
        /// <summary>
        /// Turns a tab color into an Android color, given the variant "mild" and the current UI
        /// language's two-letter code; used for both side strips of each row.
        /// </summary>
        private static SolidColorConverter _colorCnv = new SolidColorConverter();
        private static UpdateRightConverter _updateRightCnv = new UpdateRightConverter();
        /// <summary>
        /// Logic below casts base.Logic to GespracheVL, so this must return a GespracheVL, or every
        /// access to Logic throws InvalidCastException.
        /// </summary>
        protected override ViewLogicBase CreateViewLogic()
        {
            return new GespracheVL();
        }

        protected GespracheVL Logic 
        {
            get { return (GespracheVL)base.Logic; }
        }

        /// <summary>
        /// The layout is inflated with a null parent, so the layout_ attributes on its root element
        /// have no parent to apply to.
        /// </summary>
        protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
        {
            return inflater.Inflate(Resource.Layout.GespracheView, null);
        }

        protected override void OnCustomizeControls()
        {
            base.OnCustomizeControls();
            // Each call passes a customization key and a fallback text, which is shown when no
            // customized text exists for that key.
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.txtListEmpty), "Global_NoData", "(no data available)");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.txtSearchCaption), "Global_Search", "Search");
        }

        protected override void OnCreateBindings()
        {
            // Bindungen definieren für die ListView
            base.OnCreateBindings();
            // The busy spinner is shown and hidden by the logic's LongActionInProgress flag.
            SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.pgrBusy), Logic, nameof(Logic.LongActionInProgress));
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnRefresh), Logic.RefreshCommand);
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.txtSearchText), Logic, nameof(Logic.FullTextSearch));
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnAdd), Logic.AddCommand);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnExtDocs), Logic.ExtDokumenteCommand);
            // Rows come from FilteredGespracheList and are drawn by RenderItem, and the list's
            // current item is tied to the logic's CurrentGESP property.
            SetupListViewBinding(FindViewById<ListView>(Resource.Id.lstTermine), Logic.FilteredGespracheList, RenderItem, Logic, nameof(Logic.CurrentGESP));
            // The empty-list hint follows the filtered list's Count: a count of 0 shows it, and a
            // count of 3 hides it with Gone, so it takes no space in the layout.
            SetupSetterBinding(FindViewById<View>(Resource.Id.txtListEmpty), Logic.FilteredGespracheList, nameof(Logic.FilteredGespracheList.Count), (int value, View v) => v.Visibility = value == 0 ? ViewStates.Visible : ViewStates.Gone);

        }

        /// <summary>
        /// Android passes convertView as a recycled row or null. Each child view has its bindings
        /// removed before it is bound again, so a reused row stops reacting to the item it showed
        /// before. Calls that reach the logic, such as a click, carry only item.GlobalID.
        /// </summary>
        private View RenderItem(GespracheBO item, int position, IEnumerable<GespracheBO> items, View convertView, ViewGroup parent)
        {
            // Wenn convertView = null --> neuen View kreieren, ansonsten bestehenden weiterverwenden
            View v = convertView ?? Activity.LayoutInflater.Inflate(Resource.Layout.GespracheListItem, null);

            // Bindings entfernen
            RemoveBindings(v);

            // Klick soll OpenCommand aufrufen mit der ID des aktuellen Objekts
            SetupClickBinding(v, Logic.OpenCommand, item.GlobalID);

            RemoveBindings(v.FindViewById<RelativeLayout>(Resource.Id.bleisteLinks));
            // When ReiterTyp is null the strip becomes transparent, so a reused row does not keep
            // a previous item's color; otherwise the strip takes the converted tab color.
            SetupSetterBinding(v.FindViewById<RelativeLayout>(Resource.Id.bleisteLinks), item, nameof(item.ReiterTyp), (ReiterTypBO reiter, RelativeLayout ll) =>
            {
                if (reiter == null)
                {
                    ll.SetBackgroundColor(Resources.GetColor(Resource.Color.Tranparent, null));
                    return;
                }
                ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, "mild", System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
            });
            RemoveBindings(v.FindViewById<RelativeLayout>(Resource.Id.bleisteRechts));
            // The right strip gets exactly the same color as the left one, so both edges of a row
            // match.
            SetupSetterBinding(v.FindViewById<RelativeLayout>(Resource.Id.bleisteRechts), item, nameof(item.ReiterTyp), (ReiterTypBO reiter, RelativeLayout ll) =>
            {
                if (reiter == null)
                {
                    ll.SetBackgroundColor(Resources.GetColor(Resource.Color.Tranparent, null));
                    return;
                }
                ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, "mild", System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
            });

            var txt = v.FindViewById<TextView>(Resource.Id.txtDatum);
            RemoveBindings(txt);
            // The "BO." prefix binds a property of the item's nested BO object rather than of the
            // item itself; the date is formatted through the shared date converter.
            SetupTextViewBinding(txt, item, "BO." + nameof(GespracheDefBO.GespracheDatum), _dateTimeCnv);

            txt = v.FindViewById<TextView>(Resource.Id.txtCreatedBy);
            RemoveBindings(txt);
            SetupTextViewBinding(txt, item, nameof(item.CreatedBy));

            RemoveBindings(v.FindViewById<Button>(Resource.Id.btnEdit));
            SetupButtonBinding(v.FindViewById<Button>(Resource.Id.btnEdit), Logic.EditCommand, item.GlobalID);

            RemoveBindings(v.FindViewById<Button>(Resource.Id.btnReiter));
            SetupButtonBinding(v.FindViewById<Button>(Resource.Id.btnReiter), Logic.ReiterCommand, item.GlobalID);

            RemoveBindings(v.FindViewById<Button>(Resource.Id.btnDelete));
            SetupButtonBinding(v.FindViewById<Button>(Resource.Id.btnDelete), Logic.DeleteCommand, item.GlobalID);

            // The enabled-state bindings come after the RemoveBindings calls on these buttons, so
            // they are not cleared along with the earlier click bindings.
            SetupViewEnabledBinding(v.FindViewById<Button>(Resource.Id.btnEdit), item, nameof(item.EditEnabled));
            SetupViewEnabledBinding(v.FindViewById<Button>(Resource.Id.btnReiter), item, nameof(item.ReiterEnabled));
            SetupViewEnabledBinding(v.FindViewById<Button>(Resource.Id.btnDelete), item, nameof(item.DeleteEnabled));

            txt = v.FindViewById<TextView>(Resource.Id.txtThemaName);
            RemoveBindings(txt);
            SetupTextViewBinding(txt, item, nameof(item.ThemaName));
            // The value text and its icon are customized against the dialog control names of the
            // same field under "GespracheDialog"; the icon call also supplies a label key and a
            // fallback caption.
            UICustMgr.CustomizeElement(this, txt, null, null, "GespracheDialog", "_cbThema", null, true);
            UICustMgr.CustomizeElement(this, v.FindViewById(Resource.Id.imgThema), "GespracheView_Thema", "Thema:", "GespracheDialog", "lblThema", null, false);

            txt = v.FindViewById<TextView>(Resource.Id.txtEinshatzung);
            RemoveBindings(txt);
            SetupTextViewBinding(txt, item, nameof(item.EinschatzungName));
            UICustMgr.CustomizeElement(this, txt, null, null, "GespracheDialog", "_cbEinschatzung", null, true);
            UICustMgr.CustomizeElement(this, v.FindViewById(Resource.Id.imgEinschatzung), "GespracheView_Einschatzung", "Einschätzung:", "GespracheDialog", "lblEinschatzung", null, false);

            txt = v.FindViewById<TextView>(Resource.Id.txtThemaBemerkung);
            RemoveBindings(txt);
            SetupTextViewBinding(txt, item, "BO." + nameof(GespracheDefBO.ThemaBemerkung));
            UICustMgr.CustomizeElement(this, txt, null, null, "GespracheDialog", "_tbBemerkungThema", null, true);
            UICustMgr.CustomizeElement(this, v.FindViewById(Resource.Id.imgBemerkungThema), "GespracheView_BemerkungThema", "Bemerkung Thema:", "GespracheDialog", "lblBemekung", null, false);

            txt = v.FindViewById<TextView>(Resource.Id.txtDauer);
            RemoveBindings(txt);
            // A nullable duration is shown as plain digits (45 becomes "45"), and null becomes an
            // empty string, so a reused row does not show an old value.
            SetupSetterBinding(txt, item, "BO." + nameof(GespracheDefBO.Dauer), (int? dauer, TextView tv) =>
            {
                if (dauer.HasValue)
                {
                    tv.Text = dauer.Value.ToString();
                }
                else
                {
                    tv.Text = "";
                }
            });
            UICustMgr.CustomizeElement(this, txt, null, null, "GespracheDialog", "_numDauerGes", null, true);
            UICustMgr.CustomizeElement(this, v.FindViewById(Resource.Id.imgDauer), "GespracheView_Dauer", "Dauer:", "GespracheDialog", "cdotLabel7", null, false);

            txt = v.FindViewById<TextView>(Resource.Id.txtTeilnehmende);
            RemoveBindings(txt);
            SetupTextViewBinding(txt, item, "BO." + nameof(GespracheDefBO.Teilnehmende));
            UICustMgr.CustomizeElement(this, txt, null, null, "GespracheDialog", "_txtTeilnehmende", null, true);
            UICustMgr.CustomizeElement(this, v.FindViewById(Resource.Id.imgTeilnehmende), "GespracheView_Teilnehmende", "Teilnehmende:", "GespracheDialog", "cdotLabel6", null, false);

            return v;
        }

        /// <summary>
        /// Same rule as the inline left-strip setter: a null tab gives a transparent background,
        /// and any other tab gives its converted "mild" color for the current UI language.
        /// </summary>
        void ApplyReiterColorLeft(ReiterTypBO reiter, RelativeLayout ll)
        {
            if (reiter == null)
            {
                ll.SetBackgroundColor(Resources.GetColor(Resource.Color.Tranparent, null));
                return;
            }
            ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, "mild", System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
        }
        /// <summary>
        /// The body is identical to ApplyReiterColorLeft, so the right strip ends up with the same
        /// color as the left.
        /// </summary>
        void ApplyReiterColorRight(ReiterTypBO reiter, RelativeLayout ll)
        {
            if (reiter == null)
            {
                ll.SetBackgroundColor(Resources.GetColor(Resource.Color.Tranparent,null));
                return;
            }
            ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, "mild", System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
        }

    }
}
