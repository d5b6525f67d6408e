using System;
using System.Threading.Tasks;
using System.Threading;

namespace Zendanix.Belmerel.Shared
{
    public static class TaskExtensions
    {
        /// <summary>
        /// Waits on the task and rethrows faults as AggregateException. succeeded is false for
        /// a task cancelled without an exception, or when the token is cancelled before the task ends.
        /// </summary>
        public static TResult Sync<TResult>(this Task<TResult> task, CancellationToken token, out bool succeeded)
        {

            try
            {
                // CancellationToken.None waits without a token, so the wait cannot be cancelled.
                if (token != CancellationToken.None)
                    task.Wait(token);
                else
                    task.Wait();
            }
            catch (Exception)
            {
                // catch any exception and throw only when task is faulted
            }
            // If the token is cancelled while the task is still running, the task is not
            // completed, so succeeded is false and Result is not read.
            if (task.IsFaulted || task.IsCanceled || !task.IsCompleted)
            {
                if (task.Exception != null)
                    throw task.Exception;
                else
                {
                    succeeded = false;
                    return default(TResult);
                }
            }
            else
            {
                succeeded = true;
                return task.Result;
            }
        }

        public static TResult Sync<TResult>(this Task<TResult> task, out bool succeeded)
        {
            return task.Sync(CancellationToken.None, out succeeded);
        }

        public static TResult Sync<TResult>(this Task<TResult> task)
        {
            // The succeeded flag is dropped, so a cancelled task gives default(TResult).
            var dummyresult = task.Sync(out bool dummyresultout);
            return dummyresult;
        }

        public static TResult Sync<TResult>(this Task<TResult> task, CancellationToken token)
        {
            var dummyresult = task.Sync(token, out bool dummyresultout);
            return dummyresult;
        }

        /// <summary>
        /// Returns false for a cancelled task and throws for a faulted one. If only the token is
        /// cancelled while the task is still running, it returns false.
        /// </summary>
        public static bool Sync(this Task task, CancellationToken token)
        {
            try
            {
                task.Wait(token);
            }
            catch (Exception)
            {
                // catch any exception and throw only when task is faulted   
            }

            if (task.IsFaulted || task.IsCanceled || !task.IsCompleted)
            {
                if (task.Exception != null)
                    throw task.Exception;
                else
                    return false;
            }
            else
            {
                return true;
            }
        }

        public static bool Sync(this Task task)
        {
            return task.Sync(CancellationToken.None);
        }
    }
}
