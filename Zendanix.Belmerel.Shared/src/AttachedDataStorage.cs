/*
 * Lets any object carry extra values scoped to a context object without keeping either alive. A
 * list of weak context references maps each live context to its own list of weakly keyed entries.
 * Each get or set first fetches or creates that context's list under a global lock. It then scans
 * the list under a lock on the list itself, dropping entries whose targets were collected. Keys
 * match by reference identity.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace Zendanix.Belmerel.Shared
{
    public static class AttachedDataStorage
    {
        private static object _locks_lock = new object();
        private static readonly List<(WeakReference<object> Reference, List<(WeakReference<object> Key, object AttachedData)>)> _attacheddata_sets = new List<(WeakReference<object>, List<(WeakReference<object>, object)>)>();

        [Obsolete("ONLY FOR INTERNAL PURPOSES")]
        public static int GetContextCountInternal()
        {
            lock (_locks_lock)
            {
                return _attacheddata_sets.Count;
            }
        }

        [Obsolete("ONLY FOR INTERNAL PURPOSES")]
        public static int GetItemCountForContextInternal(object context)
        {
            var data = GetAttachedDataSet(context);
            lock(data)
            {
                return data.Count;
            }
        }

        public static T GetAttachedData<T>(this object instance, object context)
        {
            if (context == null) throw new ArgumentNullException();

            var data = GetAttachedDataSet(context);
            lock(data)
            {
                // Iterates a snapshot so dead entries can be removed from the live list during the
                // loop.
                foreach (var ak in data.ToList())
                {
                    if (!ak.Item1.TryGetTarget(out var key)) { data.Remove(ak); continue; }
                    // The cast throws if the stored value is not a T, while a missing key yields
                    // default(T).
                    if (key == instance) return (T)ak.Item2;
                }

                return default(T);
            }
        }

        public static void SetAttachedData<T>(this object instance, object context, T data)
        {
            if (context == null) throw new ArgumentNullException();

            var key_value_set = GetAttachedDataSet(context);
            lock(key_value_set)
            {
                foreach (var ak in key_value_set.ToList())
                {
                    if (!ak.Item1.TryGetTarget(out var key)) { key_value_set.Remove(ak); continue; }
                    if (key == instance)
                    {
                        key_value_set.Remove(ak);
                        break;
                    }
                }
                // Keeps at most one entry per instance: any earlier one was removed above, so this
                // value replaces it.
                key_value_set.Add((new WeakReference<object>(instance), data));
            }
        }

        private static List<(WeakReference<object> Key, object AttachedData)> GetAttachedDataSet(object context)
        {
            List<(WeakReference<object> Key, object AttachedData)> return_data = null;
            lock (_locks_lock)
            {
                foreach(var dk in _attacheddata_sets.ToList())
                {
                    if(!dk.Item1.TryGetTarget(out var target)) { _attacheddata_sets.Remove(dk); continue; }
                    if (target == context)
                    {
                        return dk.Item2;
                    }
                }

                // No live context matched, so an empty set is registered, which means even a get
                // on an unknown context creates one.
                return_data = new List<(WeakReference<object>, object)>();
                _attacheddata_sets.Add((new WeakReference<object>(context), return_data));
            }

            return return_data;
        }
    }
}
