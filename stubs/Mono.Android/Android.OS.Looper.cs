// Stand-in for Android.OS.Looper of Mono.Android: the main thread's message queue. The host thread runs it
// (AndroidHost.Attach, RunPending, RunUntil); await continuations of code started there come back to it.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Android.OS
{
    public sealed partial class Looper : Java.Lang.Object
    {
        readonly Queue<Action> _queue = new Queue<Action>();
        readonly AutoResetEvent _posted = new AutoResetEvent(false);

        Looper()
        {
        }

        public static Looper MainLooper { get; } = new Looper();

        /// <summary>The thread that runs this looper (set by AndroidHost.Attach).</summary>
        internal Thread Thread { get; private set; }

        internal bool IsCurrentThread
        {
            get { return Thread == Thread.CurrentThread; }
        }

        /// <summary>
        /// Unlike Android, where the main looper belongs to the process's main thread from the
        /// start, this one has no thread and installs no SynchronizationContext until Prepare runs,
        /// so IsCurrentThread is false on every thread before then.
        /// </summary>
        internal void Prepare()
        {
            Thread = Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext(this));
        }

        internal void Post(Action action)
        {
            lock (_queue)
                _queue.Enqueue(action);
            _posted.Set();
        }

        internal void Clear()
        {
            lock (_queue)
                _queue.Clear();
        }

        /// <summary>Runs queued messages, also those queued meanwhile, until none is left; returns how many ran.
        /// An exception goes to AndroidEnvironment.UnhandledExceptionRaiser; one left unhandled ends the run.</summary>
        internal int RunPending()
        {
            int count = 0;
            while (true)
            {
                Action next;
                lock (_queue)
                {
                    if (_queue.Count == 0)
                        return count;
                    next = _queue.Dequeue();
                }
                count++;
                try
                {
                    next();
                }
                catch (Exception exception)
                {
                    if (!Android.Runtime.AndroidEnvironment.RaiseUnhandledException(exception))
                        throw;
                }
            }
        }

        internal bool WaitForPost(int milliseconds)
        {
            return _posted.WaitOne(milliseconds);
        }

        sealed class LooperSynchronizationContext : SynchronizationContext
        {
            readonly Looper _looper;

            public LooperSynchronizationContext(Looper looper)
            {
                _looper = looper;
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                _looper.Post(() => d(state));
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                if (_looper.IsCurrentThread)
                {
                    d(state);
                    return;
                }
                using (var done = new ManualResetEventSlim())
                {
                    Exception error = null;
                    _looper.Post(() =>
                    {
                        try
                        {
                            d(state);
                        }
                        catch (Exception e)
                        {
                            error = e;
                        }
                        finally
                        {
                            done.Set();
                        }
                    });
                    done.Wait();
                    if (error != null)
                        throw error;
                }
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }
        }
    }
}
