/*
 * A queue that keeps only its newest Size items.
 */
using System.Collections.Generic;

namespace DalteNo.Model
{
    public class FixedSizedQueue<T> : Queue<T>
    {
        public int Size { get; private set; }

        public FixedSizedQueue(int size)
        {
            Size = size;
        }

        /// <summary>
        /// The method hides Queue.Enqueue rather than overriding it, so the limit holds only when
        /// called through FixedSizedQueue.
        /// </summary>
        public new void Enqueue(T item)
        {
            base.Enqueue(item);
            while (Count > Size)
            {
                Dequeue();
            }
        }
    }
}
