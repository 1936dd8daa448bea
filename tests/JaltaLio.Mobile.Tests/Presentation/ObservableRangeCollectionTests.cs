/*
 * Checks that AddRange appends several items but raises a single Add notification covering all of
 * them.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using JaltaLio.Mobile.Presentation.Core.Collections;
using Xunit;

namespace JaltaLio.Mobile.Tests.Presentation
{
    public class ObservableRangeCollectionTests
    {
        [Fact]
        public void AddRange_appends_all_items_with_one_notification()
        {
            var collection = new ObservableRangeCollection<string>(new[] { "a" });
            var events = new List<NotifyCollectionChangedEventArgs>();
            // Subscribed after construction, so the initial item raises no event.
            collection.CollectionChanged += (_, e) => events.Add(e);

            collection.AddRange(new[] { "b", "c", "d" });

            Assert.Equal(new[] { "a", "b", "c", "d" }, collection);
            var change = Assert.Single(events);
            Assert.Equal(NotifyCollectionChangedAction.Add, change.Action);
            Assert.Equal(3, change.NewItems.Count);
            // The range starts at 1 because "a" already sat at index 0.
            Assert.Equal(1, change.NewStartingIndex);
        }
    }
}
