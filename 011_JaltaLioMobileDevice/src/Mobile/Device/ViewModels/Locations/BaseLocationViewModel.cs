/*
 * Holds the vendor's locations as view models, shows them grouped by location type, and tracks the
 * one the user has accepted. SetupLocationAsync builds the list, lets a subclass choose a location
 * through SetSelectedLocationAsync, and then applies that choice. The popup commands mark a single
 * location as selected and pass it through AcceptLocationCommand to ApplyLocation.
 */
using Prism;
using Prism.Navigation;
using JaltaLio.Mobile.Application.BusinessLogic.Extensions.Locations;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Core;
using JaltaLio.Mobile.Application.Core.Models.Locations;
using JaltaLio.Mobile.Device.ViewModels.Locations;
using JaltaLio.Mobile.Presentation.ViewModels.Bases;
using JaltaLio.Mobile.ViewModels.Base;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace JaltaLio.Mobile.Device.ViewModels.Base
{
    public class ViewModelLocationSelection : ViewModelBase
    {
        private IList<LocationViewModel> _locations;
        private ObservableCollection<GroupedViewModelBase<LocationViewModel>> _groupedLocations;
        private LocationViewModel _acceptedSelectedLocation;
        /// <summary>
        /// A location whose id equals this value is left out of GroupedLocations but stays in
        /// Locations.
        /// </summary>
        private int _excludedLocationId;

        /// <summary>
        /// The full sorted list, also assigned to Locations during setup.
        /// </summary>
        protected IList<LocationViewModel> _fullLocations;
        private bool _isAcceptedSelectedLocation;

        public ViewModelLocationSelection(IViewModelBaseFacade viewModelLocationBaseFacade) : base(viewModelLocationBaseFacade)
        {
            // The accept command can run only when some location is marked selected. It stays
            // disabled while Locations is null.
            AcceptLocationCommand = new DelegateCommand(OnAcceptLocationCommand, () =>
            {
                return Locations?.Any(l => l.IsSelected) ?? false;
            });
            LocationsCommand = new AsyncCommand(SelectLocationAsync, CanSelectLocation);
            SetSelectedLocationCommand = new AsyncCommand<LocationViewModel>(SetSelectedLocation);
            OpenLocationSelectionCommand = new AsyncCommand(OpenLocationSelectionCommandAsync);
        }

        public DelegateCommand AcceptLocationCommand { get; }

        public IAsyncCommand LocationsCommand { get; set; }

        public IAsyncCommand<LocationViewModel> SetSelectedLocationCommand { get; }

        public ICommand OpenLocationSelectionCommand { get; }

        public virtual bool CanSelectLocation()
        {
            return true;
        }

        public bool ShowLocationInPageTitle { get; protected set; }

        public IList<LocationViewModel> Locations
        {
            get => _locations;
            set
            {
                SetProperty(ref _locations, value, OnLocationsPropertyChanged);
            }
        }

        public ObservableCollection<GroupedViewModelBase<LocationViewModel>> GroupedLocations
        {
            get => _groupedLocations;
            set => SetProperty(ref _groupedLocations, value);
        }

        public LocationViewModel AcceptedSelectedLocation
        {
            get => _acceptedSelectedLocation;
            set
            {
                // Ids are compared before the field is overwritten. The change hook and
                // IsAcceptedSelectedLocation update only when the id actually changes: id 5 to id
                // 5 does neither, while 5 to null clears the flag.
                bool oldSelectionNotExistOrNotEqualNewSelection = _acceptedSelectedLocation?.Model.Id != value?.Model.Id;

                SetProperty(ref _acceptedSelectedLocation, value);

                if (oldSelectionNotExistOrNotEqualNewSelection)
                {
                    IsAcceptedSelectedLocation = value != null;

                    OnAcceptedSelectedLocationChanged(value);
                }
            }
        }

        public bool IsAcceptedSelectedLocation
        {
            get => _isAcceptedSelectedLocation;
            set => SetProperty(ref _isAcceptedSelectedLocation, value);
        }

        protected virtual void OnAcceptedSelectedLocationChanged(LocationViewModel newLocation)
        {
        }

        protected internal async Task SetupLocationAsync(
            bool isShowLocationSelectionPopUpWhenLocationEmpty = true,
            int excludedLocationId = int.MinValue)
        {
            // Without a vendor there is nothing to list, and the current state stays as it was.
            if (_userContext.Vendor == null)
            {
                return;
            }

            // This must be set before Locations is assigned, because the grouping callback reads
            // it.
            _excludedLocationId = excludedLocationId;

            _fullLocations = _userContext.Vendor.Locations.SortLocations()
                                                          .Select(x => new LocationViewModel(x))
                                                          .ToList();
            Locations = _fullLocations;

            // The hook may leave AcceptedSelectedLocation null, for example while the popup is
            // shown. In that case nothing is applied here.
            await SetSelectedLocationAsync(isShowLocationSelectionPopUpWhenLocationEmpty);

            if (AcceptedSelectedLocation != null)
            {
                ApplyLocation(AcceptedSelectedLocation);
            }
        }

        protected virtual Task SetSelectedLocationAsync(bool isShowLocationSelectionPopUpWhenLocationEmpty = true)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Marks the location as selected. When ShowLocationInPageTitle is on, the page title
        /// becomes its name or else the translated location label.
        /// </summary>
        protected virtual void ApplyLocation(LocationViewModel location)
        {
            AcceptedSelectedLocation = location;
            AcceptedSelectedLocation.IsSelected = true;
            if (ShowLocationInPageTitle)
            {
                Title = AcceptedSelectedLocation != null ? AcceptedSelectedLocation.Name : _translationService.Translate(TranslationConstants.csLocation);
            }
        }

        private Task SelectLocationAsync()
        {
            IsOpenMenu = false;
            // Unlike OpenLocationSelectionCommand, this passes default instead of this view model,
            // after closing the menu.
            return _navigationService.ShowLocationsPopup(default);
        }

        private void OnAcceptLocationCommand()
        {
            LocationViewModel selectedLocation = Locations.FirstOrDefault(i => i.IsSelected);
            ApplyLocation(selectedLocation);
        }

        private Task SetSelectedLocation(LocationViewModel location)
        {
            // All flags are cleared first, so the location marked next is the only selected one
            // and the accept command's FirstOrDefault picks exactly it.
            foreach (var item in Locations)
            {
                item.IsSelected = false;
            }

            location.IsSelected = true;
            AcceptLocationCommand.Execute();
            return _navigationService.HidePopup();
        }

        private Task OpenLocationSelectionCommandAsync()
        {
            return _navigationService.ShowLocationsPopup(this);
        }

        private void OnLocationsPropertyChanged()
        {
            // Example: ids 1, 2 and 3 with types A, B and A, and excluded id 3, give group A
            // holding 1 and group B holding 2.
            GroupedLocations = new ObservableCollection<GroupedViewModelBase<LocationViewModel>>(
                    Locations.Where(x => x.Model.Id != _excludedLocationId)
                             .GroupBy(x => x.Model.Type, (x) => x)
                             .Select(x => new GroupedViewModelBase<LocationViewModel>(x.Key, x.Select(y => y)))
                );
        }
    }
}
