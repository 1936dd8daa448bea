/*
 * Wraps a LocationModel as a selectable view model and copies the model's Name into its own
 * settable Name once, at construction.
 */
using JaltaLio.Mobile.Application.Core.Models.Locations;
using System.Diagnostics;
using JaltaLio.Mobile.Presentation.ViewModels.Bases;

namespace JaltaLio.Mobile.Device.ViewModels.Locations
{
    [DebuggerDisplay("{Name} IsSelected={IsSelected}")]
    public class LocationViewModel : SelectableViewModel<LocationModel>
    {
        public LocationViewModel(LocationModel model) : base(model)
        {
            Name = Model.Name;
        }

        public string Name { get; set; }
    }
}
