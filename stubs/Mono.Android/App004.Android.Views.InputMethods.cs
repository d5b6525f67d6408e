// Stand-in for Mono.Android (Android.Views.InputMethods): the soft keyboard service. The stand-in shows no soft keyboard,
// so there is never one to hide.
namespace Android.Views.InputMethods
{
    public enum HideSoftInputFlags
    {
        None = 0,
        ImplicitOnly = 1,
        NotAlways = 2,
    }

    public partial class InputMethodManager : Java.Lang.Object
    {
        /// <summary>False: no soft keyboard is shown on the stand-in.</summary>
        public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, HideSoftInputFlags flags)
        {
            return false;
        }
    }
}

namespace Android.OS
{
    /// <summary>A handle the system hands out (a view's window token).</summary>
    public partial interface IBinder : Android.Runtime.IJavaObject
    {
    }
}

namespace Android.Content
{
    public abstract partial class Context
    {
        public const string InputMethodService = "input_method";
    }
}
