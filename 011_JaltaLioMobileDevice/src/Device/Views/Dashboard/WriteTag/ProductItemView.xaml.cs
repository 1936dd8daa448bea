/*
 * Lays out a product card once, in the constructor, from two preferences resolved through the
 * container. Whether the options control is shown and whether the title is limited to one line
 * together decide the title's line count, the title and SKU heights, and the first row's height.
 */
using Prism.Ioc;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Core;
using JaltaLio.Mobile.Presentation.ViewModels.Products;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaltaLio.Mobile.Device.Views.Dashboard.WriteTag
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductItemView : Grid
    {
        private readonly IApplicationPreferences _applicationPreferences;

        public ProductItemView()
        {
            InitializeComponent();

            _applicationPreferences = ContainerLocator.Current.Resolve<IApplicationPreferences>();

            // This must follow InitializeComponent, because the named controls it changes exist
            // only after it runs.
            if (!_applicationPreferences.IsShowProductItemTemplateOptions)
            {
                _gridTitleSkuOptions.Children.Remove(ctrGridColorSizeWeight);
                // Removing the row definition at index 2 as well as its child leaves the options
                // grid without that row.
                _gridTitleSkuOptions.RowDefinitions.RemoveAt(2);
            }

            if (_applicationPreferences.IsProductCardTitleOfOneLine)
            {
                _labelTitle.MaxLines = 1;
                if (!_applicationPreferences.IsShowProductItemTemplateOptions)
                {
                    _labelTitle.HeightRequest = 28;
                    ctrSkuStackLayout.HeightRequest = 28;
                    // The SKU area now spans two rows of the options grid.
                    ctrSkuStackLayout.SetValue(Grid.RowSpanProperty, 2);
                    _gridHeightRow1.Height = new GridLength(58);
                }
                else
                {
                    _labelTitle.HeightRequest = 21;
                    _gridHeightRow1.Height = new GridLength(65);
                }
            }
            else
            {
                _labelTitle.MaxLines = 2;
                _labelTitle.HeightRequest = 42;
                // With a two-line title, the first row is 86 when options are shown and 64 when
                // they are hidden.
                _gridHeightRow1.Height = new GridLength(_applicationPreferences.IsShowProductItemTemplateOptions
                    ? 86
                    : 64);
            }
        }
    }
}
