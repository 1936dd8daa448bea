/*
 * Drives an order verification screen where scanned RFID or barcode tags are matched to the
 * products of one order and shown as rows in Products. InitializeAsync takes the placement type,
 * the order model and a command from the navigation parameters and sets the titles from them. Each
 * read tag is parsed and mapped to recognized products in ProcessReadedTagsAsyncVirtual. Each
 * product is then added, updated or, in remove-by-scanning mode, removed. All counters and
 * percentages are computed from Products, so every change to the list must be followed by
 * RaisePropertyChangedByProducts. Saving copies the rows back into the order model and navigates
 * back.
 */
using Prism.Navigation;
using JaltaLio.Common;
using JaltaLio.Common.Helpers;
using JaltaLio.Constant.Enums;
using JaltaLio.Constant.Enums.Orders;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Contracts.Services.Orders;
using JaltaLio.Mobile.Application.Contracts.Services.Products;
using JaltaLio.Mobile.Application.Core;
using JaltaLio.Mobile.Application.Core.Enums;
using JaltaLio.Mobile.Application.Core.Enums.Orders;
using JaltaLio.Mobile.Application.Core.Enums.Scanning;
using JaltaLio.Mobile.Application.Core.Extensions;
using JaltaLio.Mobile.Application.Core.Models;
using JaltaLio.Mobile.Application.Core.Models.Orders;
using JaltaLio.Mobile.Application.Core.Models.Products;
using JaltaLio.Mobile.Device.ViewModels.Dashboard.Scan.Common;
using JaltaLio.Mobile.Presentation.ViewModels.Bases;
using JaltaLio.Mobile.Presentation.ViewModels.Products;
using JaltaLio.Mobile.Reader.Interfaces;
using JaltaLio.Mobile.Reader.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace JaltaLio.Mobile.Device.ViewModels.Orders.Common
{
    /// <summary>
    /// Scan page for one order; the protected virtual members are hooks that let derived pages
    /// change how rows are added, updated, counted and removed.
    /// </summary>
    public class OrdersScanProductsPageViewModel : BaseScanTagsPageViewModel
    {
        /// <summary>
        /// Backs OrdersTitle; it is set to the order name only for orders that are not new.
        /// </summary>
        private string _transferOrdersTitle;
        private string _ordersTypeTitle;
        private string _orderPlacementTypeTitle;
        private bool _isRemoveByScanningMode;
        /// <summary>
        /// Starts true; InitializeAsync switches it off only for Purchase orders.
        /// </summary>
        private bool _isOriginVerifiedCountVisible = true;
        ProductOrdersViewModel _scrollToProduct;

        /// <summary>
        /// Taken from the Command navigation parameter; stays null when the caller does not pass
        /// one.
        /// </summary>
        protected IAsyncCommand _saveOrderCommand;

        /// <summary>
        /// Keeps the enum default until InitializeAsync receives a placement type; it is handed to
        /// every ProductOrdersViewModel and decides titles, destination visibility and mode
        /// availability.
        /// </summary>
        protected OrderPlacementType _orderPlacementType { get; private set; }
        protected IOrdersService _orderService { get; private set; }
        /// <summary>
        /// Order being scanned, received through navigation; members that read Model.Order rely on
        /// it having been passed.
        /// </summary>
        protected OrderDetailModel Model { get; private set; }

        public OrdersScanProductsPageViewModel(
            IViewModelBaseFacade viewModelFacade,
            IReaderEpcReadingService readerInventoryService,
            IVendorProductService vendorProductService,
            TagParser tagParser,
            IOrdersService ordersService,
            INotificationsService notificationsService,
            ITagValidationService tagValidationService,
            ITagReaderManager tagReaderManager) : base(viewModelFacade, readerInventoryService, vendorProductService, tagParser, notificationsService, tagValidationService, tagReaderManager)
        {
            _orderService = ordersService;

            ClearCommand = new AsyncCommand(ClearCommandAsync);
            SaveCommand = new AsyncCommand(SaveCommandAsync);
            OpenReaderInfoCommand = new AsyncCommand(OpenReaderInfoCommandAsync);
            OpenInfoCommand = new AsyncCommand(OpenInfoCommandAsync);
            ChangeModeCommand = new DelegateCommand(OnChangeModeCommand);
            DeleteProductCommand = new AsyncCommand<ProductOrdersViewModel>(DeleteProductCommandAsync);
            AddExcessedTagsProductCommand = new AsyncCommand<WrongProductViewModel>(AddExcessedTagsProductCommandAsync);
        }

        public ICommand ClearCommand { get; }
        public ICommand SaveCommand { get; }
        #region -- Dev Info Public Properties --
        public ICommand OpenReaderInfoCommand { get; }
        public ICommand OpenInfoCommand { get; }
        #endregion
        public ICommand ChangeModeCommand { get; }
        public ICommand DeleteProductCommand { get; }
        public ICommand AddExcessedTagsProductCommand { get; }


        /// <summary>
        /// Rows shown on the page; it is changed through the Add, Insert, Remove and Clear hooks so
        /// that derived pages can intercept changes.
        /// </summary>
        public ObservableCollection<ProductOrdersViewModel> Products { get; set; } = new ObservableCollection<ProductOrdersViewModel>();

        public string OrdersTitle
        {
            get => _transferOrdersTitle;
            set => SetProperty(ref _transferOrdersTitle, value);
        }

        public string OrdersTypeTitle
        {
            get => _ordersTypeTitle;
            set => SetProperty(ref _ordersTypeTitle, value);
        }

        public string OrderPlacementTypeTitle
        {
            get => _orderPlacementTypeTitle;
            set => SetProperty(ref _orderPlacementTypeTitle, value);
        }

        public bool IsSelectedProductsVisible =>
             Products.Any();

        /// <summary>
        /// The add/remove mode switch is offered only while rows exist and the virtual hook allows
        /// it, which by default means Shipping only.
        /// </summary>
        public bool IsChangeAddingProductsModeAvailable => IsSelectedProductsVisible && IsChangeAddingProductsModeAvailableVirtual();

        public bool IsRemoveByScanningMode
        {
            get => _isRemoveByScanningMode;
            set => SetProperty(ref _isRemoveByScanningMode, value);
        }

        public bool IsCanAddExcessedTagsProduct => IsCanAddExcessedTagsProductVirtual();

        /// <summary>
        /// Total of row quantities, the denominator of both percentages.
        /// </summary>
        public int ProductItemsCount => Products.Sum(x => x.Quantity);

        public int OriginVerifiedCount => Products.Sum(x => x.OriginVerified);

        /// <summary>
        /// Fraction from 0 to 1; for example, 3 verified of 4 items gives 0.75, and an empty list
        /// gives 0 instead of dividing by zero.
        /// </summary>
        public double OriginVerifiedCountPercent => ProductItemsCount > 0d ? (double)OriginVerifiedCount / ProductItemsCount : 0;

        public bool IsOriginVerifiedCountVisible
        {
            get => _isOriginVerifiedCountVisible;
            private set => SetProperty(ref _isOriginVerifiedCountVisible, value);
        }

        public int DestinationVerifiedCount => Products.Sum(x => x.DestinationVerified);

        /// <summary>
        /// Receiving orders always show the destination counter; other placement types show it only
        /// once some destination verification exists.
        /// </summary>
        public bool IsDestinationVerifiedCountVisible => DestinationVerifiedCount > 0 || _orderPlacementType == OrderPlacementType.Receiving;

        /// <summary>
        /// Zero when there are no items or the counter is hidden; otherwise, for example, 2
        /// verified of 5 items gives 0.4.
        /// </summary>
        public double DestinationVerifiedCountPercent => ProductItemsCount > 0 ? IsDestinationVerifiedCountVisible ? (double)DestinationVerifiedCount / ProductItemsCount : 0d : 0;

        /// <summary>
        /// Refers to the most recently inserted row; InsertItemToProducts sets it.
        /// </summary>
        public ProductOrdersViewModel ScrollToProduct
        {
            get => _scrollToProduct;
            protected set => SetProperty(ref _scrollToProduct, value);
        }

        /// <summary>
        /// Every parameter is optional; only the values present overwrite the current state and
        /// titles.
        /// </summary>
        public override async Task InitializeAsync(INavigationParameters parameters)
        {
            await base.InitializeAsync(parameters);

            // A repeat call with no parameters after the first initialization keeps the existing
            // scan state as it is.
            if (IsInitialized && !parameters.Any())
            {
                return;
            }

            // Placement types other than Shipping and Receiving are stored but leave the placement
            // title unchanged.
            if (parameters.TryGetValue(ParamKey.OrderPlacementType.ToString(), out OrderPlacementType orderPlacementType))
            {
                _orderPlacementType = orderPlacementType;

                switch (_orderPlacementType)
                {
                    case OrderPlacementType.Shipping:
                        OrderPlacementTypeTitle = _translationService.Translate(TranslationConstants.csShip);

                        break;

                    case OrderPlacementType.Receiving:
                        OrderPlacementTypeTitle = _translationService.Translate(TranslationConstants.csReceiving);

                        break;

                    default:
                        break;
                }
            }

            if (parameters.TryGetValue(ParamKey.Model.ToString(), out OrderDetailModel model))
            {
                Model = model;

                // A new order gets a fixed create-transfer title whatever its type; existing
                // orders get their name plus a type label ending in a colon.
                if (Model.Order.IsNewOrder())
                {
                    OrdersTypeTitle = $"{_translationService.Translate(TranslationConstants.csCreate)} {_translationService.Translate(TranslationConstants.csTransfer)}";
                }
                else
                {
                    OrdersTitle = model.Order.Name;

                    switch (model.Order.Type)
                    {
                        case OrderType.Transfer:
                            OrdersTypeTitle = $"{_translationService.Translate(TranslationConstants.csTransfer)}:";

                            break;
                        case OrderType.Sale:
                            OrdersTypeTitle = $"{_translationService.Translate(TranslationConstants.csSales)}:";

                            break;

                        case OrderType.Purchase:
                            OrdersTypeTitle = $"{_translationService.Translate(TranslationConstants.csPurchase)}:";
                            // Purchase orders hide the origin-verified counter.
                            IsOriginVerifiedCountVisible = false;

                            break;

                        default:
                            break;
                    }
                }
            }

            if (parameters.TryGetValue(ParamKey.Command.ToString(), out IAsyncCommand action))
            {
                _saveOrderCommand = action;
            }
        }

        /// <summary>
        /// Scanning starts on its own once the base synchronization finishes.
        /// </summary>
        protected async override Task OnDataSyncedAsync()
        {
            await base.OnDataSyncedAsync();
            await StartScanCommand.ExecuteAsync();
        }

        /// <summary>
        /// The tag is parsed by ParseSingleReadedTag first and otherwise repaired by
        /// TagHelper.FixWrongTag for the current vendor; if both yield null, the read is ignored.
        /// Each recognized product is matched to an existing row by product id and then removed,
        /// updated or added. The aggregate properties are raised once per tag, after all products.
        /// </summary>
        protected override async Task ProcessReadedTagsAsyncVirtual(TransponderArgs epcArgs)
        {
            RaisePropertyChanged(nameof(IsChangeAddingProductsModeAvailable));
            var parsedTag = ParseSingleReadedTag(epcArgs.EPC) ?? TagHelper.FixWrongTag(_userContext.Vendor.Id, _tagParser.Parse(epcArgs.EPC), out var _);

            if (parsedTag != null)
            {
                var products = MapParsedTagToProduct(parsedTag);

                foreach (var product in products.recognizedProducts)
                {
                    var existedProduct = Products.FirstOrDefault(x => x.Model.ProductId == product.Product.Id);

                    if (IsRemoveByScanningMode)
                    {
                        // The remove path is taken even when no row matches;
                        // RemoveProcessedProductByTagAsync handles a null row itself.
                        await RemoveProcessedProductByTagAsync(existedProduct, product, parsedTag, epcArgs.EPC);
                    }
                    else
                    {
                        if (existedProduct != null)
                        {
                            await UpdateProcessedProductByTagVirtualAsync(existedProduct, product);
                        }
                        else
                        {
                            AddProcessedProductByTagVirtual(product);
                        }
                    }
                }

                RaisePropertyChangedByProducts();
            }
        }

        /// <summary>
        /// After the base handling, a hardware barcode or RFID read event starts the scan command,
        /// but only while the reader is available.
        /// </summary>
        protected override void CommandsHandler(enCommand command, object param)
        {
            base.CommandsHandler(command, param);

            if (command == enCommand.BarcodeRead || command == enCommand.RfidRead)
            {
                if (IsReaderAvailable)
                {
                    StartScanCommand.Execute();
                }
            }
        }

        /// <summary>
        /// New rows go to the top of the list and start from the product's tag count, or 0 when
        /// Tags is null.
        /// </summary>
        protected virtual void AddProcessedProductByTagVirtual(ProductByTagViewModel product)
        {
            InsertItemToProducts(0, new ProductOrdersViewModel(product, _orderPlacementType, product.Tags?.Count ?? 0, Model.Order.Type, true, false));
        }

        /// <summary>
        /// Excess tags can be added only to Transfer orders; without a Model this yields false.
        /// </summary>
        protected virtual bool IsCanAddExcessedTagsProductVirtual() => Model?.Order.Type == OrderType.Transfer;

        /// <summary>
        /// With no matching row, the tag is only dropped from the scanned product and from the base
        /// tag registry. With a row, a tag that cannot be removed with a quantity reduction is
        /// taken out without reduction, and only for New orders. Otherwise the tag is removed and
        /// the quantity reduced. An emptied row is deleted, and an excess-tag row whose excess
        /// reaches zero is replaced.
        /// </summary>
        protected async Task RemoveProcessedProductByTagAsync(ProductOrdersViewModel existedProduct, ProductByTagViewModel product, Tag tag, string scannedEPC)
        {
            if (existedProduct == null)
            {
                product.RemoveTag(tag.Value);
                RemoveTagFromProduct(product.Product.Key, scannedEPC);
            }
            else
            {
                var isCanReduceQuantity = IsCanReduceQuantityForRemovedProductByTag(existedProduct);

                if (!isCanReduceQuantity || !existedProduct.IsCanRemoveTag(tag.Value))
                {
                    // For orders past New, an unremovable tag leaves everything unchanged.
                    if (Model.Order.Status == OrderStatus.New)
                    {
                        RemoveTagFromProduct(product.Product.Key, scannedEPC);

                        // Passes false where the main path below passes isCanReduceQuantity.
                        existedProduct.RemoveTag(tag.Value, false);

                        RaisePropertyChangedByProducts();
                    }

                    return;
                }

                RemoveTagFromProduct(product.Product.Key, scannedEPC);

                existedProduct.RemoveTag(tag.Value, isCanReduceQuantity);

                //remove product only if it has no tags left and quantity can be reduced
                if (existedProduct.TagsCount == 0 && isCanReduceQuantity)
                {
                    // Both the base product entry and the visible row are removed, so a later scan
                    // of the product starts a fresh row.
                    RemoveProduct(product.Product.Key);
                    RemoveItemFromProducts(existedProduct);
                    RaisePropertyChangedByProducts();
                }
                else if (existedProduct is ExcessedTagsWrongProductViewModel wrongProduct && wrongProduct.ExcessedTagsQuantity == 0)
                {
                    //reset excessed product to complete if excessed tags is completely verified
                    if (wrongProduct.IsCompletelyVerified)
                    {
                        RemoveProduct(product.Product.Key);
                        RemoveItemFromProducts(existedProduct);

                        // During this 0.2 s await the row is absent from Products, and other tag
                        // reads may be processed meanwhile.
                        await Task.Delay(TimeSpan.FromSeconds(0.2));

                        // The replacement is a plain row built from the same item model and
                        // appended at the end, not the top.
                        AddItemToProducts(new ProductOrdersViewModel(existedProduct.Model, _orderPlacementType, Model.Order.Type));

                        RaisePropertyChangedByProducts();
                    }
                    //rest excessed product to original
                    else
                    {
                        // The order item with the same Id is passed as a fallback to
                        // ResetProductToOriginalAsync.
                        var modelItem = Model.OrderItems.FirstOrDefault(x => x.Id == existedProduct.Model.Id);

                        await ResetProductToOriginalAsync(wrongProduct, modelItem);
                    }
                }
            }
        }

        /// <summary>
        /// Base pages always allow the reduction; derived pages can refuse it per row, which sends
        /// removals down the New-only branch above.
        /// </summary>
        protected virtual bool IsCanReduceQuantityForRemovedProductByTag(ProductOrdersViewModel existedProduct) => true;

        protected virtual bool IsChangeAddingProductsModeAvailableVirtual() => _orderPlacementType == OrderPlacementType.Shipping;

        /// <summary>
        /// Refreshes the existing row from the scanned product, using its tag count or 0 when Tags
        /// is null.
        /// </summary>
        protected virtual Task UpdateProcessedProductByTagVirtualAsync(ProductOrdersViewModel existedProduct, ProductByTagViewModel product)
        {
            existedProduct.UpdateModel(product, _orderPlacementType, product.Tags?.Count ?? 0);

            return Task.CompletedTask;
        }

        /// <summary>
        /// With rows present, back navigation is stopped (false is returned) and a confirmation is
        /// shown. Confirming resets the scan and navigates back directly, without calling the base
        /// method again. With no rows, the base behaviour runs.
        /// </summary>
        protected async override Task<bool> OnBackCommandAsync(bool needPopNavigation = true)
        {
            if (Products?.Any() == true)
            {
                await _navigationService.ShowWarningPopUpAsync($"{_translationService.Translate(TranslationConstants.csAllAddeddItemsWillBeCleared)}{Environment.NewLine}{Environment.NewLine}{_translationService.Translate(TranslationConstants.csContinue)}?",
                    yesCommand: new AsyncCommand(async () =>
                    {
                        await ResetAsync();
                        await _navigationService.GoBackAsync();
                    }),
                    popUpType: WarningPopUpType.Question,
                    preTitle: $"{GetOrderTitle()}");
                return false;
            }

            return await base.OnBackCommandAsync(needPopNavigation);
        }

        /// <summary>
        /// Packs the placement type and Model under the same keys that InitializeAsync reads.
        /// </summary>
        protected INavigationParameters GetNavigatedAwareParameters()
        {
            var parameters = new NavigationParameters();
            parameters.Add(ParamKey.OrderPlacementType.ToString(), _orderPlacementType);
            parameters.Add(ParamKey.Model.ToString(), Model);
            return parameters;
        }

        /// <summary>
        /// Clears the rows and the scan state, then returns the task that stops EPC scanning.
        /// </summary>
        protected Task ResetAsync()
        {
            ClearScannedInfo();
            IsScanStarted = false;
            return _readerInventoryService.StopScanEpcs();
        }

        /// <summary>
        /// The counters and percentages have no setters, so the view only updates after these
        /// notifications; call this after any change to Products or to a row's counts.
        /// </summary>
        protected virtual void RaisePropertyChangedByProducts()
        {
            RaisePropertyChanged(nameof(IsSelectedProductsVisible));
            RaisePropertyChanged(nameof(ProductItemsCount));
            RaisePropertyChanged(nameof(OriginVerifiedCount));
            RaisePropertyChanged(nameof(DestinationVerifiedCount));
            RaisePropertyChanged(nameof(OriginVerifiedCountPercent));
            RaisePropertyChanged(nameof(DestinationVerifiedCountPercent));
            RaisePropertyChanged(nameof(IsDestinationVerifiedCountVisible));
            RaisePropertyChanged(nameof(IsOriginVerifiedCountVisible));
            RaisePropertyChanged(nameof(IsChangeAddingProductsModeAvailable));
        }

        /// <summary>
        /// Removes the row and its base product entry, waits 0.2 s, then appends a row built from a
        /// clone of the order item with the same Id. If the clone is not an OrderProductItemModel,
        /// the passed item is used instead.
        /// </summary>
        protected async Task ResetProductToOriginalAsync(ProductOrdersViewModel model, OrderProductItemModel orderProductItemModel)
        {
            RemoveProduct(model.Model.Key);

            RemoveItemFromProducts(model);

            await Task.Delay(TimeSpan.FromSeconds(0.2));

            var modelItem = Model.OrderItems.FirstOrDefault(x => x.Id == model.Model.Id);

            AddItemToProducts(new ProductOrdersViewModel(modelItem.Clone() as OrderProductItemModel ?? orderProductItemModel, _orderPlacementType, Model.Order.Type));
        }

        /// <summary>
        /// Empties the rows and the base tag and product state, sets the mode back to Init and
        /// refreshes the displayed tag count.
        /// </summary>
        private void ClearScannedInfo()
        {
            ClearProducts();
            ClearScannedTagsAndProducts();
            IsScanStarted = false;
            CurrentMode = ScanningMode.Init;
            UpdateDisplayTagsCount();
            RaisePropertyChanged(nameof(IsSelectedProductsVisible));
            RaisePropertyChanged(nameof(IsChangeAddingProductsModeAvailable));
        }

        /// <summary>
        /// Clears only after the user confirms the question pop-up.
        /// </summary>
        private Task ClearCommandAsync()
        {
            return _navigationService.ShowWarningPopUpAsync($"{_translationService.Translate(TranslationConstants.csAllAddeddItemsWillBeCleared)}{Environment.NewLine}{Environment.NewLine}{_translationService.Translate(TranslationConstants.csContinue)}?",
                yesCommand: new DelegateCommand(ClearScannedInfo),
                popUpType: WarningPopUpType.Question,
                preTitle: $"{GetOrderTitle()}");
        }

        /// <summary>
        /// Replaces the order items with the row models in list order and marks each item as
        /// origin-verified for its full quantity. For example, quantities 2 and 3 give
        /// OriginVerified 2 and 3 and an order total of 5. Navigation calls
        /// base.OnBackCommandAsync, because this class's own override would prompt while rows
        /// exist.
        /// </summary>
        protected virtual Task SaveCommandAsync()
        {
            Model.OrderItems = Products.Select(x => x.Model).ToList();

            Model.OrderItems.ForEach(x => x.OriginVerified = x.Quantity);

            Model.Order.OriginVerified = Model.OrderItems.Sum(x => x.OriginVerified.GetValueOrDefault());

            return base.OnBackCommandAsync();
        }

        protected virtual void AddItemToProducts(ProductOrdersViewModel model)
        {
            Products.Add(model);
        }

        /// <summary>
        /// Always inserts at position 0 and records the row as ScrollToProduct.
        /// </summary>
        protected virtual void InsertItemToProducts(int index, ProductOrdersViewModel model)
        {
            Products.Insert(0, model);
            ScrollToProduct = model;
        }

        protected virtual void RemoveItemFromProducts(ProductOrdersViewModel model)
        {
            Products.Remove(model);
        }

        protected virtual void ClearProducts()
        {
            Products.Clear();
        }

        /// <summary>
        /// Gives the order label and name followed by a line break, used as the pre-title of
        /// confirmation pop-ups; it reads Model.Order, so Model must be set.
        /// </summary>
        protected string GetOrderTitle()
        {
            return $"{_translationService.Translate(TranslationConstants.csOrder)}: {Model.Order.Name}{Environment.NewLine}";
        }

        /// <summary>
        /// Shows static help about reader sessions and transmit power.
        /// </summary>
        private Task OpenReaderInfoCommandAsync()
        {
            return _navigationService.ShowInfoPopUpAsync(_translationService.Translate(TranslationConstants.csSessions),
                new List<string>
                {
                    _translationService.Translate(TranslationConstants.csInSession0TagPersistenceIsIndefinite),
                    _translationService.Translate(TranslationConstants.csInSession1TagPersistenceIsBetween500msAnd5s),
                    _translationService.Translate(TranslationConstants.csInSession2TagPersistenceIsIndefiniteAndAtLeast2s),
                    _translationService.Translate(TranslationConstants.csInSession3TagPersistenceIsIndefiniteAndAtLeast2s)
                },
                _translationService.Translate(TranslationConstants.csPower),
                new List<string>
                {
                    _translationService.Translate(TranslationConstants.csUseTheLowestPowerToScanNearestTagsOnly)
                });
        }

        /// <summary>
        /// Shows static help about the verification steps and what the back button clears.
        /// </summary>
        private Task OpenInfoCommandAsync()
        {
            return _navigationService.ShowInfoPopUpAsync(_translationService.Translate(TranslationConstants.csVerification),
                new List<string>
                {
                    _translationService.Translate(TranslationConstants.csIsolateTagsYouWantToScanAndPullTheTriggerOrTapTheScanButton),
                    _translationService.Translate(TranslationConstants.csAttentionTheReaderIgnoresTagsNotIncludedInTheOrder),
                    _translationService.Translate(TranslationConstants.csVerifiedItemsAreColoredInLightGreen),
                    _translationService.Translate(TranslationConstants.csIfYouFinishVerificationVerifiedTagsWillBeSaved),
                    _translationService.Translate(TranslationConstants.csWhenAllItemsAreVerifiedYouCanMarkTheOrderAsShippingQCOrShipped)
                },
                _translationService.Translate(TranslationConstants.csInterruptVerification),
                new List<string>
                {
                    _translationService.Translate(TranslationConstants.csIfYouTapBackButtonAllProgressWillBeClearedAndYouCanStartANewScan)
                });
        }

        /// <summary>
        /// Marks the row as selected and asks for confirmation. On yes, it removes the row, its
        /// base product entry and each of its tags from the base registry, then refreshes the
        /// counters.
        /// </summary>
        private Task DeleteProductCommandAsync(ProductOrdersViewModel model)
        {
            model.RaiseSelectedEvent();

            return _navigationService.ShowWarningPopUpAsync(_translationService.Translate(TranslationConstants.csWouldYouLikeToDeleteThisProductFromTheOrder),
                 model.Title,
                 yesCommand: new DelegateCommand(() =>
                 {
                     RemoveItemFromProducts(model);
                     RemoveProduct(model.Model.Key);
                     model.Model.Tags.ForEach(x => RemoveTagFromProduct(model.Model.Key, x.Tag));
                     RaisePropertyChangedByProducts();
                 }),
                 popUpType: WarningPopUpType.Question,
                 preTitle: $"{GetOrderTitle()}");
        }

        /// <summary>
        /// On confirmation, all tags of the excess row become origin-verified. The row is then
        /// replaced, after a 0.4 s pause, by a plain row built from the same model at the end of
        /// the list.
        /// </summary>
        private Task AddExcessedTagsProductCommandAsync(WrongProductViewModel model)
        {
            model.RaiseSelectedEvent();

            return _navigationService.ShowWarningPopUpAsync(_translationService.Translate(TranslationConstants.csWouldYouLikeToAddExcessedTagsToTheOrder),
                    model.Title,
                    yesCommand: new AsyncCommand(async () =>
                    {
                        model.MarkAllTagsAsOriginVerified();

                        RemoveItemFromProducts(model);

                        await Task.Delay(TimeSpan.FromSeconds(0.4));

                        AddItemToProducts(new ProductOrdersViewModel(model.Model, _orderPlacementType, Model.Order.Type));

                        RaisePropertyChangedByProducts();
                    }),
                    popUpType: WarningPopUpType.Question);
        }

        /// <summary>
        /// Toggles between adding and removing products by scanning; ProcessReadedTagsAsyncVirtual
        /// reads the flag for each tag.
        /// </summary>
        private void OnChangeModeCommand()
        {
            IsRemoveByScanningMode = !IsRemoveByScanningMode;
        }
    }
}
