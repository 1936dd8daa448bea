/*
 * Drives an order filter pop-up by building fixed option lists for order type, date period and two
 * sort directions, seeding their selection from the incoming OrderFilterModel and writing every
 * user choice straight back into that same Model. Date period buttons and the from/to dates drive
 * each other: choosing a period sets both dates under a guard flag, a hand-edited date clears the
 * period, and AlignSortDatesToDatePeriods reselects a period whenever the dates match one. The two
 * sort options exclude each other, each handler first toggling the other off. Apply realigns the
 * dates, waits briefly and closes with the Model, while Reset returns to defaults.
 */
using JaltaLio.Constant.Enums;
using JaltaLio.Mobile.Application.Core.Enums.Orders;
using JaltaLio.Mobile.Application.Core.Models.Orders;
using JaltaLio.Mobile.Application.Core;
using JaltaLio.Mobile.Application.BusinessLogic.Extensions.Orders;
using JaltaLio.Mobile.Device.ViewModels.Base;
using JaltaLio.Mobile.Presentation.ViewModels;
using JaltaLio.Mobile.Presentation.ViewModels.Bases;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;

namespace JaltaLio.Mobile.Device.ViewModels.Orders.Common
{
	public class OrderFilterPopUpViewModel : PopUpViewModelBase<OrderFilterModel>
	{
		/// <summary>
		/// Currently highlighted item of each option list; null means nothing is selected in that
		/// list.
		/// </summary>
		SelectableViewModel<OrderFilterType> _selectedOrderFilterType;
		SelectableViewModel<OrderDatePeriod> _selectedOrderDateType;
		SelectableViewModel<OrderDirection> _selectedSortOrderByDate;
		SelectableViewModel<OrderDirection> _selectedSortOrderByTagsCount;

		/// <summary>
		/// Set while a period command assigns both dates, so the date setters do not treat that
		/// change as a manual edit and drop the period just chosen.
		/// </summary>
		bool _ignoreResetingOfDateTimePeriod;
		bool _isCustomDatePeriodSelected;
		bool _isOrderTypesSelectionAvailable;
		double _RowDefinitionDefault;

		DateTime? _sortDateFrom;
		DateTime? _sortDateTo;

		/// <summary>
		/// These bounds are computed once when the view model is created, so later comparisons use
		/// the day on which the pop-up opened.
		/// </summary>
		readonly DateTime csTodayStart = DateTime.UtcNow.ToLocalTime().Date;
		/// <summary>
		/// AddMinutes(1439) gives 23:59 of today; the period matching below relies on exact
		/// equality with this value.
		/// </summary>
		readonly DateTime csTodayEnd = DateTime.UtcNow.ToLocalTime().Date.AddMinutes(-1 + 1440);
		readonly DateTime csMonthStart = DateTime.UtcNow.ToLocalTime().Date.AddDays(-(DateTime.UtcNow.ToLocalTime().Date).Day + 1);
		/// <summary>
		/// Monday of the current week: Sunday (0) gives (0+6)%7 = 6 days back, Wednesday (3) gives
		/// 9%7 = 2 days back.
		/// </summary>
		readonly DateTime csWeekStart = DateTime.UtcNow.ToLocalTime().Date.AddDays(-(((Int32)(DateTime.UtcNow.ToLocalTime().Date).DayOfWeek + 6) % 7));

