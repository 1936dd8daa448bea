/*
 * Wraps one ScannedTagTypes value in the shared selectable view model and adds a count of tags of
 * that type that bound views can display.
 */
using JaltaLio.Mobile.Application.Core;
using JaltaLio.Mobile.Presentation.ViewModels.Bases;
using JaltaLio.Mobile.Application.Core.Enums.Scanning;
using JaltaLio.Mobile.Application.Core.Enums.Tags;

namespace JaltaLio.Mobile.Device.ViewModels.Dashboard.Scan
{
    /// <summary>
    /// Scanned tag type selection view model.
    /// </summary>
    public class ScannedTagTypeViewModel : SelectableViewModel<ScannedTagTypes>
    {
        private int _tagsCount;
        public ScannedTagTypeViewModel(ScannedTagTypes scannedTagType) : base(scannedTagType)
        {
        }

        public int TagsCount
        {
            get => _tagsCount;
            // Assigns through SetProperty rather than directly so that a change to the count is
            // reported to bindings.
            set => SetProperty(ref _tagsCount, value);
        }
    }
}
