/*
 * Base for handlers that are identified by an ID and receive activity results; the default
 * implementation ignores them.
 */
using Android.App;
using Android.Content;
using Zendanix.Belmerel.Shared;

namespace Zendanix.Belmerel.Android
{
    public abstract class ActivityResultHandlerBase
    {
        public virtual int ID { get; }

        public virtual void HandleActivityResult(int requestcode, Result resultcode, Intent data)
        {
        }
    }
}
