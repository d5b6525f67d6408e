/*
 * Holds one queued HTTP request and its outcome as a row that SQLite-net can store, with a primary
 * key, an indexed state column, column length caps and ignored computed members, and that
 * DataContract serialization can carry. Each property setter returns early when the value is
 * unchanged; otherwise it stores the field and calls OnPropertyChanged, which raises the
 * property's name and then "Self" on the UI task scheduler. The enum and HttpMethod properties are
 * views over stored int and string columns, so their notifications come from the backing column
 * setters. Merge overwrites this instance from another one through those same setters, so each
 * changed value notifies.
 */
using System;
using System.Net.Http;
using System.Runtime.Serialization;
using SQLite;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Threading;
using System.Linq;

namespace DORRIVIK.Shared.WebQueue
{

    /// <summary>
    /// Only members marked [DataMember] are serialized, so Self, Method, State and OperationType
    /// travel only through their backing columns.
    /// </summary>
    [DataContract]
    public class WebQueueItem : INotifyPropertyChanged
    {
        /// <summary>
        /// Both assignments go through setters, so a fresh item already has MethodString "GET" and
        /// StateInt equal to Waiting, and each raises notifications. Every other column starts at
        /// its default: null, 0, false, or default(DateTimeOffset) for CreatedOn.
        /// </summary>
        public WebQueueItem()
        {
            Method = HttpMethod.Get;
            State = QueueItemStateEnum.Waiting;
        }

        /// <summary>
        /// [Ignore] keeps this out of the table. OnPropertyChanged raises "Self" after every
        /// change, so a binding to Self is refreshed whenever any property of the item changes.
        /// </summary>
        [Ignore]
        public WebQueueItem Self
        {
            get { return this; }
        }

        private int _ID;
        /// <summary>
        /// Marked [PrimaryKey] without [AutoIncrement], so the value set here is written as the
        /// key. Two items with the same ID, for example both left at 0, cannot both be inserted.
        /// </summary>
        [DataMember]
        [PrimaryKey]
        public int ID { 
            get { return _ID; }
            set
            {
                // This equality guard is shared by every setter below: assigning the current value
                // raises nothing. Strings compare by content, so assigning an equal but distinct
                // string instance is skipped as well.
                if (ID == value)
                    return;
                _ID = value;
                OnPropertyChanged("ID");
            }
        }

        [Ignore]
        public HttpMethod Method {
            // Looks the stored string up among seven standard methods by upper-case name. A null
            // MethodString, or any other verb such as "PATCH", yields null.
            get => new[] { HttpMethod.Get, HttpMethod.Head, HttpMethod.Options, HttpMethod.Post, HttpMethod.Put, HttpMethod.Trace, HttpMethod.Delete }.FirstOrDefault(x => x.Method.ToUpper() == MethodString);
            // The value must not be null, since its Method is read. Storing upper case makes "get"
            // and "GET" the same column value and lets the getter match it.
            set => MethodString = value.Method.ToUpper();
        }

        private string _methodString;
        [DataMember]
        [MaxLength(10)]
        public string MethodString {
            get { return _methodString; }
            set
            {
                if (MethodString == value)
                    return;
                _methodString = value;
                OnPropertyChanged("MethodString");
                // Method is computed from this column, so its listeners are told as well.
                OnPropertyChanged("Method");
            }
        }

        private string _path;
        [DataMember]
        [MaxLength(1000)]
        public string Path { 
            get { return _path; }
            set
            {
                if (Path == value)
                    return;
                _path = value;
                OnPropertyChanged("Path");
            }
        }

        private string _query;
        [DataMember]
        [MaxLength(1000)]
        public string Query
        {
            get { return _query; }
            set
            {
                if (Query == value)
                    return;
                _query = value;
                OnPropertyChanged("Query");
            }
        }

        private int _apiLevel;
        [DataMember]
        public int ApiLevel
        {
            get { return _apiLevel; }
            set
            {
                if (ApiLevel == value)
                    return;
                _apiLevel = value;
                OnPropertyChanged("ApiLevel");
            }
        }

