// Stand-in for Xamarin.Android.Net (the platform HTTP handler) and the Android-only part of Xamarin.Essentials
// (Platform), which the served netstandard Xamarin.Essentials lacks.
using System;

namespace Xamarin.Android.Net
{
    /// <summary>On the stand-in the platform handler is .NET's own.</summary>
    public partial class AndroidClientHandler : System.Net.Http.HttpClientHandler
    {
    }
}

namespace Xamarin.Essentials
{
    public static partial class Platform
    {
        public static global::Android.App.Application Application { get; private set; }

        public static void Init(global::Android.App.Application application)
        {
            Application = application;
        }

        /// <summary>Essentials asks for no permissions on the stand-in, so there is nothing to hand a result to.</summary>
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, global::Android.Content.PM.Permission[] grantResults)
        {
        }
    }
}
