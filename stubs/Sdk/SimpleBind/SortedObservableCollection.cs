/*
 * Stands in for SimpleBind's SortedObservableCollection (event collection): an observable list
 * that keeps its items in the order of the comparer it was built with.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace SimpleBind.EventCollection
{
    public class SortedObservableCollection<T> : ObservableCollection<T>
    {
        private readonly IComparer<T> m_comparer;

        public SortedObservableCollection(IComparer<T> comparer)
        {
            m_comparer = comparer;
        }

        /// <summary>
        /// Puts each added item after the items that sort before or equal to it.
        /// </summary>
        protected override void InsertItem(int index, T item)
        {
            int sortedIndex = 0;
            while (sortedIndex < Count && m_comparer.Compare(this[sortedIndex], item) <= 0)
            {
                sortedIndex++;
            }

            base.InsertItem(sortedIndex, item);
        }

        /// <summary>
        /// Moves an item whose sort key has changed to its new place.
        /// </summary>
        public void Resort(T item)
        {
            if (Remove(item))
            {
                Add(item);
            }
        }
    }
}