        private DateTimeOffset? _modifiedSince;
        [DataMember]
        public DateTimeOffset? ModifiedSince { 
            get { return _modifiedSince; }
            set
            {
                // DateTimeOffset equality compares the UTC instant, here and in the other
                // DateTimeOffset setters. Replacing 10:00 +01:00 with 09:00 +00:00 therefore
                // counts as unchanged, and the stored offset stays +01:00.
                if (ModifiedSince == value)
                    return;
                _modifiedSince = value;
                OnPropertyChanged("ModifiedSince");
            }
        }

        private string _language;
        [DataMember]
        [MaxLength(20)]
        public string Language {
            get { return _language; }
            set
            {
                if (Language == value)
                    return;
                _language = value;
                OnPropertyChanged("Language");
            }
        }

        private int _prio;
        [DataMember]
        public int Prio { 
            get { return _prio; }
            set
            {
                if (Prio == value)
                    return;
                _prio = value;
                OnPropertyChanged("Prio");
            }
        }

        private string _username;
        [DataMember]
        [MaxLength(250)]
        public string Username {
            get { return _username; }
            set
            {
                if (Username == value)
                    return;
                _username = value;
                OnPropertyChanged("Username");
            }
        }

        private string _password;
        [DataMember]
        [MaxLength(20)]
        public string Password {
            get { return _password; }
            set
            {
                if (Password == value)
                    return;
                _password = value;
                OnPropertyChanged("Password");
            }
        }

        private string _resultTypeName;
        [DataMember]
        [MaxLength(1000)]
        public string ResultTypeName {
            get { return _resultTypeName; }
            set
            {
                if (ResultTypeName == value)
                    return;
                _resultTypeName = value;
                OnPropertyChanged("ResultTypeName");
            }
        }

        private bool _resultIsList;
        [DataMember]
        public bool ResultIsList {
            get { return _resultIsList; }
            set
            {
                if (ResultIsList == value)
                    return;
                _resultIsList = value;
                OnPropertyChanged("ResultIsList");
            }
        }

        /// <summary>
        /// This one is not nullable, so an item holds default(DateTimeOffset) until something sets
        /// it.
        /// </summary>
        private DateTimeOffset _createdOn;
        [DataMember]
        public DateTimeOffset CreatedOn {
            get { return _createdOn; }
            set
            {
                if (CreatedOn == value)
                    return;
                _createdOn = value;
                OnPropertyChanged("CreatedOn");
            }
        }

        private DateTimeOffset? _firstTry;
        [DataMember]
        public DateTimeOffset? FirstTry { 
            get { return _firstTry; }
            set
            {
                if (FirstTry == value)
                    return;
                _firstTry = value;
                OnPropertyChanged("FirstTry");
            }
        }

        private DateTimeOffset? _lastTry;
        [DataMember]
        public DateTimeOffset? LastTry
        {
            get { return _lastTry; }
            set
            {
                if (LastTry == value)
                    return;
                _lastTry = value;
                OnPropertyChanged("LastTry");
            }
        }

        private DateTimeOffset? _done;
        [DataMember]
        public DateTimeOffset? Done {
            get { return _done; }
            set
            {
                if (Done == value)
                    return;
                _done = value;
                OnPropertyChanged("Done");
            }
        }

        private DateTimeOffset? _failed;
        [DataMember]
        public DateTimeOffset? Failed {
            get { return _failed; }
            set
            {
                if (Failed == value)
                    return;
                _failed = value;
                OnPropertyChanged("Failed");
            }
        }

        private double? _requestDuration;
        [DataMember]
        public double? RequestDuration {
            get { return _requestDuration; }
            set
            {
                // Nullable doubles compare with ==, and NaN never equals itself. Assigning NaN
                // therefore raises notifications every time, here and in CycleDuration.
                if (RequestDuration == value)
                    return;
                _requestDuration = value;
                OnPropertyChanged("RequestDuration");
            }
        }

        private double? _cycleDuration;
        [DataMember]
        public double? CycleDuration
        {
            get { return _cycleDuration; }
            set
            {
                if (CycleDuration == value)
                    return;
                _cycleDuration = value;
                OnPropertyChanged("CycleDuration");
            }
        }

