/*
 * Runs a persistent, prioritized queue of HTTP requests against the backend. Callers add items
 * through EnqueueItem, which merges repeated GETs, chains dependent writes through Predecessor
 * links and stores important items in the SQLite queue table. Worker tasks started by Start wake
 * on their AutoResetEvent, claim the best Waiting item of their kind by setting it to Processing
 * under WebQueueLock, send it, and hand the deserialized reply to the handler registered for the
 * item's OperationType inside a transaction on the main database. The status code decides whether
 * an item becomes Done, Rejected or Failed, or is retried through FinishItemWithFailure, and
 * finishing an item releases its Postponed followers. Queue changes only raise a flag, which a
 * separate task turns into at most one broadcast event every two seconds; where the code holds
 * both WebQueueLock and DBQueueLock, WebQueueLock is taken first.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Shared.REST;
using Newtonsoft.Json;

using SQLite;

using DORRIVIK.Shared.Backend;
using DORRIVIK.Shared.Backend.RR;

namespace DORRIVIK.Shared.WebQueue
{
    /// <summary>
    /// There is one shared instance, reached through Current, and it owns the worker tasks and the
    /// handler table. The queue list and its locks live on DORRIVIKApplicationSource.Application,
    /// so any code that touches WebQueue must also take WebQueueLock.
    /// </summary>
    public class WebQueueProcessor
    {
        /// <summary>
        /// Created lazily on first access under _current_lock, so callers that arrive at the same
        /// moment get the same instance. Getting the instance does not start anything; workers run
        /// only after a caller calls Start.
        /// </summary>
        public static WebQueueProcessor Current
        {
            get
            {
                lock (_current_lock)
                {
                    if (_current == null)
                    {
                        _current = new WebQueueProcessor();
                    }
                    return _current;
                }
            }
        }

        /// <summary>
        /// Counts items still to be served, that is Waiting or Processing. Postponed, Failed and
        /// Rejected items are left out. Returns 0 in design mode without touching the application
        /// queue.
        /// </summary>
        public int Length
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                {
                    return 0;
                }
                lock (DORRIVIKApplicationSource.Application.WebQueueLock)
                {
                    return DORRIVIKApplicationSource.Application.WebQueue.Where(x => x.StateInt == (int)QueueItemStateEnum.Waiting || x.StateInt == (int)QueueItemStateEnum.Processing).Count();
                }
            }
        }

        /// <summary>
        /// Counts Failed items. These are items that ran out of retries in FinishItemWithFailure or
        /// got a 400 reply to a GET.
        /// </summary>
        public int FailedCount
        {
            get
            {
                lock (DORRIVIKApplicationSource.Application.WebQueueLock)
                {
                    return DORRIVIKApplicationSource.Application.WebQueue.Where(x => x.StateInt == (int)QueueItemStateEnum.Failed).Count();
                }
            }
        }

        /// <summary>
        /// Counts Rejected items. These come from 409 and 400 replies to writes, and from
        /// RejectFollowingItems passing the rejection on to their followers.
        /// </summary>
        public int ConflictedCount
        {
            get
            {
                lock (DORRIVIKApplicationSource.Application.WebQueueLock)
                {
                    return DORRIVIKApplicationSource.Application.WebQueue.Where(x => x.StateInt == (int)QueueItemStateEnum.Rejected).Count();
                }
            }
        }


        /// <summary>
        /// Seconds that must pass after an item's last failure before a worker sends it again. The
        /// worker sleeps for the remainder, so an item that failed 3 seconds ago waits 7 more.
        /// </summary>
        public static readonly int MinRetryDelay = 10;
        /// <summary>
        /// Once RetryCount reaches this value in FinishItemWithFailure, an item stops going back to
        /// Waiting and becomes Failed. GETs with MustBeDone are exempt, and an item flagged to
        /// postpone becomes Postponed instead.
        /// </summary>
        public static readonly int MaxRetryCount = 5;
        /// <summary>
        /// CleanupQueue drops GETs, and POSTs to /ErrorLogs, whose RetryCount is above this value.
        /// </summary>
        public static readonly int MaxRetryCountSuper = 7;
        /// <summary>
        /// Upper bound for the Prio increase made on each failure. Workers sort by Prio ascending,
        /// so a larger value means served later: a failing item at Prio 4 moves to 5 and then stays
        /// at 5.
        /// </summary>
        public static readonly int MaxQueuePriority = 5;

        /// <summary>
        /// EnqueueItem uses this when no minage is given. A GET that finished less than one minute
        /// ago answers a repeated request instead of a new item being queued.
        /// </summary>
        public static TimeSpan DefaultMinAge = new TimeSpan(0, 1, 0);



        public const string NewContentCreated = "NewContentCreated";

        /// <summary>
        /// Raised by EnqueueItem after the new item is in the list and persisted, outside
        /// WebQueueLock. It is not raised when an existing GET is reused.
        /// </summary>
        public event EventHandler<WebQueueItem> NewItemEnqueued;

        /// <summary>
        /// Holds the state of one worker. Start creates one per task and passes it as the task
        /// state, and Kick and EnqueueItem reach the worker through its NextTurn event.
        /// </summary>
        private class WorkerContext
        {
            public WorkerContext(string name, WorkerTypeEnum workertype)
            {
                Name = name;
                // Starts unsignaled. An AutoResetEvent that is Set while nobody waits stays
                // signaled until one WaitOne consumes it, so a wake-up sent just before the worker
                // starts waiting is not lost.
                NextTurn = new AutoResetEvent(false);
                WorkerType = workertype;
            }

            public string Name { get; }
            public AutoResetEvent NextTurn { get; }
            public WorkerTypeEnum WorkerType { get; }
            /// <summary>
            /// Kept so that Stop can wait for every worker task to finish.
            /// </summary>
            public Task Task { get; set; }
        }

        /// <summary>
        /// Decides which items a worker picks in Worker. Reader takes GETs, Writer takes POST, PUT
        /// and DELETE to paths not ending in /OfflineData, and OfflineWriter takes those ending in
        /// /OfflineData and uses a five-minute client timeout.
        /// </summary>
        private enum WorkerTypeEnum
        {
            Reader,
            Writer,
            OfflineWriter
        }

        private Task _notificationTask;
        /// <summary>
        /// Created by Start, then disposed and set to null by Stop. Workers, the notification task
        /// and PostponeItemAsync's polling all read its token, so they depend on a started
        /// processor.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// Set by NotifyQueueChanged and cleared by NotificationWorker under
        /// _notificationrequested_lock. Several changes within one interval collapse into one
        /// event.
        /// </summary>
        private bool _notificationRequested;
        /// <summary>
        /// True only while Stop is running. Start refuses to begin while it is set.
        /// </summary>
        private bool _stopping;
        /// <summary>
        /// While true, workers block on NextTurn at the top of each loop and EnqueueItem does not
        /// wake them. Kick clears it.
        /// </summary>
        private bool _paused;
        /// <summary>
        /// Backing field of JustInsertMode, read by EnqueueItem when deciding whether to merge
        /// GETs.
        /// </summary>
        private bool _justInsertMode;





        /// <summary>
        /// Returns false if workers already exist or a Stop is in progress. Otherwise it starts two
        /// readers (two more on Android and iOS), two writers, two offline writers and the
        /// notification task, all on one new CancellationTokenSource. LongRunning asks the default
        /// scheduler for dedicated threads, since workers block in WaitOne.
        /// </summary>
        public bool Start()
        {
            lock (_workercontexts)
            {
                if (_workercontexts.Count > 0 || _stopping)
                {
                    return false;
                }
            }
            // A fresh source is needed for each start, because Stop disposes the previous one.
            _cancellationTokenSource = new CancellationTokenSource();

            var w = new WorkerContext("R1", WorkerTypeEnum.Reader);
            _workercontexts.Add(w);
            w.Task = Task.Factory.StartNew(Worker, w, _cancellationTokenSource.Token, TaskCreationOptions.LongRunning, TaskScheduler.Default);

            w = new WorkerContext("R2", WorkerTypeEnum.Reader);
            _workercontexts.Add(w);
            w.Task = Task.Factory.StartNew(Worker, w, _cancellationTokenSource.Token, TaskCreationOptions.LongRunning, TaskScheduler.Default);

            // Mobile platforms get four reader tasks instead of two, so more GETs run in parallel
            // there.
            DevicePlatformEnum p = DORRIVIKApplicationSource.Application.CurrentDevicePlatform;
            if (p == DevicePlatformEnum.Android || p == DevicePlatformEnum.iOS)
            {
                w = new WorkerContext("R3", WorkerTypeEnum.Reader);
                _workercontexts.Add(w);
                w.Task = Task.Factory.StartNew(Worker, w, _cancellationTokenSource.Token, TaskCreationOptions.LongRunning, TaskScheduler.Default);

                w = new WorkerContext("R4", WorkerTypeEnum.Reader);
                _workercontexts.Add(w);
                w.Task = Task.Factory.StartNew(Worker, w, _cancellationTokenSource.Token, TaskCreationOptions.LongRunning, TaskScheduler.Default);
            }



            w = new WorkerContext("W1", WorkerTypeEnum.Writer);
            _workercontexts.Add(w);
            w.Task = Task.Factory.StartNew(Worker, w, _cancellationTokenSource.Token, TaskCreationOptions.LongRunning, TaskScheduler.Default);

            w = new WorkerContext("W2", WorkerTypeEnum.Writer);
            _workercontexts.Add(w);
            w.Task = Task.Factory.StartNew(Worker, w, _cancellationTokenSource.Token, TaskCreationOptions.LongRunning, TaskScheduler.Default);

            w = new WorkerContext("OW1", WorkerTypeEnum.OfflineWriter);
            _workercontexts.Add(w);
            w.Task = Task.Factory.StartNew(Worker, w, _cancellationTokenSource.Token, TaskCreationOptions.LongRunning, TaskScheduler.Default);

            w = new WorkerContext("OW2", WorkerTypeEnum.OfflineWriter);
            _workercontexts.Add(w);
            w.Task = Task.Factory.StartNew(Worker, w, _cancellationTokenSource.Token, TaskCreationOptions.LongRunning, TaskScheduler.Default);

            // Reset before the notification task starts, so it fires only for changes made after
            // this start.
            _notificationRequested = false;
            _notificationTask = Task.Factory.StartNew(NotificationWorker, null, _cancellationTokenSource.Token, TaskCreationOptions.LongRunning, TaskScheduler.Default);

            return true;
        }

        /// <summary>
        /// Marks the processor as stopping and cancels the token. It then awaits every worker and
        /// the notification task before disposing the token source and clearing the worker list,
        /// after which Start can run again.
        /// </summary>
        public async Task Stop()
        {
            lock (_workercontexts)
            {
                _stopping = true;
            }
            _cancellationTokenSource.Cancel();

            // Wakes workers blocked in WaitOne so they see the cancellation and return; without
            // this, WhenAll would not complete for idle or paused workers. Kick also clears the
            // pause flag.
            Kick();
            await Task.WhenAll(new List<Task>(_workercontexts.Select(x => x.Task)) { _notificationTask });
            _cancellationTokenSource.Dispose();
            _cancellationTokenSource = null;

            lock (_workercontexts)
            {
                _workercontexts.Clear();
                _stopping = false;
            }
        }

        /// <summary>
        /// Only sets the flag. A worker already sending a request finishes it, and each worker then
        /// blocks at the start of its next loop until Kick is called.
        /// </summary>
        public void Pause()
        {
            lock (_paused_lock)
            {
                _paused = true;
            }
        }

        /// <summary>
        /// Clears the pause and signals every worker's NextTurn. An idle worker wakes from WaitOne;
        /// a busy worker finds its event already set and skips its next wait once. Called after
        /// items finish, when an item is resumed, and by Stop.
        /// </summary>
        public void Kick()
        {
            lock (_paused_lock)
            {
                _paused = false;
            }
            foreach (WorkerContext w in _workercontexts)
            {
                w.NextTurn.Set();
            }
        }



        /// <summary>
        /// Lists Waiting and Postponed writes in ID order. Processing items are left out, as are
        /// items whose path ends in /offlinedata in any letter case. The path filter runs lazily
        /// over a copy made under the lock, so enumerating the result later needs no lock.
        /// </summary>
        public IEnumerable<WebQueueItem> GetPendingWrites()
        {
            List<WebQueueItem> items;

            lock (DORRIVIKApplicationSource.Application.WebQueueLock)
            {
                items = DORRIVIKApplicationSource.Application.WebQueue.Where(x => (x.StateInt == (int)QueueItemStateEnum.Waiting || x.StateInt == (int)QueueItemStateEnum.Postponed) && (x.MethodString.ToUpper() == "POST" || x.MethodString.ToUpper() == "PUT" || x.MethodString.ToUpper() == "DELETE")).OrderBy(x => x.ID).ToList();
            }
            return items.Where(x => (!x.Path.ToLower().EndsWith("/offlinedata")));
        }

        /// <summary>
        /// Returns the earliest FirstTry among Waiting, Postponed and Processing items, or null
        /// when none of them has been tried yet. Items never sent have a null FirstTry and are
        /// skipped.
        /// </summary>
        public DateTimeOffset? GetPendingItemsMaxRequestDate()
        {
            lock (DORRIVIKApplicationSource.Application.WebQueueLock)
            {
                var q = DORRIVIKApplicationSource.Application.WebQueue.Where(x => x.StateInt == (int)QueueItemStateEnum.Waiting || x.StateInt == (int)QueueItemStateEnum.Postponed || x.StateInt == (int)QueueItemStateEnum.Processing).OrderBy(x => x.ID).Where(x => x.FirstTry != null).Select(x => x.FirstTry.Value);
                if (q.Any())
                {
                    return q.Min();
                }
            }
            return null;
        }



        /// <summary>
        /// When true, EnqueueItem skips the search for a matching GET. Every call then adds a new
        /// item, even if the same request is already queued or was just done.
        /// </summary>
        public bool JustInsertMode
        {
            get
            {
                return _justInsertMode;
            }
            set
            {
                _justInsertMode = value;
            }
        }



        /// <summary>
        /// Every 2000 ms, checks whether NotifyQueueChanged asked for a notification and, if so,
        /// fires one WebQueueChangedEventArgs on the UI task scheduler. This limits UI updates when
        /// workers change the queue many times a second. The loop ends when the token is cancelled.
        /// </summary>
        private void NotificationWorker(object state)
        {
            int interval = 2000;
            while (true)
            {
                if (_cancellationTokenSource.Token.IsCancellationRequested)
                {
                    return;
                }
                Task.Delay(interval, _cancellationTokenSource.Token).Sync();

                lock (_notificationrequested_lock)
                {
                    if (_notificationRequested)
                    {
                        // The flag is cleared before firing. Any change after this point sets it
                        // again and leads to another event in the next interval.
                        _notificationRequested = false;
                        EventBroadcaster.Current.FireEventAsync(new WebQueueChangedEventArgs(), BelmerelApplicationBase.Current.UITaskScheduler);
                    }
                }
            }
        }

        /// <summary>
        /// Updates the credentials.
        /// All requests created to this server will have the current credentials.
        /// </summary>
        public void UpdateCredentials(UserBO user)
        {
            // Re-encrypts the new password and writes it into every unfinished item of that user
            // whose stored value differs, so later retries of those items use the current
            // credentials. This holds WebQueueLock while walking the queue.
            string cryptedpwd;
            lock (DORRIVIKApplicationSource.Application.WebQueueLock)
            {
                cryptedpwd = Crypt.EncryptString(user.BO.Password);
                // Items are matched by Username against user.BO.Kuerzel. Done items are skipped,
                // since they are not sent again.
                foreach (WebQueueItem webitem in DORRIVIKApplicationSource.Application.WebQueue.Where(x => x.StateInt != (int)QueueItemStateEnum.Done && x.Username == user.BO.Kuerzel && (x.Password != cryptedpwd)))
                {
                    webitem.Password = cryptedpwd;
                    // The stored row is rewritten only for writes and MustBeDone GETs. Other GETs
                    // get the new password in memory only.
                    EnsureImportantWebItemIsPersisted(webitem);
                }
            }
        }


        /// <summary>
        /// Prunes the queue in a fixed order under WebQueueLock. Each matched item is removed from
        /// both the list and the queue table, but its followers are kept. It then repairs the
        /// Predecessor links those removals left dangling and requeues failed POSTs. Each loop
        /// works on a ToList snapshot because RemoveWebQueueItem changes the list being enumerated.
        /// </summary>
        public void CleanupQueue()
        {
            lock (DORRIVIKApplicationSource.Application.WebQueueLock)
            {
                // Finished or failed GETs are dropped first.
                foreach (WebQueueItem item in DORRIVIKApplicationSource.Application.WebQueue.Where(x => x.Method == HttpMethod.Get && (x.State == QueueItemStateEnum.Done || x.StateInt == (int)QueueItemStateEnum.Failed)).ToList())
                {
                    RemoveWebQueueItem(item.ID, false);
                }

                // GETs retried more than 7 times are dropped even when still Waiting. An example
                // is a MustBeDone GET that keeps failing and so never becomes Failed.
                foreach (WebQueueItem item in DORRIVIKApplicationSource.Application.WebQueue.Where(x => x.Method == HttpMethod.Get && x.RetryCount > MaxRetryCountSuper).ToList())
                {
                    RemoveWebQueueItem(item.ID, false);
                }

                // Error-log uploads that failed, or went past 7 retries, are dropped. The path
                // test here is case-sensitive.
                foreach (WebQueueItem item in DORRIVIKApplicationSource.Application.WebQueue.Where(x => x.Method == HttpMethod.Post && x.Path.EndsWith("/ErrorLogs") && (x.RetryCount > MaxRetryCountSuper || x.State == QueueItemStateEnum.Failed)).ToList())
                {
                    RemoveWebQueueItem(item.ID, false);
                }

                // Any item whose last recorded response was 200 OK is removed, whatever its state
                // or method.
                foreach (WebQueueItem item in DORRIVIKApplicationSource.Application.WebQueue.Where(x => x.Response == (int)HttpStatusCode.OK).ToList())
                {
                    RemoveWebQueueItem(item.ID, false);
                }

                // POSTs whose path ends in /offlinedata, in any letter case, are discarded here
                // even if they were never sent.
                foreach (WebQueueItem item in DORRIVIKApplicationSource.Application.WebQueue.Where(x => x.Method == HttpMethod.Post && x.Path.ToLower().EndsWith("/offlinedata")).ToList())
                {
                    RemoveWebQueueItem(item.ID, false);
                }

                // Runs after the removals, so it catches followers of items removed above; removal
                // here is not chained, so they still point at a missing ID. Clearing the link lets
                // ResumePostponedOrFailedItem, which accepts only items without a predecessor,
                // resume them. Their state is not changed here.
                foreach (WebQueueItem item in DORRIVIKApplicationSource.Application.WebQueue.Where(x => x.Predecessor != null).ToList())
                {
                    if (DORRIVIKApplicationSource.Application.WebQueue.FirstOrDefault(x => x.ID == item.Predecessor) == null)
                    {
                        item.Predecessor = null;
                        EnsureImportantWebItemIsPersisted(item, true);
                    }
                }

                //Any failed items get a rerun, if they are POST and not GET
                foreach (WebQueueItem item in DORRIVIKApplicationSource.Application.WebQueue.Where(x => x.Method == HttpMethod.Post && x.State == QueueItemStateEnum.Failed).ToList())
                {
                    // RetryCount is kept. A POST that failed at 5 retries becomes Failed again
                    // after one more failed attempt, because 6 is not below 5.
                    // ResumePostponedOrFailedItem, by contrast, resets the count.
                    item.State = QueueItemStateEnum.Waiting;
                    EnsureImportantWebItemIsPersisted(item);
                }
            }
        }


        /// <summary>
        /// Enqueues an item.
        /// If it's a GET request, a similar request is looked up in the queue before. Depending on the status of an existing item,
        /// parameters are adjusted and no new item is created. Also depending on the status, a new item is created.
        /// </summary>
        public int EnqueueItem(HttpMethod method,
                               string path,
                               string query,
                               int apilevel,
                               string username,
                               string password,
                               DateTimeOffset? modifiedsince,
                               int priority,
                               string language,
                               OperationTypeEnum operationtype,
                               Type resulttype,
                               bool resultislist,
                               TimeSpan? minage = null,
                               string content = null,
                               string contentforundo = null,
                               int? predecessorid = null,
                               Guid? contentglobalid = null,
                               Guid? serialgroupid = null,
                               bool? mustbedone = false)
        {
            WebQueueItem qitem;
            // Matching, ID assignment, predecessor lookup and adding all run under WebQueueLock,
            // so they see a stable list. The event and the waking of workers happen after the lock
            // is released.
            lock (DORRIVIKApplicationSource.Application.WebQueueLock)
            {
                WebQueueItem samegetitem = null;
                // Merging applies only to GETs and is skipped in JustInsertMode.
                if (method == HttpMethod.Get && !_justInsertMode)
                {
                    //Find an existing item
                    samegetitem = DORRIVIKApplicationSource.Application.WebQueue.Where(x => x.MethodString == method.Method && (x.StateInt == (int)QueueItemStateEnum.Done || x.StateInt == (int)QueueItemStateEnum.Waiting || x.StateInt == (int)QueueItemStateEnum.Processing || x.StateInt == (int)QueueItemStateEnum.Postponed) && x.Path == path && x.Query == query && x.Predecessor == predecessorid).OrderByDescending(x => x.ID).FirstOrDefault();

                    // A match needs the same method, path, query and predecessor, and a Done,
                    // Waiting, Processing or Postponed state. Failed and Rejected copies are
                    // ignored, and the newest ID wins.
                    if (samegetitem != null)
                    {
                        // A queued copy takes the caller's priority, which may move it up or down.
                        // It keeps the earlier ModifiedSince so no change is missed: existing T2
                        // and new T1 < T2 give T1. A new null means a full fetch and clears the
                        // date; an existing null stays null.
                        if (samegetitem.State == QueueItemStateEnum.Waiting || samegetitem.State == QueueItemStateEnum.Postponed)
                        {
                            samegetitem.Prio = priority;
                            if (modifiedsince != null && samegetitem.ModifiedSince != null)
                            {
                                samegetitem.ModifiedSince = (modifiedsince < samegetitem.ModifiedSince) ? modifiedsince : samegetitem.ModifiedSince;
                            }
                            else if (modifiedsince == null && samegetitem.ModifiedSince != null)
                            {
                                samegetitem.ModifiedSince = null;
                            }
                            return samegetitem.ID;
                        }
                        else if (samegetitem.State == QueueItemStateEnum.Done)
                        {
                            // A recently finished copy is reused. With the default of one minute,
                            // an item done 40 seconds ago returns its ID, while one done 2 minutes
                            // ago falls through and a new item is created.
                            if (minage == null)
                            {
                                minage = DefaultMinAge;
                            }
                            if ((DateTimeOffset.Now - samegetitem.Done) < minage)
                            {
                                return samegetitem.ID;
                            }
                        }
                        else if (samegetitem.State == QueueItemStateEnum.Processing)
                        {
                            // A copy already being sent is joined rather than duplicated, and the
                            // caller gets its ID.
                            return samegetitem.ID;
                        }
                    }
                }

                // A serial group takes precedence over the content ID. An item counts as
                // unfinished when its state shares a bit with NotYetDone. The new item is chained
                // after the group's newest unfinished item, so the group's writes reach the server
                // one after another, and this replaces any predecessorid the caller passed.
                if (serialgroupid != null)
                {
                    //is there anything in a serial group?
                    var writeitems = DORRIVIKApplicationSource.Application.WebQueue.Where(x => x.SerialGroupID == serialgroupid && (x.State & QueueItemStateEnum.NotYetDone) != 0).OrderBy(x => x.ID).ToList();

                    if (writeitems.Any())
                    {
                        predecessorid = writeitems.Last().ID;
                    }
                }
                else if (contentglobalid != null)
                {
                    //is there anything in this content
                    var writeitems = DORRIVIKApplicationSource.Application.WebQueue.Where(x => x.ContentGlobalID == contentglobalid && (x.State & QueueItemStateEnum.NotYetDone) != 0).OrderBy(x => x.ID).ToList();

                    // Without a serial group, the same chaining is done by ContentGlobalID, so
                    // later writes for one object wait for the earlier ones.
                    if (writeitems.Any())
                    {
                        predecessorid = writeitems.Last().ID;
                    }
                }




                qitem = new WebQueueItem();
                // The ID is one above the largest ID still in memory, starting at 1. Once the
                // highest item is removed, its ID can be handed out again.
                if (DORRIVIKApplicationSource.Application.WebQueue.Any())
                {
                    qitem.ID = DORRIVIKApplicationSource.Application.WebQueue.Max(x => x.ID) + 1;
                }
                else
                {
                    qitem.ID = 1;
                }

                qitem.Method = method;
                qitem.Path = path;
                qitem.Query = query;
                qitem.ModifiedSince = modifiedsince;
                qitem.ApiLevel = apilevel;
                qitem.Username = username;
                // The password is stored encrypted, and the worker decrypts it when building the
                // Authorization header. An empty password is stored as null.
                if (!String.IsNullOrEmpty(password))
                {
                    qitem.Password = Crypt.EncryptString(password);
                }
                else
                {
                    qitem.Password = null;
                }
                qitem.Language = language;
                qitem.Content = content;
                qitem.ContentForUndo = contentforundo;
                qitem.Prio = priority;
                // Stored as 'FullName, AssemblyName' so that Type.GetType can find the type later,
                // including inside the List`1[[...]] name the worker builds for list results.
                qitem.ResultTypeName = String.Format("{0}, {1}", resulttype.FullName, resulttype.GetTypeInfo().Assembly.GetName().Name);
                qitem.ResultIsList = resultislist;
                qitem.CreatedOn = DateTimeOffset.Now;
                qitem.FirstTry = null;
                qitem.LastTry = null;
                qitem.Done = null;
                qitem.Failed = null;
                qitem.RequestDuration = null;
                qitem.CycleDuration = null;
                qitem.LastTry = null;
                qitem.Done = null;
                qitem.OperationType = operationtype;
                qitem.Predecessor = predecessorid;

                qitem.ContentGlobalID = contentglobalid;
                qitem.SerialGroupID = serialgroupid;
                // A null mustbedone counts as false.
                qitem.MustBeDone = mustbedone.GetValueOrDefault();

                // A new item starts as Postponed only behind an existing predecessor that is not
                // Done. A Done predecessor, or one already removed from the list, lets it start as
                // Waiting.
                if (predecessorid != null)
                {
                    //is predecessor already done?
                    var predecessor = DORRIVIKApplicationSource.Application.WebQueue.Where(x => x.ID == predecessorid).FirstOrDefault();
                    if (predecessor != null)
                    {
                        if (predecessor.State == QueueItemStateEnum.Done)
                        {
                            qitem.State = QueueItemStateEnum.Waiting;
                        }
                        else
                        {
                            qitem.State = QueueItemStateEnum.Postponed;
                        }
                    }
                    else
                    {
                        qitem.State = QueueItemStateEnum.Waiting;
                    }
                }
                else
                {
                    qitem.State = QueueItemStateEnum.Waiting;
                }

                // Added to memory first, then persisted. For a plain GET the persist call writes
                // nothing, so such an item exists only in memory.
                DORRIVIKApplicationSource.Application.WebQueue.Add(qitem);
                EnsureImportantWebItemIsPersisted(qitem);
            }
            // Raised outside the lock, so WebQueueLock is not held while the handlers run.
            if (NewItemEnqueued != null)
            {
                NewItemEnqueued(this, qitem);
            }

            // Workers of the matching kind are woken at once only in OccasionallyConnected mode,
            // with the server reachable and the queue not paused. Offline writers are never woken
            // here. Otherwise the item is picked up when a worker next looks at the queue, after a
            // Kick or after finishing its current item.
            if (DORRIVIKApplicationSource.Application.WebQueueOperationMode == ConnectionModeEnum.OccasionallyConnected)
            {
                if (DORRIVIKApplicationSource.Application.IsServerAvailable && !_paused)
                {
                    if (method == HttpMethod.Post || method == HttpMethod.Put || method == HttpMethod.Delete)
                    {
                        foreach (WorkerContext w in _workercontexts.Where(x => x.WorkerType == WorkerTypeEnum.Writer))
                        {
                            w.NextTurn.Set();
                        }
                    }
                    else if (method == HttpMethod.Get)
                    {
                        foreach (WorkerContext w in _workercontexts.Where(x => x.WorkerType == WorkerTypeEnum.Reader))
                        {
                            w.NextTurn.Set();
                        }
                    }
                }
            }
            // Recomputes Error and requests a UI notification.
            NotifyQueueChanged();
            return qitem.ID;
        }

        //Rejects the items that follow the given one, down the whole chain.
        private void RejectFollowingItems(int predecessorid)
        {
            // Works depth first. Each direct follower becomes Rejected and is persisted before its
            // own followers are visited. It takes no lock itself, so callers hold WebQueueLock.
            foreach (WebQueueItem webitem in DORRIVIKApplicationSource.Application.WebQueue.Where(x => x.Predecessor == predecessorid).ToList())
            {
                webitem.State = QueueItemStateEnum.Rejected;
                EnsureImportantWebItemIsPersisted(webitem);
                RejectFollowingItems(webitem.ID);
            }
        }

        //Persists the WebQueueItem, but only if it is 'important'. GET request that were not already processed
        //are not important and therefore are not persisted
        //Optional forceadd does persist in any case.
        private void EnsureImportantWebItemIsPersisted(WebQueueItem queueitem, bool forceadd = false, bool onlyifexists = false)
        {
            WebQueueItem predecessoritem = null;
            lock (DORRIVIKApplicationSource.Application.WebQueueLock)
            {
                // The | operator evaluates both sides, which gives the same result as ||.
                // Persisting means deleting the row and inserting the whole item again, so it
                // works for new and changed items alike.
                if ((queueitem.Method != HttpMethod.Get || queueitem.MustBeDone) | forceadd)
                {
                    lock (DORRIVIKApplicationSource.Application.DBQueueLock)
                    {
                        SQLiteConnection db = DORRIVIKApplicationSource.Application.DBQueue;
                        int i = db.Execute("DELETE FROM WebQueueItem WHERE ID=?", queueitem.ID);
                        // With onlyifexists, the item is written back only if a row was just
                        // deleted. This keeps a failure update from adding a plain GET that was
                        // never stored.
                        if (!onlyifexists || (onlyifexists && i > 0))
                        {
                            db.Insert(queueitem);
                            if (queueitem.Predecessor != null)
                            {
                                // The predecessor is found here but persisted after the locks are
                                // released. That forced call repeats this step, so the whole chain
                                // back to its first item still in the list gets stored, GETs
                                // included.
                                predecessoritem = DORRIVIKApplicationSource.Application.WebQueue.Where(x => x.ID == queueitem.Predecessor.Value).FirstOrDefault();
                            }
                        }
                    }
                }
            }
            if (predecessoritem != null)
            {
                EnsureImportantWebItemIsPersisted(predecessoritem, true);
            }
        }

        //Deletes the item with itemid and all its dependent items, if any
        private void RemoveWebQueueItem(int itemid, bool wholechain = true)
        {
            lock (DORRIVIKApplicationSource.Application.WebQueueLock)
            {
                WebQueueItem item = DORRIVIKApplicationSource.Application.WebQueue.Where(x => x.ID == itemid).FirstOrDefault();
                if (item != null)
                {
                    // The queue table row is deleted even when the item is not in memory.
                    DORRIVIKApplicationSource.Application.WebQueue.Remove(item);
                }
                lock (DORRIVIKApplicationSource.Application.DBQueueLock)
                {
                    DORRIVIKApplicationSource.Application.DBQueue.Execute("DELETE FROM WebQueueItem WHERE ID=?", itemid);
                }
                // Followers are removed recursively, each together with its own followers.
                // CleanupQueue passes false, so there the followers survive and only their link
                // dangles.
                if (wholechain)
                {
                    foreach (WebQueueItem depitem in DORRIVIKApplicationSource.Application.WebQueue.Where(x => x.Predecessor == itemid).ToList())
                    {
                        RemoveWebQueueItem(depitem.ID);
                    }
                }
            }
            // Called once per removed item, including each recursive removal, after the lock is
            // released.
            NotifyQueueChanged();


        }




        /// <summary>
        /// The filter is copied under the lock; the Select over that copy runs when the caller
        /// enumerates it.
        /// </summary>
        public IEnumerable<int> GetDoneItemsIDs()
        {
            lock (DORRIVIKApplicationSource.Application.WebQueueLock)
            {
                return DORRIVIKApplicationSource.Application.WebQueue.Where(x => x.StateInt == (int)QueueItemStateEnum.Done).ToList().Select(x => x.ID);
            }
        }

        /// <summary>
        /// Same pattern as GetDoneItemsIDs, for Failed items.
        /// </summary>
        public IEnumerable<int> GetFailedItemsIDs()
        {
            lock (DORRIVIKApplicationSource.Application.WebQueueLock)
            {
                return DORRIVIKApplicationSource.Application.WebQueue.Where(x => x.StateInt == (int)QueueItemStateEnum.Failed).ToList().Select(x => x.ID);
            }
        }

        /// <summary>
        /// Returns a list copy that holds the live queue objects, so changing an item changes the
        /// queue.
        /// </summary>
        public IEnumerable<WebQueueItem> GetFailedItems()
        {
            lock (DORRIVIKApplicationSource.Application.WebQueueLock)
            {
                return DORRIVIKApplicationSource.Application.WebQueue.Where(x => x.StateInt == (int)QueueItemStateEnum.Failed).ToList();
            }
        }

        /// <summary>
        /// Same pattern as GetDoneItemsIDs, for Rejected items.
        /// </summary>
        public IEnumerable<int> GetConflictedItemsIDs()
        {
            lock (DORRIVIKApplicationSource.Application.WebQueueLock)
            {
                return DORRIVIKApplicationSource.Application.WebQueue.Where(x => x.StateInt == (int)QueueItemStateEnum.Rejected).ToList().Select(x => x.ID);
            }
        }

        /// <summary>
        /// Returns the live Rejected items in a new list.
        /// </summary>
        public IEnumerable<WebQueueItem> GetConflictedItems()
        {
            lock (DORRIVIKApplicationSource.Application.WebQueueLock)
            {
                return DORRIVIKApplicationSource.Application.WebQueue.Where(x => x.StateInt == (int)QueueItemStateEnum.Rejected).ToList();
            }
        }

        /// <summary>
        /// The writes still to be sent (Waiting, Postponed or Processing), in enqueue order: what the
        /// up counter counts and the queue dialog lists.
        /// </summary>
        public IEnumerable<WebQueueItem> GetPendingWriteItems()
        {
            lock (DORRIVIKApplicationSource.Application.WebQueueLock)
            {
                // Non-GET here means any other method. This differs from GetPendingWrites, which
                // matches POST, PUT and DELETE by name, leaves Processing items out and excludes
                // /offlinedata paths.
                return DORRIVIKApplicationSource.Application.WebQueue.Where(x => (x.Method != HttpMethod.Get) && ((x.State == QueueItemStateEnum.Waiting) || (x.State == QueueItemStateEnum.Postponed) || (x.State == QueueItemStateEnum.Processing))).OrderBy(x => x.ID).ToList();
            }
        }

        /// <summary>
        /// Counts through GetPendingWriteItems, so Processing writes are included.
        /// </summary>
        public int GetPendingWritesCount()
        {
            return GetPendingWriteItems().Count();
        }

        /// <summary>
        /// Counts GETs that are Waiting, Postponed or Processing.
        /// </summary>
        public int GetPendingReadsCount()
        {
            lock (DORRIVIKApplicationSource.Application.WebQueueLock)
            {
                return DORRIVIKApplicationSource.Application.WebQueue.Where(x => (x.Method == HttpMethod.Get) && ((x.State == QueueItemStateEnum.Waiting) || (x.State == QueueItemStateEnum.Postponed) || (x.State == QueueItemStateEnum.Processing))).Count();
            }
        }




        /// <summary>
        /// Every worker writes this on each turn, with the item it took or with null when it found
        /// none. With several workers, it shows whichever worker wrote last.
        /// </summary>
        public WebQueueItem CurrentlyProcessedItem { get; set; }

        /// <summary>
        /// Reads an ErrorLogRR JSON body from the stream and returns the server's message. For
        /// three known service error reasons it returns a translated text instead. If reading or
        /// parsing fails, the result stays at defaultmessage, or at whatever was set before the
        /// exception.
        /// </summary>
        private string DecodeErrorMessage(System.IO.Stream stream, string defaultmessage)
        {
            string message = defaultmessage;
            try
            {
                ErrorLogRR errorrr = RESTUtil.DeserializeFromJson<ErrorLogRR>(stream);
                if (errorrr != null)
                {
                    if (!String.IsNullOrEmpty(errorrr.ErrorMessage))
                    {
                        message = errorrr.ErrorMessage;
                    }

                    // Reason texts replace the server message only for ServiceError codes. Other
                    // reasons keep the server's text.
                    if (errorrr.ErrorCode == ServiceErrorCodeEnum.ServiceError)
                    {
                        if (errorrr.ErrorReason != null)
                        {
                            switch (errorrr.ErrorReason)
                            {
                                case ServiceErrorReason.PN_VerlaufNecessary:
                                    message = DORRIVIKApplicationSource.Application.GetStringTranslation("ServiceError_PN_VerlaufNecessary", "The 'Verlauf' is necessary.");
                                    break;
                                case ServiceErrorReason.PN_MEDVERORDINJConflict:
                                    message = DORRIVIKApplicationSource.Application.GetStringTranslation("ServiceError_PN_MEDVERORDINJConflict", "Server rejected this request, because of conflicted data.");
                                    break;
                                case ServiceErrorReason.PN_PLConflict:
                                    message = DORRIVIKApplicationSource.Application.GetStringTranslation("ServiceError_PN_PLConflict", "Server rejected this request, because of conflicted data.");
                                    break;
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            return message;
        }


        /// <summary>
        /// Takes a snapshot of the queue under the lock and walks it without the lock, so the
        /// result shows the queue as it was at the call. The found item comes first whatever its
        /// method, and an unknown ID gives an empty list.
        /// </summary>
        public System.Collections.Generic.List<WebQueueItem> GetWriteChain(int itemid)
        {
            List<WebQueueItem> list = new List<WebQueueItem>();
            List<WebQueueItem> webitems = null;
            lock (DORRIVIKApplicationSource.Application.WebQueueLock)
            {
                webitems = DORRIVIKApplicationSource.Application.WebQueue.ToList();
            }

            WebQueueItem item = webitems.Where(x => x.ID == itemid).FirstOrDefault();

            if (item != null)
            {
                list.Add(item);
                AddChilds(list, webitems, item.ID);
            }
            return list;
        }


        /// <summary>
        /// Walks Predecessor links depth first, newest follower first. For item 10 with followers
        /// 11 and 12, where 12 has follower 15, the list becomes 10, 12, 15, 11. Only POST and PUT
        /// followers are added, but the walk continues through followers of other methods.
        /// </summary>
        private void AddChilds(List<WebQueueItem> items, List<WebQueueItem> webitems, int predecessorid)
        {
            foreach (WebQueueItem wi in webitems.Where(x => x.Predecessor == predecessorid).OrderByDescending(x => x.ID))
            {
                if (wi.Method == HttpMethod.Post || wi.Method == HttpMethod.Put)
                {
                    items.Add(wi);
                }
                AddChilds(items, webitems, wi.ID);
            }
        }



        /// <summary>
        /// Accepts only an item with no predecessor that is Failed or Postponed, and returns false
        /// for anything else. It sets Prio 1, which sorts ahead of every item with a higher Prio,
        /// and clears RetryCount and Failed so the retry delay does not apply. It also drops a
        /// pending postpone request before waking all workers.
        /// </summary>
        public bool ResumePostponedOrFailedItem(int id)
        {
            lock (DORRIVIKApplicationSource.Application.WebQueueLock)
            {
                var item = DORRIVIKApplicationSource.Application.WebQueue.Where(x => x.ID == id).FirstOrDefault();
                if (item != null)
                {
                    if (item.Predecessor == null)
                    {
                        if (item.State == QueueItemStateEnum.Failed || item.State == QueueItemStateEnum.Postponed)
                        {
                            item.State = QueueItemStateEnum.Waiting;
                            item.Prio = 1;
                            item.RetryCount = 0;
                            item.Failed = null;
                            item.PostponeOnFailure = false;

                            // Kick also lifts a pause, so resuming one item restarts a paused
                            // queue.
                            Kick();
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// A Failed, Rejected, Waiting or already Postponed item becomes Postponed at once. A
        /// Processing item is flagged, and the task completes only when the running attempt fails
        /// into Postponed (true), succeeds or ends Rejected or Failed (false) or the queue is stopped (false).
        /// </summary>
        public Task<bool> PostponeItemAsync(int id)
        {
            WebQueueItem item;
            lock (DORRIVIKApplicationSource.Application.WebQueueLock)
            {
                TaskCompletionSource<bool> taskcomp = new TaskCompletionSource<bool>();

                item = DORRIVIKApplicationSource.Application.WebQueue.Where(x => x.ID == id).FirstOrDefault();
                if (item != null)
                {
                    //handle failed, waiting, postponed
                    if (item.State == QueueItemStateEnum.Failed || item.State == QueueItemStateEnum.NotYetDone || item.State == QueueItemStateEnum.Rejected || item.State == QueueItemStateEnum.Postponed || item.State == QueueItemStateEnum.Waiting)
                    {
                        // Workers pick only Waiting items, so from here on the item is not sent
                        // until it is resumed or its predecessor finishes.
                        item.State = QueueItemStateEnum.Postponed;
                        taskcomp.SetResult(true);
                    }
                    else
                    {
                        if (item.State == QueueItemStateEnum.Processing)
                        {
                            // FinishItemWithFailure reads this flag and moves a failing item to
                            // Postponed instead of Waiting or Failed. A successful send ignores
                            // it.
                            item.PostponeOnFailure = true;
                            // The polling task is returned at once. It checks the state every two
                            // seconds, taking WebQueueLock only for each check. It clears the flag
                            // again when the attempt ended Postponed, Rejected or Failed; when the
                            // item ends Done, the flag stays set.
                            return Task.Run(() =>
                            {
                                while (true)
                                {
                                    lock (DORRIVIKApplicationSource.Application.WebQueueLock)
                                    {
                                        //check if PostponeOnFailure has been altered
                                        if (item.State == QueueItemStateEnum.Postponed)
                                        {
                                            item.PostponeOnFailure = false;
                                            return true;
                                        }
                                        else if (item.State == QueueItemStateEnum.Done)
                                        {
                                            return false;
                                        }
                                        else if (item.State == QueueItemStateEnum.Rejected || item.State == QueueItemStateEnum.Failed)
                                        {
                                            item.PostponeOnFailure = false;
                                            return false;
                                        }
                                        else if (_cancellationTokenSource.IsCancellationRequested)
                                        {
                                            return false;
                                        }
                                    }
                                    Task.Delay(2000).Wait();
                                };
                            });
                        }
                        else
                        {
                            // Done items, and any state not handled above, give false with no
                            // change.
                            taskcomp.SetResult(false);
                        }
                    }
                }
                else
                {
                    // An unknown ID gives false.
                    taskcomp.SetResult(false);
                }
                return taskcomp.Task;
            }
        }

        /// <summary>
        /// Undoes the chain only when every item GetWriteChain returns is Postponed. A Done item
        /// gives ItemAlreadyProcessed and any other state gives ItemCannotBeUndone, both with that
        /// item's ID and without any change. The handlers' ProcessUndo calls run newest first in
        /// one transaction on the main database, so either all are reversed or none are. Then the
        /// first item and all of its followers are removed from the queue.
        /// </summary>
        public WebQueueUndoResult UndoItemChain(int itemid)
        {
            List<WebQueueItem> undolist = new List<WebQueueItem>();
            lock (DORRIVIKApplicationSource.Application.WebQueueLock)
            {
                // An unknown ID gives an empty chain, so nothing is undone or removed and Done is
                // returned.
                List<WebQueueItem> chain = GetWriteChain(itemid);

                foreach (WebQueueItem item in chain)
                {
                    if (item.State == QueueItemStateEnum.Done)
                    {
                        return new WebQueueUndoResult() { Result = UndoResult.ItemAlreadyProcessed, FailedItemID = item.ID };
                    }
                    else if (item.State != QueueItemStateEnum.Postponed)
                    {
                        return new WebQueueUndoResult() { Result = UndoResult.ItemCannotBeUndone, FailedItemID = item.ID };
                    }
                    undolist.Add(item);
                }
            }

            lock (DORRIVIKApplicationSource.Application.DBLock)
            {
                SQLiteConnection db = DORRIVIKApplicationSource.Application.DB;
                try
                {
                    db.BeginTransaction();

                    //First in last out
                    foreach (WebQueueItem item in undolist.OrderByDescending(x => x.ID))
                    {
                        // The stored password is decrypted so the handler can act with the item's
                        // user credentials.
                        string password = null;
                        if (!String.IsNullOrEmpty(item.Password))
                        {
                            password = Crypt.DecryptString(item.Password);
                        }

                        // An item whose OperationType has no handler cannot be undone. The break
                        // stops only an attached debugger.
                        if (_handlers.ContainsKey(item.OperationType))
                        {
                            HandlerBase handler = _handlers[item.OperationType];
                            Type type = Type.GetType(item.ResultTypeName);
                            if (!handler.ProcessUndo(item.Content, item.ContentForUndo, type, item.Username, password))
                            {
                                db.Rollback();
                                return new WebQueueUndoResult() { Result = UndoResult.ItemCannotBeUndone, FailedItemID = item.ID };
                            }
                        }
                        else
                        {
                            if (Debugger.IsAttached)
                                Debugger.Break();
                            db.Rollback();
                            return new WebQueueUndoResult() { Result = UndoResult.ItemCannotBeUndone, FailedItemID = item.ID };
                        }
                    }
                }

                catch
                {
                    // An exception from a handler or the database rolls back the transaction and
                    // reports no failed ID.
                    if (db.IsInTransaction)
                    {
                        db.Rollback();
                    }
                    return new WebQueueUndoResult() { Result = UndoResult.ItemCannotBeUndone, FailedItemID = null };
                }

                db.Commit();
            }

            //All hanlders have reversed the changes, delete the chain
            RemoveWebQueueItem(itemid);

            // Removal is chained, so followers with methods other than POST and PUT are removed
            // too, even though they were neither checked nor undone.
            return new WebQueueUndoResult() { Result = UndoResult.Done, FailedItemID = null };
        }




        /// <summary>
        /// Returns the SerialGroupID of the first unfinished item for this content that has one, or
        /// else fallbackResult. New writes for the same content can then join the group and be
        /// chained in EnqueueItem.
        /// </summary>
        public Guid? ObtainSerialGroupIDFromGlobalContentID(Guid globalContentID, Guid? fallbackResult = null)
        {
            lock (DORRIVIKApplicationSource.Application.WebQueueLock)
            {
                var anyitem = (DORRIVIKApplicationSource.Application.WebQueue.Where(x => (x.State != QueueItemStateEnum.Done && x.SerialGroupID != null && x.ContentGlobalID == globalContentID)).FirstOrDefault());
                if (anyitem != null && anyitem.SerialGroupID != null)
                {
                    return anyitem.SerialGroupID.Value;
                }
                else
                {
                    return fallbackResult;
                }
            }
        }


        /// <summary>
        /// Loop of one worker: honour the pause, claim the best Waiting item of its kind, send it,
        /// then settle the item by status code. Each status branch ends with the item Done,
        /// Rejected, Failed or handed to FinishItemWithFailure. A continue leaves an iteration
        /// early once a failure has been recorded. The loop returns when the token is cancelled.
        /// </summary>
        private void Worker(object wt)
        {
            WorkerContext wc = wt as WorkerContext;
            while (true)
            {
                if (_cancellationTokenSource.Token.IsCancellationRequested)
                {
                    return;
                }
                HttpResponseMessage w = null;

                bool paused = false;
                lock (_paused_lock)
                {
                    paused = _paused;
                }
                if (paused)
                {
                    // A paused worker blocks until Kick. After waking it checks cancellation
                    // again, because Stop wakes it the same way.
                    wc.NextTurn.WaitOne();
                    if (_cancellationTokenSource.Token.IsCancellationRequested)
                    {
                        return;
                    }
                }

                WebQueueItem queueitem = null;

                lock (DORRIVIKApplicationSource.Application.WebQueueLock)
                {
                    List<WebQueueItem> qitems;
                    if (wc.WorkerType == WorkerTypeEnum.Reader)
                    {
                        // Order is Prio ascending, then fewer retries, then older ID, so fresh
                        // items go before retried ones of equal priority.
                        qitems = DORRIVIKApplicationSource.Application.WebQueue.Where(x => (x.StateInt == (int)QueueItemStateEnum.Waiting) && (x.MethodString.ToUpper() == "GET")).OrderBy(x => x.Prio).ThenBy(x => x.RetryCount).ThenBy(x => x.ID).ToList();
                    }
                    else if (wc.WorkerType == WorkerTypeEnum.Writer)
                    {
                        // Writers and offline writers split the write items by a case-sensitive
                        // test for a path ending in /OfflineData.
                        qitems = DORRIVIKApplicationSource.Application.WebQueue.Where(x => (x.StateInt == (int)QueueItemStateEnum.Waiting) && ((x.MethodString.ToUpper() == "POST" || x.MethodString.ToUpper() == "PUT" || x.MethodString.ToUpper() == "DELETE") && (!x.Path.EndsWith("/OfflineData")))).OrderBy(x => x.Prio).ThenBy(x => x.RetryCount).ThenBy(x => x.ID).ToList();
                    }
                    else if (wc.WorkerType == WorkerTypeEnum.OfflineWriter)
                    {
                        qitems = DORRIVIKApplicationSource.Application.WebQueue.Where(x => (x.StateInt == (int)QueueItemStateEnum.Waiting) && ((x.MethodString.ToUpper() == "POST" || x.MethodString.ToUpper() == "PUT" || x.MethodString.ToUpper() == "DELETE") && ((x.Path.EndsWith("/OfflineData"))))).OrderBy(x => x.Prio).ThenBy(x => x.RetryCount).ThenBy(x => x.ID).ToList();
                    }
                    else
                    {
                        throw new InvalidOperationException();
                    }
                    queueitem = qitems.FirstOrDefault();

                    if (queueitem != null)
                    {
                        // Setting Processing under the lock keeps two workers of the same kind
                        // from taking one item, since every selection requires Waiting.
                        queueitem.State = QueueItemStateEnum.Processing;
                    }
                    // Called on every turn, even when no item was found.
                    NotifyQueueChanged();
                }

                CurrentlyProcessedItem = queueitem;

                if (queueitem == null)
                {
                    // Nothing to do, so the worker sleeps until EnqueueItem or Kick signals it. A
                    // signal sent while the worker was busy makes this wait return at once.
                    wc.NextTurn.WaitOne();
                    if (_cancellationTokenSource.Token.IsCancellationRequested)
                    {
                        return;
                    }
                    continue;
                }

             
                HttpClient httpclient;
                if (wc.WorkerType == WorkerTypeEnum.OfflineWriter)
                {
                    //5 minutes timeout
                    httpclient = WebUtil.CreateDORRIVIKClient(queueitem.ApiLevel, new TimeSpan(0, 5, 0));
                }
                else
                {
                    // Readers and writers use the client's default timeout. A new client is
                    // created for each item.
                    httpclient = WebUtil.CreateDORRIVIKClient(queueitem.ApiLevel);
                }


                try
                {
                    if (queueitem.Failed != null)
                    {
                        // Enforces MinRetryDelay, with Failed holding the time of the last
                        // failure. An item that failed 4 seconds ago sleeps 6 seconds here, and it
                        // stays Processing while this worker sleeps.
                        int timegone = (int)(((DateTimeOffset)DateTime.Now) - queueitem.Failed.Value).TotalSeconds;
                        if (timegone < MinRetryDelay)
                        {
                            Task.Delay((MinRetryDelay - timegone) * 1000).Sync();
                        }
                    }

                    HttpRequestMessage requestMessage = new HttpRequestMessage();
                    requestMessage.Method = queueitem.Method;
                    //Internally, the server is differently named. Therefore, the queueitems have other host names. Just map it to public here
                    requestMessage.RequestUri = new Uri(DORRIVIKApplicationSource.Application.BuildMobileUri(queueitem.Path, queueitem.Query), UriKind.Absolute);
                    // An invalid language value is skipped rather than failing the request.
                    if (!String.IsNullOrWhiteSpace(queueitem.Language))
                    {
                        try
                        {
                            requestMessage.Headers.AcceptLanguage.Add(new System.Net.Http.Headers.StringWithQualityHeaderValue(queueitem.Language));
                        }
                        catch
                        {
                        }
                    }

                    // Sent as If-Modified-Since so the server can answer 304, which the
                    // NotModified branch settles as Done.
                    requestMessage.Headers.IfModifiedSince = queueitem.ModifiedSince;
                    // The If-Range value is an entity tag made of the date's millisecond part in
                    // quotes; a date with 250 milliseconds gives "250".
                    if (queueitem.ModifiedSince != null)
                    {
                        //in addition we'll add an 'If-Range' with the same date
                        requestMessage.Headers.IfRange = new System.Net.Http.Headers.RangeConditionHeaderValue(new System.Net.Http.Headers.EntityTagHeaderValue("\"" + queueitem.ModifiedSince.Value.Millisecond + "\""));
                    }

                    // An empty or null Content sends no body.
                    if (!String.IsNullOrEmpty(queueitem.Content))
                    {
                        requestMessage.Content = new StringContent(queueitem.Content);
                        requestMessage.Content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(string.Format("text/json", queueitem.ApiLevel));
                    }
                    else
                    {
                        requestMessage.Content = null;
                    }
                    // Basic authentication with 'username@DAC:password' in UTF-8, Base64 encoded.
                    // A blank decrypted password leaves nothing after the colon. Items without a
                    // username are sent without this header.
                    if (!String.IsNullOrWhiteSpace(queueitem.Username))
                    {
                        //The server maps the username@domain to the tenant database
                        string password = Crypt.DecryptString(queueitem.Password);
                        string s = String.Format("{0}@{1}:{2}", queueitem.Username, DORRIVIKApplicationSource.Application.CurrentAccount.BO.DAC, string.IsNullOrWhiteSpace(password) ? string.Empty : password);
                        requestMessage.Headers.Add("Authorization", String.Format("Basic {0}", Convert.ToBase64String(Encoding.UTF8.GetBytes(s))));
                    }


                    // FirstTry keeps the time of the first attempt. LastTry is reset on each
                    // attempt and is the start point for RequestDuration and CycleDuration.
                    if (queueitem.FirstTry == null)
                    {
                        queueitem.FirstTry = DateTimeOffset.Now;
                    }
                    queueitem.LastTry = DateTimeOffset.Now;
                    queueitem.RequestSize = (queueitem.Content ?? String.Empty).Length;

                    // The worker token is passed, so Stop can cancel a send in progress.
                    w = httpclient.SendAsync(requestMessage, _cancellationTokenSource.Token).Sync();
                    if (w == null)
                    {
                        throw new Exception("General error sending request to server.");
                    }
                    if (queueitem.LastTry != null)
                    {
                        queueitem.RequestDuration = (DateTimeOffset.Now - queueitem.LastTry.Value).TotalSeconds;
                    }
                    // The status is recorded before branching. CleanupQueue later drops any item
                    // whose recorded response is 200.
                    queueitem.Response = (int)w.StatusCode;

                }
                catch (Exception ex)
                {
                    // Exceptions from building or sending the request, and the null reply, end
                    // here as Communication failures. These are retried but are never reported
                    // through LogQueueItemFailure.
                    string err1 = string.Format("{0} Weboperation error: {1}, Verb: {2}, Path: {3}, Query: {4}, ApiLevel: {5}, Language: {6}, RequestSize: {7}, User: {8}", wc.Name, ex.Message, queueitem?.MethodString, queueitem?.Path, queueitem?.Query, queueitem?.ApiLevel, queueitem?.Language, queueitem?.RequestSize, queueitem?.Username);
                    FinishItemWithFailure(queueitem, FailureType.Communication, err1, wc);
                    continue;
                }

                if (!w.IsSuccessStatusCode)
                {
                    queueitem.ResponseSize = 0;
                    // A 304 means the device data is current. If the item has a ContentGlobalID,
                    // the handler is told through ProcessNotModified, and then the item counts as
                    // Done like a success.
                    if (w.StatusCode == HttpStatusCode.NotModified)
                    {
                        lock (DORRIVIKApplicationSource.Application.DBLock)
                        {
                            SQLiteConnection db = DORRIVIKApplicationSource.Application.DB;
                            try
                            {
                                db.BeginTransaction();
                                if (queueitem.ContentGlobalID != null && _handlers.ContainsKey(queueitem.OperationType))
                                {
                                    HandlerBase handler = _handlers[queueitem.OperationType];
                                    handler.ProcessNotModified(queueitem.ContentGlobalID.Value);
                                }
                            }
                            catch (Exception ex2)
                            {
                                // After a handler error the transaction is rolled back, so the
                                // finally block finds no open transaction and commits nothing.
                                db.Rollback();
                                string err = string.Format("{1} Object processing error: {0}", ex2.Message, wc.Name);
                                FinishItemWithFailure(queueitem, FailureType.Other, err, wc);
                                continue;
                            }

                            finally
                            {
                                if (db.IsInTransaction)
                                {
                                    db.Commit();
                                }
                            }
                        }


                        lock (DORRIVIKApplicationSource.Application.WebQueueLock)
                        {
                            if (queueitem.LastTry != null)
                            {
                                queueitem.CycleDuration = (DateTimeOffset.Now - queueitem.LastTry.Value).TotalSeconds;
                            }
                            queueitem.State = QueueItemStateEnum.Done;
                            queueitem.Done = DateTimeOffset.Now;
                            queueitem.Log = string.Empty;

                            //just take back all postponed items to waiting which point to this served item
                            foreach (WebQueueItem webitem in DORRIVIKApplicationSource.Application.WebQueue.Where(x => x.State == QueueItemStateEnum.Postponed && x.Predecessor == queueitem.ID))
                            {
                                // Released followers lose their Predecessor link, so later cleanup
                                // and undo treat them as the first item of their chain.
                                webitem.State = QueueItemStateEnum.Waiting;
                                webitem.Predecessor = null;
                                EnsureImportantWebItemIsPersisted(webitem);
                            }
                            // This Kick runs even when the queue is paused and so lifts the pause.
                            // The success path kicks only when not paused.
                            Kick();
                        }

                        lock (DORRIVIKApplicationSource.Application.DBQueueLock)
                        {
                            // The finished item's row leaves the queue table, but the item stays
                            // in memory as Done until CleanupQueue removes it. That is what lets a
                            // repeated GET reuse it within DefaultMinAge.
                            DORRIVIKApplicationSource.Application.DBQueue.Execute("DELETE FROM WebQueueItem WHERE ID=?", queueitem.ID);
                        }

                        NotifyQueueChanged();
                        w.Dispose();
                        w = null;
                    }
                    else if (w.StatusCode == HttpStatusCode.NotFound)
                    {
                        // A 404 is settled as Done without calling a handler. Followers are
                        // released the same way as after a success.
                        lock (DORRIVIKApplicationSource.Application.WebQueueLock)
                        {
                            if (queueitem.LastTry != null)
                            {
                                queueitem.CycleDuration = (DateTimeOffset.Now - queueitem.LastTry.Value).TotalSeconds;
                            }
                            queueitem.State = QueueItemStateEnum.Done;
                            queueitem.Done = DateTimeOffset.Now;
                            queueitem.Log = string.Empty;

                            //just take back all postponed items to waiting which point to this served item
                            foreach (WebQueueItem webitem in DORRIVIKApplicationSource.Application.WebQueue.Where(x => x.State == QueueItemStateEnum.Postponed && x.Predecessor == queueitem.ID))
                            {
                                webitem.State = QueueItemStateEnum.Waiting;
                                webitem.Predecessor = null;
                                EnsureImportantWebItemIsPersisted(webitem);
                            }
                            Kick();
                        }

                        lock (DORRIVIKApplicationSource.Application.DBQueueLock)
                        {
                            DORRIVIKApplicationSource.Application.DBQueue.Execute("DELETE FROM WebQueueItem WHERE ID=?", queueitem.ID);
                        }

                        NotifyQueueChanged();
                        w.Dispose();
                        w = null;
                    }
                    else if (w.StatusCode == HttpStatusCode.Conflict)
                    {
                        // On a 409, the handler's ProcessConflict runs in a data transaction. The
                        // item, and through RejectFollowingItems every item chained after it, then
                        // become Rejected, with the decoded server message or a translated default
                        // as Log.
                        lock (DORRIVIKApplicationSource.Application.DBLock)
                        {
                            SQLiteConnection db = DORRIVIKApplicationSource.Application.DB;
                            try
                            {
                                db.BeginTransaction();
                                if (queueitem.ContentGlobalID != null && _handlers.ContainsKey(queueitem.OperationType))
                                {
                                    HandlerBase handler = _handlers[queueitem.OperationType];
                                    handler.ProcessConflict(queueitem.ContentGlobalID.Value);
                                }
                            }
                            catch (Exception ex2)
                            {
                                db.Rollback();
                                string err = string.Format("{1} Object processing error: {0}", ex2.Message, wc.Name);
                                FinishItemWithFailure(queueitem, FailureType.Other, err, wc);
                                continue;
                            }

                            finally
                            {
                                if (db.IsInTransaction)
                                {
                                    db.Commit();
                                }
                            }


                            lock (DORRIVIKApplicationSource.Application.WebQueueLock)
                            {
                                if (queueitem.LastTry != null)
                                {
                                    queueitem.CycleDuration = (DateTimeOffset.Now - queueitem.LastTry.Value).TotalSeconds;
                                }
                                queueitem.State = QueueItemStateEnum.Rejected;
                                queueitem.Done = DateTimeOffset.Now;
                                queueitem.Log = DecodeErrorMessage(w.Content.ReadAsStreamAsync().Sync(), DORRIVIKApplicationSource.Application.GetStringTranslation("Global_ConflictedRequest", "Server rejected this request, because of conflicted data."));

                                //Even the following ones are rejected
                                RejectFollowingItems(queueitem.ID);

                                EnsureImportantWebItemIsPersisted(queueitem);
                            }
                        }

                        NotifyQueueChanged();
                        w.Dispose();
                        w = null;
                    }
                    else if (w.StatusCode == HttpStatusCode.BadRequest && queueitem.Method == HttpMethod.Get)
                    {
                        // A 400 on a GET fails the item at once without a retry and deletes its
                        // row. The request is serialised to JSON with the password blanked, and
                        // the password is put back right after serialising.
                        lock (DORRIVIKApplicationSource.Application.WebQueueLock)
                        {
                            if (queueitem.LastTry != null)
                            {
                                queueitem.CycleDuration = (DateTimeOffset.Now - queueitem.LastTry.Value).TotalSeconds;
                            }

                            queueitem.State = QueueItemStateEnum.Failed;
                            queueitem.Done = DateTimeOffset.Now;
                            queueitem.Log = DecodeErrorMessage(w.Content.ReadAsStreamAsync().Sync(), "Bad request.");
                        }

                        lock (DORRIVIKApplicationSource.Application.DBQueueLock)
                        {
                            DORRIVIKApplicationSource.Application.DBQueue.Execute("DELETE FROM WebQueueItem WHERE ID=?", queueitem.ID);
                        }

                        string old_pwd = queueitem.Password;
                        queueitem.Password = null;
                        string reqasjson = RESTUtil.SerializeToJson(queueitem);
                        queueitem.Password = old_pwd;
                        string message = "GET returned Bad request";
                        string logmessage = (message + ": " + reqasjson);
                        DORRIVIKApplicationSource.Application.LogMessage(logmessage);
                        // The report goes both to the server error log and to exception tracking,
                        // with the request JSON and the local error log attached. Reading Result
                        // blocks until BuildErrorLog completes.
                        DORRIVIKApplicationSource.Application.CoreBackend.SendErrorLogOnline(DORRIVIKApplicationSource.Application.CurrentAccount, Guid.Empty, message, reqasjson);
                        string errstring = DORRIVIKApplicationSource.Application.BuildErrorLog().Result;
                        DORRIVIKApplicationSource.Application.TrackException(new HttpRequestException(message), null, ("queueitem.json", reqasjson), ("errorlog.txt", errstring));

                        NotifyQueueChanged();
                        w.Dispose();
                        w = null;
                    }
                    else if (w.StatusCode == HttpStatusCode.BadRequest && queueitem.Method != HttpMethod.Get)
                    {
                        // A 400 on a write is treated as data that is not acceptable.
                        // ProcessNotAcceptable runs, the item and its followers become Rejected,
                        // and the failure is reported through LogQueueItemFailure.
                        lock (DORRIVIKApplicationSource.Application.DBLock)
                        {
                            SQLiteConnection db = DORRIVIKApplicationSource.Application.DB;
                            try
                            {
                                db.BeginTransaction();
                                if (queueitem.ContentGlobalID != null && _handlers.ContainsKey(queueitem.OperationType))
                                {
                                    HandlerBase handler = _handlers[queueitem.OperationType];
                                    handler.ProcessNotAcceptable(queueitem.ContentGlobalID.Value);
                                }
                            }
                            catch (Exception ex2)
                            {
                                db.Rollback();
                                string err = string.Format("{1} Object processing error: {0}", ex2.Message, wc.Name);
                                FinishItemWithFailure(queueitem, FailureType.Other, err, wc);
                                continue;
                            }

                            finally
                            {
                                if (db.IsInTransaction)
                                {
                                    db.Commit();
                                }
                            }


                            lock (DORRIVIKApplicationSource.Application.WebQueueLock)
                            {
                                if (queueitem.LastTry != null)
                                {
                                    queueitem.CycleDuration = (DateTimeOffset.Now - queueitem.LastTry.Value).TotalSeconds;
                                }
                                queueitem.State = QueueItemStateEnum.Rejected;
                                queueitem.Done = DateTimeOffset.Now;
                                queueitem.Log = DecodeErrorMessage(w.Content.ReadAsStreamAsync().Sync(), DORRIVIKApplicationSource.Application.GetStringTranslation("Global_NotAcceptableRequest", "Server rejected this request, because of not acceptable data."));
                                EnsureImportantWebItemIsPersisted(queueitem);
                                RejectFollowingItems(queueitem.ID);
                                LogQueueItemFailure(queueitem);
                            }
                        }

                        NotifyQueueChanged();
                        w.Dispose();
                        w = null;
                    }
                    else
                    {
                        // Any other failing status is retried through FinishItemWithFailure as a
                        // Server failure. The text comes from the body's ErrorLogRR: the bare
                        // message for ServiceError, otherwise prefixed with the CorrelationID.
                        // Without such a body, 401 gets a login hint and other codes read like
                        // '500 - InternalServerError'.
                        string errmessage = String.Empty;
                        try
                        {
                            ErrorLogRR errorrr = RESTUtil.DeserializeFromJson<ErrorLogRR>(w.Content.ReadAsStreamAsync().Sync());
                            if (errorrr != null)
                            {
                                if (errorrr.ErrorCode == ServiceErrorCodeEnum.ServiceError)
                                {
                                    errmessage = errorrr.ErrorMessage;
                                }
                                else
                                {
                                    errmessage = String.Format("CorrelationID: {0}, {1}", errorrr.CorrelationID, errorrr.ErrorMessage);
                                }
                                var sbr = new StringBuilder();
                                sbr.AppendFormat("Account: {0}\r\nMethod: {1}\r\nURL path: {2}\r\nCorrelationID: {3}\r\nMessage: {4}\r\n", DORRIVIKApplicationSource.Application.CurrentAccount.BO.Name, queueitem.MethodString, queueitem.Path, errorrr.CorrelationID, errorrr.ErrorMessage);
                                DORRIVIKApplicationSource.Application.LogMessage(sbr.ToString());
                            }
                            else
                            {
                                if (w.StatusCode == HttpStatusCode.Unauthorized)
                                {
                                    errmessage = DORRIVIKApplicationSource.Application.GetStringTranslation("Global_UnauthorizedRequest", "Problem with credentials. Please logout and login again.");
                                }
                                else
                                {
                                    errmessage = String.Format("{0} - {1}", (int)w.StatusCode, w.StatusCode.ToString());
                                }
                                var sbr = new StringBuilder();
                                sbr.AppendFormat("Account: {0}\r\nMethod: {1}\r\nURL path: {2}\r\nCorrelationID: {3}\r\nMessage: {4}\r\n", DORRIVIKApplicationSource.Application.CurrentAccount.BO.Name, queueitem.MethodString, queueitem.Path, "N/A", errmessage);
                                DORRIVIKApplicationSource.Application.LogMessage(sbr.ToString());
                            }
                        }
                        catch
                        {
                        }
                        // An empty text, for example a ServiceError with no message or an
                        // exception while parsing, falls back to DecodeErrorMessage with the
                        // reason phrase as the default.
                        if (!String.IsNullOrEmpty(errmessage))
                        {
                            FinishItemWithFailure(queueitem, FailureType.Server, errmessage, wc);
                        }
                        else
                        {
                            FinishItemWithFailure(queueitem, FailureType.Server, DecodeErrorMessage(w.Content.ReadAsStreamAsync().Sync(), String.Format("{1} Weboperation error: {0}", w.ReasonPhrase, wc.Name)), wc);
                        }

                        w.Dispose();
                        w = null;
                    }
                }
                else
                {
                    if (w.Content != null)
                    {
                        // A reply without a Content-Length header counts as size 0.
                        queueitem.ResponseSize = (int)w.Content.Headers.ContentLength.GetValueOrDefault();
                    }
                    else
                    {
                        queueitem.ResponseSize = 0;
                    }


                    Type type = null;
                    object o;
                    try
                    {
                        if (queueitem.ResultIsList)
                        {
                            // The list type is built from the stored assembly-qualified name:
                            // 'Ns.Foo, Asm' becomes System.Collections.Generic.List`1[[Ns.Foo,
                            // Asm]].
                            type = Type.GetType(String.Format("System.Collections.Generic.List`1[[{0}]]", queueitem.ResultTypeName));
                        }
                        else
                        {
                            type = Type.GetType(queueitem.ResultTypeName);
                        }

                        o = RESTUtil.DeserializeFromJson(w.Content.ReadAsStreamAsync().Sync(), type);
                    }
                    catch (Exception ex)
                    {
                        var sbr = new StringBuilder();
                        string json;
                        //dump the content to find the faulty serialized fields
                        json = w.Content.ReadAsStringAsync().Sync();
                        // The raw body, cut to at most 1,000,000 characters, goes to the log, and
                        // the item is retried as a Serialization failure.
                        sbr.AppendFormat("Deserialization error, Type {0}{1}:", queueitem.ResultTypeName, queueitem.ResultIsList ? "[]" : String.Empty);
                        sbr.AppendLine();
                        sbr.AppendLine("Content:");
                        sbr.AppendLine(json.Substring(0, Math.Min(1000000, json.Length))); //limit dump to 1000k
                        DORRIVIKApplicationSource.Application.LogMessage(sbr.ToString());


                        string err = string.Format("{1} Deserialization error: {0}", ex.Message, wc.Name);
                        FinishItemWithFailure(queueitem, FailureType.Serialization, err, wc);
                        continue;
                    }

                    // A null result skips the handler but still marks the item Done.
                    if (o != null)
                    {
                        lock (DORRIVIKApplicationSource.Application.DBLock)
                        {
                            SQLiteConnection db = DORRIVIKApplicationSource.Application.DB;
                            try
                            {
                                // All handler writes for one reply share one transaction on the
                                // main database. The finally block commits when the try ends
                                // normally, while the catch rolls back first so nothing is
                                // committed.
                                db.BeginTransaction();
                                string rootpassword = null;
                                if (!String.IsNullOrEmpty(queueitem.Password))
                                {
                                    rootpassword = Crypt.DecryptString(queueitem.Password);
                                }

                                if (_handlers.ContainsKey(queueitem.OperationType))
                                {
                                    HandlerBase handler = _handlers[queueitem.OperationType];

                                    if (queueitem.ResultIsList)
                                    {
                                        // A list result is counted and passed whole, and a single
                                        // object is wrapped in a one-item list, so handlers take
                                        // one shape. FinalizeData follows only for items tied to a
                                        // ContentGlobalID.
                                        var resultlist = o as IEnumerable<ResourceRepresentationBase>;
                                        queueitem.ResponseItemCount = resultlist.Count();
                                        handler.ProcessList(resultlist, queueitem.Username, rootpassword);
                                    }
                                    else
                                    {
                                        queueitem.ResponseItemCount = 1;
                                        handler.ProcessList(new List<ResourceRepresentationBase>() { o as ResourceRepresentationBase }, queueitem.Username, rootpassword);
                                    }
                                    if (queueitem.ContentGlobalID != null)
                                    {
                                        handler.FinalizeData(queueitem.ContentGlobalID.Value);
                                    }
                                }
                                else if (Debugger.IsAttached)
                                {
                                    Debugger.Break();
                                }
                            }
                            catch (Exception ex)
                            {
                                if (Debugger.IsAttached)
                                    Debugger.Break();
                                db.Rollback();
                                string err = string.Format("{1} Object processing error: {0}", ex.Message, wc.Name);

                                FinishItemWithFailure(queueitem, FailureType.Other, err, wc);
                                w.Dispose();
                                w = null;
                                continue;

                            }

                            finally
                            {
                                if (db.IsInTransaction)
                                {
                                    db.Commit();
                                }
                            }
                        }
                    }

                    // Timing, the Done state, deletion of the row and release of Postponed
                    // followers all happen under WebQueueLock, so no other worker sees a partly
                    // finished item.
                    lock (DORRIVIKApplicationSource.Application.WebQueueLock)
                    {
                        if (queueitem.LastTry != null)
                        {
                            queueitem.CycleDuration = (DateTimeOffset.Now - queueitem.LastTry.Value).TotalSeconds;
                        }
                        queueitem.State = QueueItemStateEnum.Done;
                        queueitem.Done = DateTimeOffset.Now;
                        queueitem.Log = string.Empty;

                        lock (DORRIVIKApplicationSource.Application.DBQueueLock)
                        {
                            DORRIVIKApplicationSource.Application.DBQueue.Execute("DELETE FROM WebQueueItem WHERE ID=?", queueitem.ID);
                        }

                        //just take back all postponed items to waiting which point to this served item
                        foreach (WebQueueItem webitem in DORRIVIKApplicationSource.Application.WebQueue.Where(x => x.State == QueueItemStateEnum.Postponed && x.Predecessor == queueitem.ID))
                        {
                            webitem.State = QueueItemStateEnum.Waiting;
                            webitem.Predecessor = null;
                            EnsureImportantWebItemIsPersisted(webitem);
                        }

                        // The kick is skipped while paused, so a finishing item does not lift a
                        // Pause.
                        if (!_paused)
                        {
                            Kick();
                        }
                    }
                    NotifyQueueChanged();
                    w.Dispose();
                    w = null;
                }
            }

        }


        /// <summary>
        /// Recomputes Error from the whole queue and sets the flag that NotificationWorker polls.
        /// No event is fired here, so this is cheap to call on every change.
        /// </summary>
        private void NotifyQueueChanged()
        {
            lock (DORRIVIKApplicationSource.Application.WebQueueLock)
            {
                Error = DORRIVIKApplicationSource.Application.WebQueue.Any(x => x.State == QueueItemStateEnum.Failed || x.State == QueueItemStateEnum.Rejected);
            }

            lock (_notificationrequested_lock)
            {
                _notificationRequested = true;
            }
        }


        /// <summary>
        /// Records one failed attempt: logs the message, counts the retry, picks the next state,
        /// stamps Failed for the retry delay, and rewrites the item only if it already has a row.
        /// For a write at Prio 2, failures 1 to 4 give Waiting at Prio 3, 4, 5, 5. Failure 5 gives
        /// Failed and a report, unless the failure was Communication or the item is an /ErrorLogs
        /// POST.
        /// </summary>
        private void FinishItemWithFailure(WebQueueItem queueitem, FailureType failtype, string message, WorkerContext workercontext)
        {
            DORRIVIKApplicationSource.Application.LogMessage(message);

            lock (DORRIVIKApplicationSource.Application.WebQueueLock)
            {
                // RequestDuration covers the failed attempt up to now. CycleDuration is cleared
                // because the cycle did not finish.
                if (queueitem.LastTry != null)
                {
                    queueitem.RequestDuration = (DateTimeOffset.Now - queueitem.LastTry.Value).TotalSeconds;
                    queueitem.CycleDuration = null;
                }
                queueitem.RetryCount++;
                // GETs with MustBeDone never become Failed here and keep retrying; CleanupQueue
                // drops them after more than 7 retries.
                if (queueitem.Method == HttpMethod.Get)
                {
                    //make prio higher immediatly
                    if ((queueitem.RetryCount < MaxRetryCount) || (queueitem.MustBeDone))
                    {
                        if (queueitem.Prio < MaxQueuePriority)
                        {
                            queueitem.Prio += 1;
                        }
                        // PostponeOnFailure, set by PostponeItemAsync, makes the next state
                        // Postponed whether or not retries are left.
                        queueitem.State = queueitem.PostponeOnFailure ? QueueItemStateEnum.Postponed : QueueItemStateEnum.Waiting;
                    }
                    else
                    {
                        queueitem.State = queueitem.PostponeOnFailure ? QueueItemStateEnum.Postponed : QueueItemStateEnum.Failed;
                    }
                }
                else
                {
                    if (queueitem.RetryCount < MaxRetryCount)
                    {
                        if (queueitem.Prio < MaxQueuePriority)
                        {
                            queueitem.Prio += 1;
                        }
                        queueitem.State = queueitem.PostponeOnFailure ? QueueItemStateEnum.Postponed : QueueItemStateEnum.Waiting;
                    }
                    else
                    {
                        queueitem.State = queueitem.PostponeOnFailure ? QueueItemStateEnum.Postponed : QueueItemStateEnum.Failed;
                    }

                }
                // A report is sent on every failure from the fifth on, not only the fifth, so a
                // MustBeDone GET that keeps getting server errors is reported each time.
                if (queueitem.RetryCount >= MaxRetryCount)
                {
                    if ((failtype != FailureType.Communication) && (!queueitem.Path.Contains("/ErrorLogs") || (queueitem.Method != HttpMethod.Post)))
                    {
                        LogQueueItemFailure(queueitem);
                    }
                }

                queueitem.Failed = DateTimeOffset.Now;
                queueitem.Log = message;
                // onlyifexists keeps an unstored GET from being inserted here, while stored items
                // are rewritten with the new counters.
                EnsureImportantWebItemIsPersisted(queueitem, false, true);
            }

            NotifyQueueChanged();
        }

        /// <summary>
        /// Sends a report of the item without its password and with the body pretty-printed
        /// separately. The item's fields are restored afterwards, also when anything throws.
        /// </summary>
        private void LogQueueItemFailure(WebQueueItem queueitem)
        {
            string pwd = queueitem.Password;
            string content = queueitem.Content;
            try
            {
                queueitem.Password = null;
                queueitem.Content = null;
                string reqasjson = JsonConvert.SerializeObject(queueitem, Formatting.Indented);
                string contentasjson = JsonConvert.SerializeObject(RESTUtil.DeserializeFromJson(content), Formatting.Indented);
                queueitem.Password = pwd;
                queueitem.Content = content;

                string message = "Server returned error";
                string logmessage = (message + ":" + Environment.NewLine + reqasjson + Environment.NewLine + contentasjson);
                DORRIVIKApplicationSource.Application.LogMessage(logmessage);

                DORRIVIKApplicationSource.Application.CoreBackend.SendErrorLogOnline(DORRIVIKApplicationSource.Application.CurrentAccount, Guid.Empty, message, DORRIVIKApplicationSource.Application.GetDeviceInfo() + "\r\nRequest:\r\n" + reqasjson + "\r\nContent:\r\n" + contentasjson);
                // Reading Result blocks until the local error log is built.
                string errstring = DORRIVIKApplicationSource.Application.BuildErrorLog().Result;
                DORRIVIKApplicationSource.Application.TrackException(new HttpRequestException(message), null, ("queueitem.json", reqasjson), ("errorlog.txt", errstring), ("content.json", contentasjson));
            }
            catch
            {
                queueitem.Password = pwd;
                queueitem.Content = content;
            }
        }





        /// <summary>
        /// Maps each OperationTypeEnum to the handler that stores results, undoes writes and reacts
        /// to 304, 409 and 400 replies. It is filled once in the constructor and only read
        /// afterwards.
        /// </summary>
        private Dictionary<OperationTypeEnum, HandlerBase> _handlers = new Dictionary<OperationTypeEnum, HandlerBase>();
        /// <summary>
        /// Filled by Start and cleared by Stop. It also serves as the lock object for the start and
        /// stop check.
        /// </summary>
        private List<WorkerContext> _workercontexts = new List<WorkerContext>();


        /// <summary>
        /// Protected, so instances come from Current or from subclasses. Registers one handler
        /// instance per operation type; list and update operations of one kind get separate
        /// instances of the same handler class. Dictionary.Add throws if a key is registered twice.
        /// </summary>
        protected WebQueueProcessor()
        {
            _handlers.Add(OperationTypeEnum.MandantList, new MandantHandler());
            _handlers.Add(OperationTypeEnum.MitartbeiterList, new MitarbeiterHandler());
            _handlers.Add(OperationTypeEnum.StationList, new StationHandler());
            _handlers.Add(OperationTypeEnum.HausList, new HausHandler());
            _handlers.Add(OperationTypeEnum.LookUpList, new LookUpHandler());
            _handlers.Add(OperationTypeEnum.BewohnerList, new BewohnerHandler());
            _handlers.Add(OperationTypeEnum.PflegeberichtList, new PflegeberichtHandler());
            _handlers.Add(OperationTypeEnum.MedikationList, new MedikationHandler());
            _handlers.Add(OperationTypeEnum.InjektionList, new InjektionHandler());
            _handlers.Add(OperationTypeEnum.VerordnungList, new VerordnungHandler());
            _handlers.Add(OperationTypeEnum.PlSchichtList, new PlSchichtHandler());
            _handlers.Add(OperationTypeEnum.SchichtList, new SchichtHandler());
            _handlers.Add(OperationTypeEnum.MenuItemList, new MenuItemHandler());
            _handlers.Add(OperationTypeEnum.ReiterTypList, new ReiterTypHandler());
            _handlers.Add(OperationTypeEnum.PflegeStufeList, new PflegeStufeHandler());

            _handlers.Add(OperationTypeEnum.LeiKatList, new LeiKatHandler());
            _handlers.Add(OperationTypeEnum.DiagnoseKatList, new DiagnoseKatHandler());
            _handlers.Add(OperationTypeEnum.FachPersonList, new FachPersonHandler());
            _handlers.Add(OperationTypeEnum.RaumGeratList, new RaumGeratHandler());
            _handlers.Add(OperationTypeEnum.FragenList, new FragenHandler());
            _handlers.Add(OperationTypeEnum.SchmerzprotList, new SchmerzprotHandler());
            _handlers.Add(OperationTypeEnum.VitalwerteList, new VitalwerteHandler());
            _handlers.Add(OperationTypeEnum.WunddokuList, new WunddokuHandler());
            _handlers.Add(OperationTypeEnum.WundPhotoList, new WundPhotoHandler());
            _handlers.Add(OperationTypeEnum.AusscheidungList, new AusscheidungHandler());
            _handlers.Add(OperationTypeEnum.SettingsList, new SettingsHandler());

            _handlers.Add(OperationTypeEnum.GespracheList, new GespracheHandler());
            _handlers.Add(OperationTypeEnum.BezugsPersonList, new BezugsPersonHandler());
            _handlers.Add(OperationTypeEnum.FreiheitMassnahmeList, new FreiheitMassnahmeHandler());
            _handlers.Add(OperationTypeEnum.ZusatzblattList, new ZusatzblattHandler());
            _handlers.Add(OperationTypeEnum.ArztBefundList, new ArztBefundHandler());
            _handlers.Add(OperationTypeEnum.VerfugungList, new VerfugungHandler());
            _handlers.Add(OperationTypeEnum.ExtDokumentList, new ExtDokumentHandler());

            _handlers.Add(OperationTypeEnum.SozDienstList, new SozDienstHandler());
            _handlers.Add(OperationTypeEnum.SozBetreuList, new SozBetreuHandler());
            _handlers.Add(OperationTypeEnum.AnfallsLeidenList, new AnfallsLeidenHandler());
            _handlers.Add(OperationTypeEnum.BwFachpersonList, new BwFachpersonHandler());
            _handlers.Add(OperationTypeEnum.SturzProtokollList, new SturzProtokollHandler());
            _handlers.Add(OperationTypeEnum.PflegenachweisList, new PflegenachweisHandler());
            _handlers.Add(OperationTypeEnum.PflegeleistungList, new PflegeleistungHandler());
            _handlers.Add(OperationTypeEnum.ComburTestList, new ComburTestHandler());
            _handlers.Add(OperationTypeEnum.MaterialErfassungList, new MatErfHandler());

            _handlers.Add(OperationTypeEnum.TerminList, new TerminHandler());

            _handlers.Add(OperationTypeEnum.BinaryDataUpdate, new BinaryDataHandler());
            _handlers.Add(OperationTypeEnum.BewohnerUpdate, new BewohnerHandler());
            _handlers.Add(OperationTypeEnum.BewohnerGesundheitInfoUpdate, new BewohnerGesundheitInfoHandler());
            _handlers.Add(OperationTypeEnum.MitarbeiterUpdate, new MitarbeiterHandler());
            _handlers.Add(OperationTypeEnum.HausUpdate, new HausHandler());
            _handlers.Add(OperationTypeEnum.StationUpdate, new StationHandler());
            _handlers.Add(OperationTypeEnum.PflegeberichtUpdate, new PflegeberichtHandler());
            _handlers.Add(OperationTypeEnum.MedikationUpdate, new MedikationHandler());
            _handlers.Add(OperationTypeEnum.BestellungDetailUpdate, new BestellungDetailHandler());
            _handlers.Add(OperationTypeEnum.InjektionUpdate, new InjektionHandler());
            _handlers.Add(OperationTypeEnum.VerordnungUpdate, new VerordnungHandler());
            _handlers.Add(OperationTypeEnum.FragenUpdate, new FragenHandler());
            _handlers.Add(OperationTypeEnum.SchmerzprotUpdate, new SchmerzprotHandler());
            _handlers.Add(OperationTypeEnum.VitalwerteUpdate, new VitalwerteHandler());
            _handlers.Add(OperationTypeEnum.VitalwerteOptionsUpdate, new VitalwerteOptionsHandler());
            _handlers.Add(OperationTypeEnum.WunddokuUpdate, new WunddokuHandler());
            _handlers.Add(OperationTypeEnum.WundPhotoUpdate, new WundPhotoHandler());
            _handlers.Add(OperationTypeEnum.AusscheidungUpdate, new AusscheidungHandler());

            _handlers.Add(OperationTypeEnum.GespracheUpdate, new GespracheHandler());
            _handlers.Add(OperationTypeEnum.BezugsPersonUpdate, new BezugsPersonHandler());
            _handlers.Add(OperationTypeEnum.FreiheitMassnahmeUpdate, new FreiheitMassnahmeHandler());
            _handlers.Add(OperationTypeEnum.ZusatzblattUpdate, new ZusatzblattHandler());
            _handlers.Add(OperationTypeEnum.ArztBefundUpdate, new ArztBefundHandler());
            _handlers.Add(OperationTypeEnum.VerfugungUpdate, new VerfugungHandler());
            _handlers.Add(OperationTypeEnum.ExtDokumentUpdate, new ExtDokumentHandler());
            _handlers.Add(OperationTypeEnum.SettingsUpdate, new SettingsHandler());
            _handlers.Add(OperationTypeEnum.OfflineDataUpdate, new OfflineDataHandler());
            _handlers.Add(OperationTypeEnum.UICustomizationUpdate, new UICustomizationHandler());

            _handlers.Add(OperationTypeEnum.SozDienstUpdate, new SozDienstHandler());
            _handlers.Add(OperationTypeEnum.SozBetreuUpdate, new SozBetreuHandler());
            _handlers.Add(OperationTypeEnum.AnfallsLeidenUpdate, new AnfallsLeidenHandler());
            _handlers.Add(OperationTypeEnum.BwFachpersonUpdate, new BwFachpersonHandler());
            _handlers.Add(OperationTypeEnum.SturzProtokollUpdate, new SturzProtokollHandler());
            _handlers.Add(OperationTypeEnum.PflegenachweisUpdate, new PflegenachweisHandler());
            _handlers.Add(OperationTypeEnum.PflegeleistungUpdate, new PflegeleistungHandler());
            _handlers.Add(OperationTypeEnum.ComburTestUpdate, new ComburTestHandler());
            _handlers.Add(OperationTypeEnum.MaterialErfassungUpdate, new MatErfHandler());

            _handlers.Add(OperationTypeEnum.TerminUpdate, new TerminHandler());

        }


        /// <summary>
        /// True while any item is Failed or Rejected. NotifyQueueChanged keeps it current, so a
        /// value set from outside is overwritten at the next change.
        /// </summary>
        public bool Error { get; set; }






        /// <summary>
        /// Storage for the instance returned by Current.
        /// </summary>
        private static WebQueueProcessor _current = null;
        private static object _current_lock = new object();
        /// <summary>
        /// Guards _paused for Pause, Kick and the worker's pause check.
        /// </summary>
        private object _paused_lock = new object();
        /// <summary>
        /// Guards _notificationRequested between NotifyQueueChanged and NotificationWorker.
        /// </summary>
        private object _notificationrequested_lock = new object();
    }
}
