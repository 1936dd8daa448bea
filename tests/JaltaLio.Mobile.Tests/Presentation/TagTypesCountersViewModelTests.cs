/*
 * Raises the session service's counters event on a substitute and checks which view-model counters
 * take the new values.
 */
using System;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Core.Models.Scanning;
using JaltaLio.Mobile.Presentation.ViewModels.Tags;
using NSubstitute;
using Xunit;

namespace JaltaLio.Mobile.Tests.Presentation
{
    // The tag-type counters on the scan and audit pages.
    public class TagTypesCountersViewModelTests
    {
        private readonly IActiveScanSessionService _session = Substitute.For<IActiveScanSessionService>();

        /// <summary>
        /// Raises TagCountersUpdated the way the active scan session would, carrying one counters
        /// model.
        /// </summary>
        private void Publish(TagTypesCountersModel counters) =>
            _session.TagCountersUpdated += Raise.Event<Action<TagCountersArgs>>(new TagCountersArgs { Counters = counters });

        [Fact]
        public void While_listening_only_the_counters_sent_change()
        {
            var vm = new TagTypesCountersViewModel(_session) { TotalCount = 10, Found = 4, Absent = 6 };
            vm.StartListeningScan();

            Publish(new TagTypesCountersModel { TotalCount = 12, Found = 5, New = 2, Archived = 1 });

            // Absent keeps its 6 although the update leaves it unset, while the fields that were
            // sent replace their old values.
            Assert.Equal((12, 5, 6, 2, 1, 0), (vm.TotalCount, vm.Found, vm.Absent, vm.New, vm.Archived, vm.Unknown));
        }

        [Fact]
        public void After_stopping_updates_are_ignored_and_clear_zeroes_all()
        {
            var vm = new TagTypesCountersViewModel(_session);
            vm.StartListeningScan();
            Publish(new TagTypesCountersModel { TotalCount = 3, Unknown = 1, Draft = 2, Inactive = 1, Reverified = 1 });
            vm.StopListeningScan();

            // Sent after StopListeningScan, so TotalCount stays at the 3 from before.
            Publish(new TagTypesCountersModel { TotalCount = 99 });
            Assert.Equal(3, vm.TotalCount);

            // ClearCounters zeroes the counters even after listening has stopped.
            vm.ClearCounters();
            Assert.Equal((0, 0, 0, 0, 0), (vm.TotalCount, vm.Unknown, vm.Draft, vm.Inactive, vm.Reverified));
        }
    }
}
