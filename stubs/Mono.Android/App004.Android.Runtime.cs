// Stand-in for Mono.Android (Android.Runtime.ResourceIdManager): on Android it refreshes the app's resource ids from the
// libraries; the stand-in's ids are the generated constants, so there is nothing to refresh.
namespace Android.Runtime
{
    public static partial class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }
}
