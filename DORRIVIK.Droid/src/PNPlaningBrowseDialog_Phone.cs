/*
 * Phone variant of PNPlaningBrowseDialog that adds nothing and passes the parent activity straight
 * to the base constructor.
 */
using AndroidX.Fragment.App;

namespace DORRIVIK.Droid
{
    /// <summary>
    /// Phone twin of PNPlaningBrowseDialog.
    /// </summary>
    public class PNPlaningBrowseDialog_Phone : PNPlaningBrowseDialog
    {
        public PNPlaningBrowseDialog_Phone(FragmentActivity parentActivity) : base(parentActivity)
        {
        }
    }
}