		public OrderFilterPopUpViewModel(OrderFilterModel model, TaskCompletionSource<OrderFilterModel> taskCompletionSource) : base(model, taskCompletionSource)
		{
			_isOrderTypesSelectionAvailable = true;

			OrderTypes = new System.Collections.ObjectModel.ObservableCollection<SelectableViewModel<OrderFilterType>>();
			OrderDatePeriods = new System.Collections.ObjectModel.ObservableCollection<SelectableViewModel<OrderDatePeriod>>();

			SortOrderByDates = new System.Collections.ObjectModel.ObservableCollection<SelectableViewModel<OrderDirection>>();
			SortOrderByTagsCount = new System.Collections.ObjectModel.ObservableCollection<SelectableViewModel<OrderDirection>>();

			OrderTypes.Add(new SelectableViewModel<OrderFilterType>(OrderFilterType.All));
			OrderTypes.Add(new SelectableViewModel<OrderFilterType>(OrderFilterType.Consignment));
			// The third option depends on placement: Shipping yields Sales with the sales title,
			// any other placement yields Purchase.
			OrderTypes.Add(new SelectableViewModel<OrderFilterType>(model.OrderPlacementType == OrderPlacementType.Shipping ? OrderFilterType.Sales : OrderFilterType.Purchase) { Title = _translationService.Translate(model.OrderPlacementType == OrderPlacementType.Shipping ? TranslationConstants.csSales : TranslationConstants.csPurchases) });

			OrderDatePeriods.Add(new SelectableViewModel<OrderDatePeriod>(OrderDatePeriod.Today));
			OrderDatePeriods.Add(new SelectableViewModel<OrderDatePeriod>(OrderDatePeriod.Month));
			OrderDatePeriods.Add(new SelectableViewModel<OrderDatePeriod>(OrderDatePeriod.Week));


			// List order matters: Reset takes SortOrderByDates.First(), so DESC by date is the
			// default sort.
			SortOrderByDates.Add(new SelectableViewModel<OrderDirection>(OrderDirection.DESC));
			SortOrderByDates.Add(new SelectableViewModel<OrderDirection>(OrderDirection.ASC));

			SortOrderByTagsCount.Add(new SelectableViewModel<OrderDirection>(OrderDirection.ASC));
			SortOrderByTagsCount.Add(new SelectableViewModel<OrderDirection>(OrderDirection.DESC));

			SelectOrderFilterTypeCommand = new DelegateCommand<SelectableViewModel<OrderFilterType>>(OnSelectOrderFilterTypeCommand);
			SelectOrderFilterDatePeriodCommand = new DelegateCommand<SelectableViewModel<OrderDatePeriod>>(OnSelectOrderFilterDatePeriodCommand);
			SelectOrderFilterByDateCommand = new DelegateCommand<SelectableViewModel<OrderDirection>>(OnSelectOrderFiltterByDateCommand);
			SelectOrderFilterByTagsCountCommand = new DelegateCommand<SelectableViewModel<OrderDirection>>(OnSelectOrderFilterByTagsCountCommand);

			ApplyCommand = new System.Windows.Input.AsyncCommand(ApplyCommandAsync);
			ResetCommand = new DelegateCommand(OnResetCommand);

			SortDateFromHeader = $"{_translationService.Translate(TranslationConstants.csFrom)}:";
			SortDateToHeader = $"{_translationService.Translate(TranslationConstants.csTo)}:";

			// These assignments go through the setters, so they also write the Model and may
			// select a matching date period.
			SortDateFrom = model.StartDate;
			SortDateTo = model.EndDate;

			// Fills a missing end date with the end of today when only a start date is present.
			AlignSortDates();

			var orderFilterTypes = model.OrderTypeStatuses.Select(x => x.Key.ToOrderFilterType());

			// Exactly one order type in the Model preselects that type; zero or several fall back
			// to All. First throws if the mapped type is not among OrderTypes.
			if (orderFilterTypes.Count() == 1)
			{
				var selectedOrderType = orderFilterTypes.First();

				SelectOrderFilterTypeCommand.Execute(OrderTypes.First(x => x.Model == selectedOrderType));
			}
			else
			{
				SelectOrderFilterTypeCommand.Execute(OrderTypes.First(x => x.Model == OrderFilterType.All));
			}

			// Only CreatedDate or Items preselect a sort option; any other sort field leaves both
			// sort lists unselected.
			var orderDirection = model.Asc ? OrderDirection.ASC : OrderDirection.DESC;

			if (model.OrderBy == JaltaLio.Constant.Enums.Orders.OrderOrderField.CreatedDate)
			{
				SelectOrderFilterByDateCommand.Execute(SortOrderByDates.First(x => x.Model == orderDirection));
			}
			else if (model.OrderBy == JaltaLio.Constant.Enums.Orders.OrderOrderField.Items)
			{
				SelectOrderFilterByTagsCountCommand.Execute(SortOrderByTagsCount.First(x => x.Model == orderDirection));
			}
		}

