/*
 * Adds no behaviour of its own; the constructor only passes the parent activity on to
 * TerminViederholungDialog.
 */
using AndroidX.Fragment.App;

namespace DORRIVIK.Droid
{
    /// <summary>
    /// Phone twin of TerminViederholungDialog.
    /// </summary>
    public class TerminViederholungDialog_Phone : TerminViederholungDialog
    {
        public TerminViederholungDialog_Phone(FragmentActivity parentActivity) : base(parentActivity)
        {
        }
    }
}
