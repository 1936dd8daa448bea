/*
 * Drives order product verification by tag scanning, for both shipping and receiving placement. On
 * navigation the order model is cloned and product rows are built from the clone. Scanned tags are
 * matched against the clone's items by product and serial number, and each tag is marked
 * origin-verified on shipping or destination-verified on receiving, with a per-item counter raised
 * once per tag. Rows that are not completely verified, or are wrong-product rows, are mirrored
 * into WrongProducts through the overridden add, insert, remove and clear hooks. Saving copies the
 * row models back into Model and either saves the shipping verification, or on receiving compares
 * summed destination counts to decide whether to leave, complete the order, or mark it as passed
 * receiving QC.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Prism.Navigation;
using JaltaLio.Common;
using JaltaLio.Common.Helpers;
using JaltaLio.Constant.Enums.Orders;
using JaltaLio.Mobile.Application.BusinessLogic.Extensions.Orders;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Contracts.Services.Orders;
using JaltaLio.Mobile.Application.Contracts.Services.Products;
using JaltaLio.Mobile.Application.Core;
using JaltaLio.Mobile.Application.Core.Constants;
using JaltaLio.Mobile.Application.Core.Enums;
using JaltaLio.Mobile.Application.Core.Enums.Orders;
using JaltaLio.Mobile.Application.Core.Extensions;
using JaltaLio.Mobile.Application.Core.Models.Orders;
using JaltaLio.Mobile.Application.Core.Models.Products;
using JaltaLio.Mobile.Presentation.ViewModels.Products;
using JaltaLio.Mobile.Reader.Interfaces;

namespace JaltaLio.Mobile.Device.ViewModels.Orders.Common
{
    /// <summary>
    /// Extends the scanning page so that scanned tags are checked against an existing order instead
    /// of building a new item list; most tag-matching methods read _orderModelCloned, so they
    /// depend on OnInitializedByNavigatingTo having run first.
    /// </summary>
    public class OrdersVerifyProductPageViewModel : OrdersScanProductsPageViewModel
    {
        #region Fields
        /// <summary>
        /// Set once during initialization from the clone's GetQuantity and used as the denominator
        /// of VerifiedTags through GetTotalQuantityVirtual; rows inserted later by scanning do not
        /// change it.
        /// </summary>
        int _totalQuantity;

        /// <summary>
        /// Reference copy used to match scanned tags and to reset rows in
        /// ClearVerificationCommandAsync; GetProductByParsedTagsGroupVirtual writes the tag values
        /// and verification flags into its items.
        /// </summary>
        protected OrderDetailModel _orderModelCloned;
        #endregion

        #region Properties
        /// <summary>
        /// Filtered list of Products holding rows that are not completely verified or are
        /// WrongProductViewModel; the collection overrides below keep it in step, and
        /// ShowHideNotCompletedProductsCommandAsync rebuilds it with the same filter.
        /// </summary>
        public ObservableCollection<ProductOrdersViewModel> WrongProducts { get; set; } = new ObservableCollection<ProductOrdersViewModel>();
        #endregion

        public OrdersVerifyProductPageViewModel(
            IViewModelBaseFacade viewModelFacade,
            IReaderEpcReadingService readerInventoryService,
            IVendorProductService vendorProductService,
            TagParser tagParser,
            IOrdersService ordersService,
            INotificationsService notificationsService,
            ITagValidationService tagValidationService,
            ITagReaderManager tagReaderManager)
            : base(
                viewModelFacade,
                readerInventoryService,
                vendorProductService,
                tagParser,
                ordersService,
                notificationsService,
                tagValidationService,
                tagReaderManager)
        {
            // Routed through a virtual method so a derived page can change how the tag popup
            // opens.
            OpenProductDetailPopupCommand = new AsyncCommand<ProductOrdersViewModel>(OpenProductDetailPopupCommandAsyncVirtual);
            ClearVerificationCommand = new AsyncCommand<ProductOrdersViewModel>(ClearVerificationCommandAsync);
            ShowHideNonCompletedProductsCommand = new AsyncCommand(ShowHideNotCompletedProductsCommandAsync);
        }

        #region Commands

        public ICommand OpenProductDetailPopupCommand { get; }
        public ICommand ClearVerificationCommand { get; }
        public ICommand ShowHideNonCompletedProductsCommand { get; }
        #endregion

        #region Properties
        /// <summary>
        /// Example: rows with verified quantities 2, 0 and 1 and a total of 5 give "&lt;translated
        /// label&gt;: 3 / 5".
        /// </summary>
        public string VerifiedTags =>
            $"{_translationService.Translate(TranslationConstants.csVerified)}: {Products.Sum(x => x.VerifiedQuantity)} / {GetTotalQuantityVirtual()}";

        /// <summary>
        /// True when at least one wrong-product row exists in Products.
        /// </summary>
        public bool IsForRemoveTagsAvailable => Products.OfType<WrongProductViewModel>().Any();

        /// <summary>
        /// True when any row still has IsCompletelyVerified false; RaisePropertyChangedByProducts
        /// uses it to hide the filtered list once nothing is left to show.
        /// </summary>
        public bool IsNotCompletedProductsAvailable => Products.Any(x => !x.IsCompletelyVerified);

        bool _isNotCompletedProductsVisible;
        public bool IsNotCompletedProductsVisible
        {
            get => _isNotCompletedProductsVisible;
            set => SetProperty(ref _isNotCompletedProductsVisible, value);
        }

        /// <summary>
        /// Example: two wrong-product rows with 2 and 1 excess tags give 3; while this is above
        /// zero, shipping save stops with a notification.
        /// </summary>
        public int ForRemoveTagsCount => Products.OfType<WrongProductViewModel>().Sum(x => x.ExcessedTagsQuantity);
        #endregion

        protected override void OnInitializedByNavigatingTo(INavigationParameters parameters)
        {
            // The base call runs first because Model, which is cloned on the next line, is read
            // right after it.
            base.OnInitializedByNavigatingTo(parameters);

            _orderModelCloned = (OrderDetailModel)Model.Clone();

            // Each row wraps an item of the clone, not of Model, so scanning and clearing work
            // against the clone until save copies the row models back.
            var products = _orderModelCloned
                .OrderItems
                .Select(x => new ProductOrdersViewModel(x, _orderPlacementType, Model.Order.Type))
                .ToList();

            // Rows are added one by one through AddItemToProducts so that WrongProducts is filled
            // at the same time.
            foreach (var item in products)
            {
                AddItemToProducts(item);
            }

            _totalQuantity = _orderModelCloned.GetQuantity();

            // Raised after all rows exist so the counter and the product-derived flags show the
            // initial state once.
            RaisePropertyChanged(nameof(VerifiedTags));
            RaisePropertyChangedByProducts();
        }

        /// <summary>
        /// Once scanning has started, asks the user to confirm discarding changes; only the yes
        /// command resets and navigates back, and the no command is null, so declining just closes
        /// the popup. Navigation is done here and false is returned in both branches.
        /// </summary>
        protected override async Task<bool> OnBackCommandAsync(bool needPopNavigation = true)
        {
            if (IsScanStarted)
            {
                ICommand yesCommand = new AsyncCommand(async () =>
                {
                    await ResetAsync();

                    await _navigationService.GoBackAsync();
                });

                await _navigationService.ShowWarningPopUpAsync(
                    _translationService.Translate(TranslationConstants.csWouldYouLikeToUndoAllChanges),
                    _translationService.Translate(TranslationConstants.csInterruptVerification),
                    string.Empty,
                    string.Empty,

                    GetOrderTitle(),
                    yesCommand: yesCommand,
                    noCommand: null,
                    popUpType: WarningPopUpType.Question,
                    buttonsOrientation: WarningPopUpButtonsOrientation.Vertical);
            }
            else
            {
                await _navigationService.GoBackAsync();
            }

            return false;
        }

        /// <summary>
        /// Inserts a row at the top for a newly scanned product, but only if the product belongs to
        /// the order; otherwise nothing is inserted, though the counter is still refreshed.
        /// </summary>
        protected override void AddProcessedProductByTagVirtual(ProductByTagViewModel product)
        {
            var productFromModel = _orderModelCloned.OrderItems.FirstOrDefault(x => x.ProductId == product.Product.Id);
            if (productFromModel is not null)
            {
                // A shipping item with no tag list takes any tag of the product, so the row is
                // built from the scanned product and the ordered quantity rather than from the
                // order item.
                if (_orderPlacementType == OrderPlacementType.Shipping &&
                    productFromModel.Tags.Empty())
                {
                    InsertItemToProducts(0,
                        new ProductOrdersViewModel(product, _orderPlacementType, productFromModel.Quantity, Model.Order.Type, true));
                }
                else
                {
                    InsertItemToProducts(0, new ProductOrdersViewModel(productFromModel, _orderPlacementType, Model.Order.Type));
                }
            }

            RaisePropertyChanged(nameof(VerifiedTags));
        }

        /// <summary>
        /// Refreshes a row that already exists for a scanned product. On shipping the item is
        /// looked up in Model, not in the clone, and falls back to the row's own model; on
        /// receiving the row is just rebuilt from its own model.
        /// </summary>
        protected override async Task UpdateProcessedProductByTagVirtualAsync(ProductOrdersViewModel existedProduct, ProductByTagViewModel product)
        {
            if (_orderPlacementType == OrderPlacementType.Shipping)
            {
                var productFromModel =
                    Model.OrderItems.FirstOrDefault(x => x.ProductId == product.Product.Id) ?? existedProduct.Model;

                if (productFromModel is not null)
                {
                    // For a new order, the row's existing non-empty tags are merged into the scan,
                    // and the quantity is the larger of tag count and ordered quantity; for
                    // example 7 tags against 5 ordered gives 7, and 3 tags against 5 gives 5.
                    if (_orderModelCloned.Order.IsNewOrder())
                    {
                        product.AddTags(existedProduct.Model.Tags.Where(x => !string.IsNullOrEmpty(x.Tag)).Select(x => x.Tag).ToList());

                        var quantity = product.Tags.Count > productFromModel.Quantity
                            ? product.Tags.Count
                            : productFromModel.Quantity;
                        existedProduct.UpdateModel(product, _orderPlacementType, quantity,true);
                    }
                    else
                    {
                        await UpdateOrAddProcessedProductByTagAsync(existedProduct, product);
                    }
                }
            }
            else
            {
                existedProduct.UpdateModel(existedProduct.Model, _orderPlacementType);
            }

            RaisePropertyChanged(nameof(VerifiedTags));
        }

        /// <summary>
        /// For each scanned tag: parse it, correct it with the vendor id, then match it to the
        /// row's tags by serial number or full value. Unmatched tags are added to the row. A
        /// matched tag gets the scanned value and, on shipping, is counted as origin-verified only
        /// the first time, so repeat scans do not inflate the row's OriginVerified.
        /// </summary>
        protected async Task UpdateOrAddProcessedProductByTagAsync(ProductOrdersViewModel existedProduct, ProductByTagViewModel product)
        {
            foreach (var productTag in product.Tags)
            {
                var tag = TagHelper.FixWrongTag(_userContext.Vendor.Id, _tagParser.Parse(productTag), out _);
                var tagModel = existedProduct.Model.Tags.FirstOrDefault(x => x.TagSerialNumber == tag.SerialNumber || x.Tag == tag.Value);

                if (tagModel is null)
                {
                    await AddTagsToExistedProductVirtualAsync(product, tag);
                }
                else
                {
                    tagModel.Tag = tag.Value;

                    if (_orderPlacementType == OrderPlacementType.Shipping && !tagModel.OriginVerified)
                    {
                        tagModel.OriginVerified = true;
                        // A null counter counts as zero, so the first verified tag sets it to 1.
                        existedProduct.Model.OriginVerified = (existedProduct.Model.OriginVerified ?? 0) + 1;
                        existedProduct.UpdateModel(existedProduct.Model, _orderPlacementType);
                    }
                }
            }
        }

        /// <summary>
        /// Finds the row by product id and adds the tag, converted with flags for whether the
        /// placement is shipping or receiving.
        /// </summary>
        protected virtual Task AddTagsToExistedProductVirtualAsync(ProductByTagViewModel product, Tag tag)
        {
            var existedProduct = Products.FirstOrDefault(x => x.Model.ProductId == product.Product.Id);
            var model = tag.ToModel(_orderPlacementType == OrderPlacementType.Shipping, _orderPlacementType == OrderPlacementType.Receiving);
            existedProduct.AddTag(model);

            return Task.CompletedTask;
        }

        /// <summary>
        /// Maps a parsed tag to its product, or returns null. The tag is put into unrecognizedTags
        /// when its key matches no known product, when the product is not in the order, or when its
        /// serial number is not among the order item's tags. A shipping item without tags accepts
        /// any tag of the product until its row is completely verified; after that, null is
        /// returned without flagging the tag as unrecognized.
        /// </summary>
        protected override ProductModel GetProductByParsedTagsGroupVirtual(Tag tag, List<Tag> unrecognizedTags)
        {
            var product = _products.FirstOrDefault(p => p.Key == tag.Key);
            if (product is null)
            {
                unrecognizedTags.Add(tag);
                return null;
            }

            var productFromModel = _orderModelCloned.OrderItems.FirstOrDefault(x => x.ProductId == product.Id);
            if (productFromModel is null)
            {
                unrecognizedTags.Add(tag);
                return null;
            }

            var existedProduct = Products.FirstOrDefault(x => x.Model.ProductId == product.Id);

            if (_orderPlacementType == OrderPlacementType.Shipping &&
                productFromModel.Tags.Empty())
            {
                if (existedProduct is not null && existedProduct.IsCompletelyVerified)
                {
                    return null;
                }
                else
                {
                    return product;
                }
            }

            var orderTag = productFromModel
                .Tags
                .FirstOrDefault(x => x.TagSerialNumber == tag.SerialNumber);

            if (orderTag is null)
            {
                unrecognizedTags.Add(tag);

                return null;
            }

            // Stores the full scanned value on the order tag, so later lookups by value and the
            // tag popup can use it.
            orderTag.Tag = tag.Value;

            // Each flag is checked before it is set, so scanning the same serial twice raises the
            // item's verified counter only once; for example, two reads of one tag on receiving
            // move DestinationVerified from 0 to 1, not 2.
            if (_orderPlacementType == OrderPlacementType.Shipping &&
                !orderTag.OriginVerified)
            {
                orderTag.OriginVerified = true;
                productFromModel.OriginVerified = (productFromModel.OriginVerified ?? 0) + 1;
            }
            else if (_orderPlacementType == OrderPlacementType.Receiving &&
                     !orderTag.DestinationVerified)
            {
                orderTag.DestinationVerified = true;
                productFromModel.DestinationVerified = (productFromModel.DestinationVerified ?? 0) + 1;
            }

            return product;
        }


        /// <summary>
        /// Answers no for every row, so removing a tag on this page never lowers a product's
        /// quantity.
        /// </summary>
        protected override bool IsCanReduceQuantityForRemovedProductByTag(ProductOrdersViewModel existedProduct)
        {
            return false;
        }

        protected virtual int GetTotalQuantityVirtual()
        {
            return _totalQuantity;
        }

        /// <summary>
        /// Target count for receiving: when the summed destination counts equal this value, the
        /// order is completed.
        /// </summary>
        protected virtual int GetOriginVerifiedValueVirtual()
        {
            return Model.Order.OriginVerified;
        }

        /// <summary>
        /// Dispatches by placement type. Any exception, including the OperationCanceledException
        /// thrown by the server-call helpers, is logged and shown in an error popup, and IsBusy is
        /// cleared in finally.
        /// </summary>
        protected override async Task SaveCommandAsync()
        {
            IsBusy = true;

            try
            {
                if (_orderPlacementType == OrderPlacementType.Shipping)
                {
                    await VerifyOrderOnShippingAsync();
                }
                else
                {
                    await VerifyOrderOnReceivingAsync();
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, LoggingMessages.Error.csErrorOccuredDuringOperation, nameof(SaveCommandAsync));

                await _navigationService.ShowErrorPopUpAsync(LoggingMessages.Error.csErrorOccuredDuring +
                    " saving order." + Environment.NewLine + Environment.NewLine + ex.Message);
            }
            finally
            {
                IsBusy = false;
            }
        }

        protected virtual Task OpenProductDetailPopupCommandAsyncVirtual(ProductOrdersViewModel model)
        {
            return OpenProductDetailPopupCommandAsync(model);
        }

        /// <summary>
        /// When any tag has an empty value, the tags are first loaded from the order service. If
        /// that fails, the error is logged and shown, and the popup still opens. Excess tags are
        /// passed only for wrong-product rows; for other rows the argument is null.
        /// </summary>
        protected async Task OpenProductDetailPopupCommandAsync(ProductOrdersViewModel model)
        {
            if (model.Model.Tags.Any(x => string.IsNullOrEmpty(x.Tag)))
            {
                IsBusy = true;

                try
                {
                    await _orderService.GetOrderItemTagsForModel(model.Model);
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, LoggingMessages.Error.csErrorOccuredDuringOperation, nameof(OpenProductDetailPopupCommandAsyncVirtual));

                    await _navigationService.ShowErrorPopUpAsync(LoggingMessages.Error.csErrorOccuredDuring + " GetOrderItemTags" +
                        Environment.NewLine + Environment.NewLine + ex.Message);
                }
                finally
                {
                    IsBusy = false;
                }
            }

            await _navigationService.ShowOrderTagsPopUpAsync(model.Model, _orderPlacementType, Model.Order.Type, Model.Order.Status, (model as WrongProductViewModel)?.ExcessedTags);
        }

        /// <summary>
        /// Clears the filtered-list visibility flag once no incomplete rows remain, so the page
        /// does not stay in a filtered mode with nothing left to show.
        /// </summary>
        protected override void RaisePropertyChangedByProducts()
        {
            base.RaisePropertyChangedByProducts();

            RaisePropertyChanged(nameof(ForRemoveTagsCount));

            if (!IsNotCompletedProductsAvailable)
            {
                IsNotCompletedProductsVisible = false;
            }

            RaisePropertyChanged(nameof(IsForRemoveTagsAvailable));
            RaisePropertyChanged(nameof(IsNotCompletedProductsAvailable));
        }

        /// <summary>
        /// Applies the WrongProducts filter to each row added during initialization.
        /// </summary>
        protected override void AddItemToProducts(ProductOrdersViewModel model)
        {
            base.AddItemToProducts(model);

            if (!model.IsCompletelyVerified || model is WrongProductViewModel)
            {
                WrongProducts.Add(model);
            }
        }

        /// <summary>
        /// Rows land in WrongProducts at index 0 whatever index Products uses, so the newest
        /// scanned problem row is listed first and is also set as the scroll target.
        /// </summary>
        protected override void InsertItemToProducts(int index, ProductOrdersViewModel model)
        {
            base.InsertItemToProducts(index, model);

            if (!model.IsCompletelyVerified || model is WrongProductViewModel)
            {
                WrongProducts.Insert(0, model);
                ScrollToProduct = model;
            }
        }

        /// <summary>
        /// Keeps WrongProducts in step when a row is removed; removing a row that is not in
        /// WrongProducts leaves it unchanged.
        /// </summary>
        protected override void RemoveItemFromProducts(ProductOrdersViewModel model)
        {
            base.RemoveItemFromProducts(model);

            WrongProducts.Remove(model);
        }

        protected override void ClearProducts()
        {
            base.ClearProducts();

            WrongProducts.Clear();
        }

        /// <summary>
        /// Resets the scanning state before leaving for the transfer orders list.
        /// </summary>
        protected async Task NavigateToOrdersListAsync()
        {
            await ResetAsync();
            await _navigationService.ToTransferOrdersListPageAsync(GetNavigatedAwareParameters());
        }

        /// <summary>
        /// Shipping save: refused while excess tags remain. Otherwise the row models become Model's
        /// items, and the order's OriginVerified is their sum; for example 3, null and 2 give 5.
        /// Only orders that are not new are saved through the save command, then the page goes back
        /// with parameters.
        /// </summary>
        async Task VerifyOrderOnShippingAsync()
        {
            if (ForRemoveTagsCount > 0)
            {
                _notificationsService.ShowNotificationToRemoveExcessedtags();
                return;
            }

            Model.OrderItems = Products.Select(x => x.Model).ToList();
            Model.Order.OriginVerified = Model.OrderItems.Sum(x => x.OriginVerified ?? 0);

            if (!Model.Order.IsNewOrder())
            {
                await ((IAsyncCommand)_saveOrderCommand).ExecuteAsync();
            }

            await _navigationService.GoBackAsync(GetNavigatedAwareParameters());
        }

        /// <summary>
        /// Receiving save, in three cases. If the rows' destination total is no higher than the
        /// stored order value (for example 4 against 4), nothing new was verified, so the page
        /// resets and goes back. If it equals the origin-verified value (for example 10 against
        /// 10), the order is saved as ReceivingQC and then Completed before the popup opens.
        /// Otherwise the user is asked to finish partially.
        /// </summary>
        async Task VerifyOrderOnReceivingAsync()
        {
            var totalQuantityVerifiedOnReceiving =
                    Products
                        .Select(x => x.Model)
                        .ToList()
                        .Sum(x => x.DestinationVerified ?? 0);

            if (totalQuantityVerifiedOnReceiving <= Model.Order.DestinationVerified)
            {
                await ResetAsync();

                await _navigationService.GoBackAsync();
            }
            else if (GetOriginVerifiedValueVirtual() == totalQuantityVerifiedOnReceiving)
            {
                // These calls are not wrapped here; a failure reaches the catch in
                // SaveCommandAsync, and the completion popup is then not shown.
                await SaveAndVerifyOrderOnReceivingQCAsync();
                await SaveOrderAsCompletedAsync();

                ICommand okCommand = new AsyncCommand(async () =>
                {
                    await NavigateToOrdersListAsync();
                    _notificationsService.ShowNotificationOrderPassedReceivingQC(Model.Order.Name);
                    _notificationsService.ShowNotificationOrderMarkedCompleted(Model.Order.Name);
                });

                await _navigationService.ShowWarningPopUpAsync(
                    string.Format(_translationService.Translate(TranslationConstants.csOrderMarkedAsCompleted), Model.Order.Name),
                    _translationService.Translate(TranslationConstants.csAllItemsAreSuccessfullyVerified),
                    yesCommand: okCommand);
            }
            else
            {
                // The yes action runs after SaveCommandAsync has already returned, so it needs its
                // own busy flag and error handling.
                ICommand yesCommand = new AsyncCommand(async () =>
                {
                    IsBusy = true;
                    try
                    {
                        await SaveAndVerifyOrderOnReceivingQCAsync();
                        await ShowOrderMarkedPassedReceivingQCNotificationAndNavigateToOrdersListAsync();
                    }
                    catch (Exception ex)
                    {
                        _logger.LogError(ex, LoggingMessages.Error.csErrorOccuredDuringOperation, nameof(SaveCommandAsync));

                        await _navigationService.ShowErrorPopUpAsync(LoggingMessages.Error.csErrorOccuredDuring +
                            " saving order." + Environment.NewLine + Environment.NewLine + ex.Message);
                    }
                    finally
                    {
                        IsBusy = false;
                    }
                });

                await _navigationService.ShowWarningPopUpAsync(
                    Environment.NewLine +
                    _translationService.Translate(TranslationConstants.csWouldYouLikeToFinishVerification) +
                    Environment.NewLine +
                    _translationService.Translate(TranslationConstants.csThisOrderWillBeMarkedAsPassedReceivingQC),
                    _translationService.Translate(TranslationConstants.csThisOrderHasUnverifiedItems),
                    $"({_translationService.Translate(TranslationConstants.csYouWillBeAbleToResumeVerificationLater)})",
                    string.Empty,

                    yesCommand: yesCommand,
                    noCommand: null,
                    popUpType: WarningPopUpType.Question,
                    buttonsOrientation: WarningPopUpButtonsOrientation.Vertical);
            }
        }


        /// <summary>
        /// Copies the row models into Model, sets the order's DestinationVerified to their sum and
        /// its status to ReceivingQC, then sends it to the server. A null result or a result
        /// without an Order throws, which stops the calling sequence.
        /// </summary>
        async Task SaveAndVerifyOrderOnReceivingQCAsync()
        {
            Model.OrderItems = Products.Select(x => x.Model).ToList();
            Model.Order.DestinationVerified = Model.OrderItems.Sum(x => x.DestinationVerified ?? 0);
            Model.Order.Status = OrderStatus.ReceivingQC;

            var result = await _orderService.VerifyOnReceiving(Model);
            if (result?.Order is null)
            {
                throw new OperationCanceledException(string.Format(LoggingMessages.Error.csErrorDuringCallToServer, nameof(VerifyOrderOnReceivingAsync)) ?? "");
            }
        }

        async Task ShowOrderMarkedPassedReceivingQCNotificationAndNavigateToOrdersListAsync()
        {
            await NavigateToOrdersListAsync();
            _notificationsService.ShowNotificationOrderIsMarkedReceivingQC(Model.Order.Name);
        }

        /// <summary>
        /// The local status is set before the server call, and a false reply throws so that callers
        /// do not go on as if the order were completed.
        /// </summary>
        async Task SaveOrderAsCompletedAsync()
        {
            Model.Order.Status = OrderStatus.Completed;

            var result = await _orderService.ChangeOrderStatus(Model.Order.Id, OrderStatus.Completed);
            if (!result)
            {
                throw new OperationCanceledException(string.Format(LoggingMessages.Error.csErrorDuringCallToServer, nameof(_orderService.ChangeOrderStatus)) ?? "");
            }
        }

        /// <summary>
        /// Highlights the row and asks for confirmation. On yes: a row whose Id is not in the clone
        /// was created by scanning and is removed; an excess-tags row is reset to the original
        /// item; any other row has its tags removed one by one and is given a clone of the matching
        /// item from Model.
        /// </summary>
        Task ClearVerificationCommandAsync(ProductOrdersViewModel model)
        {
            ICommand okCommand = new AsyncCommand(async () =>
            {
                var productFromModel = _orderModelCloned.OrderItems.FirstOrDefault(x => x.Id == model.Model.Id);
                if (productFromModel is null)
                {
                    RemoveItemFromProducts(model);
                }
                else
                {
                    if (model is ExcessedTagsWrongProductViewModel)
                    {
                        await ResetProductToOriginalAsync(model, productFromModel);
                    }
                    else
                    {
                        // Loops over a snapshot, so removing tags does not change the list being
                        // enumerated.
                        foreach (var tag in model.Model.Tags.ToList())
                        {
                            RemoveTagFromProduct(model.Model.Key, tag.Tag);
                            model.RemoveTag(tag.Tag, false);
                        }

                        var modelFromOrder = Model.OrderItems.FirstOrDefault(x => x.Id == model.Model.Id);
                        model.UpdateModel((OrderProductItemModel)modelFromOrder.Clone(), _orderPlacementType);
                    }
                }

                RaisePropertyChanged(nameof(VerifiedTags));
                RaisePropertyChangedByProducts();
            });

            model.RaiseSelectedEvent();

            return _navigationService.ShowWarningPopUpAsync(
                _translationService.Translate(TranslationConstants.csWouldYouLikeToClearTheVerificationProgressForThisProduct) ?? "",
                model.Title,
                string.Empty,
                string.Empty,

                GetOrderTitle(),
                yesCommand: okCommand,
                noCommand: null,
                popUpType: WarningPopUpType.Question,
                buttonsOrientation: WarningPopUpButtonsOrientation.Vertical);
        }

        /// <summary>
        /// Toggles the filtered view. Hiding clears the list. Showing clears it, waits 0.2 s,
        /// refills it from Products with the same filter the add and insert hooks use, waits again,
        /// and only then sets the flag, with IsBusy held for the whole refill.
        /// </summary>
        async Task ShowHideNotCompletedProductsCommandAsync()
        {
            if (IsNotCompletedProductsVisible)
            {
                IsNotCompletedProductsVisible = false;
                WrongProducts.Clear();
            }
            else
            {
                IsBusy = true;

                WrongProducts.Clear();

                await Task.Delay(TimeSpan.FromSeconds(0.2));

                Products
                    .Where(x => !x.IsCompletelyVerified || x is WrongProductViewModel)
                    .ForEach(x => WrongProducts.Add(x));

                await Task.Delay(TimeSpan.FromSeconds(0.2));

                IsBusy = false;

                IsNotCompletedProductsVisible = true;
            }
        }
    }
}
