/*
 * Base for bindings that tie a view to data. Dispose runs the overridable OnDispose, which by
 * default invokes the optional dispose callback. Suspend and Resume toggle a protected flag under
 * a lock so that subclasses can consult it.
 */
using System;
using Android.Views;

namespace Zendanix.Belmerel.Android
{
    public abstract class BindingBase : IDisposable, IBinding
    {
        protected object _suspended_lock = new object();

        protected Action _disposeCallback;

        protected bool _suspended;

        public abstract View View { get; }

        public void Dispose()
        {
            this.OnDispose();
        }

        protected virtual void OnDispose()
        {
            if (this._disposeCallback != null)
            {
                this._disposeCallback();
            }
        }

        public virtual void Suspend()
        {
            lock (_suspended_lock)
            {
                _suspended = true;
            }
        }

        /// <summary>
        /// Resumes the binding.
        /// </summary>
        public virtual void Resume()
        {
            lock (_suspended_lock)
            {
                _suspended = false;
            }
        }
    }
}
