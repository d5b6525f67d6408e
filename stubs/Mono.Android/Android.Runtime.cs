// Stand-in for Android.Runtime of Mono.Android: the Java-object marker, JavaCast and the unhandled-exception hook.
using System;

namespace Android.Runtime
{
    public partial interface IJavaObject
    {
    }

    public static partial class Extensions
    {
        /// <summary>All stand-in objects are managed already, so the cast is a plain managed cast.</summary>
        public static TResult JavaCast<TResult>(this IJavaObject instance) where TResult : class, IJavaObject
        {
            if (instance == null)
                return null;
            var result = instance as TResult;
            if (result == null)
                throw new InvalidCastException(string.Format("{0} is not a {1}.", instance.GetType().FullName, typeof(TResult).FullName));
            return result;
        }
    }

    public static partial class AndroidEnvironment
    {
        public static event EventHandler<RaiseThrowableEventArgs> UnhandledExceptionRaiser;

        /// <summary>Host side: hands an exception that escaped the looper to the app's handler; true when handled.</summary>
        public static bool RaiseUnhandledException(Exception exception)
        {
            var args = new RaiseThrowableEventArgs(exception);
            UnhandledExceptionRaiser?.Invoke(null, args);
            return args.Handled;
        }
    }

    public partial class RaiseThrowableEventArgs : EventArgs
    {
        public RaiseThrowableEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public bool Handled { get; set; }

        public Exception Exception { get; }
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Field | AttributeTargets.Property)]
    public partial class GeneratedEnumAttribute : Attribute
    {
    }
}
