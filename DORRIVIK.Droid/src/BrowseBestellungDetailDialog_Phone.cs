/*
 * Adds no members, so the phone variant behaves exactly like the base order dialog.
 */
using AndroidX.Fragment.App;

namespace DORRIVIK.Droid
{
    /// <summary>
    /// Phone twin of BrowseBestellungDetailDialog.
    /// </summary>
    public class BrowseBestellungDetailDialog_Phone : BrowseBestellungDetailDialog
    {
        public BrowseBestellungDetailDialog_Phone(FragmentActivity parentActivity) : base(parentActivity)
        {
        }
    }
}
