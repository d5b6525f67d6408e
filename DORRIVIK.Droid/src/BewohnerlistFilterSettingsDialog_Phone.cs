/*
 * Adds no members, so the phone variant runs the base filter dialog unchanged.
 */
using AndroidX.Fragment.App;

namespace DORRIVIK.Droid
{
    /// <summary>
    /// Phone twin of BewohnerlistFilterSettingsDialog.
    /// </summary>
    public class BewohnerlistFilterSettingsDialog_Phone : BewohnerlistFilterSettingsDialog
    {
        public BewohnerlistFilterSettingsDialog_Phone(FragmentActivity parentActivity) : base(parentActivity)
        {
        }
    }
}
