using AndroidX.Fragment.App;

namespace DORRIVIK.Droid
{
    /// <summary>
    /// Tablet twin of NumericValueDialog_Phone: the same number picker on the other device forms.
    /// </summary>
    public class NumericValueDialog : NumericValueDialog_Phone
    {
        public NumericValueDialog(FragmentActivity parentActivity) : base(parentActivity)
        {
        }
    }
}
