using System.Collections.Generic;

namespace JaltaLio.Mobile.Presentation.Core.Collections
{
    /// <summary>
    /// Adds no members; both constructors forward to the toolkit collection.
    /// </summary>
    public class ObservableRangeCollection<T> : Xamarin.CommunityToolkit.ObjectModel.ObservableRangeCollection<T>
    {
        // Create an observable range collection
        public ObservableRangeCollection() : base()
        {
        }

        // Create an observable range collection from IEnumerable<T> items
        public ObservableRangeCollection(IEnumerable<T> items) : base(items)
        {
        }
    }
}
