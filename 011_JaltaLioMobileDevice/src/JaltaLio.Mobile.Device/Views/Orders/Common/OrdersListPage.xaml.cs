/*
 * Gives the orders list page static, null-tolerant accessors over its OrdersListPageViewModel,
 * with no fields or shared state. Each exposed view-model member gets a getter that returns a
 * (Value, Found) pair and a Source function that returns the object holding the member; writable
 * members also get a setter. A getter reports Found as false with a default Value when the view
 * model is null, and a setter then returns without writing. Numbered copies, such as IsSearchMode2
 * to IsSearchMode7, have the same bodies as the unnumbered member, one set per use.
 */
using JaltaLio.Mobile.Device.ViewModels.Orders.Common;

using System;

using Xamarin.Forms;

#nullable enable

namespace JaltaLio.Mobile.Device.Views.Orders.Common {
    public partial class OrdersListPage : global::JaltaLio.Mobile.Device.Views.Bases.BasePage {
		/// <summary>
		/// Returns (OrderPlacementTypeTitle, true) for a live view model and default, which is
		/// (null, false), for a null one. Found, not a null Value, is what tells a missing view
		/// model apart from a title that is itself null.
		/// </summary>
		private static (string Value, bool Found) GetOrderPlacementTypeTitle(OrdersListPageViewModel viewModel) { OrdersListPageViewModel source = viewModel; if ((object) viewModel != null) { return (source.OrderPlacementTypeTitle, true); } else { return default; } }
		/// <summary>
		/// When the view model is null the value is dropped silently rather than throwing, so a
		/// write before the view model exists has no effect and is not replayed later.
		/// </summary>
		private static void SetOrderPlacementTypeTitle(OrdersListPageViewModel viewModel, string value) { OrdersListPageViewModel target = viewModel; if ((object) viewModel != null) { target.OrderPlacementTypeTitle = value; } else { return ; } }
		/// <summary>
		/// Source functions hand back the object that owns the member. Here that is the view model
		/// itself, and it may be null because nothing is checked.
		/// </summary>
		private static object OrderPlacementTypeTitleSource(OrdersListPageViewModel viewModel) { return viewModel; }
		/// <summary>
		/// BackCommand is typed as IAsyncCommand rather than the plain ICommand used by the other
		/// commands, and unlike them it also has a setter.
		/// </summary>
		private static (System.Windows.Input.IAsyncCommand Value, bool Found) GetBackCommand(OrdersListPageViewModel viewModel) { OrdersListPageViewModel source = viewModel; if ((object) viewModel != null) { return (source.BackCommand, true); } else { return default; } }
		/// <summary>
		/// Replaces the view model's BackCommand. Like every setter here, it does nothing for a
		/// null view model.
		/// </summary>
		private static void SetBackCommand(OrdersListPageViewModel viewModel, System.Windows.Input.IAsyncCommand value) { OrdersListPageViewModel target = viewModel; if ((object) viewModel != null) { target.BackCommand = value; } else { return ; } }
		private static object BackCommandSource(OrdersListPageViewModel viewModel) { return viewModel; }
		/// <summary>
		/// Prism navigation parameters are read straight off the view model. A null view model
		/// yields (null, false), while a view model whose parameters are null yields (null, true).
		/// </summary>
		private static (Prism.Navigation.INavigationParameters Value, bool Found) GetNavigationParameters(OrdersListPageViewModel viewModel) { OrdersListPageViewModel source = viewModel; if ((object) viewModel != null) { return (source.NavigationParameters, true); } else { return default; } }
		private static void SetNavigationParameters(OrdersListPageViewModel viewModel, Prism.Navigation.INavigationParameters value) { OrdersListPageViewModel target = viewModel; if ((object) viewModel != null) { target.NavigationParameters = value; } else { return ; } }
		private static object NavigationParametersSource(OrdersListPageViewModel viewModel) { return viewModel; }
		/// <summary>
		/// For a bool member the default pair is (false, false), so a null view model reads as
		/// Value false. Callers must check Found before treating false as a real answer.
		/// </summary>
		private static (bool Value, bool Found) GetIsAcceptedSelectedLocation(OrdersListPageViewModel viewModel) { OrdersListPageViewModel source = viewModel; if ((object) viewModel != null) { return (source.IsAcceptedSelectedLocation, true); } else { return default; } }
		private static void SetIsAcceptedSelectedLocation(OrdersListPageViewModel viewModel, bool value) { OrdersListPageViewModel target = viewModel; if ((object) viewModel != null) { target.IsAcceptedSelectedLocation = value; } else { return ; } }
		private static object IsAcceptedSelectedLocationSource(OrdersListPageViewModel viewModel) { return viewModel; }
		/// <summary>
		/// Command members expose only a getter and a Source function. There is no setter, so
		/// nothing in this file can replace OpenLocationSelectionCommand.
		/// </summary>
		private static (System.Windows.Input.ICommand Value, bool Found) GetOpenLocationSelectionCommand(OrdersListPageViewModel viewModel) { OrdersListPageViewModel source = viewModel; if ((object) viewModel != null) { return (source.OpenLocationSelectionCommand, true); } else { return default; } }
		private static object OpenLocationSelectionCommandSource(OrdersListPageViewModel viewModel) { return viewModel; }
		/// <summary>
		/// A second accessor set for IsAcceptedSelectedLocation, identical in behaviour to the
		/// unsuffixed one; either set reads and writes the same property.
		/// </summary>
		private static (bool Value, bool Found) GetIsAcceptedSelectedLocation2(OrdersListPageViewModel viewModel) { OrdersListPageViewModel source = viewModel; if ((object) viewModel != null) { return (source.IsAcceptedSelectedLocation, true); } else { return default; } }
		/// <summary>
		/// Writes the same IsAcceptedSelectedLocation property as SetIsAcceptedSelectedLocation.
		/// </summary>
		private static void SetIsAcceptedSelectedLocation2(OrdersListPageViewModel viewModel, bool value) { OrdersListPageViewModel target = viewModel; if ((object) viewModel != null) { target.IsAcceptedSelectedLocation = value; } else { return ; } }
		private static object IsAcceptedSelectedLocationSource2(OrdersListPageViewModel viewModel) { return viewModel; }
		/// <summary>
		/// IsBusy follows the bool rule: a null view model gives (false, false), a live one gives
		/// (IsBusy, true).
		/// </summary>
		private static (bool Value, bool Found) GetIsBusy(OrdersListPageViewModel viewModel) { OrdersListPageViewModel source = viewModel; if ((object) viewModel != null) { return (source.IsBusy, true); } else { return default; } }
		private static void SetIsBusy(OrdersListPageViewModel viewModel, bool value) { OrdersListPageViewModel target = viewModel; if ((object) viewModel != null) { target.IsBusy = value; } else { return ; } }
		private static object IsBusySource(OrdersListPageViewModel viewModel) { return viewModel; }
		/// <summary>
		/// Same body as GetOpenLocationSelectionCommand; both return the view model's one command
		/// instance.
		/// </summary>
		private static (System.Windows.Input.ICommand Value, bool Found) GetOpenLocationSelectionCommand2(OrdersListPageViewModel viewModel) { OrdersListPageViewModel source = viewModel; if ((object) viewModel != null) { return (source.OpenLocationSelectionCommand, true); } else { return default; } }
		private static object OpenLocationSelectionCommandSource2(OrdersListPageViewModel viewModel) { return viewModel; }
		/// <summary>
		/// Walks a two-step path. The local starts as the view model, is replaced by
		/// AcceptedSelectedLocation, and is then cast to LocationViewModel to read Name. If either
		/// step is null the method falls through to default, (null, false). For example, a live
		/// view model with no accepted location returns (null, false), and one whose location has
		/// Name "A" returns ("A", true).
		/// </summary>
		private static (string Value, bool Found) GetAcceptedSelectedLocationName(OrdersListPageViewModel viewModel) { System.Object? location = viewModel; if ((object) viewModel != null) { location = viewModel.AcceptedSelectedLocation; if (location != null) { return (((global::JaltaLio.Mobile.Device.ViewModels.Locations.LocationViewModel) location).Name, true); } } return default; }
		/// <summary>
		/// Writes Name on the accepted location only when both the view model and
		/// AcceptedSelectedLocation are non-null; otherwise the value is dropped. The cast expects
		/// the location to be a LocationViewModel and throws InvalidCastException for any other
		/// type.
		/// </summary>
		private static void SetAcceptedSelectedLocationName(OrdersListPageViewModel viewModel, string value) { System.Object? location = viewModel; if ((object) viewModel != null) { location = viewModel.AcceptedSelectedLocation; if (location != null) { ((global::JaltaLio.Mobile.Device.ViewModels.Locations.LocationViewModel) location).Name = value; } } }
		/// <summary>
		/// Owner of the first step of the name path, the view model.
		/// </summary>
		private static object AcceptedSelectedLocationNameSource(OrdersListPageViewModel viewModel) { return viewModel; }
		/// <summary>
		/// Owner of the second step of the name path. It reads AcceptedSelectedLocation without a
		/// null check, so it needs a non-null view model and may itself return null.
		/// </summary>
		private static object AcceptedSelectedLocationNameLocationSource(OrdersListPageViewModel viewModel) { return viewModel.AcceptedSelectedLocation; }
		/// <summary>
		/// First of seven identical IsSearchMode accessor sets. All of them read and write the same
		/// property, so a write through any copy is seen by every other copy's getter.
		/// </summary>
		private static (bool Value, bool Found) GetIsSearchMode(OrdersListPageViewModel viewModel) { OrdersListPageViewModel source = viewModel; if ((object) viewModel != null) { return (source.IsSearchMode, true); } else { return default; } }
		private static void SetIsSearchMode(OrdersListPageViewModel viewModel, bool value) { OrdersListPageViewModel target = viewModel; if ((object) viewModel != null) { target.IsSearchMode = value; } else { return ; } }
		private static object IsSearchModeSource(OrdersListPageViewModel viewModel) { return viewModel; }
		/// <summary>
		/// Read-only accessor for the command that opens the search bar, paired with
		/// HideSearchBarCommand below.
		/// </summary>
		private static (System.Windows.Input.ICommand Value, bool Found) GetOpenSearchBarCommand(OrdersListPageViewModel viewModel) { OrdersListPageViewModel source = viewModel; if ((object) viewModel != null) { return (source.OpenSearchBarCommand, true); } else { return default; } }
		private static object OpenSearchBarCommandSource(OrdersListPageViewModel viewModel) { return viewModel; }
		/// <summary>
		/// Second IsSearchMode copy, identical to the first.
		/// </summary>
		private static (bool Value, bool Found) GetIsSearchMode2(OrdersListPageViewModel viewModel) { OrdersListPageViewModel source = viewModel; if ((object) viewModel != null) { return (source.IsSearchMode, true); } else { return default; } }
		private static void SetIsSearchMode2(OrdersListPageViewModel viewModel, bool value) { OrdersListPageViewModel target = viewModel; if ((object) viewModel != null) { target.IsSearchMode = value; } else { return ; } }
		private static object IsSearchModeSource2(OrdersListPageViewModel viewModel) { return viewModel; }
		/// <summary>
		/// Read-only accessor for the command that hides the search bar; a null view model gives
		/// (null, false).
		/// </summary>
		private static (System.Windows.Input.ICommand Value, bool Found) GetHideSearchBarCommand(OrdersListPageViewModel viewModel) { OrdersListPageViewModel source = viewModel; if ((object) viewModel != null) { return (source.HideSearchBarCommand, true); } else { return default; } }
		private static object HideSearchBarCommandSource(OrdersListPageViewModel viewModel) { return viewModel; }
		/// <summary>
		/// Third IsSearchMode copy.
		/// </summary>
		private static (bool Value, bool Found) GetIsSearchMode3(OrdersListPageViewModel viewModel) { OrdersListPageViewModel source = viewModel; if ((object) viewModel != null) { return (source.IsSearchMode, true); } else { return default; } }
		private static void SetIsSearchMode3(OrdersListPageViewModel viewModel, bool value) { OrdersListPageViewModel target = viewModel; if ((object) viewModel != null) { target.IsSearchMode = value; } else { return ; } }
		private static object IsSearchModeSource3(OrdersListPageViewModel viewModel) { return viewModel; }
		/// <summary>
		/// SearchText can be written back through SetSearchText, so text flows both ways between
		/// this accessor pair and the view model.
		/// </summary>
		private static (string Value, bool Found) GetSearchText(OrdersListPageViewModel viewModel) { OrdersListPageViewModel source = viewModel; if ((object) viewModel != null) { return (source.SearchText, true); } else { return default; } }
		/// <summary>
		/// Stores the given text on the view model, including null; only a null view model causes a
		/// skip.
		/// </summary>
		private static void SetSearchText(OrdersListPageViewModel viewModel, string value) { OrdersListPageViewModel target = viewModel; if ((object) viewModel != null) { target.SearchText = value; } else { return ; } }
		private static object SearchTextSource(OrdersListPageViewModel viewModel) { return viewModel; }
		/// <summary>
		/// Read-only accessor for SearchCommand.
		/// </summary>
		private static (System.Windows.Input.ICommand Value, bool Found) GetSearchCommand(OrdersListPageViewModel viewModel) { OrdersListPageViewModel source = viewModel; if ((object) viewModel != null) { return (source.SearchCommand, true); } else { return default; } }
		private static object SearchCommandSource(OrdersListPageViewModel viewModel) { return viewModel; }
		/// <summary>
		/// Fourth IsSearchMode copy.
		/// </summary>
		private static (bool Value, bool Found) GetIsSearchMode4(OrdersListPageViewModel viewModel) { OrdersListPageViewModel source = viewModel; if ((object) viewModel != null) { return (source.IsSearchMode, true); } else { return default; } }
		private static void SetIsSearchMode4(OrdersListPageViewModel viewModel, bool value) { OrdersListPageViewModel target = viewModel; if ((object) viewModel != null) { target.IsSearchMode = value; } else { return ; } }
		private static object IsSearchModeSource4(OrdersListPageViewModel viewModel) { return viewModel; }
		/// <summary>
		/// Read-only accessor for the command that opens the order-status pop-up.
		/// </summary>
		private static (System.Windows.Input.ICommand Value, bool Found) GetOpenOrderStatusesPopUpCommand(OrdersListPageViewModel viewModel) { OrdersListPageViewModel source = viewModel; if ((object) viewModel != null) { return (source.OpenOrderStatusesPopUpCommand, true); } else { return default; } }
		private static object OpenOrderStatusesPopUpCommandSource(OrdersListPageViewModel viewModel) { return viewModel; }
		/// <summary>
		/// SelectedOrderStatus is readable and writable. A null view model gives (null, false),
		/// which differs from a live view model with no status selected, which gives (null, true).
		/// </summary>
		private static (ViewModels.Orders.Common.OrderStatusViewModel Value, bool Found) GetSelectedOrderStatus(OrdersListPageViewModel viewModel) { OrdersListPageViewModel source = viewModel; if ((object) viewModel != null) { return (source.SelectedOrderStatus, true); } else { return default; } }
		/// <summary>
		/// Assigns the selected status, null included, when the view model exists.
		/// </summary>
		private static void SetSelectedOrderStatus(OrdersListPageViewModel viewModel, ViewModels.Orders.Common.OrderStatusViewModel value) { OrdersListPageViewModel target = viewModel; if ((object) viewModel != null) { target.SelectedOrderStatus = value; } else { return ; } }
		private static object SelectedOrderStatusSource(OrdersListPageViewModel viewModel) { return viewModel; }
		/// <summary>
		/// Read-only accessor for the command that opens the filter pop-up.
		/// </summary>
		private static (System.Windows.Input.ICommand Value, bool Found) GetOpenFilterPopUpCommand(OrdersListPageViewModel viewModel) { OrdersListPageViewModel source = viewModel; if ((object) viewModel != null) { return (source.OpenFilterPopUpCommand, true); } else { return default; } }
		private static object OpenFilterPopUpCommandSource(OrdersListPageViewModel viewModel) { return viewModel; }
		/// <summary>
		/// Fifth IsSearchMode copy.
		/// </summary>
		private static (bool Value, bool Found) GetIsSearchMode5(OrdersListPageViewModel viewModel) { OrdersListPageViewModel source = viewModel; if ((object) viewModel != null) { return (source.IsSearchMode, true); } else { return default; } }
		private static void SetIsSearchMode5(OrdersListPageViewModel viewModel, bool value) { OrdersListPageViewModel target = viewModel; if ((object) viewModel != null) { target.IsSearchMode = value; } else { return ; } }
		private static object IsSearchModeSource5(OrdersListPageViewModel viewModel) { return viewModel; }
		/// <summary>
		/// Returns the view model's current filter-option collection reference. There is no setter,
		/// so this file can only read which collection is in place; its items are not touched here.
		/// </summary>
		private static (System.Collections.ObjectModel.ObservableCollection<global::JaltaLio.Mobile.Presentation.ViewModels.Bases.SelectableViewModel<global::JaltaLio.Mobile.Application.Core.Enums.Orders.OrderFilterOption>> Value, bool Found) GetSelectedOrderFilterOptions(OrdersListPageViewModel viewModel) { OrdersListPageViewModel source = viewModel; if ((object) viewModel != null) { return (source.SelectedOrderFilterOptions, true); } else { return default; } }
		private static object SelectedOrderFilterOptionsSource(OrdersListPageViewModel viewModel) { return viewModel; }
		/// <summary>
		/// Read-only accessor for ResetFilterCommand.
		/// </summary>
		private static (System.Windows.Input.ICommand Value, bool Found) GetResetFilterCommand(OrdersListPageViewModel viewModel) { OrdersListPageViewModel source = viewModel; if ((object) viewModel != null) { return (source.ResetFilterCommand, true); } else { return default; } }
		private static object ResetFilterCommandSource(OrdersListPageViewModel viewModel) { return viewModel; }
		/// <summary>
		/// IsLoading is kept apart from IsBusy: each has its own getter and setter on a different
		/// view-model property.
		/// </summary>
		private static (bool Value, bool Found) GetIsLoading(OrdersListPageViewModel viewModel) { OrdersListPageViewModel source = viewModel; if ((object) viewModel != null) { return (source.IsLoading, true); } else { return default; } }
		private static void SetIsLoading(OrdersListPageViewModel viewModel, bool value) { OrdersListPageViewModel target = viewModel; if ((object) viewModel != null) { target.IsLoading = value; } else { return ; } }
		private static object IsLoadingSource(OrdersListPageViewModel viewModel) { return viewModel; }
		/// <summary>
		/// Returns the current OrderItems collection reference, or (null, false) without a view
		/// model.
		/// </summary>
		private static (System.Collections.ObjectModel.ObservableCollection<ViewModels.Orders.Common.IOrderViewModel> Value, bool Found) GetOrderItems(OrdersListPageViewModel viewModel) { OrdersListPageViewModel source = viewModel; if ((object) viewModel != null) { return (source.OrderItems, true); } else { return default; } }
		/// <summary>
		/// Replaces the whole OrderItems collection on the view model instead of changing its
		/// items, so anything holding the old reference keeps seeing the old list.
		/// </summary>
		private static void SetOrderItems(OrdersListPageViewModel viewModel, System.Collections.ObjectModel.ObservableCollection<ViewModels.Orders.Common.IOrderViewModel> value) { OrdersListPageViewModel target = viewModel; if ((object) viewModel != null) { target.OrderItems = value; } else { return ; } }
		private static object OrderItemsSource(OrdersListPageViewModel viewModel) { return viewModel; }
		/// <summary>
		/// Sixth IsSearchMode copy.
		/// </summary>
		private static (bool Value, bool Found) GetIsSearchMode6(OrdersListPageViewModel viewModel) { OrdersListPageViewModel source = viewModel; if ((object) viewModel != null) { return (source.IsSearchMode, true); } else { return default; } }
		private static void SetIsSearchMode6(OrdersListPageViewModel viewModel, bool value) { OrdersListPageViewModel target = viewModel; if ((object) viewModel != null) { target.IsSearchMode = value; } else { return ; } }
		private static object IsSearchModeSource6(OrdersListPageViewModel viewModel) { return viewModel; }
		/// <summary>
		/// Readable and writable flag on the view model; a null view model yields (false, false).
		/// </summary>
		private static (bool Value, bool Found) GetIsNewOrApprovalStatusSelected(OrdersListPageViewModel viewModel) { OrdersListPageViewModel source = viewModel; if ((object) viewModel != null) { return (source.IsNewOrApprovalStatusSelected, true); } else { return default; } }
		private static void SetIsNewOrApprovalStatusSelected(OrdersListPageViewModel viewModel, bool value) { OrdersListPageViewModel target = viewModel; if ((object) viewModel != null) { target.IsNewOrApprovalStatusSelected = value; } else { return ; } }
		private static object IsNewOrApprovalStatusSelectedSource(OrdersListPageViewModel viewModel) { return viewModel; }
		/// <summary>
		/// Seventh and last IsSearchMode copy.
		/// </summary>
		private static (bool Value, bool Found) GetIsSearchMode7(OrdersListPageViewModel viewModel) { OrdersListPageViewModel source = viewModel; if ((object) viewModel != null) { return (source.IsSearchMode, true); } else { return default; } }
		private static void SetIsSearchMode7(OrdersListPageViewModel viewModel, bool value) { OrdersListPageViewModel target = viewModel; if ((object) viewModel != null) { target.IsSearchMode = value; } else { return ; } }
		/// <summary>
		/// Returns the view model as owner of this last IsSearchMode copy, unchecked for null like
		/// the other Source functions.
		/// </summary>
		private static object IsSearchModeSource7(OrdersListPageViewModel viewModel) { return viewModel; }
	}
}
