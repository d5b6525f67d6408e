/*
 * Bridges synchronous and task-based code and adds retry loops. The Sync overloads run an async
 * delegate on the thread pool and block the caller until it finishes. AsyncAction runs a
 * synchronous delegate on a pool task and posts its completion callback to the caller's
 * SynchronizationContext. The RetryIfException family calls a delegate again after matching
 * exceptions and logs each retry through BelmerelApplicationBase.Current. The class holds no
 * state, and each call keeps its own retry counter.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Zendanix.Belmerel.Shared
{
    public static class BelmerelTask
    {
        public static TResult Sync<TResult>(Func<Task<TResult>> function, TResult defaultresult = default(TResult))
        {
            try
            {
                // Running the delegate inside Task.Run keeps its continuations off the caller's
                // synchronization context, so blocking on Result does not wait on a context the
                // caller itself holds. A fault reaches the caller as an AggregateException that
                // wraps the original exception.
                return Task.Run(async () =>
                {
                    return await function().ConfigureAwait(false);
                }).Result;
            }
            catch (Exception)
            {
                // Under a debugger, execution stops here, and then throw; rethrows the same
                // exception, so callers still receive it.
                if (Debugger.IsAttached)
                    Debugger.Break();
                throw;
            }
        }

        public static void Sync(Func<Task> function)
        {
            try
            {
                // Follows the generic overload, with Wait() blocking until the task completes;
                // faults also arrive wrapped in an AggregateException.
                Task.Run(async () =>
                {
                    await function().ConfigureAwait(false);
                }).Wait();
            }
            catch (Exception)
            {
                if (Debugger.IsAttached)
                    Debugger.Break();
                throw;
            }
        }

        public static Task<TResult> AsyncAction<TParam, TResult>(Func<TParam, TResult> asyncOperation, Action<TParam, TResult, Exception> finishedAction, TParam param)
        {
            // Declared outside the lambda so both the success and failure paths can pass it to
            // finishedAction; on failure it is still default(TResult), because the assignment
            // never ran.
            var asyncres = default(TResult);
            // Captured on the calling thread so finishedAction runs back on that context; a caller
            // with no SynchronizationContext gets a default one that posts to the thread pool.
            var ctx = SynchronizationContext.Current ?? new SynchronizationContext();
            return Task.Factory.StartNew(() =>
                {
                    try
                    {
                        asyncres = asyncOperation(param);
                    }
                    catch (Exception e)
                    {
                        // The exception goes to finishedAction instead of being rethrown, so the
                        // returned task completes successfully with default(TResult) even when
                        // asyncOperation throws.
                        ctx.Post(p =>
                            {
                                finishedAction(param, asyncres, e);
                            }
                            , null);
                        return asyncres;
                    }
                    // Post is asynchronous, so the returned task can complete before
                    // finishedAction has run.
                    ctx.Post(p =>
                        {
                            finishedAction(param, asyncres, null);
                        }
                        , null);
                    return asyncres;
                }
            );
        }

        public static Task<TResult> AsyncAction<TResult>(Func<TResult> asyncOperation, Action<TResult, Exception> finishedAction)
        {
            // Adapts to the three-argument overload by passing a null param, which both wrapper
            // lambdas ignore.
            return AsyncAction(new Func<object, TResult>(p =>
                {
                    return asyncOperation();
                }), new Action<object, TResult, Exception>((p, result, e) =>
                {
                    finishedAction(result, e);
                }), null);
        }

        public static Task AsyncAction(Action asyncOperation, Action<Exception> finishedAction)
        {
            return AsyncAction(new Func<object, object>(p =>
            {
                asyncOperation();
                return null;
            }), new Action<object, object, Exception>((p, result, e) =>
            {
                finishedAction(e);
            }), null);
        }

        public static void RetryIfException(Action a, int maxRetryCount, int retryDelay, params Type[] exceptionTypes)
        {
            var retrycount = 0;
            loopstart:
            try
            {
                a();
            }
            catch (Exception e)
            {
                // An empty exceptionTypes retries every exception. Otherwise the exact type of the
                // thrown exception, or of its innermost GetBaseException, must be in the list, so
                // subclasses of a listed type do not match. With maxRetryCount 2, a delegate that
                // keeps failing runs three times, and the third exception is rethrown.
                if (exceptionTypes.Length == 0 || exceptionTypes.Contains(e.GetType()) || exceptionTypes.Contains(e.GetBaseException().GetType()))
                    if (retrycount < maxRetryCount)
                    {
                        BelmerelApplicationBase.Current.LogMessage("Retrying " + a.ToString() + " because of '" + e.Message + "'.");
                        retrycount++;
                        Task.Delay(retryDelay).Sync();
                        goto loopstart;
                    }
                // Reached when the type does not match or the retries are used up; throw; keeps
                // the original stack trace.
                throw;
            }
        }

        public static async Task RetryIfExceptionAsync(Func<Task> a, int maxRetryCount, int retryDelay, params Type[] exceptionTypes)
        {
            var retrycount = 0;
            loopstart:
            try
            {
                await a();
            }
            catch (Exception e)
            {
                // Uses the same matching and counting as the synchronous version. Awaiting the
                // delegate surfaces its exception unwrapped, and the awaited delay blocks no
                // thread.
                if (exceptionTypes.Length == 0 || exceptionTypes.Contains(e.GetType()) || exceptionTypes.Contains(e.GetBaseException().GetType()))
                    if (retrycount < maxRetryCount)
                    {
                        BelmerelApplicationBase.Current.LogMessage("Retrying " + a.ToString() + " because of '" + e.Message + "'.");
                        retrycount++;
                        await Task.Delay(retryDelay);
                        goto loopstart;
                    }
                throw;
            }
        }

        public static TResult RetryIfException<TResult>(Func<TResult> f, int maxRetryCount, int retryDelay, params Type[] exceptionTypes)
        {
            var retrycount = 0;
            loopstart:
            try
            {
                return f();
            }
            catch (Exception e)
            {
                // Uses the same filter and count as the Action overload; the value from the first
                // successful attempt is returned.
                if (exceptionTypes.Length == 0 || exceptionTypes.Contains(e.GetType()) || exceptionTypes.Contains(e.GetBaseException().GetType()))
                    if (retrycount < maxRetryCount)
                    {
                        BelmerelApplicationBase.Current.LogMessage("Retrying " + f.ToString() + " because of '" + e.Message + "'.");
                        retrycount++;
                        Task.Delay(retryDelay).Sync();
                        goto loopstart;
                    }
                throw;
            }
        }

        public static async Task<TResult> RetryIfException<TResult>(Func<Task<TResult>> f, int maxRetryCount, int retryDelay, params Type[] exceptionTypes)
        {
            var retrycount = 0;
            loopstart:
            try
            {
                return await f();
            }
            catch (Exception e)
            {
                if (exceptionTypes.Length == 0 || exceptionTypes.Contains(e.GetType()) || exceptionTypes.Contains(e.GetBaseException().GetType()))
                    if (retrycount < maxRetryCount)
                    {
                        BelmerelApplicationBase.Current.LogMessage("Retrying " + f.ToString() + " because of '" + e.Message + "'.");
                        retrycount++;
                        await Task.Delay(retryDelay);
                        goto loopstart;
                    }
                throw;
            }
        }
    }
}
