/*
 * Shows a popup for scan-reader settings. The constructor loads the XAML and keeps the popup open
 * when the background is tapped. LoadDataTemplate builds a two-row grid in code. An icon button
 * fills the left column, and two label rows on the right show the scan mode and the selected
 * session. The button's command comes from the popup's view model, while the labels bind to
 * properties of whatever binding context the grid receives.
 */
using JaltaLio.Mobile.Application.Core;
using JaltaLio.Mobile.Device.ViewModels.Service;
using JaltaLio.Mobile.Device.Views.Bases;
using JaltaLio.Mobile.Presentation.Controls;
using JaltaLio.Mobile.Presentation.Core;
using JaltaLio.Mobile.Presentation.Core.AttachedProperties;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaltaLio.Mobile.Device.Views.Popups
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ScanReaderSettingsPopUp : BasePopUp
	{
		public ScanReaderSettingsPopUp()
		{
			InitializeComponent();
			// Tapping outside the popup does not dismiss it.
			CloseWhenBackgroundIsClicked = false;
		}

		/// <summary>
		/// Uses the XAML translate extension from code by calling ProvideValue with no service
		/// provider and casting the result to string.
		/// </summary>
		static string Translate(string key)
		{
			return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
		}

		object LoadDataTemplate()
		{
			// The auto-width column holds the icon, and the star column gives the rest of the
			// width to the two text rows.
			Grid grid = new Grid
			{
				RowDefinitions =
				{
					new RowDefinition{Height = GridLength.Auto},
					new RowDefinition{Height = GridLength.Auto},
				},
				ColumnDefinitions =
				{
					new ColumnDefinition{Width = GridLength.Auto},
					new ColumnDefinition{Width = GridLength.Star},
				}
			};

			// Row heights are set as fractions of screen height. The OnIdiom cast picks the value
			// for the current device, for example 0.065 on a phone or 0.05 on a tablet.
			grid.SetValue(
				ElementSizeAttachedProperty.HeightPersentOfHeightScreenProperty,
                (double)new OnIdiom<double> { Phone = 0.065, Tablet = 0.05 }
                );
            grid.SetValue(
                ElementSizeAttachedProperty.HighScalledHeightPersentOfHeightScreenProperty,
                (double)new OnIdiom<double> { Phone = 0.061, Tablet = 0.04 }
                );

            grid.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);

			//Icon
			BorderedButton icon = new BorderedButton // Icon
			{
				Style = (Style)Xamarin.Forms.Application.Current.Resources["keyStyleScanModeBorderedButton"]
			};
			icon.SetValue(Grid.RowProperty, 0);
			icon.SetValue(Grid.RowSpanProperty, 2);
			icon.SetValue(Grid.ColumnProperty, 0);
			icon.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Start);
			// The grid's own binding context is the item, so the command is found by walking up to
			// the nearest ancestor whose binding context is a ScanReaderSettingsPopUpViewModel.
			icon.SetBinding(BorderedButton.CommandProperty, new Binding(
				nameof(ScanReaderSettingsPopUpViewModel.SelectDefaultScanSettingCommand),
				source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ScanReaderSettingsPopUpViewModel))));

			Label iconLabel = new Label()
			{
				Style = (Style)Xamarin.Forms.Application.Current.Resources["SecondaryLabelLargeTitleBold"],
				HorizontalOptions = LayoutOptions.Center
			};
			// "Title" resolves against the item's binding context, not the popup view model.
			iconLabel.SetBinding(Label.TextProperty, new Binding("Title"));
			icon.Content = iconLabel;

			//SelectedCommand Mode
			StackLayout layout1 = new StackLayout();
            layout1.SetValue(Grid.RowProperty, 0);
            layout1.SetValue(Grid.ColumnProperty, 1);
			layout1.Orientation = StackOrientation.Horizontal;
			layout1.Children.Add(new Label()//Label left
			{
				Text = Translate(TranslationConstants.csScanMode),
				Style = (Style)Xamarin.Forms.Application.Current.Resources["SecondaryLabelSubTitle"],
			});
			Label label1 = new Label //not left
			{
				Style = (Style)Xamarin.Forms.Application.Current.Resources["LabelSubTitleBold"],
				HorizontalOptions = LayoutOptions.Start
			}; 
			// The converter from the application resources turns the selected scan mode value into
			// the text that is displayed.
			label1.SetBinding(Label.TextProperty, new Binding("Model.SelectedScanMode", converter: (IValueConverter)Xamarin.Forms.Application.Current.Resources["ScanCommandModeTranslationConverter"]));
			layout1.Children.Add(label1);

			//Selected Session
			StackLayout layout2 = new StackLayout();
			layout2.SetValue(Grid.RowProperty, 1);
			layout2.SetValue(Grid.ColumnProperty, 1);
			layout2.Orientation = StackOrientation.Horizontal;
			layout2.Children.Add(new Label()//Label left
			{
				Text = Translate(TranslationConstants.csSelectedSession),
				Style = (Style)Xamarin.Forms.Application.Current.Resources["SecondaryLabelSubTitle"],
			});
			Label label2 = new Label //not left
			{
				Style = (Style)Xamarin.Forms.Application.Current.Resources["LabelSubTitleBold"],
				HorizontalOptions = LayoutOptions.Start
			};
			// No converter is used here, so the session value is shown as Label text as is.
			label2.SetBinding(Label.TextProperty, new Binding("Model.SelectedSession"));
			layout2.Children.Add(label2);

			// Placement comes from the Grid attached properties set above; the order of adding
			// only decides which child is drawn on top.
			grid.Children.Add(icon);
			grid.Children.Add(layout1);
			grid.Children.Add(layout2);
			return grid;
		}
	}
}
