/*
 * Key/value cache with an optional size limit and an optional maximum age, where every operation
 * takes _cacheAccessLock. TryGetData drops an entry older than MaxAge, asks OnDataMissing for
 * absent data, evicts one entry through OnFindVictim when the cache is full, and refreshes the
 * access stamp. Add inserts or overwrites and uses the same eviction step. Subclasses change
 * loading, victim choice and removal handling through the virtual On* methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zendanix.Belmerel.Shared
{
    public class ProcessCache<TKey, TData>
    {
        /// <summary>
        /// Capacity 0 means no size limit, and a null MaxAge means entries never expire.
        /// </summary>
        public ProcessCache() : this(0, null) { }
        public ProcessCache(int capacity) : this(capacity, null) { }
        public ProcessCache(int capacity, TimeSpan? maxage)
        {
            Capacity = capacity;
            MaxAge = maxage;
        }

        public int Capacity { get; set; }
        public TimeSpan? MaxAge { get; set; }
        /// <summary>
        /// Returns a list copied under the lock, so callers can enumerate it while the cache
        /// changes.
        /// </summary>
        public IEnumerable<TKey> Keys { get { lock (_cacheAccessLock) { return _cachedItems.Keys.ToList(); } } }
        public TData this[TKey key]
        {
            get
            {
                TData data;
                // A key that is absent, and that OnDataMissing does not supply, throws
                // ArgumentOutOfRangeException instead of returning default.
                if (!TryGetData(key, out data))
                    throw new ArgumentOutOfRangeException("key");
                return data;
            }
        }
        protected Dictionary<TKey, CacheItem<TData>> _cachedItems = new Dictionary<TKey, CacheItem<TData>>();
        protected object _cacheAccessLock = new object();

        public bool TryGetData(TKey key, out TData data)
        {
            // The OnDataMissing, OnFindVictim and OnItemRemoved overrides run while this lock is
            // held, so an override that blocks delays every other caller.
            lock (_cacheAccessLock)
            {
                // to old?
                if (_cachedItems.ContainsKey(key) && MaxAge != null)
                {
                    // Age is measured from insertion, so reading an entry does not extend its
                    // life. An expired entry is removed here without calling OnItemRemoved and is
                    // then requested again below through OnDataMissing.
                    var age = DateTime.Now - _cachedItems[key].InsertedTimeStamp;
                    if (MaxAge != null && age > MaxAge)
                        _cachedItems.Remove(key);
                }

                // existing cache data not found?
                if (!_cachedItems.ContainsKey(key))
                {
                    // return false, if OnDataMissing supplies no data.
                    if (!OnDataMissing(key, out data))
                        return false;

                    // delete one item, if capacity is reached
                    if (_cachedItems.Count == Capacity && Capacity > 0)
                    {
                        // Eviction happens only when the count equals Capacity, and it removes one
                        // entry to make room. For example, with Capacity 2 and A and B present,
                        // the one accessed longer ago is evicted before the new key is added.
                        var keytoremove = OnFindVictim();
                        var removeddata = _cachedItems[keytoremove].Data;
                        _cachedItems.Remove(keytoremove);
                        OnItemRemoved(keytoremove, removeddata);
                    }

                    // add item to cache
                    _cachedItems.Add(key,
                        new CacheItem<TData>()
                        {
                            Data = data,
                            AccessedTimeStamp = DateTime.Now,
                            InsertedTimeStamp = DateTime.Now
                        });
                }

                // access item
                var cachedItem = _cachedItems[key];
                // CacheItem is a reference type, so setting the stamp on the fetched object
                // updates the stored entry.
                cachedItem.AccessedTimeStamp = DateTime.Now;
                data = cachedItem.Data;
            }
            return true;
        }

        public void Add(TKey key, TData data)
        {
            lock (_cacheAccessLock)
            {
                // not in cache?
                if (!_cachedItems.ContainsKey(key))
                {
                    // delete one item, if capacity is reached
                    if (_cachedItems.Count == Capacity && Capacity > 0)
                    {
                        var keytoremove = OnFindVictim();
                        var removeddata = _cachedItems[keytoremove].Data;
                        _cachedItems.Remove(keytoremove);
                        OnItemRemoved(keytoremove, removeddata);
                    }

                    // add new item to cache
                    _cachedItems.Add(key,
                        new CacheItem<TData>()
                        {
                            Data = data,
                            AccessedTimeStamp = DateTime.Now,
                            InsertedTimeStamp = DateTime.Now
                        });
                }
                else
                {
                    // access item
                    var cachedItem = _cachedItems[key];
                    // Overwriting keeps the original InsertedTimeStamp, so the entry's MaxAge
                    // countdown does not restart.
                    cachedItem.Data = data;
                    cachedItem.AccessedTimeStamp = DateTime.Now;
                }
            }
        }

        protected virtual TKey OnFindVictim()
        {
            // Picks the least recently accessed entry; on a timestamp tie, the first match in
            // dictionary enumeration order wins. The cache is never empty here, because both call
            // sites require the count to equal a Capacity above zero.
            var oldestStamp = _cachedItems.Min(x => x.Value.AccessedTimeStamp);
            return _cachedItems.First(x => x.Value.AccessedTimeStamp == oldestStamp).Key;
        }

        protected virtual void OnItemRemoved(TKey key, TData removeddata)
        {
        }

        /// <summary>
        /// Supplies nothing by default, so TryGetData returns false for absent keys unless a
        /// subclass loads them.
        /// </summary>
        protected virtual bool OnDataMissing(TKey key, out TData data)
        {
            data = default(TData);
            return false;
        }

        protected class CacheItem<T2>
        {
            public T2 Data { get; set; }
            public DateTime AccessedTimeStamp { get; set; }
            public DateTime InsertedTimeStamp { get; set; }
        }

        public void Invalidate(TKey key)
        {
            OnInvalidate(key);
        }

        protected virtual void OnInvalidate(TKey key)
        {
            lock (_cacheAccessLock)
            {
                // Removing an absent key does nothing; like Reset, this path does not call
                // OnItemRemoved.
                if (_cachedItems.ContainsKey(key))
                    _cachedItems.Remove(key);
            }
        }

        public void Reset()
        {
            OnInvalidate();
        }

        protected virtual void OnInvalidate()
        {
            lock (_cacheAccessLock)
            {
                _cachedItems.Clear();
            }
        }
    }
}
