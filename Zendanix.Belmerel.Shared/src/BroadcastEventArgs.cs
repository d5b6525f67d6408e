/*
 * Provides a process-wide publish/subscribe hub keyed by event type. Callers register Action<Type,
 * BroadcastEventArgs> handlers under a type argument TEvent, then fire an instance of that type to
 * every handler registered under it. Handlers are held either strongly or through a WeakReference,
 * and one lock guards the shared registry. Subscribing and unsubscribing both end by purging weak
 * entries whose target is gone and dropping types left with no handlers. Each Fire method copies
 * the handler list under the lock and invokes the copy outside it, so handlers may subscribe or
 * unsubscribe while an event is being delivered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;


namespace Zendanix.Belmerel.Shared
{
    /// <summary>
    /// Classe derivata per poter fare il broadcast di un evento.
    /// </summary>
    public abstract class BroadcastEventArgs
    {
        /// <summary>
        /// Protected, so only subclasses are created; the Fire methods constrain TEvent to derive
        /// from this class.
        /// </summary>
        protected BroadcastEventArgs() { }
    }


    public class EventBroadcaster
    {
        /// <summary>
        /// Maps each event type to its subscriptions in subscription order. SubscribeEvent stores
        /// the handler in Item1 with a null Item2; SubscribeEventWeak stores null in Item1 and the
        /// handler in Item2. The Fire methods tell the two kinds apart by whether Item1 is null.
        /// </summary>
        private Dictionary<Type, List<Tuple<Action<Type, BroadcastEventArgs>, WeakReference<Action<Type, BroadcastEventArgs>>>>> _handlers = new Dictionary<Type, List<Tuple<Action<Type, BroadcastEventArgs>, WeakReference<Action<Type, BroadcastEventArgs>>>>>();
        /// <summary>
        /// Guards every read and write of _handlers and is never held while handlers run.
        /// </summary>
        private object _handlers_lock = new object();


        #region singleton

        private static EventBroadcaster _current = null;


        /// <summary>
        /// Current returns one shared instance, but this protected constructor still lets a
        /// subclass create separate instances, each with its own registry.
        /// </summary>
        protected EventBroadcaster() { }


        private static object _current_lock = new object();

        public static EventBroadcaster Current
        {
            get
            {
                // The lock makes the lazy creation happen once even when several threads read
                // Current at the same time.
                lock (_current_lock)
                {
                    if (_current == null)
                    {
                        _current = new EventBroadcaster();
                    }


                    return _current;
                }
            }
        }

        #endregion


        /// <summary>
        /// Holds a strong reference, so the handler stays alive for as long as it remains
        /// subscribed. The key is typeof(TEvent), so the handler only receives events fired with
        /// exactly that type argument.
        /// </summary>
        public void SubscribeEvent<TEvent>(Action<Type, BroadcastEventArgs> eventHandler)
        {
            lock (_handlers_lock)
            {
                if (!_handlers.ContainsKey(typeof(TEvent)))
                {
                    _handlers.Add(typeof(TEvent), new List<Tuple<Action<Type, BroadcastEventArgs>, WeakReference<Action<Type, BroadcastEventArgs>>>>());
                }


                Action<Type, BroadcastEventArgs> existinghandler;
                // Uses delegate equality (same target and method) against strong entries and
                // still-live weak entries, so a handler already registered either way is not added
                // twice. For example, subscribing weakly and then strongly keeps only the weak
                // entry.
                if (!_handlers[typeof(TEvent)].Any(x => ((x.Item1 != null && x.Item1 == eventHandler) ? true : x.Item2 != null && x.Item2.TryGetTarget(out existinghandler) && existinghandler == eventHandler)))
                {
                    _handlers[typeof(TEvent)].Add(new Tuple<Action<Type, BroadcastEventArgs>, WeakReference<Action<Type, BroadcastEventArgs>>>(eventHandler, null));
                }
            }


            // Runs under the lock because it changes _handlers, so it cannot race with another
            // thread holding the lock.
            lock (_handlers_lock) { CleanupHandlers(); }
        }


        /// <summary>
        /// The registry does not keep the delegate alive. The entry works only while something else
        /// still references this same delegate instance.
        /// </summary>
        public void SubscribeEventWeak<TEvent>(Action<Type, BroadcastEventArgs> eventHandler)
        {
            lock (_handlers_lock)
            {
                if (!_handlers.ContainsKey(typeof(TEvent)))
                {
                    _handlers.Add(typeof(TEvent), new List<Tuple<Action<Type, BroadcastEventArgs>, WeakReference<Action<Type, BroadcastEventArgs>>>>());
                }


                Action<Type, BroadcastEventArgs> existinghandler;
                if (!_handlers[typeof(TEvent)].Any(x => ((x.Item1 != null && x.Item1 == eventHandler) ? true : x.Item2 != null && x.Item2.TryGetTarget(out existinghandler) && existinghandler == eventHandler)))
                {
                    _handlers[typeof(TEvent)].Add(new Tuple<Action<Type, BroadcastEventArgs>, WeakReference<Action<Type, BroadcastEventArgs>>>(null, new WeakReference<Action<Type, BroadcastEventArgs>>(eventHandler)));
                }
            }


            lock (_handlers_lock) { CleanupHandlers(); }
        }


        /// <summary>
        /// Removes at most one matching entry, whether strong or weak, then purges dead weak
        /// entries.
        /// </summary>
        public void UnsubscribeEvent<TEvent>(Action<Type, BroadcastEventArgs> eventHandler)
        {
            lock (_handlers_lock)
            {
                if (_handlers.ContainsKey(typeof(TEvent)))
                {
                    Tuple<Action<Type, BroadcastEventArgs>, WeakReference<Action<Type, BroadcastEventArgs>>> todelete = null;


                    Action<Type, BroadcastEventArgs> existinghandler;
                    if (_handlers[typeof(TEvent)].Any(x =>
                        {
                            // Any stops at the first match, so todelete ends up as the matching
                            // tuple. When nothing matches, Any returns false and the last visited
                            // tuple is left alone.
                            todelete = x;
                            if (x.Item1 != null && x.Item1 == eventHandler)
                            {
                                return true;
                            }


                            return x.Item2 != null && x.Item2.TryGetTarget(out existinghandler) && existinghandler == eventHandler;
                        })
                        )
                    {
                        _handlers[typeof(TEvent)].Remove(todelete);
                    }
                }


                // Called inside the lock because CleanupHandlers changes _handlers.
                CleanupHandlers();
            }
        }


        /// <summary>
        /// The caller must hold _handlers_lock. It loops over copies of the keys and lists because
        /// entries are removed during the loop.
        /// </summary>
        private void CleanupHandlers()
        {
            foreach (Type evtype in _handlers.Keys.ToList())
            {
                foreach (var handler in _handlers[evtype].ToList())
                {
                    Action<Type, BroadcastEventArgs> existinghandler;
                    // Only weak entries whose target has been collected are dropped; strong
                    // entries are never removed here.
                    if (handler.Item2 != null && !handler.Item2.TryGetTarget(out existinghandler))
                    {
                        _handlers[evtype].Remove(handler);
                    }
                }


                // Because empty lists are removed, ContainsKey in the Fire methods is false for a
                // type whose last subscriber has gone.
                if (_handlers[evtype].Count == 0)
                {
                    _handlers.Remove(evtype);
                }
            }
        }


        /// <summary>
        /// Runs handlers synchronously on the caller's thread, in subscription order; a handler
        /// exception stops the remaining handlers and reaches the caller. Lookup uses
        /// typeof(TEvent), the compile-time type argument, not args.GetType(). So firing a derived
        /// event through a base-typed variable reaches handlers subscribed to the base type.
        /// </summary>
        public void FireEvent<TEvent>(TEvent args) where TEvent : BroadcastEventArgs
        {
            List<Tuple<Action<Type, BroadcastEventArgs>, WeakReference<Action<Type, BroadcastEventArgs>>>> handlers = new List<Tuple<Action<Type, BroadcastEventArgs>, WeakReference<Action<Type, BroadcastEventArgs>>>>();


            lock (_handlers_lock)
            {
                if (_handlers.ContainsKey(typeof(TEvent)))
                {
                    // Works on a snapshot, so handlers can change subscriptions without altering
                    // the list being enumerated and without the lock being held during the calls.
                    handlers.AddRange(_handlers[typeof(TEvent)]);
                }
            }


            foreach (var handler in handlers)
            {
                if (handler.Item1 != null)
                {
                    handler.Item1(typeof(TEvent), args);
                }
                else
                {
                    Action<Type, BroadcastEventArgs> _handler;
                    // A weak target collected since the snapshot was taken is skipped.
                    if (handler.Item2.TryGetTarget(out _handler))
                    {
                        _handler(typeof(TEvent), args);
                    }
                }
            }
        }


        /// <summary>
        /// Delivers like FireEvent, but inside one task from Task.Factory.StartNew, whose default
        /// scheduler is the ambient TaskScheduler.Current. Handler exceptions fault the returned
        /// task instead of reaching the caller. The snapshot is taken before the task starts, so
        /// subscriptions made after this call are not seen.
        /// </summary>
        public Task FireEventAsync<TEvent>(TEvent args) where TEvent : BroadcastEventArgs
        {
            List<Tuple<Action<Type, BroadcastEventArgs>, WeakReference<Action<Type, BroadcastEventArgs>>>> handlers = new List<Tuple<Action<Type, BroadcastEventArgs>, WeakReference<Action<Type, BroadcastEventArgs>>>>();


            lock (_handlers_lock)
            {
                if (_handlers.ContainsKey(typeof(TEvent)))
                {
                    handlers.AddRange(_handlers[typeof(TEvent)]);
                }
            }


            return Task.Factory.StartNew(() =>
            {
                foreach (var handler in handlers)
                {
                    if (handler.Item1 != null)
                    {
                        handler.Item1(typeof(TEvent), args);
                    }
                    else
                    {
                        Action<Type, BroadcastEventArgs> _handler;
                        if (handler.Item2.TryGetTarget(out _handler))
                        {
                            _handler(typeof(TEvent), args);
                        }
                    }
                }
            });
        }


        /// <summary>
        /// Lets the caller choose where handlers run; for example,
        /// TaskScheduler.FromCurrentSynchronizationContext() delivers on a UI thread.
        /// </summary>
        public Task FireEventAsync<TEvent>(TEvent args, TaskScheduler taskScheduler) where TEvent : BroadcastEventArgs
        {
            List<Tuple<Action<Type, BroadcastEventArgs>, WeakReference<Action<Type, BroadcastEventArgs>>>> handlers = new List<Tuple<Action<Type, BroadcastEventArgs>, WeakReference<Action<Type, BroadcastEventArgs>>>>();


            lock (_handlers_lock)
            {
                if (_handlers.ContainsKey(typeof(TEvent)))
                {
                    handlers.AddRange(_handlers[typeof(TEvent)]);
                }
            }


            return Task.Factory.StartNew(() =>
            {
                foreach (var handler in handlers)
                {
                    if (handler.Item1 != null)
                    {
                        handler.Item1(typeof(TEvent), args);
                    }
                    else
                    {
                        Action<Type, BroadcastEventArgs> _handler;
                        if (handler.Item2.TryGetTarget(out _handler))
                        {
                            _handler(typeof(TEvent), args);
                        }
                    }
                }
            },
            CancellationToken.None,
            TaskCreationOptions.None,
            taskScheduler);
        }


        /// <summary>
        /// Passes TaskScheduler.Current explicitly. Inside a task on a custom scheduler, handlers
        /// run on that scheduler; elsewhere they run on the default thread-pool scheduler.
        /// </summary>
        public Task FireEventByCurrentTaskSchedulerAsync<TEvent>(TEvent args) where TEvent : BroadcastEventArgs
        {
            List<Tuple<Action<Type, BroadcastEventArgs>, WeakReference<Action<Type, BroadcastEventArgs>>>> handlers = new List<Tuple<Action<Type, BroadcastEventArgs>, WeakReference<Action<Type, BroadcastEventArgs>>>>();


            lock (_handlers_lock)
            {
                if (_handlers.ContainsKey(typeof(TEvent)))
                {
                    handlers.AddRange(_handlers[typeof(TEvent)]);
                }
            }


            return Task.Factory.StartNew(() =>
            {
                foreach (var handler in handlers)
                {
                    if (handler.Item1 != null)
                    {
                        handler.Item1(typeof(TEvent), args);
                    }
                    else
                    {
                        Action<Type, BroadcastEventArgs> _handler;
                        if (handler.Item2.TryGetTarget(out _handler))
                        {
                            _handler(typeof(TEvent), args);
                        }
                    }
                }
            },
            CancellationToken.None,
            TaskCreationOptions.None,
            TaskScheduler.Current);
        }
    }
}
