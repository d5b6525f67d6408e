/*
 * Adapts a .NET Action to Android's dialog cancel callback, running the action each time the
 * dialog is cancelled.
 */
using Android.Content;
using Java.Lang;
using System;

namespace Zendanix.Belmerel.Android
{
    public sealed class OnDialogCancelListener : Java.Lang.Object, IDialogInterfaceOnCancelListener
    {
        #region Fields
        private readonly Action action;
        #endregion

        #region Constructors
        public OnDialogCancelListener(Action action)
        {
            this.action = action;
        }
        #endregion

        #region IDialogInterfaceOnCancelListener
        public void OnCancel(IDialogInterface dialog)
        {
            // The dialog argument is ignored; only the stored action runs.
            action.Invoke();
        }
        #endregion
    }
}
