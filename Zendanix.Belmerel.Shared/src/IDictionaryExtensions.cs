/*
 * Set adds a key or overwrites an existing one. The Get overloads return the stored value, or
 * default(TValue) when the key is absent. When the stored value is unusable, they return a freshly
 * constructed empty TValue if that type is a collection; otherwise they return default.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Zendanix.Belmerel.Shared
{
    public static class IDictionaryExtensions
    {
        public static void Set<TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key, TValue value)
        {
            if(dict.ContainsKey(key))
            {
                dict[key] = value;
            }
            else
            {
                dict.Add(key, value);
            }
        }


        /// <summary>
        /// For dictionaries of object values: a stored value that is not a TValue, including null,
        /// is replaced by the fallback. For example, a stored null read as List&lt;int&gt; gives a
        /// new empty list; read as int, it gives 0; read as string, it gives null, because creating
        /// a string throws and is caught.
        /// </summary>
        public static TValue Get<TKey, TValue>(this IDictionary<TKey, object> dict, TKey key)
        {
            if(dict.ContainsKey(key))
            {
                if(dict[key] is TValue)
                {
                    return (TValue)dict[key];
                }
                else
                {
                    object returnvalue = null;

                    try
                    {
                        // Needs a public parameterless constructor; when there is none, the
                        // exception is swallowed and returnvalue stays null.
                        returnvalue = (TValue)Activator.CreateInstance(typeof(TValue));
                    }
                    catch { }
                    
                    // Only constructed collections are returned, so callers can enumerate the
                    // result without a null check.
                    if(returnvalue is IEnumerable)
                    {
                        return (TValue)returnvalue;
                    }
                    else
                    {
                        return default(TValue);
                    }
                }
            }
            else
            {
                return default(TValue);
            }
        }


        /// <summary>
        /// The fallback here applies only to a stored null; for value types, value is never null,
        /// so the stored value is returned as is.
        /// </summary>
        public static TValue Get<TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key)
        {
            if (dict.ContainsKey(key))
            {
                var value = dict[key];
                if (value != null)
                {
                    return value;
                }
                else
                {
                    object returnvalue = null;

                    try
                    {
                        returnvalue = (TValue)Activator.CreateInstance(typeof(TValue));
                    }
                    catch { }

                    if (returnvalue is IEnumerable)
                    {
                        return (TValue)returnvalue;
                    }
                    else
                    {
                        return default(TValue);
                    }
                }
            }
            else
            {
                return default(TValue);
            }
        }
    }
}