        private int _retryCount;
        [DataMember]
        public int RetryCount {
            get { return _retryCount; }
            set
            {
                if (RetryCount == value)
                    return;
                _retryCount = value;
                OnPropertyChanged("RetryCount");
            }
        }

        private int _stateInt;
        [DataMember]
        [Indexed]
        public int StateInt {
            get { return _stateInt; }
            set
            {
                if (StateInt == value)
                    return;
                _stateInt = value;
                OnPropertyChanged("StateInt");
                // State is a cast of this column, so both names are raised.
                OnPropertyChanged("State");
            }
        }

        [Ignore]
        public QueueItemStateEnum State { get => (QueueItemStateEnum)StateInt; set => StateInt = (int)value; }

        private int _operationTypeInt;
        [DataMember]
        public int OperationTypeInt {
            get { return _operationTypeInt; }
            set
            {
                if (OperationTypeInt == value)
                    return;
                _operationTypeInt = value;
                OnPropertyChanged("OperationTypeInt");
                OnPropertyChanged("OperationType");
            }
        }

        [Ignore]
        public OperationTypeEnum OperationType { get => (OperationTypeEnum)OperationTypeInt; set => OperationTypeInt = (int)value; }

        private int? _response;
        [DataMember]
        public int? Response {
            get { return _response; }
            set
            {
                if (Response == value)
                    return;
                _response = value;
                OnPropertyChanged("Response");
            }
        }

        private string _log;
        [DataMember]
        [MaxLength(2000)]
        public string Log {
            get { return _log; }
            set
            {
                if (Log == value)
                    return;
                _log = value;
                OnPropertyChanged("Log");
            }
        }

        private string _content;
        [DataMember]
        [MaxLength(50000000)]
        public string Content {
            get { return _content; }
            set
            {
                // Strings of equal length are compared character by character. A large payload
                // assigned again can therefore be scanned in full before the setter decides it is
                // unchanged; the same holds for ContentForUndo.
                if (Content == value)
                    return;
                _content = value;
                OnPropertyChanged("Content");
            }
        }

        private string _contentForUndo;
        [DataMember]
        [MaxLength(50000000)]
        public string ContentForUndo
        {
            get { return _contentForUndo; }
            set
            {
                if (ContentForUndo == value)
                    return;
                _contentForUndo = value;
                OnPropertyChanged("ContentForUndo");
            }
        }

        private int _requestSize;
        [DataMember]
        public int RequestSize {
            get { return _requestSize; }
            set
            {
                if (RequestSize == value)
                    return;
                _requestSize = value;
                OnPropertyChanged("RequestSize");
            }
        }

        private int _responseSize;
        [DataMember]
        public int ResponseSize {
            get { return _responseSize; }
            set
            {
                if (ResponseSize == value)
                    return;
                _responseSize = value;
                OnPropertyChanged("ResponseSize");
            }
        }

        private int _responseItemCount;
        [DataMember]
        public int ResponseItemCount {
            get { return _responseItemCount; }
            set
            {
                if (ResponseItemCount == value)
                    return;
                _responseItemCount = value;
                OnPropertyChanged("ResponseItemCount");
            }
        }

        private bool _mustBeDone;
        [DataMember]
        public bool MustBeDone
        {
            get { return _mustBeDone; }
            set
            {
                if (MustBeDone == value)
                    return;
                _mustBeDone = value;
                OnPropertyChanged("MustBeDone");
            }
        }

        private int? _predecessor;
        [DataMember]
        public int? Predecessor
        {
            get { return _predecessor; }
            set
            {
                if (Predecessor == value)
                    return;
                _predecessor = value;
                OnPropertyChanged("Predecessor");
            }
        }

        private Guid? _contentGlobalID;
        [DataMember]
        public Guid? ContentGlobalID
        {
            get { return _contentGlobalID; }
            set
            {
                if (ContentGlobalID == value)
                    return;
                _contentGlobalID = value;
                OnPropertyChanged("ContentGlobalID");
            }
        }

