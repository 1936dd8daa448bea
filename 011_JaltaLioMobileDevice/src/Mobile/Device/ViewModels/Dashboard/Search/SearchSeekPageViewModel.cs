/*
 * Lets the user pick a product and then start a tag search for it once a reader is active. Picking
 * a product stores it and re-checks whether BeginSearchCommand can run. Running that command
 * navigates to the product search screen with the stored product as a parameter. Reader trigger
 * press and release commands also re-check whether the search can start.
 */
using System.Threading.Tasks;
using Prism.Navigation;
using JaltaLio.API.Models.Products;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Contracts.Services.Products;
using JaltaLio.Mobile.Application.Core;
using JaltaLio.Mobile.Application.Core.Enums;
using JaltaLio.Mobile.Application.Core.Models.Products;
using JaltaLio.Mobile.Presentation.ViewModels.Tags;
using JaltaLio.Mobile.Reader.Interfaces;
using JaltaLio.Mobile.ViewModels.Base;
using Xamarin.CommunityToolkit.ObjectModel;

namespace JaltaLio.Mobile.ViewModels.Dashboard.Search
{
    public class SearchSeekPageViewModel : ViewModelSearchProducts
    {
        private readonly ITagReaderManager _tagReaderManager;
        private readonly IKeyboardService _keyboardService;
        /// <summary>
        /// Set only in OnSelectedChanged. It is the value OnBeginSearchCommand sends, while the
        /// command's guard looks at Selected, so both depend on selection changes arriving here.
        /// </summary>
        private ProductModel _productToSearch;
        public AsyncCommand BeginSearchCommand { get; private set; }

        public SearchSeekPageViewModel(
            IViewModelBaseFacade viewModelFacade,
            IProductsService productService,
            IActiveReaderFacade activeReaderFacade,
            ITranslationService translationService,
            ITagReaderManager tagReaderManager,
            IKeyboardService keyboardService)
            : base(viewModelFacade, productService, activeReaderFacade)
        {
            Title = translationService.Translate(TranslationConstants.csSearchTags);

            BeginSearchCommand = new AsyncCommand(OnBeginSearchCommand, CanBeginSearchCommand);

            _tagReaderManager = tagReaderManager;
            _keyboardService = keyboardService;
        }

        /// <summary>
        /// Always false, so this page never offers choosing a location.
        /// </summary>
        public override bool CanSelectLocation()
        {
            return false;
        }

        protected override Task OnSelectedChanged(ProductModel productModel)
        {
            _productToSearch = productModel;

            // Selection feeds CanBeginSearchCommand, so the command must re-query it. Without this
            // the button would keep its old enabled state after a pick.
            BeginSearchCommand.RaiseCanExecuteChanged();

            // Closed before the base handling so the keyboard does not stay open over the page
            // after a product is picked.
            _keyboardService.HideKeyboard();
            return base.OnSelectedChanged(productModel);
        }

        private Task OnBeginSearchCommand()
        {
            // The product is sent under the ParamKey.Product string key, and the receiving page
            // must read that same key.
            return _navigationService.ToSearchProduct(new NavigationParameters()
            {
                { ParamKey.Product.ToString(), _productToSearch}
            });
        }

        protected override void CommandsHandler(enCommand command, object param)
        {
            base.CommandsHandler(command, param);

            // Only trigger press and release re-query the guard here; any other command is handled
            // by the base class alone.
            if (command == enCommand.TriggerRelease ||
                command == enCommand.TriggerPress)
            {
                BeginSearchCommand.RaiseCanExecuteChanged();
            }
        }

        private bool CanBeginSearchCommand()
        {
            // Both a selected product and an active reader are required. For example, a product
            // picked with no active reader leaves the command disabled until a later re-query
            // finds one.
            return Selected != null && _tagReaderManager.ActiveReader != null;
        }
    }
}
