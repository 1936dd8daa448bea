/*
 * Wraps one TagSortingCase value in the shared selectable view model, adding nothing of its own,
 * so a sorting option can be listed and selected.
 */
using JaltaLio.Mobile.Application.Core.Enums.Tags;
using JaltaLio.Mobile.Presentation.ViewModels.Bases;

namespace JaltaLio.Mobile.Device.ViewModels.Dashboard.Scan
{
    /// <summary>
    /// Sorting tag type selection view model.
    /// </summary>
    public class ScannedTagSortingViewModel : SelectableViewModel<TagSortingCase>
    {
        public ScannedTagSortingViewModel(TagSortingCase tagSorting) : base(tagSorting)
        {
        }
    }
}
