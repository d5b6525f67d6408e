using Android.Views;
using Android.Widget;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.VL;

namespace DORRIVIK.Droid
{
    /// <summary>
    /// Common screen of the reports the server renders for the current resident (diagnoses,
    /// medication, prescriptions ...): when the loaded report was valid, a button that opens it as a
    /// PDF and one that downloads it anew. The derived fragment only picks the view logic.
    /// </summary>
    public abstract class DownloadedReportBaseFragment : EDKMFragmentBase
    {
        private static DateTimeConverter _dateTimeCnv = new DateTimeConverter();

        protected new DownloadedReportBaseVL Logic
        {
            get { return (DownloadedReportBaseVL)base.Logic; }
        }

        protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
        {
            return inflater.Inflate(Resource.Layout.DownloadedReportView, null);
        }

        protected override void OnCustomizeControls()
        {
            base.OnCustomizeControls();
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.ValidAtLabel), "DownloadedReportView_ValidAt", "Valid at:");
            UICustMgr.CustomizeElement(this, FindViewById<Button>(Resource.Id.OpenButton), "DownloadedReportView_Open", "Open");
            UICustMgr.CustomizeElement(this, FindViewById<Button>(Resource.Id.RefreshButton), "Global_Refresh", "Refresh");
        }

        protected override void OnCreateBindings()
        {
            base.OnCreateBindings();
            SetupTextViewBinding<object>(FindViewById<TextView>(Resource.Id.ValidAtText), Logic, nameof(DownloadedReportBaseVL.CurrentDataValidAt), _dateTimeCnv, "datetime");
            SetupButtonBinding(FindViewById<Button>(Resource.Id.OpenButton), Logic.OpenCommand);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.RefreshButton), Logic.RefreshCommand);
        }
    }
}
