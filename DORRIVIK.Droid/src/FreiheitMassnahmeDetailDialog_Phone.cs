/*
 * Adds nothing of its own: the phone form takes layout, bindings and behavior from
 * FreiheitMassnahmeDetailDialog unchanged.
 */
using AndroidX.Fragment.App;

namespace DORRIVIK.Droid
{
    /// <summary>
    /// Phone twin of FreiheitMassnahmeDetailDialog.
    /// </summary>
    public class FreiheitMassnahmeDetailDialog_Phone : FreiheitMassnahmeDetailDialog
    {
        public FreiheitMassnahmeDetailDialog_Phone(FragmentActivity parentActivity) : base(parentActivity)
        {
        }
    }
}
