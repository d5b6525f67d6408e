using AndroidX.Fragment.App;

namespace DORRIVIK.Droid
{
    /// <summary>
    /// Phone twin of WebQueueDialog.
    /// </summary>
    public class WebQueueDialog_Phone : WebQueueDialog
    {
        public WebQueueDialog_Phone(FragmentActivity parentActivity) : base(parentActivity)
        {
        }
    }
}
