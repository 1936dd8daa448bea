/*
 * Adds persistence and automatic choice to the location selection base. The chosen location is
 * stored in the user context, and when a list is set up the stored location is picked again. With
 * nothing stored, a single location is taken as is, and several locations open the selection
 * popup.
 */
using Prism.Commands;
using Prism.Navigation;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Device.ViewModels.Locations;
using System.Linq;
using System.Threading.Tasks;

namespace JaltaLio.Mobile.Device.ViewModels.Base
{
    public class ViewModelLocationBase : ViewModelLocationSelection
    {
        public ViewModelLocationBase(IViewModelBaseFacade viewModelLocationBaseFacade) : base(viewModelLocationBaseFacade)
        {
        }

        protected override void ApplyLocation(LocationViewModel location)
        {
            // Storing the model first is what lets a later SetSelectedLocationAsync find this
            // location again.
            _userContext.SetLocation(location.Model);

            base.ApplyLocation(location);
        }

        protected override async Task SetSelectedLocationAsync(bool isShowLocationSelectionPopUpWhenLocationEmpty = true)
        {
            if (_userContext.Location != null)
            {
                // The stored location must be in Locations, because First throws when no id
                // matches.
                AcceptedSelectedLocation = Locations.First(x => x.Model.Id == _userContext.Location.Id);
            }
            else if (AcceptedSelectedLocation == null && Locations.Any())
            {
                // Example: with three locations and none stored, the popup opens (if allowed).
                // With one, it is accepted directly. With none, Any() is false and nothing
                // happens.
                if (Locations.Count > 1)
                {
                    if (isShowLocationSelectionPopUpWhenLocationEmpty)
                    {
                        await _navigationService.ShowLocationsPopup(this);
                    }
                }
                else
                {
                    AcceptedSelectedLocation = Locations.First();
                }
            }
        }
    }
}
