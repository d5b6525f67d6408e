/*
 * Extension methods that bring an IList in line with another sequence by key, add an item only
 * when it is absent, and return a shuffled copy. Both sync methods match keys with object.Equals,
 * merge matched pairs through the caller's merger, place new items by an optional comparer, and
 * drop items whose key left the source. The async one decides every change first and then applies
 * them in one task on the application's UI scheduler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Zendanix.Belmerel.Shared
{
    public static class IListExtensions
    {
        // IList version that takes the base update list too, so that item indices are kept the same depending on comparison result
        public static void SyncList<TItem, TKey>(this IList<TItem> listtoupdate, IEnumerable<TItem> listtosyncto, Func<TItem, TKey> keyselector, Action<TItem, TItem> itemmerger) where TKey : IEquatable<TKey> =>
            listtoupdate.SyncList(listtosyncto, keyselector, itemmerger, null);


        /// <summary>
        /// Works in place, one source item at a time. A matched item is merged rather than
        /// replaced, so it keeps its index. Each lookup scans the list, so cost grows with the
        /// product of both sizes.
        /// </summary>
        public static void SyncList<TItem, TKey>(this IList<TItem> listtoupdate, IEnumerable<TItem> listtosyncto, Func<TItem, TKey> keyselector, Action<TItem, TItem> itemmerger, Func<TItem, TItem, int> itemcomparer) where TKey : IEquatable<TKey>
        {
            if (listtosyncto == null)
                throw new ArgumentNullException(nameof(listtosyncto));
            if (keyselector == null)
                throw new ArgumentNullException(nameof(keyselector));
            if (itemmerger == null)
                throw new ArgumentNullException(nameof(itemmerger));

            foreach (var item in listtosyncto)
            {
                // Items added earlier in this loop are already in the list, so a later source item
                // with the same key is merged into that one instead of being added.
                var itemtoupdate = listtoupdate.FirstOrDefault(x => object.Equals(keyselector(x), keyselector(item)));
                if (itemtoupdate != null)
                {
                    itemmerger(itemtoupdate, item);
                }
                else
                {
                    if (itemcomparer != null)
                    {
                        int indextoinsertat = 0;
                        // Finds the first slot whose item the comparer ranks at or after the new
                        // one. Example, comparing keys as a minus b: list 1, 3, 5 and new 4 give
                        // 3, 1, then -1 at index 2, so the list becomes 1, 3, 4, 5. If no result
                        // is zero or below, the index ends at Count.
                        for (indextoinsertat = 0; indextoinsertat < listtoupdate.Count; indextoinsertat++)
                        {
                            var compareresult = itemcomparer(item, listtoupdate[indextoinsertat]);
                            if (compareresult <= 0) // item is higher
                                break;
                        }
                        listtoupdate.Insert(indextoinsertat, item);
                    }
                    else
                    {
                        listtoupdate.Add(item);
                    }
                }
            }

            // now remove items that are not present anymore
            var itemstoremove = new List<TItem>();
            // Removals are gathered first, since removing from a List<T> while enumerating it
            // throws. Remove then deletes the first equal element.
            foreach (var item in listtoupdate)
            {
                if (listtosyncto.FirstOrDefault(x => object.Equals(keyselector(x), keyselector(item))) == null)
                    itemstoremove.Add(item);
            }

            foreach (var item in itemstoremove)
                listtoupdate.Remove(item);

        }

        /// <summary>
        /// Unlike SyncList, no argument is checked here. New items are not matched against each
        /// other, so two source items with one key are both added.
        /// </summary>
        public async static Task SyncListUILazyAsync<TItem, TKey>(this IList<TItem> listtoupdate, IEnumerable<TItem> listtosyncto, Func<TItem, TKey> keyselector, Action<TItem, TItem> itemmerger, Func<TItem, TItem, int> itemcomparer) where TKey : IEquatable<TKey>
        {

            var itemstoadd = new List<TItem>();
            var itemstomerge = new List<(TItem, TItem)>() ;
            var itemstodelete = new List<TItem>();

            foreach (var item in listtosyncto)
            {
                var itemtoupdate = listtoupdate.FirstOrDefault(x => object.Equals(keyselector(x), keyselector(item)));
                if (itemtoupdate != null)
                {
                    itemstomerge.Add((itemtoupdate, item));
                }
                else
                {
                    itemstoadd.Add(item);
                }
            }

            // now remove items that are not present anymore
            foreach (var item in listtoupdate)
            {
                if (listtosyncto.FirstOrDefault(x => object.Equals(keyselector(x), keyselector(item))) == null)
                    itemstodelete.Add(item);
            }
            // Adds run first, then merges, then deletes, so comparer positions are computed while
            // stale items are still present.
            await Task.Factory.StartNew(() =>
          {
              foreach (var item in itemstoadd)
              {
                  if (itemcomparer != null)
                  {
                      int indextoinsertat = 0;
                      for (indextoinsertat = 0; indextoinsertat < listtoupdate.Count; indextoinsertat++)
                      {
                          var compareresult = itemcomparer(item, listtoupdate[indextoinsertat]);
                          if (compareresult <= 0) // item is higher
                              break;
                      }

                      listtoupdate.Insert(indextoinsertat, item);
                  }
                  else
                  {
                      listtoupdate.Add(item);
                  }
              }

              foreach ((var itemtoupdate, var item) in itemstomerge)
              {
                  itemmerger(itemtoupdate, item);
              }

              foreach (var item in itemstodelete)
                  listtoupdate.Remove(item);
          }, System.Threading.CancellationToken.None, TaskCreationOptions.LongRunning, BelmerelApplicationBase.Current.UITaskScheduler);
        }

     
        
        public static void AddIfNotExist<TItem>(this IList<TItem> listtoaddto, TItem item)
        {
            if (!listtoaddto.Contains(item))
                listtoaddto.Add(item);
        }

        public static void AddIfNotExist<TItem>(this IList<TItem> listtoaddto, TItem item, Func<TItem, TItem, bool> equalitycomparer)
        {
            if (!listtoaddto.Any(x => equalitycomparer(x, item)))
                listtoaddto.Add(item);
        }

        public static IList<TItem> Mix<TItem>(this IList<TItem> listtomix)
        {
            Random randomizer = new Random(DateTime.Now.Millisecond);
            var maxrnd = listtomix.Count * 2;
            // Each item gets a random key from 0 to twice the count minus one, and the list is
            // ordered by it. Ties keep their original order, and a new list is returned.
            return listtomix.Select(x => (x, randomizer.Next(maxrnd))).OrderBy(x => x.Item2).Select(x => x.x).ToList();
        }

    }
}
