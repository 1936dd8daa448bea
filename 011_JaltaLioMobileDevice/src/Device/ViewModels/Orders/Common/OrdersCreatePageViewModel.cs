/*
 * Runs the order page: it takes an OrderDetailModel from the navigation parameters, shows its
 * fields as bindable properties, and writes edits to name, comments, status, origin and
 * destination straight back into that same model. InitializeAsync sets up labels, the status list
 * and the destination picker. OnNavigatedTo rebuilds the Products list and the verify and scan
 * flags from Model.OrderItems. Child pages get the same Model object and a refresh command through
 * GetNavigatedAwareParameters, so their changes land in this page's model. Saving checks the name,
 * the destination and the product list, then creates the order through IOrdersService. It then
 * goes through verification popups that can move the order to ShippingQC, Shipped or Completed
 * before navigating back. Many steps are virtual, so subclasses can change the status list, the
 * destination lookup and the save behaviour.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using Prism.Navigation;
using JaltaLio.Constant.Enums;
using JaltaLio.Constant.Enums.Orders;
using JaltaLio.Mobile.Application.BusinessLogic.Extensions.Orders;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Contracts.Services.Orders;
using JaltaLio.Mobile.Application.Core;
using JaltaLio.Mobile.Application.Core.Constants;
using JaltaLio.Mobile.Application.Core.Enums;
using JaltaLio.Mobile.Application.Core.Enums.Orders;
using JaltaLio.Mobile.Application.Core.Extensions;
using JaltaLio.Mobile.Application.Core.Models.Orders;
using JaltaLio.Mobile.Application.Core.Models.Products;
using JaltaLio.Mobile.Device.ViewModels.Base;
using JaltaLio.Mobile.Device.ViewModels.Locations;
using JaltaLio.Mobile.Presentation.Core.Collections;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace JaltaLio.Mobile.Device.ViewModels.Orders.Common
{
    public partial class OrdersCreatePageViewModel : OrdersViewModelBase
    {
        /// <summary>
        /// Used only to dismiss the on-screen keyboard before the products tab opens.
        /// </summary>
        private readonly IKeyboardService _keyboardService;
        /// <summary>
        /// Destination picker. Each accepted selection is copied into _selectedDestinationOrder and
        /// the order by ViewModelLocationSelectionPropertyChanged. SaveOrderAsync reads its
        /// IsAcceptedSelectedLocation.
        /// </summary>
        protected readonly ViewModelLocationSelection DestinationLocationViewModel;

        /// <summary>
        /// Starts true, so the page opens on the info tab; false means the products tab is showing.
        /// </summary>
        private bool _isInfoSelected = true;
        private bool _isOpenedExistedOrder;
        private bool _isOrderNameEditing;
        private bool _isOrderCommentsEditing;
        private bool _isOrderNameValid = true;
        private bool _isStatusReceivingQCAvailable = true;
        private bool _isStatusShippedAvailable = true;
        private bool _isSaveAvailable = true;
        private bool _isCanSelectProducts;
        private bool _isCanSelectProductsByScanning;
        private bool _isStatusEditable;
        private bool _isCanEditProducts = true;
        private bool _isDestinationLocationEditable;
        /// <summary>
        /// Starts true so no missing-destination hint shows. SaveOrderAsync sets it false when no
        /// destination is accepted, and SetDestinationLocationVirtual sets it back to true once one
        /// is chosen.
        /// </summary>
        private bool _isDestinationSelectedLocation = true;
        private bool _isCanVerify;
        private bool _isEditable;
        private bool _isProductsNotSelected;
        private bool _isAnyOrderItemsUnVerified;
        private bool _isNewOrderCreating;

        private object _statusImage;
        private string _orderEditableName;
        protected string _orderComments;
        private string _orderModifiedDate;
        private string _orderModifiedTime;
        private string _orderCreatedDate;
        private string _orderCreatedTime;
        private string _orderDestinationLocationTitle;
        private string _orderOriginLocationTitle;
        private string _saveButtonTitle;
        private string _destinationTitle;
        private string _scanVerifyButtonTitle;
        private string _draftOrShippingStatusByOrderTypeTitle;

        /// <summary>
        /// Set only through SetDestinationLocationVirtual. Null means no destination yet, and
        /// CheckDestinationLocationSelectionAsync then blocks the products tab and the product and
        /// scan pages.
        /// </summary>
        private LocationViewModel _selectedDestinationOrder;
        /// <summary>
        /// Not bound to the view. It is passed to child pages under ParamKey.Command so they can
        /// make this page rebuild its products and save.
        /// </summary>
        private readonly IAsyncCommand _refreshProductsAndSaveOrderCommand;


        /// <summary>
        /// Model stays null until InitializeAsync or OnNavigatedTo receives one, so none of the
        /// commands built here may run before then.
        /// </summary>
        public OrdersCreatePageViewModel(
            IViewModelBaseFacade viewModelLocationBaseFacade,
            IOrdersService ordersService,
            IOrdersContext ordersContext,
            IResourcesProvider resourcesProvider,
            ViewModelLocationSelection viewModelLocationSelection,
            INotificationsService notificationsService,
            IKeyboardService keyboardService
        ) : base(viewModelLocationBaseFacade, ordersService, ordersContext, resourcesProvider, notificationsService)
        {
            _keyboardService = keyboardService;

            DestinationLocationViewModel = viewModelLocationSelection;
            // Every accepted destination flows into the order through this handler, for as long as
            // the page lives.
            DestinationLocationViewModel.PropertyChanged += ViewModelLocationSelectionPropertyChanged;

            // Placeholder label while no destination is chosen;
            // SetDestinationLocationVirtual(null) puts it back.
            OrderDestinationLocationTitle = _translationService.Translate(TranslationConstants.csSelectLocation);

            SelectInfoTabCommand = new DelegateCommand(OnSelectInfoTabCommand);
            SelectProductTabCommand =
                new AsyncCommand(
                    async () =>
                    {
                        _keyboardService.HideKeyboard();

                        // adding slight delay before allowing to check the need for location selection autocheck to be over
                        await Task.Delay(TimeSpan.FromSeconds(0.2));

                        // A Closed order never leaves the info tab, even if a destination is set.
                        if (Model.Order.Status == OrderStatus.Closed)
                        {
                            return;
                        }

                        // Without a destination, a warning popup shows and the info tab stays
                        // selected.
                        if (!await CheckDestinationLocationSelectionAsync())
                        {
                            return;
                        }

                        IsInfoSelected = false;
                    });
            OpenDestinaltionSelectionPopUpCommand = new AsyncCommand(OpenDestinaltionSelectionPopUpCommandAsync);
            OpenSelectProductsPageCommand = new AsyncCommand(OpenSelectProductsPageCommandAsync);
            OpenScanPageCommand = new AsyncCommand(OpenScanPageCommandAsync);
            SaveOrderCommand = new AsyncCommand(SaveOrderCommandAsync);
            StartOrderNameEditingCommand = new DelegateCommand(OnStartOrderNameEditingCommand);
            StopOrderNameEditingCommand = new DelegateCommand(OnStopOrderNameEditingCommand);
            StartOrderCommentsEditingCommand = new DelegateCommand(OnStartOrderCommentsEditingCommand);
            StopOrderCommentsEditingCommand = new DelegateCommand(OnStopOrderCommentsEditingCommand);

            OpenVerifyOrderCommand = new AsyncCommand(OpenVerifyOrderCommandAsync);

            SaveCommand = new AsyncCommand(SaveCommandAsync);
            DeleteSelectedProductCommand = new AsyncCommand<ProductOrdersViewModel>(OnDeleteSelectedProductCommand);
            EditSelectedProductCommand = new AsyncCommand<ProductOrdersViewModel>(OnEditSelectedProductCommand);

            // Rebuilds the product rows and saves only when IsAnyUnSavedChanges is true; see
            // OnRefreshProductsAndSaveOrderCommandAsync.
            _refreshProductsAndSaveOrderCommand = new AsyncCommand(OnRefreshProductsAndSaveOrderCommandAsync);
        }

        /// <summary>
        /// The order being edited, shared by reference with child pages. Property setters write
        /// into Model.Order directly. It is set to null when the user leaves without saving.
        /// </summary>
        protected OrderDetailModel Model { get; private set; }

        /// <summary>
        /// Limit used by CommentsTitle; for example, 30 typed characters leave 70.
        /// </summary>
        public int MaxCommentsLength { get; } = 100;

        /// <summary>
        /// Rows built from Model.OrderItems in UpdateProductsAndBottomButtons. The count, sum and
        /// percentage properties below are computed from it on every read, so call
        /// UpdateProductsByCountProperties after any change to it.
        /// </summary>
        public JaltaLio.Mobile.Presentation.Core.Collections.ObservableRangeCollection<ProductOrdersViewModel> Products { get; set; } = new();

        public ICommand SelectInfoTabCommand { get; }
        public ICommand SelectProductTabCommand { get; }
        public ICommand OpenDestinaltionSelectionPopUpCommand { get; }
        public ICommand OpenSelectProductsPageCommand { get; }
        public ICommand OpenScanPageCommand { get; }
        public ICommand OpenVerifyOrderCommand { get; }
        public ICommand StartOrderNameEditingCommand { get; }
        public ICommand StopOrderNameEditingCommand { get; }
        public ICommand StartOrderCommentsEditingCommand { get; }
        public ICommand StopOrderCommentsEditingCommand { get; }
        public IAsyncCommand SaveCommand { get; }
        public IAsyncCommand<ProductOrdersViewModel> DeleteSelectedProductCommand { get; }
        public IAsyncCommand<ProductOrdersViewModel> EditSelectedProductCommand { get; }

        /// <summary>
        /// Save, validate and verify flow. It is run by SaveCommand, by the refresh command and by
        /// the yes button of the unsaved-changes popup on back.
        /// </summary>
        private IAsyncCommand SaveOrderCommand { get; }

        public bool IsInfoSelected
        {
            get => _isInfoSelected;
            set
            {
                // IsProgressVerificationVisible depends on the selected tab, so it is raised
                // whenever the tab changes.
                SetProperty(ref _isInfoSelected, value, () =>
                {
                    RaisePropertyChanged(nameof(IsProgressVerificationVisible));
                });
            }
        }

        public bool IsOrderNameValid
        {
            get => _isOrderNameValid;
            set => SetProperty(ref _isOrderNameValid, value);
        }

        public string OrderEditableName
        {
            get => _orderEditableName;
            set
            {
                SetProperty(ref _orderEditableName, value,
                    () =>
                    {
                        // The guard skips a write when the model already holds the value. An empty
                        // name is stored as null, so the model never keeps an empty string.
                        if (Model.Order.Name == value) return;

                        Model.Order.Name = string.IsNullOrEmpty(value) ? null : value;
                        // The save button title also raises IsAnyUnSavedChanges, so a name edit
                        // refreshes both.
                        UpdateSaveButtonTitle();
                    });
            }
        }

        public bool IsOpenedExistedOrder
        {
            get => _isOpenedExistedOrder;
            set => SetProperty(ref _isOpenedExistedOrder, value);
        }

        public bool IsOrderNameEditing
        {
            get => _isOrderNameEditing;
            set => SetProperty(ref _isOrderNameEditing, value);
        }

        public bool IsOrderCommentsEditing
        {
            get => _isOrderCommentsEditing;
            set => SetProperty(ref _isOrderCommentsEditing, value);
        }

        public object StatusImage
        {
            get => _statusImage;
            set => SetProperty(ref _statusImage, value);
        }

        public string OrderComments
        {
            get => _orderComments;
            set
            {
                SetProperty(ref _orderComments, value,
                    () =>
                    {
                        // Same rule as the name: no write when unchanged, and empty becomes null.
                        // CommentsTitle is raised because its characters-left count depends on the
                        // text length.
                        if (Model.Order.CustomerNotes == value) return;

                        Model.Order.CustomerNotes = string.IsNullOrEmpty(value) ? null : value;
                        RaisePropertyChanged(nameof(CommentsTitle));

                        UpdateSaveButtonTitle();
                    });
            }
        }

        public string OrderModifiedDate
        {
            get => _orderModifiedDate;
            set => SetProperty(ref _orderModifiedDate, value);
        }

        public string OrderModifiedTime
        {
            get => _orderModifiedTime;
            set => SetProperty(ref _orderModifiedTime, value);
        }

        public string OrderCreatedDate
        {
            get => _orderCreatedDate;
            set => SetProperty(ref _orderCreatedDate, value);
        }

        public string OrderCreatedTime
        {
            get => _orderCreatedTime;
            set => SetProperty(ref _orderCreatedTime, value);
        }

        public string OrderDestinationLocationTitle
        {
            get => _orderDestinationLocationTitle;
            set => SetProperty(ref _orderDestinationLocationTitle, value);
        }

        public string OrderOriginLocationTitle
        {
            get => _orderOriginLocationTitle;
            set => SetProperty(ref _orderOriginLocationTitle, value);
        }

        public string DraftOrShippingStatusByOrderTypeTitle
        {
            get => _draftOrShippingStatusByOrderTypeTitle;
            set => SetProperty(ref _draftOrShippingStatusByOrderTypeTitle, value);
        }

        /// <summary>
        /// Sums quantities, not rows. For example, two products with quantities 3 and 5 give 8,
        /// while ProductsTabTitle shows 2.
        /// </summary>
        public int ProductItemsCount => Products.Sum(x => x.Quantity);
        public int OriginVerifiedCount => Products.Sum(x => x.OriginVerified);
        public int DestinationVerifiedCount => Products.Sum(x => x.DestinationVerified);
        public bool IsOriginVerifiedCountVisible => OriginVerifiedCount > 0;
        public bool IsDestinationVerifiedCountVisible => DestinationVerifiedCount > 0;

        /// <summary>
        /// Share of items verified at the origin. For example, 4 of 8 gives 0.5. When nothing is
        /// verified it returns 0 without dividing.
        /// </summary>
        public double OriginVerifiedCountPercent => IsOriginVerifiedCountVisible
            ? (double) OriginVerifiedCount / ProductItemsCount
            : 0;

        /// <summary>
        /// Same calculation for the destination. For example, 2 verified of 8 items gives 0.25.
        /// </summary>
        public double DestinationVerifiedCountPercent => IsDestinationVerifiedCountVisible
            ? (double) DestinationVerifiedCount / ProductItemsCount
            : 0;

        /// <summary>
        /// Counts rows, not quantities, for example "Products (2)" for the two products above.
        /// </summary>
        public string ProductsTabTitle =>
            $"{_translationService.Translate(TranslationConstants.csProducts)} ({Products.Count()})";

        public string OptionTitle => _translationService.Translate(TranslationConstants.csOrder) + ":";

        public string StatusTitle => _translationService.Translate(TranslationConstants.csStatus) + ":";

        public string ModifiedTitle => _translationService.Translate(TranslationConstants.csModified) + ":";

        public string CreatedTitle => _translationService.Translate(TranslationConstants.csCreated) + ":";

        /// <summary>
        /// Read-only orders show the plain translated label. Editable orders format the remaining
        /// character count into a translated template: null comments count as length 0, so 100
        /// remains.
        /// </summary>
        public string CommentsTitle
        {
            get
            {
                if (!IsEditable)
                {
                    return _translationService.Translate(TranslationConstants.csComments) + ":";
                }

                return string.Format(_translationService.Translate(TranslationConstants.csCommentsSymbolsLeft),
                    (MaxCommentsLength - (OrderComments?.Length ?? 0))) + ":";
            }
        }

        public string OriginDestinationTitle => _translationService.Translate(TranslationConstants.csOrigin) + " /";

        public string OriginDestinationInfoTitle => _translationService.Translate(TranslationConstants.csOrigin) + ":";

        public string DestinationTitle
        {
            get => _destinationTitle;
            set => SetProperty(ref _destinationTitle, value);
        }

        public string SaveButtonTitle
        {
            get => _saveButtonTitle;
            set => SetProperty(ref _saveButtonTitle, value);
        }

        public string ScanVerifyButtonTitle
        {
            get => _scanVerifyButtonTitle;
            set => SetProperty(ref _scanVerifyButtonTitle, value);
        }

        public bool IsAnyProducts => Products.Any();

        public bool IsDestinationSelectedLocation
        {
            get => _isDestinationSelectedLocation;
            set => SetProperty(ref _isDestinationSelectedLocation, value);
        }

        public bool IsProductsNotSelected
        {
            get => _isProductsNotSelected;
            set => SetProperty(ref _isProductsNotSelected, value);
        }

        public bool IsAnyOrderItemsUnVerified
        {
            get => _isAnyOrderItemsUnVerified;
            set => SetProperty(ref _isAnyOrderItemsUnVerified, value);
        }

        /// <summary>
        /// UpdateSaveButtonTitle runs even when the value is unchanged. The base
        /// IsAnyUnSavedChanges returns this flag, so the button text and the unsaved state follow
        /// it.
        /// </summary>
        public bool IsNewOrderCreating
        {
            get => _isNewOrderCreating;
            set
            {
                SetProperty(ref _isNewOrderCreating, value);
                UpdateSaveButtonTitle();
            }
        }

        public bool IsCanVerify
        {
            get => _isCanVerify;
            set => SetProperty(ref _isCanVerify, value);
        }

        public bool IsEditable
        {
            get => _isEditable;
            set => SetProperty(ref _isEditable, value);
        }

        public bool IsDestinationLocationEditable
        {
            get => _isDestinationLocationEditable;
            set => SetProperty(ref _isDestinationLocationEditable, value);
        }

        /// <summary>
        /// Computed on every read from the virtual method. In the base class it is true only while
        /// a new order is being created; overrides can add other checks. The back, Save and refresh
        /// commands all rely on it.
        /// </summary>
        public bool IsAnyUnSavedChanges => IsAnyUnSavedChangesVirtual();
        /// <summary>
        /// Computed through the virtual method; the base shows progress only on the products tab
        /// when origin verification exists.
        /// </summary>
        public bool IsProgressVerificationVisible => IsProgressVerificationVisibleVirtual();

        public bool IsStatusShippedAvailable
        {
            get => _isStatusShippedAvailable;
            set => SetProperty(ref _isStatusShippedAvailable, value);
        }

        public bool IsStatusReceivingQCAvailable
        {
            get => _isStatusReceivingQCAvailable;
            set => SetProperty(ref _isStatusReceivingQCAvailable, value);
        }

        public bool IsCanSelectProducts
        {
            get => _isCanSelectProducts;
            set => SetProperty(ref _isCanSelectProducts, value);
        }

        public bool IsCanSelectProductsByScanning
        {
            get => _isCanSelectProductsByScanning;
            private set => SetProperty(ref _isCanSelectProductsByScanning, value);
        }

        public bool IsSaveAvailable
        {
            get => _isSaveAvailable;
            set => SetProperty(ref _isSaveAvailable, value);
        }

        public bool IsStatusEditable
        {
            get => _isStatusEditable;
            set => SetProperty(ref _isStatusEditable, value);
        }

        public bool IsCanEditProducts
        {
            get => _isCanEditProducts;
            set => SetProperty(ref _isCanEditProducts, value);
        }

        /// <summary>
        /// Setup runs once per Model parameter. Labels, dates, statuses and the status image come
        /// from the passed order, then InitializeAsyncVirtual finishes subclass-specific setup.
        /// </summary>
        public override async Task InitializeAsync(INavigationParameters parameters)
        {
            await base.InitializeAsync(parameters);

            // to prevent re-initialization on temp parameters update
            if (IsInitialized && !parameters.Any()) return;

            // Any exception is caught and logged below, so IsBusy is always reset, but the setup
            // steps after the failing one are skipped.
            IsBusy = true;

            try
            {
                // Nothing beyond the base call runs unless a Model parameter is present.
                if (parameters.TryGetValue(nameof(ParamKey.Model), out OrderDetailModel model))
                {
                    Model = model;

                    OrdersTypeTitle = _translationService.Translate(TranslationConstants.csCreate) + " " +
                                      _translationService.Translate(TranslationConstants.csTransfer);

                    // Prepares the destination picker using the id of the currently accepted
                    // location.
                    await DestinationLocationViewModel.SetupLocationAsync(true,
                        AcceptedSelectedLocation.Model.Id);

                    // GetImageByOrderStatusVirtual throws for statuses it does not map. That lands
                    // in the catch below and skips the rest of this setup.
                    StatusImage = _resourcesProvider.GetSvgImageFromResources(GetImageByOrderStatusVirtual(model.Order.Status));

                    OrderName = model.Order.Name;
                    OrderEditableName = model.Order.Name;
                    // ModifiedDate is nullable, so an order never modified gets null date and time
                    // strings. Dates use the invariant month/day/year pattern and times the
                    // 12-hour form, for example "9:05 PM".
                    OrderModifiedDate = model.Order.ModifiedDate?.ToLocalTime().ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
                    OrderModifiedTime = model.Order.ModifiedDate?.ToLocalTime().ToString("h:mm tt", CultureInfo.InvariantCulture);
                    OrderCreatedDate = model.Order.CreateDate.ToLocalTime().ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
                    OrderCreatedTime = model.Order.CreateDate.ToLocalTime().ToString("h:mm tt", CultureInfo.InvariantCulture);

                    // Only New orders can be edited, and the destination can be edited exactly
                    // when the order can.
                    IsEditable = Model.Order.Status == OrderStatus.New;
                    IsDestinationLocationEditable = IsEditable;

                    // The status list comes from the virtual method; the base returns one Draft
                    // entry for New.
                    Statuses = new ObservableCollection<OrderStatusViewModel>(
                        GetStatusesByOrderStatusVirtual(model.Order.Status));

                    DestinationTitle = _translationService.Translate(TranslationConstants.csDestination) + ":";
                    // Purchase orders show the approved status label; every other order type shows
                    // the new label.
                    DraftOrShippingStatusByOrderTypeTitle = _translationService.Translate(Model.Order.Type != OrderType.Purchase
                        ? TranslationConstants.csStatusNew
                        : TranslationConstants.csStatusApproved);

                    // CommentsTitle depends on IsEditable, which was just set, so it is raised by
                    // hand here.
                    RaisePropertyChanged(nameof(CommentsTitle));

                    // Runs last because the base version reads Statuses and the accepted location,
                    // both ready by this point.
                    InitializeAsyncVirtual();
                }
            }
            catch (Exception e)
            {
                _logger.LogError(e, LoggingMessages.Error.csErrorOccuredDuringOperation, nameof(OnNavigatedTo));
            }

            IsBusy = false;
        }

        /// <summary>
        /// Handles both first arrival and returns from child pages. A return without parameters
        /// does a light refresh; a return with a Model rebuilds products, flags and the origin
        /// label.
        /// </summary>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            // to prevent loading on screen back from screens where updates not possible
            if (IsInitialized && !parameters.Any())
            {
                // Rebuilds only when the row count differs from Model.OrderItems, for example
                // after a child page added an item. Changes that keep the count equal are not
                // caught by this check.
                if (Products.Count != Model.OrderItems.Count)
                {
                    UpdateProductsAndBottomButtons();
                }

                return;
            }

            IsBusy = true;

            try
            {
                if (parameters.TryGetValue(nameof(ParamKey.Model), out OrderDetailModel model))
                {
                    Model = model;

                    // Rows and flags are rebuilt before the origin label, since the model was just
                    // replaced.
                    UpdateProductsAndBottomButtons();

                    // Looks up the origin name among the vendor's locations; the title becomes
                    // null if no location has that id.
                    OrderOriginLocationTitle =
                        _userContext.Vendor.Locations.FirstOrDefault(x => x.Id == Model.Order.OriginLocationId)?.Name;
                }
            }
            catch (Exception e)
            {
                _logger.LogError(e, LoggingMessages.Error.csErrorOccuredDuringOperation, nameof(OnNavigatedTo));
            }

            IsBusy = false;
        }

        /// <summary>
        /// New-order defaults. The origin is the location currently accepted on the page, the
        /// status is the first entry in Statuses (First throws if the list is empty), and the page
        /// is marked as creating, which sets the button to the create-order text.
        /// </summary>
        protected virtual void InitializeAsyncVirtual()
        {
            Model.Order.OriginLocationId = AcceptedSelectedLocation.Model.Id;
            Model.Order.OriginLocationType = AcceptedSelectedLocation.Model.Type.ToLocation();

            SelectedOrderStatus = Statuses.First();

            IsNewOrderCreating = true;
        }

        /// <summary>
        /// True only on the products tab, with at least one product and some items verified at the
        /// origin.
        /// </summary>
        protected virtual bool IsProgressVerificationVisibleVirtual()
        {
            return IsOriginVerifiedCountVisible && IsAnyProducts && !IsInfoSelected;
        }

        /// <summary>
        /// With unsaved changes, this shows a save-or-discard popup and returns false so the base
        /// does not pop the page. Yes runs the full save flow; no clears Model and goes back.
        /// </summary>
        protected override async Task<bool> OnBackCommandAsync(bool needPopNavigation = true)
        {
            if (IsAnyUnSavedChangesVirtual())
            {
                await _navigationService.ShowWarningPopUpAsync(
                    _translationService.Translate(TranslationConstants.csThisOrderHasBeenChanged) + Environment.NewLine + Environment.NewLine +
                    _translationService.Translate(TranslationConstants.csWouldYouLikeToSaveChanges),
                    preTitle: GetOrderTitle(),
                    yesCommand: SaveOrderCommand,
                    noCommand: new AsyncCommand(async () =>
                    {
                        Model = null;
                        await _navigationService.GoBackAsync();
                    }),
                    popUpType: WarningPopUpType.Question);
                return false;
            }

            return await base.OnBackCommandAsync(needPopNavigation);
        }

        /// <summary>
        /// Popup pre-title "Order: &lt;name&gt;" plus a line break; a null name leaves just "Order:
        /// ".
        /// </summary>
        protected string GetOrderTitle()
        {
            return _translationService.Translate(TranslationConstants.csOrder) + ": " +
                   Model.Order.Name + Environment.NewLine;
        }

        protected virtual bool IsAnyUnSavedChangesVirtual()
        {
            return IsNewOrderCreating;
        }

        /// <summary>
        /// Null clears the chosen destination and restores the placeholder, but leaves
        /// IsDestinationSelectedLocation as it is. A location stores it, shows its name and clears
        /// the missing-destination hint.
        /// </summary>
        protected virtual void SetDestinationLocationVirtual(LocationViewModel acceptedSelectedLocation)
        {
            if (acceptedSelectedLocation == null)
            {
                _selectedDestinationOrder = null;
                OrderDestinationLocationTitle =
                    _translationService.Translate(TranslationConstants.csSelectLocation);
                return;
            }

            _selectedDestinationOrder = acceptedSelectedLocation;
            OrderDestinationLocationTitle = acceptedSelectedLocation.Name;
            IsDestinationSelectedLocation = true;
        }

        /// <summary>
        /// Sends Model, not the parameter, to CreateOrder. The parameter receives the new id; the
        /// callers in this class pass Model itself. A null order in the response becomes an
        /// exception, so by the time the method returns the result is true.
        /// </summary>
        protected virtual async Task<bool> SaveOrderAsyncVirtualAsync(OrderDetailModel model)
        {
            var createdModel = await _ordersService.CreateOrder(Model);

            var isSaveSuccess = createdModel?.Order != null;

            if (createdModel?.Order == null)
            {
                throw new OperationCanceledException(string.Format(LoggingMessages.Error.csErrorDuringCallToServer,
                        nameof(_ordersService.CreateOrder)) ??
                    "");
            }

            model.Order.Id = createdModel.Order.Id;
            return isSaveSuccess;
        }

        /// <summary>
        /// Writes the chosen status into the order before the base handles the selection, so the
        /// save title reflects it.
        /// </summary>
        protected override Task OnSelectOrderStatusCommandAsync(OrderStatusViewModel orderStatusViewModel)
        {
            Model.Order.Status = orderStatusViewModel.Status;

            UpdateSaveButtonTitle();

            return base.OnSelectOrderStatusCommandAsync(orderStatusViewModel);
        }

        /// <summary>
        /// The origin changes to the newly accepted location, the chosen destination is cleared,
        /// and the destination picker is set up again for the new origin without waiting for it.
        /// </summary>
        protected override void OnAcceptedSelectedLocationChanged(LocationViewModel newLocation)
        {
            // getting called before loaded by super
            if (Model == null) return;

            Model.Order.OriginLocationId = newLocation.Model.Id;
            Model.Order.OriginLocationType = newLocation.Model.Type.ToLocation();

            // resetting already selected destination 
            SetDestinationLocationVirtual(null);

            DestinationLocationViewModel.SetupLocationAsync(true, AcceptedSelectedLocation.Model.Id)
                .SafeFireAndForget(false);
        }

        /// <summary>
        /// Returns 0 when the order is not a TransferOrderModel. The receiving check in
        /// UpdateProductsAndBottomButtons then compares the picker's location id with 0.
        /// </summary>
        protected virtual int GetDestinationLocationIdVirtual()
        {
            return (Model.Order as TransferOrderModel)?.DestinationLocationId ?? 0;
        }

        protected virtual bool IsOriginAnyVerifiedVirtual()
        {
            return Model.Order.OriginVerified > 0;
        }

        /// <summary>
        /// For example, 5 verified at the origin and 3 at the destination gives true; 5 and 5 gives
        /// false.
        /// </summary>
        protected virtual bool IsAnyUnVerifiedDestinationVirtual()
        {
            return Model.Order.DestinationVerified < Model.Order.OriginVerified;
        }

        /// <summary>
        /// Asks the server whether the name is allowed for this order id and stores the answer in
        /// IsOrderNameValid, which SaveOrderAsync reads. The name is written to the model only when
        /// valid. Any exception is logged and counts as invalid.
        /// </summary>
        protected virtual async Task<bool> SaveOrderNameCommandAsyncVirtual(string name)
        {
            IsBusy = true;

            try
            {
                IsOrderNameValid = await _ordersService.CheckName(Model.Order.Id, name);

                if (IsOrderNameValid)
                {
                    Model.Order.Name = name;
                }
            }
            catch (Exception e)
            {
                _logger.LogError(e, LoggingMessages.Error.csErrorOccuredDuringOperation,
                    nameof(SaveOrderNameCommandAsyncVirtual));
                IsOrderNameValid = false;
            }

            IsBusy = false;

            return IsOrderNameValid;
        }

        /// <summary>
        /// Three states: the create-order text while creating, otherwise save or saved depending on
        /// IsAnyUnSavedChanges. That property is computed, so it is raised here for its bindings.
        /// </summary>
        protected void UpdateSaveButtonTitle()
        {
            SaveButtonTitle = _translationService.Translate(IsNewOrderCreating
                ? TranslationConstants.csCreateOrder
                : (IsAnyUnSavedChanges ? TranslationConstants.csSave : TranslationConstants.csSaved));

            RaisePropertyChanged(nameof(IsAnyUnSavedChanges));
        }

        /// <summary>
        /// Picks the status artwork. Shipped, ReceivingQC and Completed also depend on whether
        /// origin and destination verification reached the full quantity. For example, Completed
        /// with 10 of 10 verified at the origin but 7 of 10 at the destination gives
        /// csCompletedReceivingQcSkipped. Any status not listed throws.
        /// </summary>
        protected virtual string GetImageByOrderStatusVirtual(OrderStatus status)
        {
            switch (status)
            {
                case OrderStatus.New:
                case OrderStatus.Approved: return ImagesConstants.csStatusNewApproved;
                case OrderStatus.ShippingQC: return ImagesConstants.csShippingQCPassed;
                case OrderStatus.Shipped:
                    return IsShippingQCPassed() ? ImagesConstants.csShipped : ImagesConstants.csShippedQcSkipped;
                case OrderStatus.ReceivingQC:
                {
                    if (IsReceivingQCPassed())
                    {
                        return IsShippingQCPassed()
                            ? ImagesConstants.csRececivingQC
                            : ImagesConstants.csReceivinQcPassedShippingSkipped;
                    }

                    return IsShippingQCPassed()
                        ? ImagesConstants.csRececivingQCActive
                        : ImagesConstants.csReceivinQcActiveShippingSkipped;
                }
                case OrderStatus.Completed:
                {
                    if (!IsShippingQCPassed())
                    {
                        return IsReceivingQCPassed()
                            ? ImagesConstants.csCompletedShippingQcSkipped
                            : ImagesConstants.csCompletedShippingQcReceivingQcSkipped;
                    }

                    return IsReceivingQCPassed()
                        ? ImagesConstants.csCompleted
                        : ImagesConstants.csCompletedReceivingQcSkipped;
                }
                default:
                    throw new ArgumentException($"Order Status:{status} doesnt have an image state");
            }
        }

        /// <summary>
        /// Compares origin-verified items with the order quantity. For example, 10 of 10 is true
        /// and 9 of 10 is false; 0 of 0 also counts as passed.
        /// </summary>
        protected bool IsShippingQCPassed()
        {
            return Model.Order.OriginVerified == Model.Order.Quantity;
        }

        protected virtual bool IsDestinationSelectedVirtual()
        {
            return _selectedDestinationOrder != null;
        }

        /// <summary>
        /// Picking products needs verification rights and a New order; scanning, below, needs only
        /// verification rights.
        /// </summary>
        protected virtual bool CanSelectProducts()
        {
            return IsCanVerify && Model.Order.Status == OrderStatus.New;
        }

        protected virtual bool CanSelectProductsByScanning()
        {
            return IsCanVerify;
        }

        /// <summary>
        /// For shipping: while fewer items are verified than Model.GetQuantity(), the label is
        /// "scan/verify" for New orders and "verify" otherwise; when fully verified it is "verify"
        /// if items are still flagged unverified, else "scan". For receiving up to ReceivingQC, it
        /// shows continue or verify. Any other case returns an empty string. This relies on the
        /// OrderStatus ordering.
        /// </summary>
        protected virtual string GetScanVerifyButtonTitle()
        {
            if (OrderPlacementType == OrderPlacementType.Shipping)
            {
                return _translationService.Translate(Model.Order.OriginVerified < Model.GetQuantity()
                    ? Model.Order.Status == OrderStatus.New
                        ? TranslationConstants.csScanVerify
                        : TranslationConstants.csVerify
                    : IsAnyOrderItemsUnVerified
                        ? TranslationConstants.csVerify
                        : TranslationConstants.csScan);
            }

            if (Model.Order.Status <= OrderStatus.ReceivingQC)
            {
                return _translationService.Translate(IsAnyOrderItemsUnVerified
                    ? TranslationConstants.csContinueVerification
                    : TranslationConstants.csVerify);
            }

            return string.Empty;
        }

        /// <summary>
        /// Used after a save once all rows are fully verified. Yes ships the order; no returns to
        /// the list with the ShippingQC notice. The created-order line is included only for new
        /// orders.
        /// </summary>
        protected virtual Task VerifyOrderAfterSavingWithAllCompletelyVerifiedProductsAsync()
        {
            return _navigationService.ShowWarningPopUpAsync(
                _translationService.Translate(TranslationConstants.csWouldYouLikeToShipOrder),
                (IsNewOrderCreating ? string.Format(_translationService.Translate(TranslationConstants.csOrderHasBeenCreated), Model.Order.Name) : string.Empty) +
                _translationService.Translate(TranslationConstants.csAllItemsAreVerifiedAndTheOrderIsMarkedAsShippingQC) + Environment.NewLine,
                yesCommand: new AsyncCommand(SaveOrderAsShippedAsync),
                noCommand: new AsyncCommand(ShowOrderPasssedShippingQCNotificationAndNavigateToOrdersListAsync),
                popUpType: WarningPopUpType.Default);
        }

        /// <summary>
        /// Navigates back first, then shows the notifications, so they appear over the list page.
        /// </summary>
        protected async Task ShowOrderPasssedShippingQCNotificationAndNavigateToOrdersListAsync()
        {
            await _navigationService.GoBackAsync(GetNavigatedAwareParameters());

            _notificationsService.ShowNotificationOrderPassedShippingQC(Model.Order.Name);

            if (IsNewOrderCreating)
            {
                _notificationsService.ShowNotificationOrderIsCreated(Model.Order.Name);
            }
        }

        /// <summary>
        /// SaveOrderAsCompletedAsync throws when the server refuses, and nothing here catches it,
        /// so the navigation and notice are skipped and the exception goes to the caller.
        /// </summary>
        protected async Task MarkOrderAsCompletedWithNotificationAndNavigateToOrdersListAsync()
        {
            await SaveOrderAsCompletedAsync();

            await _navigationService.GoBackAsync(GetNavigatedAwareParameters());
            _notificationsService.ShowNotificationOrderMarkedCompleted(Model.Order.Name);
        }

        /// <summary>
        /// The base offers a single Draft option tied to New; subclasses can return other lists.
        /// </summary>
        protected virtual IEnumerable<OrderStatusViewModel> GetStatusesByOrderStatusVirtual(OrderStatus status)
        {
            yield return new OrderStatusViewModel(OrderStatus.New, "Draft");
        }

        /// <summary>
        /// Passes the same Model reference and the refresh command, so child pages change this
        /// page's order and can ask it to rebuild and save.
        /// </summary>
        protected INavigationParameters GetNavigatedAwareParameters()
        {
            var parameters = new NavigationParameters
            {
                {nameof(ParamKey.OrderPlacementType), OrderPlacementType},
                {nameof(ParamKey.Model), Model},
                {nameof(ParamKey.Command), _refreshProductsAndSaveOrderCommand}
            };

            return parameters;
        }

        /// <summary>
        /// If every item has no tags (an empty list also qualifies), the order is saved without
        /// verification: new orders are offered shipping, existing ones go back with an updated
        /// notice. A null OrderItems fails the check and goes to server verification.
        /// </summary>
        protected virtual async Task VerifyOrderAfterSavingAsync(OrderDetailModel model)
        {
            if (Model.OrderItems?.All(x => x.Tags.Empty()) == true)
            {
                if (IsNewOrderCreating)
                {
                    await _navigationService.ShowWarningPopUpAsync(
                        _translationService.Translate(TranslationConstants.csWouldYouLikeToShipOrder),
                        string.Format(_translationService.Translate(TranslationConstants.csOrderHasBeenCreated), model.Order.Name) + Environment.NewLine +
                        _translationService.Translate(TranslationConstants.csTheOrderIsMarkedAsNew) + Environment.NewLine,
                        yesCommand: new AsyncCommand(SaveOrderAsShippedAsync),
                        noCommand: new AsyncCommand(async () =>
                        {
                            await _navigationService.GoBackAsync(GetNavigatedAwareParameters());
                            _notificationsService.ShowNotificationOrderIsCreated(Model.Order.Name);
                        }),
                        popUpType: WarningPopUpType.Default);
                }
                else
                {
                    await _navigationService.GoBackAsync(GetNavigatedAwareParameters());
                    _notificationsService.ShowNotificationOrderIsUpdated(Model.Order.Name);
                }

                return;
            }

            // Statuses before Shipped are raised to ShippingQC before VerifyOnShipping; for
            // example, New and Approved become ShippingQC, while Shipped and later statuses stay
            // unchanged.
            Model.Order.Status = Model.Order.Status < OrderStatus.Shipped
                ? OrderStatus.ShippingQC
                : Model.Order.Status;
            // The parameter now holds the server's reply. The branches below check its status, but
            // the notices use Model's name.
            model = await _ordersService.VerifyOnShipping(Model);

            if (model?.Order == null)
            {
                throw new OperationCanceledException(string.Format(LoggingMessages.Error.csErrorDuringCallToServer,
                        nameof(_ordersService.VerifyOnShipping)) ??
                    "");
            }

            if (model.Order.Status == OrderStatus.Completed)
            {
                await _navigationService.GoBackAsync(GetNavigatedAwareParameters());
                _notificationsService.ShowNotificationOrderIsUpdated(Model.Order.Name);
            }
            else if (model.Order.Status == OrderStatus.Shipped)
            {
                await _navigationService.GoBackAsync(GetNavigatedAwareParameters());
                _notificationsService.ShowNotificationOrderIsShipped(Model.Order.Name);
            }
            else if (Products.Any(x => !x.IsCompletelyVerified))
            {
                await VerifyOrderAfterSavingWithoutAllCompletelyVerifiedProductsAsync();
            }
            else
            {
                await VerifyOrderAfterSavingWithAllCompletelyVerifiedProductsAsync();
            }
        }

        /// <summary>
        /// Outer save flow. A successful save of a Closed order goes straight back; other orders go
        /// through verification. Errors raised there are logged and shown in an error popup.
        /// </summary>
        private async Task SaveOrderCommandAsync()
        {
            try
            {
                if (await SaveOrderAsync())
                {
                    if (Model.Order.Status == OrderStatus.Closed)
                    {
                        await _navigationService.GoBackAsync(GetNavigatedAwareParameters());
                        _notificationsService.ShowNotificationOrderIsUpdated(Model.Order.Name);

                        return;
                    }

                    await VerifyOrderAfterSavingAsync(Model);
                }
            }
            catch (Exception e)
            {
                _logger.LogError(e, LoggingMessages.Error.csErrorOccuredDuringOperation, nameof(SaveOrderCommandAsync));
                await _navigationService.ShowErrorPopUpAsync(
                    LoggingMessages.Error.csErrorOccuredDuring + " saving order." + Environment.NewLine + Environment.NewLine + e.Message);
            }
        }

        /// <summary>
        /// Validates and creates the order, keeping IsBusy set during the work. It returns false
        /// after showing a notice for each failed check. Server errors are logged and shown here,
        /// so the caller sees false and not an exception.
        /// </summary>
        private async Task<bool> SaveOrderAsync()
        {
            IsBusy = true;

            try
            {
                // Name uniqueness and the destination are checked only for new or editable orders;
                // other orders skip straight to the product check.
                if (IsNewOrderCreating || IsEditable)
                {
                    await SaveOrderNameCommandAsyncVirtual(OrderEditableName);

                    if (!IsOrderNameValid)
                    {
                        _notificationsService.ShowNotificationOrderNameIsNotUnique();

                        return false;
                    }

                    // This checks the picker's accepted state, not _selectedDestinationOrder,
                    // which the product and scan commands use.
                    if (!DestinationLocationViewModel.IsAcceptedSelectedLocation)
                    {
                        IsDestinationSelectedLocation = false;
                        _notificationsService.ShowNotificationOrderSelectDestinationFirst();

                        return false;
                    }
                }

                if (Products.Empty())
                {
                    // Setting false and then true makes the property change even when it was
                    // already true, so a change-only setter still reports a transition for the
                    // view.
                    IsProductsNotSelected = false;
                    _notificationsService.ShowNotificationOrderProductsListEmpty(SelectProductTabCommand);
                    IsProductsNotSelected = true;

                    return false;
                }

                // Only reached when every earlier check passed; failures there become exceptions
                // caught below.
                return await SaveOrderAsyncVirtualAsync(Model);
            }
            catch (Exception e)
            {
                _logger.LogError(e, LoggingMessages.Error.csErrorOccuredDuringOperation, nameof(SaveOrderNameCommandAsyncVirtual));
                await _navigationService.ShowErrorPopUpAsync(
                    LoggingMessages.Error.csErrorOccuredDuring + " saving order." + Environment.NewLine + Environment.NewLine + e.Message);
                return false;
            }
            finally
            {
                // Runs on every return path, including the early false returns.
                IsBusy = false;
            }
        }

        /// <summary>
        /// Rebuilds rows from Model.OrderItems, refreshes the count properties and titles, then
        /// recomputes the verify, select and scan flags for the page's placement type.
        /// </summary>
        private void UpdateProductsAndBottomButtons()
        {
            Products.Clear();

            Products.AddRange(Model.OrderItems
                ?.Select(x => new ProductOrdersViewModel(x, OrderPlacementType, Model.Order.Type))
                .ToList());

            UpdateProductsByCountProperties();

            // Shipping side: flags are updated only up to Shipped; later statuses keep their
            // previous values.
            if (OrderPlacementType == OrderPlacementType.Shipping)
            {
                if (Model.Order.Status <= OrderStatus.Shipped)
                {
                    var isOriginAnyUnverified = (Model.Order.OriginVerified != Model.GetQuantity());

                    // Because && binds tighter than ||, this is: at the origin, and either New or
                    // (ShippingQC or Approved with items left). For example, Approved at the
                    // origin with 3 of 5 verified gives true, and with 5 of 5 gives false.
                    IsCanVerify = (AcceptedSelectedLocation.Model.Id == Model.Order.OriginLocationId) &&
                                  (Model.Order.Status == OrderStatus.New ||
                                   (Model.Order.Status == OrderStatus.ShippingQC ||
                                    Model.Order.Status == OrderStatus.Approved) &&
                                   isOriginAnyUnverified);

                    IsCanSelectProducts = CanSelectProducts();
                    IsCanSelectProductsByScanning = CanSelectProductsByScanning();
                    IsAnyOrderItemsUnVerified = IsCanVerify && isOriginAnyUnverified;
                }
            }
            else if (Model.Order.Status <= OrderStatus.ReceivingQC)
            {
                IsCanVerify = DestinationLocationViewModel.AcceptedSelectedLocation.Model.Id ==
                              GetDestinationLocationIdVirtual();
                // Scanning needs some origin verification. If the destination has already verified
                // items, scanning stays open only while fewer are verified there than at the
                // origin; for example, 6 at the origin and 6 at the destination closes it.
                IsCanSelectProductsByScanning = IsCanVerify && IsOriginAnyVerifiedVirtual();

                if (IsCanSelectProductsByScanning && Model.Order.DestinationVerified != 0)
                {
                    IsAnyOrderItemsUnVerified = IsAnyUnVerifiedDestinationVirtual();
                    IsCanSelectProductsByScanning = IsAnyOrderItemsUnVerified;
                }

                // Set here after the flags above are computed, overriding the title that
                // UpdateProductsByCountProperties set at the start of this method.
                ScanVerifyButtonTitle = _translationService.Translate(
                    IsAnyOrderItemsUnVerified
                        ? TranslationConstants.csContinueVerification
                        : TranslationConstants.csVerify);
            }
        }

        /// <summary>
        /// Raises every property computed from Products, then refreshes both button titles. Call it
        /// after any change to the rows.
        /// </summary>
        private void UpdateProductsByCountProperties()
        {
            RaisePropertyChanged(nameof(IsAnyProducts));
            RaisePropertyChanged(nameof(ProductsTabTitle));
            RaisePropertyChanged(nameof(ProductItemsCount));
            RaisePropertyChanged(nameof(OriginVerifiedCount));
            RaisePropertyChanged(nameof(DestinationVerifiedCount));
            RaisePropertyChanged(nameof(IsOriginVerifiedCountVisible));
            RaisePropertyChanged(nameof(IsDestinationVerifiedCountVisible));
            RaisePropertyChanged(nameof(OriginVerifiedCountPercent));
            RaisePropertyChanged(nameof(DestinationVerifiedCountPercent));
            RaisePropertyChanged(nameof(IsProgressVerificationVisible));
            UpdateSaveButtonTitle();
            UpdateScanVerifyButtonTitle();
        }

        /// <summary>
        /// Asks for confirmation first. On yes, the row leaves Products and the first model item
        /// with the same ProductId leaves Model.OrderItems, so a later OnNavigatedTo count check
        /// agrees.
        /// </summary>
        private Task OnDeleteSelectedProductCommand(ProductOrdersViewModel model)
        {
            ICommand primaryButtonCommand = new DelegateCommand(() =>
            {
                Products.Remove(model);
                OrderProductItemModel selectedModel =
                    Model.OrderItems?.FirstOrDefault(x => x.ProductId == model.Model.ProductId);

                if (selectedModel != null)
                {
                    Model.OrderItems.Remove(selectedModel);
                }

                UpdateProductsByCountProperties();
            });
            return _navigationService.ShowWarningPopUpAsync(
                _translationService.Translate(TranslationConstants.csWouldYouLikeToDeleteThisProductFromTheOrder),
                model.Title,
                yesCommand: primaryButtonCommand,
                popUpType: WarningPopUpType.WarningConfirmation);
        }

        /// <summary>
        /// Marks the row as selected, then asks for a new quantity. When it equals the current
        /// quantity nothing changes; otherwise the row is updated and the totals refreshed.
        /// </summary>
        private async Task OnEditSelectedProductCommand(ProductOrdersViewModel model)
        {
            model.RaiseSelectedEvent();
            var newQuantity = await _navigationService.ShowProductItemsCounEditPopUpAsync(model.Model);

            if (newQuantity == model.Model.Quantity) return;

            model.SetQuantity(newQuantity);

            UpdateProductsByCountProperties();
        }

        /// <summary>
        /// Reacts only to AcceptedSelectedLocation. The destination id and type are copied into
        /// transfer orders; other order types only get the label and the field.
        /// </summary>
        private void ViewModelLocationSelectionPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ViewModelLocationSelection.AcceptedSelectedLocation))
            {
                SetDestinationLocationVirtual(DestinationLocationViewModel.AcceptedSelectedLocation);

                if (Model.Order is TransferOrderModel transferOrderModel)
                {
                    transferOrderModel.DestinationLocationId = _selectedDestinationOrder.Model.Id;
                    transferOrderModel.DestinationLocationType =
                        _selectedDestinationOrder.Model.Type.ToLocation();

                    UpdateSaveButtonTitle();
                }
            }
        }

        /// <summary>
        /// Counterpart of IsShippingQCPassed for the destination side, for example 7 of 10 is
        /// false.
        /// </summary>
        private bool IsReceivingQCPassed()
        {
            return Model.Order.DestinationVerified == Model.Order.Quantity;
        }

        private void OnSelectInfoTabCommand()
        {
            IsInfoSelected = true;
        }
        
        private Task OpenDestinaltionSelectionPopUpCommandAsync()
        {
            return _navigationService.ShowLocationsPopupByContext(DestinationLocationViewModel);
        }

        /// <summary>
        /// Both this and the product picker are blocked until a destination is chosen, and both
        /// pass the shared model and refresh command.
        /// </summary>
        private async Task OpenScanPageCommandAsync()
        {
            if (await CheckDestinationLocationSelectionAsync())
            {
                await _navigationService.ToTransferOrdersScanProductsPageAsync(GetNavigatedAwareParameters());
            }
        }

        private async Task OpenSelectProductsPageCommandAsync()
        {
            if (await CheckDestinationLocationSelectionAsync())
            {
                await _navigationService.ToOrdersSelectProductsPageAsync(GetNavigatedAwareParameters());
            }
        }

        /// <summary>
        /// Non-receiving pages open the new-order or existing-order scan-verify page. Receiving
        /// opens the transfer verify page, or the purchase scan-verify page for purchase orders.
        /// </summary>
        private Task OpenVerifyOrderCommandAsync()
        {
            if (OrderPlacementType != OrderPlacementType.Receiving)
            {
                return IsNewOrderCreating
                    ? _navigationService.ToTransferNewOrdersScanVerifyProductsPageAsync(
                        GetNavigatedAwareParameters())
                    : _navigationService.ToTransferOrdersScanVerifyProductsPageAsync(
                        GetNavigatedAwareParameters());
            }

            return Model.Order.Type != OrderType.Purchase
                ? _navigationService.ToTransferOrdersVerifyProductsPageAsync(
                    GetNavigatedAwareParameters())
                : _navigationService.ToPurchaseOrdersScanVerifyProductsPageAsync(
                    GetNavigatedAwareParameters());
        }

        /// <summary>
        /// Returns true at once when a destination exists; otherwise shows a warning popup and
        /// returns false after it completes.
        /// </summary>
        private async Task<bool> CheckDestinationLocationSelectionAsync()
        {
            if (IsDestinationSelectedVirtual())
            {
                return true;
            }

            await _navigationService.ShowWarningPopUpAsync(
                _translationService.Translate(TranslationConstants.csPleaseSelectTheDestinationFirst) ?? "",
                popUpType: WarningPopUpType.Confirmation);
            return false;
        }

        private void OnStopOrderNameEditingCommand()
        {
            IsOrderNameEditing = false;
        }

        private void OnStartOrderNameEditingCommand()
        {
            IsOrderNameEditing = true;
        }

        private void OnStopOrderCommentsEditingCommand()
        {
            IsOrderCommentsEditing = false;
        }

        private void OnStartOrderCommentsEditingCommand()
        {
            IsOrderCommentsEditing = true;
        }

        /// <summary>
        /// Saves through the full flow when there are unsaved changes; otherwise clears Model and
        /// goes back.
        /// </summary>
        private Task SaveCommandAsync()
        {
            if (IsAnyUnSavedChanges)
            {
                return SaveOrderCommand.ExecuteAsync();
            }

            Model = null;
            return _navigationService.GoBackAsync();
        }

        /// <summary>
        /// Used when some rows are not fully verified after saving. For existing orders it only
        /// confirms the ShippingQC state before going back; for new orders it also offers to ship
        /// now.
        /// </summary>
        private Task VerifyOrderAfterSavingWithoutAllCompletelyVerifiedProductsAsync()
        {
            var secondaryButtonCommand = new AsyncCommand(async () =>
            {
                await _navigationService.GoBackAsync(GetNavigatedAwareParameters());
                _notificationsService.ShowNotificationOrderMarkedShippingQC(Model.Order.Name);
            });

            if (!IsNewOrderCreating)
            {
                return _navigationService.ShowWarningPopUpAsync(
                    _translationService.Translate(TranslationConstants.csTheOrderIsMarkedAsShippingQC),
                    _translationService.Translate(TranslationConstants.csThereAreSomeUnverifiedItemsInThisOrder),
                    _translationService.Translate(TranslationConstants.csYouWillBeAbleToResumeVerificationLater),
                    preTitle: GetOrderTitle(),
                    yesCommand: secondaryButtonCommand,
                    popUpType: WarningPopUpType.Confirmation);
            }

            return _navigationService.ShowWarningPopUpAsync(
                _translationService.Translate(TranslationConstants.csTheOrderIsMarkedAsShippingQC) ?? ""
                , string.Format(_translationService.Translate(TranslationConstants.csOrderHasBeenCreated), Model.Order.Name) + Environment.NewLine +
                _translationService.Translate(TranslationConstants.csButThisOrderHasSomeUnverifiedTags)
                , "(" + _translationService.Translate(TranslationConstants.csYouWillBeAbleToResumeVerificationLater) + ")" + Environment.NewLine
                , _translationService.Translate(TranslationConstants.csWouldYouLikeToShipOrder)
                , yesCommand: new AsyncCommand(SaveOrderAsShippedAsync)
                , noCommand: secondaryButtonCommand
                , popUpType: WarningPopUpType.Question);
        }

        /// <summary>
        /// Moves the order to Shipped on the server, goes back, then shows the created notice (new
        /// orders only) and the shipped notice. A refusal or error is logged and shown in a popup.
        /// </summary>
        private async Task SaveOrderAsShippedAsync()
        {
            IsBusy = true;

            try
            {
                Model.Order.Status = OrderStatus.Shipped;

                if (!await _ordersService.ChangeOrderStatus(Model.Order.Id, OrderStatus.Shipped))
                {
                    throw new OperationCanceledException(string.Format(LoggingMessages.Error.csErrorDuringCallToServer,
                            nameof(_ordersService.ChangeOrderStatus)) ??
                        "");
                }

                await _navigationService.GoBackAsync(GetNavigatedAwareParameters());
                if (IsNewOrderCreating)
                {
                    _notificationsService.ShowNotificationOrderIsCreated(Model.Order.Name);
                }

                _notificationsService.ShowNotificationOrderIsShipped(Model.Order.Name);
            }
            catch (Exception e)
            {
                _logger.LogError(e, LoggingMessages.Error.csErrorOccuredDuringOperation, nameof(SaveOrderAsShippedAsync));
                await _navigationService.ShowErrorPopUpAsync(
                    LoggingMessages.Error.csErrorOccuredDuring + " saving order." + Environment.NewLine + Environment.NewLine + e.Message);
            }

            IsBusy = false;
        }

        private void UpdateScanVerifyButtonTitle()
        {
            ScanVerifyButtonTitle = GetScanVerifyButtonTitle();
        }

        /// <summary>
        /// Rebuilds the rows even when nothing is saved, so the page reflects child-page edits
        /// either way.
        /// </summary>
        private Task OnRefreshProductsAndSaveOrderCommandAsync()
        {
            UpdateProductsAndBottomButtons();

            if (IsAnyUnSavedChanges)
            {
                return SaveOrderCommand.ExecuteAsync();
            }
            else
            {
                return Task.CompletedTask;
            }
        }

        /// <summary>
        /// Marks Completed locally and on the server; a refusal raises OperationCanceledException
        /// for the caller to handle.
        /// </summary>
        private async Task SaveOrderAsCompletedAsync()
        {
            Model.Order.Status = OrderStatus.Completed;

            if (!await _ordersService.ChangeOrderStatus(Model.Order.Id, OrderStatus.Completed))
            {
                throw new OperationCanceledException(string.Format(LoggingMessages.Error.csErrorDuringCallToServer, nameof(SaveOrderAsCompletedAsync)) ??
                                                     "");
            }
        }
    }
}