		public System.Collections.ObjectModel.ObservableCollection<SelectableViewModel<OrderFilterType>> OrderTypes { get; }
		public System.Collections.ObjectModel.ObservableCollection<SelectableViewModel<OrderDatePeriod>> OrderDatePeriods { get; }
		public System.Collections.ObjectModel.ObservableCollection<SelectableViewModel<OrderDirection>> SortOrderByDates { get; }
		public System.Collections.ObjectModel.ObservableCollection<SelectableViewModel<OrderDirection>> SortOrderByTagsCount { get; }
		public ICommand SelectOrderFilterTypeCommand { get; }
		public ICommand SelectOrderFilterDatePeriodCommand { get; }
		public ICommand SelectOrderFilterByDateCommand { get; }
		public ICommand SelectOrderFilterByTagsCountCommand { get; }
		public ICommand ApplyCommand { get; }
		public ICommand ResetCommand { get; }

		/// <summary>
		/// Null dates show as an empty string; set dates are shown in local time with the fixed
		/// MM/dd/yyyy invariant pattern.
		/// </summary>
		public string SortDateFromTitle => SortDateFrom?.ToLocalTime().ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture) ?? string.Empty;
		public string SortDateToTitle => SortDateTo?.ToLocalTime().ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture) ?? string.Empty;
		public string SortDateFromHeader { get; }
		public string SortDateToHeader { get; }
		public DateTime? SortDateFrom
		{
			get => _sortDateFrom;
			set
			{
				// Order in the change callback: refresh the title, drop a selected period unless
				// the guard is on, store the date in the Model, then look for a period that
				// matches the new range.
				SetProperty(ref _sortDateFrom, value, () =>
				{
					RaisePropertyChanged(nameof(SortDateFromTitle));

					ResetOrderFilterDatePeriod();

					Model.StartDate = value;

					AlignSortDatesToDatePeriods();

					// Choosing a start date with no end date fills the end with the end of today,
					// which re-enters the SortDateTo setter.
					if (_sortDateTo == null)
					{
						SortDateTo = csTodayEnd;
					}
				});
			}
		}
		public DateTime? SortDateTo
		{
			get => _sortDateTo;
			set
			{
				SetProperty(ref _sortDateTo, value, () =>
				{
					RaisePropertyChanged(nameof(SortDateToTitle));

					ResetOrderFilterDatePeriod();

					Model.EndDate = value;

					AlignSortDatesToDatePeriods();
				});
			}
		}
		public DateTime MinDateTime => DateTime.MinValue;
		/// <summary>
		/// The end of today caps the selectable dates, so future dates cannot be picked.
		/// </summary>
		public DateTime MaxDateTime => csTodayEnd;
		public string DateTimeFormat => "MM/dd/yyyy";
		public bool IsCustomDatePeriodSelected
		{
			get => _isCustomDatePeriodSelected;
			set => SetProperty(ref _isCustomDatePeriodSelected, value);
		}
		public bool IsOrderTypesSelectionAvailable
		{
			get => _isOrderTypesSelectionAvailable;
			set => SetProperty(ref _isOrderTypesSelectionAvailable, value);
		}
		public double RowDefinitionDefault
		{
			get => _RowDefinitionDefault;
			set => SetProperty(ref _RowDefinitionDefault, value);
		}

		/// <summary>
		/// The Model's period is cleared first, so any range that matches no branch leaves it null.
		/// Today matches either today start to today end or both dates equal to today start; Month
		/// and Week need the end at today start or today end.
		/// </summary>
		void AlignSortDatesToDatePeriods()
		{
			Model.SelectedOrderDatePeriod = null;

			if ((_sortDateFrom == csTodayStart && _sortDateTo == csTodayEnd) ||
				(_sortDateFrom == _sortDateTo && _sortDateFrom == csTodayStart))
			{
				SelectOrderFilterDatePeriodCommand.Execute(OrderDatePeriods.First(x => x.Model == OrderDatePeriod.Today));
			}
			else if (_sortDateFrom == csMonthStart && (_sortDateTo == csTodayStart || _sortDateTo == csTodayEnd))
			{
				SelectOrderFilterDatePeriodCommand.Execute(OrderDatePeriods.First(x => x.Model == OrderDatePeriod.Month));
			}
			else if (_sortDateFrom == csWeekStart && (_sortDateTo == csTodayStart || _sortDateTo == csTodayEnd))
			{
				SelectOrderFilterDatePeriodCommand.Execute(OrderDatePeriods.First(x => x.Model == OrderDatePeriod.Week));
			}
		}

		void AlignSortDates()
		{
			if (SortDateFrom != null)
			{
				if (SortDateTo == null)
				{
					SortDateTo = csTodayEnd;
				}
			}
		}

		void OnSelectOrderFilterDatePeriodCommand(SelectableViewModel<OrderDatePeriod> model)
		{
			// Stored before the early return, so reselecting the current item still restores the
			// period that AlignSortDatesToDatePeriods just nulled.
			Model.SelectedOrderDatePeriod = model.Model;

			if (_selectedOrderDateType != null)
			{
				if (_selectedOrderDateType.Model == model.Model)
				{
					return;
				}
				else
				{
					_selectedOrderDateType.IsSelected = false;
				}
			}
			_selectedOrderDateType = model;
			model.IsSelected = true;

			/// Use this variable for preventing call of <see cref="ResetOrderFilterDatePeriod"/>
			_ignoreResetingOfDateTimePeriod = true;
			// Each date assignment also runs AlignSortDatesToDatePeriods; a nested run for the
			// period just stored finds it already selected and returns early.
			switch (model.Model)
			{
				case OrderDatePeriod.Today:
					SortDateFrom = csTodayStart;
					SortDateTo = csTodayEnd;
					break;
				case OrderDatePeriod.Month:
					SortDateFrom = csMonthStart;
					SortDateTo = csTodayEnd;
					break;
				case OrderDatePeriod.Week:
					SortDateFrom = csWeekStart;
					SortDateTo = csTodayEnd;
					break;
			}
			// End of hack for preventing call of <see cref="ResetOrderFilterDatePeriod"/>
			_ignoreResetingOfDateTimePeriod = false;
			IsCustomDatePeriodSelected = false;
		}

		/// <Summary>
		/// Works only for case when SortDateFrom or SortDateTo was changed manually
		/// </Summary>
		void ResetOrderFilterDatePeriod()
		{
			// Nothing to undo when the guard is on or no period is highlighted; otherwise a manual
			// date edit removes the highlight and marks the range as custom.
			if (_ignoreResetingOfDateTimePeriod || _selectedOrderDateType == null)
			{
				return;
			}

			_selectedOrderDateType.IsSelected = false;
			_selectedOrderDateType = null;
			IsCustomDatePeriodSelected = true;
		}

		void OnSelectOrderFilterTypeCommand(SelectableViewModel<OrderFilterType> model)
		{
			// Type selection never toggles off: tapping the selected type again leaves it
			// selected.
			SelectOrderFilterByDirection(ref _selectedOrderFilterType, model);

			if (model.Model == OrderFilterType.All)
			{
				Model.ResetOrderFilterTypesToAll();
			}
			else
			{
				// A single type replaces the whole dictionary with that type and an empty status
				// list.
				Model.OrderTypeStatuses = new Dictionary<OrderType, List<JaltaLio.Constant.Enums.Orders.OrderStatus>>()
				{
					{  model.Model.ToOrderType(), new List<JaltaLio.Constant.Enums.Orders.OrderStatus>()}
				};
			}
		}

		void OnSelectOrderFilterByTagsCountCommand(SelectableViewModel<OrderDirection> model)
		{
			// Passing the date handler its own stored item makes it toggle that item off. This
			// relies on at most one of the two sort fields being non-null, otherwise the two
			// handlers would keep calling each other.
			if (_selectedSortOrderByDate != null)
			{
				OnSelectOrderFiltterByDateCommand(_selectedSortOrderByDate);
			}

			SelectOrderFilterByDirection(ref _selectedSortOrderByTagsCount, model, isDeselectTheSameModel: true);

			// The Model changes only when this option ends up selected; toggling it off leaves
			// OrderBy and Asc as they were.
			if (model.IsSelected)
			{
				Model.OrderBy = JaltaLio.Constant.Enums.Orders.OrderOrderField.Items;
				Model.Asc = model.Model == OrderDirection.ASC;
			}
		}

		void OnSelectOrderFiltterByDateCommand(SelectableViewModel<OrderDirection> model)
		{
			if (_selectedSortOrderByTagsCount != null)
			{
				OnSelectOrderFilterByTagsCountCommand(_selectedSortOrderByTagsCount);
			}

			SelectOrderFilterByDirection(ref _selectedSortOrderByDate, model, isDeselectTheSameModel: true);

			if (model.IsSelected)
			{
				Model.OrderBy = JaltaLio.Constant.Enums.Orders.OrderOrderField.CreatedDate;
				Model.Asc = model.Model == OrderDirection.ASC;
			}
		}

		/// <summary>
		/// Shared selection toggle: the same instance with an equal value either stays selected or,
		/// when isDeselectTheSameModel is set, is cleared; any other item replaces the previous
		/// one.
		/// </summary>
		void SelectOrderFilterByDirection<T>(ref SelectableViewModel<T> savedModel, SelectableViewModel<T> model, bool isDeselectTheSameModel = false)
		{
			if (savedModel != null)
			{
				if (savedModel == model && savedModel.Model.Equals(model.Model))
				{
					if (isDeselectTheSameModel)
					{
						savedModel.IsSelected = false;
						savedModel = null;
					}
					return;
				}
				else
				{
					savedModel.IsSelected = false;
				}
			}
			savedModel = model;
			model.IsSelected = true;
		}

		async Task ApplyCommandAsync()
		{
			AlignSortDates();
			AlignSortDatesToDatePeriods();

			// A short pause of 0.2 seconds before the pop-up closes.
			await Task.Delay(TimeSpan.FromSeconds(0.2));

			// Assumes the base CloseCommand is an IAsyncCommand<OrderFilterModel> and hands it the
			// edited Model as the pop-up result.
			await ((Xamarin.CommunityToolkit.ObjectModel.IAsyncCommand<OrderFilterModel>)CloseCommand).ExecuteAsync(Model);
		}

		void OnResetCommand()
		{
			// The first order type is All.
			SelectOrderFilterTypeCommand.Execute(OrderTypes.First());
			// From is cleared while To still holds a value, so the setter's fill-in of the end
			// date does not run; once both are null no period matches.
			SortDateFrom = null;
			SortDateTo = null;

			// Re-executing with the selected item toggles the tag count sort off.
			if (_selectedSortOrderByTagsCount != null && _selectedSortOrderByTagsCount.IsSelected)
			{
				SelectOrderFilterByTagsCountCommand.Execute(_selectedSortOrderByTagsCount);
			}

			var sortByDate = SortOrderByDates.First();

			// If DESC by date is already selected, executing again would toggle it off, so the
			// method returns instead.
			if (_selectedSortOrderByDate != null)
			{
				if (_selectedSortOrderByDate.Model == sortByDate.Model && _selectedSortOrderByDate.IsSelected)
				{
					return;
				}
			}

			SelectOrderFilterByDateCommand.Execute(sortByDate);
		}
	}
}