        public Guid? _serialGroupID;
        [DataMember]
        public Guid? SerialGroupID
        {
            get { return _serialGroupID; }
            set
            {
                if (SerialGroupID == value)
                    return;
                _serialGroupID = value;
                OnPropertyChanged("SerialGroupID");
            }
        }

        private bool _postponeOnFailure;
        [DataMember]
        public bool PostponeOnFailure
        {
            get { return _postponeOnFailure; }
            set
            {
                if (PostponeOnFailure == value)
                    return;
                _postponeOnFailure = value;
                OnPropertyChanged("PostponeOnFailure");
            }
        }

        /// <summary>
        /// Copies the other item's values onto this one through the setters, so only values that
        /// differ raise notifications on this instance. ID is copied too, so this instance then
        /// stands for the same row. ApiLevel and PostponeOnFailure are not copied and keep this
        /// item's values, and itemtomerge must not be null.
        /// </summary>
        public void Merge(WebQueueItem itemtomerge)
        {
            ID = itemtomerge.ID;
            // The copy goes through Method, so the source's MethodString must be one of the seven
            // verbs the getter knows. Otherwise its Method reads as null, and the setter throws
            // NullReferenceException.
            Method = itemtomerge.Method;
            Path = itemtomerge.Path;
            Query = itemtomerge.Query;
            ModifiedSince = itemtomerge.ModifiedSince;
            Language = itemtomerge.Language;
            Prio = itemtomerge.Prio;
            Username = itemtomerge.Username;
            Password = itemtomerge.Password;
            ResultTypeName = itemtomerge.ResultTypeName;
            ResultIsList = itemtomerge.ResultIsList;
            CreatedOn = itemtomerge.CreatedOn;
            FirstTry = itemtomerge.FirstTry;
            LastTry = itemtomerge.LastTry;
            Done = itemtomerge.Done;
            Failed = itemtomerge.Failed;
            RequestDuration = itemtomerge.RequestDuration;
            CycleDuration = itemtomerge.CycleDuration;
            RetryCount = itemtomerge.RetryCount;
            // Copying State writes StateInt, and the two casts keep even undefined numbers
            // unchanged.
            State = itemtomerge.State;
            Response = itemtomerge.Response;
            // As with State, this copies the int column through the enum cast.
            OperationType = itemtomerge.OperationType;
            Log = itemtomerge.Log;
            Content = itemtomerge.Content;
            ContentForUndo = itemtomerge.ContentForUndo;
            RequestSize = itemtomerge.RequestSize;
            ResponseSize = itemtomerge.ResponseSize;
            ResponseItemCount = itemtomerge.ResponseItemCount;
            MustBeDone = itemtomerge.MustBeDone;
            Predecessor = itemtomerge.Predecessor;
            ContentGlobalID = itemtomerge.ContentGlobalID;
            SerialGroupID = itemtomerge.SerialGroupID;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            // This args object is used on both paths, while each "Self" raise builds its own.
            var args = new PropertyChangedEventArgs(propertyName);
            // TaskScheduler.Current is the scheduler of the task now running, or
            // TaskScheduler.Default outside any task. Code on the UI thread that is not inside a
            // task scheduled on UITaskScheduler therefore takes the queued branch too.
            if (DORRIVIKApplicationSource.Application.UITaskScheduler == TaskScheduler.Current)
            {
                // On the synchronous path, handlers run before the setter returns, first for the
                // named property and then for Self. A MethodString change thus raises four events
                // in order: MethodString, Self, Method, Self.
                PropertyChanged?.Invoke(this, args);
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Self"));
            }
            else
            {
                // On the queued path, the setter returns at once and handlers run later on the UI
                // scheduler. They read whatever the property holds by then, and PropertyChanged is
                // read when the task runs, not when it was queued. With CancellationToken.None, a
                // queued raise cannot be cancelled.
                Task.Factory.StartNew(() =>
                {
                    PropertyChanged?.Invoke(this, args);
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Self"));
                },
                    CancellationToken.None,
                    TaskCreationOptions.None,
                    DORRIVIKApplicationSource.Application.UITaskScheduler);
            }
        }
    }

}
