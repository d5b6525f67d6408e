using System;
using System.Collections.Generic;

namespace Zendanix.Belmerel.Shared
    {
    //This class has the sole purpose of creating unique instances of passed types and 
    //storing these instances for later use.
    // Usecase: Some classes are better off being used as singleton, i.E. converters. 
    public static class DefaultInstanceFactory
        {
        private static Dictionary<Type, object> _converters
                    = new Dictionary<Type, object>();
        private static object _converters_lock
        = new object();

        /// <summary>
        /// Creates at most one instance per type and returns that same instance on every later
        /// call. The lock keeps concurrent first calls from adding the type twice.
        /// </summary>
        public static T Get<T>()
            where T : new()
            {
            lock (_converters_lock)
                {
                if (_converters.ContainsKey(typeof(T)) == false)
                    {
                    _converters.Add(typeof(T), new T());
                    }
                return (T)_converters[typeof(T)];
                }

            }
        }
    }
