using AndroidX.Fragment.App;

namespace DORRIVIK.Droid
{
    /// <summary>
    /// Phone twin of BrowseActionDialog: the same action grid on the phone.
    /// </summary>
    public class BrowseActionDialog_Phone : BrowseActionDialog
    {
        public BrowseActionDialog_Phone(FragmentActivity parentActivity) : base(parentActivity)
        {
        }
    }
}
