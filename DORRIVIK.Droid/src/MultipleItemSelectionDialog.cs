using AndroidX.Fragment.App;

namespace DORRIVIK.Droid
{
    /// <summary>
    /// Tablet twin of MultipleItemSelectionDialog_Phone: the same switch list on the other device forms.
    /// </summary>
    public class MultipleItemSelectionDialog : MultipleItemSelectionDialog_Phone
    {
        public MultipleItemSelectionDialog(FragmentActivity parentActivity) : base(parentActivity)
        {
        }
    }
}
