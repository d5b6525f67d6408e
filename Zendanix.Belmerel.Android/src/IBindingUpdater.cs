using Android.Text;
using System;

namespace Zendanix.Belmerel.Android
{
    // <summary>
    // Provides access to a view, the data object it is bound to and the bound property path.
    // </summary>
    public interface IBindingUpdater : IDisposable
    {
        // <summary>
        // Associated View for the object
        // </summary>
        global::Android.Views.View View { get; }

        // The Data Object to which the object is bound to
        object DataObject { get; }

        // <summary>
        // The PropertyPath of a DataObject to which View is bound to
        // </summary>
        string PropertyPath { get; }
    }
}
