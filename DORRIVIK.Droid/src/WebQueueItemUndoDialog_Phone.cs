/*
 * Phone variant of the undo dialog; it adds no behaviour and hands the parent activity straight to
 * the base constructor.
 */
using AndroidX.Fragment.App;

namespace DORRIVIK.Droid
{
    /// <summary>
    /// Phone twin of WebQueueItemUndoDialog.
    /// </summary>
    public class WebQueueItemUndoDialog_Phone : WebQueueItemUndoDialog
    {
        public WebQueueItemUndoDialog_Phone(FragmentActivity parentActivity) : base(parentActivity)
        {
        }
    }
}
