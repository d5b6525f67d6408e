/*
 * Keeps the queue at a set length by dropping the oldest item before adding a new one. It starts
 * full of default values.
 */
using System.Collections.Generic;

namespace Zendanix.Belmerel.Shared

{
    public class FixedLengthQueue<T> : Queue<T>
    {
        private int _capacity;

        public FixedLengthQueue(int capacity)
        {
            _capacity = capacity;
            for (int n = 0; n < _capacity; n++)
            {
                // Because of this pre-fill, Count already equals capacity, so the first Enqueue
                // drops a default.
                base.Enqueue(default(T));
            }
        }

        public new void Enqueue(T item)
        {
            if (Count == _capacity)
                Dequeue();

            base.Enqueue(item);
        }

    }
}
