using System;
using System.Collections.ObjectModel;
using JaltaLio.Mobile.Application.Core.Enums;

namespace JaltaLio.Mobile.Application.Core.Extensions
{
    /// <summary>
    /// A class contains all the observable collections extensions methods
    /// </summary>
    public static class ObservableCollectionExtensions
    {
        /// <summary>
        /// Sorts an observable collection by a specified lambda selector.
        /// </summary>
        /// <typeparam name="T">T should implement IComparable</typeparam>
        /// <param name="collection">The observable collection</param>
        /// <param name="keySelector">The sorting lambda selector</param>
        /// <param name="sortOrder">The sorting order</param>
        public static void SortObservableCollection<T>(this ObservableCollection<T> collection, Func<T, IComparable> keySelector, SortingOrder sortOrder = SortingOrder.Ascending)
        {
            // Sorts in place by pairwise swaps, taking O(n²) comparisons. Every swap sets the
            // indexer and raises a Replace notification. Equal keys may not keep their order.
            // Example ascending: [3,1,2] becomes [1,3,2] and then [1,2,3]. A null key throws on
            // CompareTo.
            var count = collection.Count;
            for (var i = 0; i < count - 1; i++)
            {
                for (var j = i + 1; j < count; j++)
                {
                    var result = keySelector(collection[j]).CompareTo(keySelector(collection[i]));
                    if (sortOrder == SortingOrder.Ascending && result < 0 || sortOrder == SortingOrder.Descending && result > 0)
                    {
                        var itemValue = collection[i];
                        collection[i] = collection[j];
                        collection[j] = itemValue;
                    }
                }
            }
        }
    }
}
