/*
 * Derives from BewohnerBrowseDialog and adds no members, so it behaves as the base dialog does.
 */
using AndroidX.Fragment.App;

namespace DORRIVIK.Droid
{
    /// <summary>
    /// Phone twin of BewohnerBrowseDialog.
    /// </summary>
    public class BewohnerBrowseDialog_Phone : BewohnerBrowseDialog
    {
        /// <summary>
        /// Only passes the parent activity on to the base constructor.
        /// </summary>
        public BewohnerBrowseDialog_Phone(FragmentActivity parentActivity) : base(parentActivity)
        {
        }
    }
}
