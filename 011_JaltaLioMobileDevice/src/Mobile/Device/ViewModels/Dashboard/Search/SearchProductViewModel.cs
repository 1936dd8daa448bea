/*
 * Shows how near a chosen product's tag is during a reader search. On navigation to the page it
 * keeps the device awake and subscribes to search updates. When a product is passed in, it builds
 * that product's tag data and starts a filtered search. Navigating away releases the sleep lock,
 * unsubscribes and stops the search. Nearness is shown only between a search's Start and Stop
 * events, and a change of active reader leads to an alert and a return to the previous page.
 */
using System;
using System.Threading.Tasks;
using Prism.Common;
using Prism.Navigation;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Contracts.Services.Sleep;
using JaltaLio.Mobile.Application.Contracts.Services.Tags;
using JaltaLio.Mobile.Application.Core;
using JaltaLio.Mobile.Application.Core.Enums;
using JaltaLio.Mobile.Application.Core.Models.Products;
using JaltaLio.Mobile.Reader.Interfaces;
using JaltaLio.Mobile.ViewModels.Base;

namespace JaltaLio.Mobile.Device.ViewModels.Dashboard.Search
{
    public class SearchProductViewModel : ViewModelBase
    {
        private readonly ISearchTagService _searchTagService;
        private readonly ITagDataBuilderFactory _tagDataBuilderFactory;
        private readonly ISleepManager _sleepManager;

        private int _nearnessPercent;
        private ProductModel _productName;
        private byte[] _tagData;
        private bool _isListeningSearchResult;
        private bool _ignoreFilterValue;

        public SearchProductViewModel(ISearchTagService searchTagService, IViewModelBaseFacade viewModelFacade,
            ITagDataBuilderFactory tagDataBuilderFactory, ISleepManager sleepManager) : base(viewModelFacade)
        {
            _searchTagService = searchTagService;
            _tagDataBuilderFactory = tagDataBuilderFactory;
            _sleepManager = sleepManager;
            Title = _translationService.Translate(TranslationConstants.csSearchTags);
        }

        public int NearnessPercent
        {
            get => _nearnessPercent;
            set => SetProperty(ref _nearnessPercent, value);
        }

        public ProductModel Product
        {
            get => _productName;
            private set => SetProperty(ref _productName, value);
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            // The no-sleep mode lasts while the page is shown; ResetToCanSleepMode in
            // OnNavigatedFrom releases it.
            _sleepManager.SetNoSleepMode(this);
            _ignoreFilterValue = _applicationPreferences.IgnoreFilterValueBits;
            // Each visit pairs this subscription with the unsubscription in OnNavigatedFrom, so
            // repeat visits do not stack handlers.
            _searchTagService.FindUpdate += OnSearchResultUpdate;

            // Without a Product parameter, Product keeps its earlier value; a search starts only
            // when Product is non-null.
            if (parameters.TryGetValue(ParamKey.Product.ToString(), out ProductModel productName))
                Product = productName;

            if (Product != null)
            {
                // The factory picks a builder for the product, and that builder turns the product
                // into the byte filter for the search. The preference read above decides whether
                // filter-value bits are ignored.
                _tagData = _tagDataBuilderFactory.Get(Product).GetData(Product);
                _searchTagService.ApplyFilter(_tagData, _ignoreFilterValue).SafeFireAndForget();
            }

            base.OnNavigatedTo(parameters);
        }

        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            _sleepManager.ResetToCanSleepMode();

            _searchTagService.FindUpdate -= OnSearchResultUpdate;
            _searchTagService.Stop().SafeFireAndForget();

            base.OnNavigatedFrom(parameters);
        }

        /// <summary>
        /// Apart from base handling, only ActiveReaderChanged is acted on; every such command shows
        /// the reader-not-connected alert and navigates back.
        /// </summary>
        protected override void CommandsHandler(enCommand command, object param)
        {
            base.CommandsHandler(command, param);

            if (command != enCommand.ActiveReaderChanged)
                return;

            NavigateBackIfNoAnyActiveReader().SafeFireAndForget();
        }

        protected override async Task<bool> OnBackCommandAsync(bool needPopNavigation = true)
        {
            // The search service is disposed before going back, and false is returned after this
            // method has done the navigation itself.
            _searchTagService.Dispose();
            await _navigationService.GoBackAsync();
            return false;
        }

        private void OnSearchResultUpdate(object sender, TagFoundArgs e)
        {
            // Events in any other mode are ignored and leave NearnessPercent unchanged.
            switch (e.Mode)
            {
                default:
                    return;

                case TagSearchingMode.Start:
                    _isListeningSearchResult = true;
                    break;

                case TagSearchingMode.Searching:
                    // A percent value arriving outside a Start–Stop pair is shown as 0 rather than
                    // as the reported value.
                    if (!_isListeningSearchResult)
                        NearnessPercent = 0;
                    else
                        NearnessPercent = e.Percent;
                    break;

                case TagSearchingMode.Stop:
                    _isListeningSearchResult = false;
                    NearnessPercent = 0;
                    break;
            }
        }

        private Task NavigateBackIfNoAnyActiveReader()
        {
            // Both the alert and the back navigation run on the main thread, because they touch
            // UI.
            return _essentialsService.ExecuteInMainThreadAsync(async () =>
            {
                await _alertService.ShowAsync(_translationService.Translate(TranslationConstants.csReaderIsNotConnected));
                
                await _navigationService.GoBackAsync();
            });
        }
    }
}
