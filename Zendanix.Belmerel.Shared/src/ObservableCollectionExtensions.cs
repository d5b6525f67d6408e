/*
 * Adds bulk helpers to ObservableCollection. AddRange adds items one by one, so each raises its
 * own change notification, and SetCount trims or grows a collection to an exact size.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Zendanix.Belmerel.Shared
{
    public static class ObservableCollectionExtensions
    {
        public static void AddRange<T>(this ObservableCollection<T> c, IEnumerable<T> toadd)
        {
            foreach (var item in toadd)
                c.Add(item);
        }
        // because some XAML controls (like TabControl) are slow at inserting and we need to set the count code somtimes.
        public static void SetCount<T>(this ObservableCollection<T> c, int newcount, Func<int, IEnumerable<T>, IEnumerable<T>> adder)
        {
            if (c == null)
                throw new ArgumentNullException(nameof(c));

            var actualcount = c.Count;
            if (actualcount > newcount)
            {
                while (c.Count > newcount)
                {
                    c.RemoveAt(c.Count - 1);
                }
                return;
            }

            if (actualcount < newcount)
            {
                // The adder gets the missing count and the collection itself. For example, count 2
                // with newcount 5 asks for 3, and every item it yields is added, whatever their
                // number.
                foreach (var item in adder(newcount - actualcount, c))
                    c.Add(item);
            }
        }
    }
}
