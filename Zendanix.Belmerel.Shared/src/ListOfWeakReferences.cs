using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Zendanix.Belmerel.Shared
{
    // keeps WeakReferences to items of provided input item class
    // does not have automatic cleaning up mechanism after addition of new items but has cleanup capability
    // can atleast remove items it refers to and should implicity clean up when RemoveAndCleanup is 
    // used instead of Remove
    // return value tells if the indeed the item is found
    public class ListOfWeakReferences<T> : IList<T> where T : class
    {
        /// <summary>
        /// Only adding, removing, lookup, enumeration, counting, copying and clearing work; the
        /// indexer, Insert and RemoveAt throw. Count and CopyTo cover live items only.
        /// </summary>
        public int Count => _list.Count(x => x.TryGetTarget(out _));
        public bool IsReadOnly => throw new NotSupportedException();
        public T this[int index] { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }

        public ListOfWeakReferences()
        {

        }

        public ListOfWeakReferences(IEnumerable<T> source)
        {
            // A null source throws here.
            _list.AddRange(source.Select(x => new WeakReference<T>( x)));
        }

        List<WeakReference<T>> _list = new List<WeakReference<T>>();

        public void Cleanup()
        {
            // Iterates over a copy so that dead references can be removed during the loop.
            foreach (var item in _list.ToList())
            {
                if (!item.TryGetTarget(out var dummytarget))
                    _list.Remove(item);
            }
        }

        /// <summary>
        /// Does not check for duplicates, so the same object can be held more than once.
        /// </summary>
        public void Add(T newitem)
        {
            _list.Add(new WeakReference<T>(newitem));
        }

        public void AddIfNotExist(T newitem)
        {
            // Contains compares by reference, so an equal but distinct object is still added.
            if (!Contains(newitem))
                _list.Add(new WeakReference<T>(newitem));
        }

        public void AddAndCleanup(T newitem)
        {
            _list.Add(new WeakReference<T>(newitem));
            Cleanup();
        }

        public void AddRange(IEnumerable<T> newitems)
        {
            _list.AddRange(newitems.Select(x => new WeakReference<T>(x)));
        }

        public void AddRangeAndCleanup(IEnumerable<T> newitems)
        {
            _list.AddRange(newitems.Select(x => new WeakReference<T>(x)));
            Cleanup();
        }

        /// <summary>
        /// Removes only the first reference to the object and leaves dead entries in place.
        /// </summary>
        public bool Remove(T itemtoremove)
        {
            foreach (var item in _list.ToList())
            {
                if (item.TryGetTarget(out var currenttarget))
                {
                    if (object.ReferenceEquals(currenttarget,itemtoremove))
                    {
                        _list.Remove(item);
                        return true;
                    }
                }
            }

            return false;
        }

        public bool RemoveAndCleanup(T itemtoremove)
        {
            bool itemfound = false;
            // Removes every reference to the object along with dead entries, not just the first
            // match.
            foreach (var item in _list.ToList())
            {
                if (item.TryGetTarget(out var currenttarget))
                {
                    if (object.ReferenceEquals(currenttarget, itemtoremove))
                    {
                        _list.Remove(item);
                        itemfound = true;
                    }
                }
                else // remove the item itself because its unreferenced weak list has no use of it anymore
                    _list.Remove(item);
            }

            return itemfound;
        }


        /// <summary>
        /// The index counts dead entries too, so it shifts after a cleanup.
        /// </summary>
        public int IndexOf(T item)
        {
            var itemreference = _list.FirstOrDefault(x => {
                if (x.TryGetTarget(out T checkitem))
                {
                    if (object.ReferenceEquals(item, checkitem))
                        return true;
                }
                return false;
                });

            if (itemreference != null)
                return _list.IndexOf(itemreference);

            return -1;
        }
        public void Insert(int index, T item)
        {
            throw new NotSupportedException();
        }

        public void RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        public void Clear()
        {
            _list.Clear();
        }

        public bool Contains(T item)
        {
            // A null item never matches, because a dead reference fails TryGetTarget before the
            // comparison.
            return _list.FirstOrDefault(x => {
                if (x.TryGetTarget(out var checkitem))
                    if(object.ReferenceEquals(item, checkitem))
                    return true;
                return false;
            }) != null;
        }
        public void CopyTo(T[] array, int arrayIndex)
        {
            foreach (var item in _list)
                if (item.TryGetTarget(out var target))
                    array[arrayIndex++] = target;
        }
        public IEnumerator<T> GetEnumerator()
        {
            return new WREnumerator<T>(_list.GetEnumerator());
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return new WREnumerator<T>(_list.GetEnumerator());
        }
    }
}
