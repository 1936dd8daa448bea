/*
 * Builds the filter popup's layout in code as four auto-height rows of toggle buttons and from/to
 * date cells, each cell stacking a button over a hidden date picker, all bound by name to
 * OrderFilterPopUpViewModel.
 */
using JaltaLio.Mobile.Device.ViewModels.Orders.Common;
using JaltaLio.Mobile.Device.Views.Bases;
using JaltaLio.Mobile.Presentation.Controls;
using Xamarin.Forms;

namespace JaltaLio.Mobile.Device.Views.Popups
{
    public partial class OrderFilterPopUp : BasePopUp
    {
        private OrderFilterPopUp ctrThis;
        private RowDefinition ctrRow1, ctrRow2, ctrRow3, ctrRow4;
        private BorderTextButton ctrBorderedButtonSortFrom, ctrBorderedButtonSortTo;
        private DatePicker ctrDatePickerSortFrom, ctrDatePickerSortTo;
        private Frame ctrFrame;

        public OrderFilterPopUp()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            ctrThis = this;

            ctrRow1 = new RowDefinition { Height = GridLength.Auto };
            ctrRow2 = new RowDefinition { Height = GridLength.Auto };
            ctrRow3 = new RowDefinition { Height = GridLength.Auto };
            ctrRow4 = new RowDefinition { Height = GridLength.Auto };

            var orderTypesLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            orderTypesLayout.SetBinding(VisualElement.IsVisibleProperty, nameof(OrderFilterPopUpViewModel.IsOrderTypesSelectionAvailable));
            orderTypesLayout.Children.Add(CreateSelectableButton("OrderTypes[0]"));
            orderTypesLayout.Children.Add(CreateSelectableButton("OrderTypes[1]"));

            var sortDateFromHeader = new Label();
            sortDateFromHeader.SetBinding(Label.TextProperty, nameof(OrderFilterPopUpViewModel.SortDateFromHeader));
            var sortDateToHeader = new Label();
            sortDateToHeader.SetBinding(Label.TextProperty, nameof(OrderFilterPopUpViewModel.SortDateToHeader));

            ctrBorderedButtonSortFrom = new BorderTextButton();
            ctrBorderedButtonSortFrom.SetBinding(BorderTextButton.TextProperty, nameof(OrderFilterPopUpViewModel.SortDateFromTitle));

            ctrBorderedButtonSortTo = new BorderTextButton();
            ctrBorderedButtonSortTo.SetBinding(BorderTextButton.TextProperty, nameof(OrderFilterPopUpViewModel.SortDateToTitle));

            ctrDatePickerSortFrom = new DatePicker { IsVisible = false };
            ctrDatePickerSortFrom.SetBinding(DatePicker.FormatProperty, nameof(OrderFilterPopUpViewModel.DateTimeFormat));
            ctrDatePickerSortFrom.SetBinding(DatePicker.MinimumDateProperty, nameof(OrderFilterPopUpViewModel.MinDateTime));
            ctrDatePickerSortFrom.SetBinding(DatePicker.MaximumDateProperty, nameof(OrderFilterPopUpViewModel.MaxDateTime));
            ctrDatePickerSortFrom.SetBinding(DatePicker.DateProperty, nameof(OrderFilterPopUpViewModel.SortDateFrom), BindingMode.TwoWay);

            ctrDatePickerSortTo = new DatePicker { IsVisible = false };
            ctrDatePickerSortTo.SetBinding(DatePicker.FormatProperty, nameof(OrderFilterPopUpViewModel.DateTimeFormat));
            ctrDatePickerSortTo.SetBinding(DatePicker.MaximumDateProperty, nameof(OrderFilterPopUpViewModel.MaxDateTime));
            ctrDatePickerSortTo.SetBinding(DatePicker.DateProperty, nameof(OrderFilterPopUpViewModel.SortDateTo), BindingMode.TwoWay);

            var datesGrid = new Grid
            {
                ColumnDefinitions = { new ColumnDefinition(), new ColumnDefinition() },
                RowDefinitions = { new RowDefinition { Height = GridLength.Auto }, new RowDefinition { Height = GridLength.Auto } }
            };
            datesGrid.Children.Add(sortDateFromHeader, 0, 0);
            datesGrid.Children.Add(sortDateToHeader, 1, 0);
            datesGrid.Children.Add(ctrBorderedButtonSortFrom, 0, 1);
            datesGrid.Children.Add(ctrDatePickerSortFrom, 0, 1);
            datesGrid.Children.Add(ctrDatePickerSortTo, 1, 1);
            datesGrid.Children.Add(ctrBorderedButtonSortTo, 1, 1);

            var datePeriodsLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            datePeriodsLayout.Children.Add(CreateSelectableButton("OrderDatePeriods[0]"));
            datePeriodsLayout.Children.Add(CreateSelectableButton("OrderDatePeriods[2]"));
            datePeriodsLayout.Children.Add(CreateSelectableButton("OrderDatePeriods[1]"));

            var sortOrderLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            sortOrderLayout.Children.Add(CreateSelectableButton("SortOrderByDates[0]"));
            sortOrderLayout.Children.Add(CreateSelectableButton("SortOrderByDates[1]"));

            var layout = new Grid { RowDefinitions = { ctrRow1, ctrRow2, ctrRow3, ctrRow4 } };
            layout.Children.Add(orderTypesLayout, 0, 0);
            layout.Children.Add(datesGrid, 0, 1);
            layout.Children.Add(datePeriodsLayout, 0, 2);
            layout.Children.Add(sortOrderLayout, 0, 3);

            ctrFrame = new Frame { Content = layout };
            Content = ctrFrame;
        }

        /// <summary>
        /// Sets the button's BindingContext to an indexed path such as OrderTypes[0], so each
        /// button binds to one list item.
        /// </summary>
        private static BorderedButton CreateSelectableButton(string path)
        {
            var button = new BorderedButton();
            button.SetBinding(BindableObject.BindingContextProperty, path);
            return button;
        }
    }
}
