/*
 * Subclass that adds nothing, so it behaves exactly like PlaningCustomEntryDialog.
 */
using AndroidX.Fragment.App;

namespace DORRIVIK.Droid
{
    /// <summary>
    /// Phone twin of PlaningCustomEntryDialog.
    /// </summary>
    public class PlaningCustomEntryDialog_Phone : PlaningCustomEntryDialog
    {
        public PlaningCustomEntryDialog_Phone(FragmentActivity parentActivity) : base(parentActivity)
        {
        }
    }
}
