/*
 * Exposes BelmerelApplicationBase.Current as a property, read again on every access.
 */
namespace Zendanix.Belmerel.Shared
{
    public class BelmerelApplicationSource
    {
        public BelmerelApplicationBase App
        {
            get { return BelmerelApplicationBase.Current; }
        }
    }
}
