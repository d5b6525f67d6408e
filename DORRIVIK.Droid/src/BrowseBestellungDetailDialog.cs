/*
 * Collects supplier, quantity and remark for an order held in a BrowseBestellungDetailArgs
 * request. OnCreate presets Cancel. OnCreateBindings copies the supplier into LieferantID, which
 * the spinner binds to, and puts the quantity and remark into two edit texts. OkButton_Click
 * parses the quantity and writes all three values back, while Cancel writes nothing.
 */
using System;
using System.Globalization;
using Android.OS;
using Android.Widget;
using AndroidX.Fragment.App;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;

namespace DORRIVIK.Droid
{
    /// <summary>
    /// Order of a medication: supplier, quantity and remark. Ok writes them back to the request; a
    /// quantity that does not parse is written as null, and the caller then orders nothing.
    /// </summary>
    public class BrowseBestellungDetailDialog : EDKMDialogBase<BrowseBestellungDetailArgs>
    {
        public BrowseBestellungDetailDialog(FragmentActivity parentActivity) : base(parentActivity)
        {
        }

        protected override int ContentViewID => Resource.Layout.BrowseBestellungDetailDialog;

        /// <summary>
        /// Target of the supplier spinner.
        /// </summary>
        public int? LieferantID { get; set; }

        /// <summary>
        /// Holds the quantity as text; it is parsed only on Ok.
        /// </summary>
        private EditText _menge;
        private EditText _bemerkung;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            DataContext.Result = DialogResultEnum.Cancel;
        }

        protected override void OnCustomizeControls()
        {
            base.OnCustomizeControls();
            UICustMgr.CustomizeElement(Activity, FindViewById<TextView>(Resource.Id.titleTextView), "BestellungDetailDialog_Caption", "Order");
            UICustMgr.CustomizeElement(Activity, FindViewById<TextView>(Resource.Id.lieferantLabel), "BestellungDetailDialog_Lieferant", "Supplier:");
            UICustMgr.CustomizeElement(Activity, FindViewById<TextView>(Resource.Id.mengeLabel), "BestellungDetailDialog_Menge", "Quantity:");
            UICustMgr.CustomizeElement(Activity, FindViewById<TextView>(Resource.Id.bemerkungLabel), "BestellungDetailDialog_Bemerkung", "Remark:");
            UICustMgr.CustomizeElement(Activity, FindViewById<Button>(Resource.Id.okButton), "Global_Ok", "Ok");
            UICustMgr.CustomizeElement(Activity, FindViewById<Button>(Resource.Id.cancelButton), "Global_Cancel", "Cancel");
            SetupNumericValueBrowser(_menge, 0, 9999, 1, 2, "BestellungDetailDialog_Menge", "Quantity");
        }

        protected override void OnCreateBindings()
        {
            base.OnCreateBindings();

            LieferantID = DataContext.Data.LieferantID;
            // The supplier spinner lists only the active entries of the Lieferant look-up cache.
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.lieferantSpinner),
                EDKMApplication.Current.GetLookUpItemCache(LookUpTypeEnum.Lieferant).ActiveItems, this, nameof(LieferantID), true);
            _menge = FindViewById<EditText>(Resource.Id.mengeEdit);
            // A null quantity shows as an empty field. Otherwise decimal.ToString uses the current
            // culture, the same culture OkButton_Click uses to parse it back.
            _menge.Text = DataContext.Data.Menge?.ToString();
            _bemerkung = FindViewById<EditText>(Resource.Id.bemerkungEdit);
            _bemerkung.Text = DataContext.Data.Bemerkung;
            FindViewById<Button>(Resource.Id.okButton).Click += OkButton_Click;
            FindViewById<Button>(Resource.Id.cancelButton).Click += CancelButton_Click;
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            DataContext.Data.LieferantID = LieferantID;
            // NumberStyles.Number allows surrounding white space, a sign, thousands separators and
            // a decimal point, but no currency symbol or exponent. Under a German culture
            // "1.234,5" gives 1234.5, while an empty field or "abc" gives null.
            DataContext.Data.Menge = decimal.TryParse(_menge.Text, NumberStyles.Number, CultureInfo.CurrentCulture, out decimal menge) ? menge : (decimal?)null;
            DataContext.Data.Bemerkung = _bemerkung.Text;
            DataContext.Result = DialogResultEnum.Ok;
            Dismiss();
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            DataContext.Result = DialogResultEnum.Cancel;
            Dismiss();
        }
    }
}
