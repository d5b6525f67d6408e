/*
 * Serves as the base for the application object. One instance is published through the static
 * Current and holds the data context, known types, profiler and UI busy state. The constructor
 * captures the UI task scheduler, which OnPropertyChanged later uses to raise notifications on the
 * UI thread. DataContext and CurrentProfiler are built lazily on first read under their own locks;
 * the data context comes from the CreateApplicationDataContext factory, and Initialize and
 * Shutdown forward to it. Platform facts, log storage, translation and telemetry come from
 * abstract or virtual members that derived classes supply, and the logging methods combine them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Zendanix.Belmerel.Shared.Diagnostics;

namespace Zendanix.Belmerel.Shared
{
    public abstract class BelmerelApplicationBase : INotifyPropertyChanged
    {
        /// <summary>
        /// Set through the Current setter. LogException reads it, so it must be set before any
        /// exception is logged.
        /// </summary>
        private static BelmerelApplicationBase _current = null;
        private static object _current_lock = new object();
        private object _data_lock = new object();
        private IApplicationDataContext _data = null;
        private List<Type> _knownTypes = new List<Type>();
        protected TaskScheduler _uiTaskScheduler;
        private object _profiler_lock = new object();
        private Profiler _profiler = null;
        /// <summary>
        /// Starts unsignaled. This class only exposes it, leaving Set and Reset to derived classes
        /// and callers.
        /// </summary>
        protected ManualResetEvent _applicationAliveEvent = new ManualResetEvent(false);
        private bool _isUIBusy = false;
        private object _isUIBusy_lock = new object();
        
        /// <summary>
        /// FromCurrentSynchronizationContext throws when the constructing thread has no
        /// synchronization context. The scheduler then stays null and notifications are raised
        /// inline on whichever thread calls OnPropertyChanged. Marshalling works only if the object
        /// is constructed on the UI thread.
        /// </summary>
        protected BelmerelApplicationBase()
        {
            try
            {
                _uiTaskScheduler = TaskScheduler.FromCurrentSynchronizationContext();
            }
            catch
            {
                _uiTaskScheduler = null;
            }
        }

        public static BelmerelApplicationBase Current
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get
            {
                lock (_current_lock)
                {
                    return _current;
                }
            }
            set
            {
                lock (_current_lock)
                {
                    _current = value;
                }
            }
        }

        public IApplicationDataContext DataContext
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get
            {
                lock (_data_lock)
                {
                    // With the default factory returning null, nothing is cached. Every read then
                    // calls the factory again and raises another DataContext notification.
                    if (_data == null)
                    {
                        _data = CreateApplicationDataContext();
                        // Raised while _data_lock is held. When it runs inline, a handler that
                        // reads DataContext re-enters the lock on the same thread, which Monitor
                        // allows.
                        OnPropertyChanged("DataContext");
                    }

                    return _data;
                }
            }
            [System.Diagnostics.DebuggerStepThrough()]
            protected set
            {
                lock (_data_lock)
                {
                    if (_data != value)
                    {
                        _data = value;
                        OnPropertyChanged("DataContext");
                    }
                }
            }
        }

        public virtual IApplicationDataContext CreateApplicationDataContext()
        {
            return null;
        }

        public virtual string DataContextFilename { get { return "DataContext.xml"; } }

        public virtual void Initialize()
        {
            // The first read here creates the data context if it doesn't exist yet.
            if (this.DataContext != null)
            {
                this.DataContext.Initialize();
            }
        }

        public virtual void Shutdown()
        {
            if (this.DataContext != null)
            {
                this.DataContext.Shutdown();
            }
        }

        public abstract string ApplicationName { get; }
        public abstract Version ApplicationVersion { get; }
        public abstract string ApplicationInstalationID { get; }

        public abstract string DeviceID { get; }

        public abstract string DeviceName { get; }
        public abstract string DeviceSKU { get; }
        public abstract string ScreenInfo { get; }
        public abstract string OS { get; }
        public abstract RegionalHelper RegionalHelper { get; }
        public List<Type> KnownTypes
        {
            get { return _knownTypes; }
        }
        /// <summary>
        /// Duplicate types are ignored, so the list holds each type once.
        /// </summary>
        public void AddToKnownTypes(Type t)
        {
            if (!_knownTypes.Contains(t))
            {
                _knownTypes.Add(t);
            }
        }
        public TaskScheduler UITaskScheduler
        {
            get { return _uiTaskScheduler; }
        }

        public abstract Task<System.IO.Stream> CreateTemporaryFileStream();

        public Profiler CurrentProfiler
        {
            get
            {
                lock (_profiler_lock)
                {
                    if (_profiler == null)
                    {
                        _profiler = new Profiler();

                    }
                    return _profiler;
                }
            }
        }

        public virtual string ApplicationVersionInfo
        {
            get
            {
                return String.Format("{0}.{1}.{2}.{3}", this.ApplicationVersion.Major, this.ApplicationVersion.Minor, this.ApplicationVersion.Build, this.ApplicationVersion.Revision);
            }
        }
        
        public string IP
        {
            get
            {
                try
                {
                    var host = Dns.GetHostEntry(Dns.GetHostName());
                    // Takes the first IPv4 address of the local host, and looks for an IPv6
                    // address only when there is none. Null comes back when neither family is
                    // present or when any lookup throws.
                    string ip = host?.AddressList.FirstOrDefault(x => x.AddressFamily == AddressFamily.InterNetwork)?.ToString();
                    if(string.IsNullOrEmpty(ip))
                    {
                        host = Dns.GetHostEntry(Dns.GetHostName());
                        ip = host?.AddressList.FirstOrDefault(x => x.AddressFamily == AddressFamily.InterNetworkV6)?.ToString();
                    }
                    return ip;
                }
                catch
                {
                    return null;
                }
            }
        }

        public virtual bool IsNetworkConnected
        {
            get
            {
                return NetworkInterface.GetIsNetworkAvailable();
            }
        }

        public virtual IDictionary<string, object> Settings
        {
            get { return null; }
        }

        public ManualResetEvent ApplicationAliveEvent
        {
            get { return _applicationAliveEvent; }
        }


        public virtual bool IsDebugMode
        {
            get { return false; }
        }

        public virtual bool IsUIBusy
        {
            get
            {
                lock (this._isUIBusy_lock)
                {
                    return this._isUIBusy;
                }
            }
            set
            {
                lock (this._isUIBusy_lock)
                {
                    // The event is broadcast only on an actual change, so setting the same value
                    // twice fires once. It is fired while the lock is held.
                    if (this._isUIBusy != value)
                    {
                        this._isUIBusy = value;

                        EventBroadcaster.Current.FireEventAsync(new UIBusyEventArgs(this._isUIBusy));
                    }
                    else
                        this._isUIBusy = value;
                }
            }
        }

        /// <summary>
        /// Walks the inner-exception chain recursively, outermost first. An exception wrapping one
        /// inner exception appends two Exception/Message pairs.
        /// </summary>
        protected void CreateExceptionLog(StringBuilder sb, Exception ex)
        {
            sb.Append(string.Format("Exception: {0}" + Environment.NewLine + "Message: {1}", ex.GetType().FullName, ex.Message));
            if (ex.InnerException != null)
            {
                CreateExceptionLog(sb, ex.InnerException);
            }
        }

        public void LogException(Exception ex)
        {
            StringBuilder sb = new StringBuilder();
            
            // Goes through the static Current rather than this instance, so Current must be set.
            BelmerelApplicationBase.Current.CreateExceptionLog(sb, ex);
            string logEx = sb.ToString(); 
            // The append task isn't awaited. TrackException runs without waiting for the write,
            // and a failed write isn't observed here.
            var appendTask = AppendLogFile(logEx);
            TrackException(ex);
        }
        protected abstract Task AppendLogFile(string logMessage);

        public void LogMessage(string errorMessage)
        {
            // The "O" format gives a round-trip ISO 8601 timestamp, then a tab and the message.
            // The same formatted line is passed to TrackEvent as the event name.
            string logMessage = string.Format("[{0}]\t{1}", DateTime.Now.ToString("O"), errorMessage);
            AppendLogFile(logMessage).Sync();
            TrackEvent(logMessage);
        }

        public virtual void CopyTextToClipboard(string text)
        {
            throw new NotImplementedException("This method must be implemented in inherited class.");
        }

        public virtual bool HandleUnhandledException(System.Exception exceptionObject)
        {
            return false;
        }

        public string GetStringTranslation(string stringName, string defaultText)
        {
            string translatedText;
            // Falls back to defaultText when the hook reports no translation or returns a null or
            // empty one. For example, a hook returning true with "" still yields defaultText.
            if (!OnGetStringTranslation(stringName, out translatedText))
            {
                translatedText = defaultText;
            }
            else
            {
                if (string.IsNullOrEmpty(translatedText))
                {
                    return defaultText;
                }
                else if ((translatedText == string.Empty) && (defaultText != string.Empty))
                {
                    return defaultText;
                }
            }

            return translatedText;
        }

        protected virtual bool OnGetStringTranslation(string stringName, out string translatedText)
        {
            translatedText = null;
            return false;
        }

        /// <summary>
        /// The public tracking methods forward to protected hooks whose base versions do nothing,
        /// so tracking has no effect until a derived class overrides them.
        /// </summary>
        public void TrackEvent(string eventName, Dictionary<string, string> eventParameters = null)
        {
            OnTrackEvent(eventName, eventParameters);
        }

        protected virtual void OnTrackEvent(string eventName, Dictionary<string, string> eventParameters)
        {
        }

        public void TrackException(Exception exceptionObject, Dictionary<string, string> exceptionParameters = null, params (string contentType, string fileName)[] attachments)
        {
            OnTrackException(exceptionObject, exceptionParameters, attachments);
        }

        protected virtual void OnTrackException(Exception exception, Dictionary<string, string> exceptionParameters, params (string contentType, string fileName)[] attachments)
        {
        }


        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised directly when already on the UI scheduler, or when there is none. Otherwise it is
        /// queued there, so handlers run on the UI thread and this call returns before they run.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Outside a running task, TaskScheduler.Current is the default scheduler. A call from
            // ordinary UI-thread code therefore compares unequal and is queued as well.
            if (_uiTaskScheduler == null || _uiTaskScheduler == TaskScheduler.Current)
            {
                PropertyChangedEventArgs args = new PropertyChangedEventArgs(propertyName);
                PropertyChanged?.Invoke(this, args);
            }
            else
            {
                Task.Factory.StartNew(() =>
                {
                    PropertyChangedEventArgs args = new PropertyChangedEventArgs(propertyName);
                    PropertyChanged?.Invoke(this, args);
                }, CancellationToken.None, TaskCreationOptions.None, _uiTaskScheduler);
            }
        }
    }
}
