/*
 * Lists the user's vendors for selection, offers a delayed, case-insensitive name filter, and
 * opens the chosen vendor. The constructor copies the user context's vendors into
 * _vendorsOriginal, and every search filters that copy into the bound Vendors collection. Picking
 * a vendor makes it current. When the vendor actually changed, it also sends a sync command and
 * stops the product synchronizer. It then opens the road-mode popup or the dashboard, depending on
 * RoadshowSupport.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using JaltaLio.Mobile.Application.Core;
using JaltaLio.Mobile.Application.Core.Constants;
using JaltaLio.Mobile.Application.Core.Enums;
using JaltaLio.Mobile.Application.Core.Enums.Location;
using JaltaLio.Mobile.Application.Core.Models.Users;
using JaltaLio.Mobile.Application.Core.Extensions;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Contracts.Services.Products;
using JaltaLio.Mobile.ViewModels.Base;

namespace JaltaLio.Mobile.Device.ViewModels.Login
{
    public class SelectVendorPageViewModel : ViewModelBase
    {
        private readonly SemaphoreSlim _semaphoreSlimSearchCommand = new SemaphoreSlim(1, 1);
        private readonly IVendorProductSynchronizer _vendorProductSynchronizer;
        /// <summary>
        /// Unfiltered copy taken once at construction, so vendors added to the user context later
        /// do not appear here.
        /// </summary>
        private readonly List<VendorModel> _vendorsOriginal;
        private VendorModel _selected;
        private string _searchText;

        public SelectVendorPageViewModel(
            IViewModelBaseFacade viewModelFacade,
            IVendorProductSynchronizer vendorProductSynchronizer)
            : base(viewModelFacade)
        {
            _vendorProductSynchronizer = vendorProductSynchronizer;

            SearchCommand = new AsyncCommand(SearchCommandAsync);
            Title = _translationService.Translate(TranslationConstants.csSelectVendor);

            _vendorsOriginal = viewModelFacade.UserContext.Vendors.ToList();

            Vendors = new ObservableCollection<VendorModel>(_vendorsOriginal);

            if (_userContext.Vendor != null)
            {
                // Pre-selects the current vendor by Id rather than by reference; Selected stays
                // null if that vendor is not in the list.
                Selected = Vendors.FirstOrDefault(e => e.Id == _userContext.Vendor.Id);
            }
            
            _applicationPreferences.StopSync = false;
        }
        
        public VendorModel Selected
        {
            get => _selected;
            set => SetProperty(ref _selected, value);
        }

        public ObservableCollection<VendorModel> Vendors { get; private set; }

        public string SearchText
        {
            get => _searchText;
            set => SetProperty(ref _searchText, value);
        }

        public ICommand OpenVendorCommand => new AsyncCommand<VendorModel>(OpenVendorCommandAsync);

        public ICommand LocationSelectModeCommand => new DelegateCommand<string>(LocationSelectModeExecute);

        public ICommand SearchCommand { get; }

        /// <summary>
        /// Works like the login page's handler, but shows a confirmation dialog for an empty mode
        /// and does not sync vendor products before navigating.
        /// </summary>
        private async void LocationSelectModeExecute(string mode)
        {
            if (string.IsNullOrEmpty(mode))
            {
                await _alertService.ConfirmAsync(_translationService.Translate(TranslationConstants.csSelectValue));

                return;
            }

            Enum.TryParse(mode, out LocationSelectMode selectMode);

            switch (selectMode)
            {
                case LocationSelectMode.RoadShow:
                    await OpenRoadShowSearch();
                    break;
                case LocationSelectMode.Store:
                    await OpenDashboardAsync();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private async Task OpenVendorCommandAsync(VendorModel selectedVendor)
        {
            if (selectedVendor == null)
            {
                return;
            }

            IsBusy = true;

            try
            {
                // Computed before SetVendorAsync so that the comparison uses the vendor that was
                // current before this pick; a null current vendor counts as a change.
                var vendorChanged = selectedVendor.Id != _userContext.Vendor?.Id;

                await _userContext.SetVendorAsync(selectedVendor);

                if (vendorChanged)
                {
                    // On a vendor switch, the sync command is sent first and the product
                    // synchronizer is stopped afterwards.
                    await _commandsBus.SendCommandAsync(enCommand.Sync);
                    await _vendorProductSynchronizer.StopAsync();
                }

                if (!selectedVendor.RoadshowSupport)
                {
                    // A vendor without roadshow support needs at least one location. Without one,
                    // an alert shows and navigation stops, even though SetVendorAsync has already
                    // been called with this vendor.
                    if (selectedVendor.Locations == null || !selectedVendor.Locations.Any())
                    {
                        await _alertService.ConfirmAsync(_translationService.Translate(TranslationConstants.csLocationNotFound));

                        return;
                    }
                }

                if (selectedVendor.RoadshowSupport)
                {
                    await _navigationService.ShowRoadModeSelectorControlPopup();
                }
                else
                {
                    await OpenDashboardAsync();
                }
            }
            finally
            {
                IsBusy = false;
            }
        }

        private Task OpenRoadShowSearch()
        {
            return _navigationService.ToRoadShowSearchPage();
        }

        private Task OpenDashboardAsync()
        {
            // Selected is cleared only on the dashboard path; the roadshow paths keep it.
            Selected = null;

            return _navigationService.ToDashboardAsync();
        }

        private Task SearchCommandAsync()
        {
            return _semaphoreSlimSearchCommand.ExecuteTaskWithSemaphoreAndIgnoreOthers(
                async () =>
                {
                    IsBusy = true;

                    // The list is emptied at once and refilled after a pause of 1.2 seconds; an
                    // empty search restores every vendor from the copy.
                    Vendors.Clear();

                    await Task.Delay(TimeSpan.FromSeconds(1.2));

                    if (string.IsNullOrEmpty(SearchText))
                    {
                        _vendorsOriginal.ForEach(x => Vendors.Add(x));
                    }
                    else
                    {
                        // Both sides are lower-cased with the invariant culture for a substring
                        // match, so searching "HUB" matches a vendor named "North Hub".
                        var searchText = SearchText.ToLowerInvariant();

                        _vendorsOriginal
                            .Where(x => x.Name.ToLowerInvariant().Contains(searchText))
                            .ToList()
                            .ForEach(x => Vendors.Add(x));
                    }

                    IsBusy = false;
                }
                ,false);
        }
    }
}
