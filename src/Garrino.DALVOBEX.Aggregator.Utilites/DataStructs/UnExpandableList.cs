/*
 * Keeps at most Capacity items behind the IList<T> interface and drops the oldest on Add once the
 * list is full. Writes (Add, Remove, Insert, RemoveAt, Clear and the indexer setter) share one
 * lock; reads go straight to the inner list without it. Add first trims any excess left by a
 * lowered Capacity or by Insert, then evicts the head.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Garrino.DALVOBEX.Aggregator.Utilites.DataStructs
{
    public class UnExpandableList<T>: IList<T>
    {
        public UnExpandableList(int capacity)
        {
            Capacity = capacity;

            internalList = new List<T>(capacity);
        }

        /// <summary>
        /// Setting a lower value does not trim at once; the surplus is removed on the next Add.
        /// </summary>
        public int Capacity { get; set; }

        public T[] ToArray()
        {
            return internalList.ToArray();
        }

        private List<T> internalList;

        private object locker = new object();

        #region IList<T> Members

        public IEnumerator<T> GetEnumerator()
        {
            return internalList.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// With Capacity 3 holding a, b, c, Add(d) removes a and leaves b, c, d. Remove takes the
        /// same lock again, which Monitor allows on the same thread.
        /// </summary>
        public void Add(T item)
        {
            lock (locker)
            {
                RepairIfOverflow();
                
                if (internalList.Count == Capacity)
                {
                    // Removes the first item equal to the head, which is the head itself.
                    Remove(internalList[0]);
                }
                
                internalList.Add(item);
            }
        }

        public void Clear()
        {
            lock (locker)
            {
                internalList.Clear();
            }
        }

        public bool Contains(T item)
        {
            return internalList.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            internalList.CopyTo(array, arrayIndex);
        }

        public bool Remove(T item)
        {
            bool res;

            lock (locker)
            {
                res = internalList.Remove(item);
            }

            return res;
        }

        public int Count
        {
            get { return internalList.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public int IndexOf(T item)
        {
            return internalList.IndexOf(item);
        }

        /// <summary>
        /// Does not evict, so inserting into a full list leaves Count at Capacity + 1 until the
        /// next Add trims it.
        /// </summary>
        public void Insert(int index, T item)
        {
            lock (locker)
            {
                ValidateIndex(index);

                internalList.Insert(index, item);
            }
        }

        public void RemoveAt(int index)
        {
            lock (locker)
            {
                ValidateIndex(index);

                internalList.RemoveAt(index);
            }
        }

        public T this[int index]
        {
            get
            {
                ValidateIndex(index);
                
                return internalList[index];
            }
            set
            {
                lock (locker)
                {
                    ValidateIndex(index);

                    internalList[index] = value;
                }
            }
        }

        /// <summary>
        /// Accepts indices from 0 to Capacity - 1; the inner list then checks them against Count.
        /// </summary>
        private void ValidateIndex(int index)
        {
            if (index < 0 || index >= Capacity)
            {
                throw new IndexOutOfRangeException();
            }
        }

        private void RepairIfOverflow()
        {
            lock (locker)
            {
                // For example, with five items and Capacity lowered to 3, two head items go here,
                // and then Add evicts one more before adding.
                while (internalList.Count > Capacity)
                {
                    Remove(internalList[0]);
                }
            }
        }

        #endregion
    }
}
