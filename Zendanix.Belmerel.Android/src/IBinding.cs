using System;

namespace Zendanix.Belmerel.Android
{
    // A binding of a view that can be suspended and resumed
    public interface IBinding : IDisposable
    {
        // Associated View for the binding
        global::Android.Views.View View { get; }

        /// <summary>
        /// Suspend and Resume pause and restart updates between the view and its data.
        /// </summary>
        void Suspend();

        void Resume();
    }
}
