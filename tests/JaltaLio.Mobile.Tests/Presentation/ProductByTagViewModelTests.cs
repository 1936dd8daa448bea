/*
 * Checks how product rows turn their tag set into a displayed count: distinct tags times the
 * product's items per tag, replaced by a filtered count when one is set. Scan rows count tags
 * only. Each test builds its view model after FakeServices has reset the container locator.
 */
using System.Collections.Generic;
using System.Linq;
using JaltaLio.Mobile.Application.Core.Models.Products;
using JaltaLio.Mobile.Presentation.ViewModels.Products;
using Xunit;

namespace JaltaLio.Mobile.Tests.Presentation
{
    // The per-product counts shown while scanning stock and on orders.
    [Collection(nameof(PresentationCollection))]
    public class ProductByTagViewModelTests
    {
        /// <summary>
        /// The instance is discarded, but the locator's container keeps calling into it, so any
        /// service the view model resolves is a substitute.
        /// </summary>
        public ProductByTagViewModelTests() => new FakeServices();

        private static ProductByTagViewModel Product(int itemsPerTag, params string[] tags)
        {
            var vm = new ProductByTagViewModel { Product = new ProductModel { Id = 7, Name = "Shirt", ItemsPerTag = itemsPerTag } };
            vm.AddTags(tags);
            return vm;
        }

        /// <summary>
        /// Worked: 2 tags at 6 items each give 12; E1 read twice counts once, giving 2.
        /// </summary>
        [Theory]
        [InlineData(1, new[] { "E1", "E2", "E3" }, 3)]
        [InlineData(6, new[] { "E1", "E2" }, 12)]
        [InlineData(1, new[] { "E1", "E1", "E2" }, 2)]
        [InlineData(4, new string[0], 0)]
        public void Count_is_distinct_tags_times_items_per_tag(int itemsPerTag, string[] tags, int expected)
        {
            Assert.Equal(expected, Product(itemsPerTag, tags).Count);
        }

        [Fact]
        public void Without_a_product_each_tag_counts_once()
        {
            var vm = new ProductByTagViewModel();
            vm.AddTag("E1");
            vm.AddTag("E2");

            Assert.Equal(2, vm.Count);
        }

        /// <summary>
        /// -1 means no filter, so 3 tags times 3 give 9. A filtered count of 0 shows 0, and 1 gives
        /// 1 times 3, which is 3.
        /// </summary>
        [Theory]
        [InlineData(-1, 9)]
        [InlineData(0, 0)]
        [InlineData(1, 3)]
        public void A_filtered_count_replaces_the_tag_count(int filtered, int expected)
        {
            var vm = Product(3, "E1", "E2", "E3");

            vm.FilteredTagsCount = filtered;

            Assert.Equal(expected, vm.Count);
        }

        [Fact]
        public void Scan_rows_count_tags_not_items()
        {
            var vm = new ScanProductByTagViewModel { Product = new ProductModel { ItemsPerTag = 5 } };
            vm.AddTags(new[] { "E1", "E2" });

            // The 5 items per tag are ignored here: 2 tags give 2.
            Assert.Equal(2, vm.Count);
        }

        [Fact]
        public void Adding_and_removing_tags_update_the_count_and_tell_the_view()
        {
            var vm = Product(2, "E1");
            var changes = new List<string>();
            vm.PropertyChanged += (_, e) => changes.Add(e.PropertyName);

            vm.AddTag("E2");
            Assert.Equal(4, vm.Count);
            vm.RemoveTag("E1");
            Assert.Equal(2, vm.Count);

            // Each add or remove raises exactly one Count change and nothing else.
            Assert.Equal(new[] { "Count", "Count" }, changes);
        }

        [Fact]
        public void Unknown_null_or_empty_tags_change_nothing()
        {
            var vm = Product(2, "E1");
            var changes = new List<string>();
            vm.PropertyChanged += (_, e) => changes.Add(e.PropertyName);

            vm.RemoveTag("E9");
            vm.RemoveTag(null);
            vm.AddTag(null);
            vm.AddTags(null);
            vm.AddTags(new List<string>());

            Assert.Equal(2, vm.Count);
            // None of these inputs raises PropertyChanged or alters the tag list.
            Assert.Empty(changes);
            Assert.Equal(new[] { "E1" }, vm.Tags.ToArray());
        }
    }
}
