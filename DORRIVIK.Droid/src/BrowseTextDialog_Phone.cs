using AndroidX.Fragment.App;

namespace DORRIVIK.Droid
{
    /// <summary>
    /// Phone twin of BrowseTextDialog.
    /// </summary>
    public class BrowseTextDialog_Phone : BrowseTextDialog
    {
        public BrowseTextDialog_Phone(FragmentActivity parentActivity) : base(parentActivity)
        {
        }
    }
}
