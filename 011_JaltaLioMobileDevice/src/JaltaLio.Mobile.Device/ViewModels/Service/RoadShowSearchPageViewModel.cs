/*
 * Sends a location search for the entered keyword to the road show service, tagged with the stored
 * session and launch-session ids and the current vendor id.
 */
using Prism.Commands;
using Prism.Navigation;

using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Contracts.Services.RoadShow;
using JaltaLio.Mobile.Application.Core;
using JaltaLio.Mobile.Application.Core.Models.RoadShow;
using JaltaLio.Mobile.ViewModels.Base;

namespace JaltaLio.Mobile.ViewModels.Service
{
    public class RoadShowSearchPageViewModel : ViewModelBase
    {
        private readonly IApplicationPreferences _applicationPreferencies;
        private readonly IRoadShowService _roadShowService;

        public DelegateCommand<string> SearchCommand { get; protected set; }
        public RoadShowSearchPageViewModel(IViewModelBaseFacade viewModelApiFacade,
            IRoadShowService roadShowService) : base(viewModelApiFacade)
        {
            _roadShowService = roadShowService;
            _applicationPreferencies = viewModelApiFacade.ApplicationPreferences;

            // The command takes the keyword as its parameter and passes it on unchanged, including
            // when it is null or empty.
            SearchCommand = new DelegateCommand<string>(SearchExecute);
            Title = viewModelApiFacade.TranslationService.Translate(TranslationConstants.csLocation);
        }

        private void SearchExecute(string keyword)
        {
            // Not awaited, so the command returns before the search completes. The parameter
            // object is rebuilt on each call, so the session ids are read fresh for every search.
            _roadShowService.RoadshowSearchLocations(new SearchParamModel
            {
                Keyword = keyword,
                SessionId = _applicationPreferencies.SessionId,
                LaunchSessionId = _applicationPreferencies.LaunchSessionId,
                VendorId = _userContext.Vendor.Id
            }).SafeFireAndForget(false, null);
        }
    }
}
