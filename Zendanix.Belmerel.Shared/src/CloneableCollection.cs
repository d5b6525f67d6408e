/*
 * Observable collection that can be copied and can be made to match another collection of the same
 * runtime type. Sync adds the other's missing items, removes extra items and reorders the rest to
 * the other's order, comparing items with Equals.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Zendanix.Belmerel.Shared
{
    public class CloneableCollection<T> : ObservableCollection<T>, ICloneable, ISyncable
    {
        public CloneableCollection()
        {
        }

        public CloneableCollection(IEnumerable<T> collection)
            : base(collection)
        {
        }

        /// <summary>
        /// Shallow copy: the new collection holds the same item references, not clones of them.
        /// </summary>
        public object Clone()
        {
            return new CloneableCollection<T>(this);
        }

        public void Sync(object other)
        {
            if (!GetType().Equals(other.GetType()))
            {
                throw new ArgumentException("Parameter 'other' must be same type as merged object.");
            }

            var othercol = other as CloneableCollection<T>;

            // add
            foreach (var otheritem in othercol)
            {
                // An item is added only when no equal item is already present.
                if (!this.Any(x => x.Equals(otheritem)))
                    Add(otheritem);
            }

            // remove
            var removeitems = new List<T>();
            foreach (var myitem in this)
            {
                if (!othercol.Any(x => x.Equals(myitem)))
                    removeitems.Add(myitem);
            }
            foreach (var item in removeitems)
            {
                Remove(item);
            }

            // sort
            var sortedcol = new List<T>(this.OrderBy(x => othercol.IndexOf(othercol.First(y => y.Equals(x)))));
            Clear();
            foreach (var item in sortedcol)
            {
                Add(item);
            }
        }
    }
}
