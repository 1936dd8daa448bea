/*
 * Builds in code a centred modal popup with an icon, up to five centred text lines, and either a
 * Yes/No pair or a single OK button, all bound to the popup's binding context. InitializeComponent
 * configures the background, lays out a sixteen-row, two-column grid and fills it through static
 * factory helpers; each helper places its view in grid cells and binds it to properties such as
 * PopUpType, IsConfirmationPopUpType and the button orientation flags. Data triggers pick the
 * icon's image and colour by popup type, and move or recolour the buttons when those flags change.
 * Every style, colour and image is fetched from the application resource dictionary while the
 * popup is constructed.
 */
using System.ComponentModel;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.CommunityToolkit.Converters;
using JaltaLio.Mobile.Device.Views.Bases;
using JaltaLio.Mobile.Application.Core;
using JaltaLio.Mobile.Presentation.Controls;
using JaltaLio.Mobile.Presentation.Core;
using JaltaLio.Mobile.Presentation.Core.AttachedProperties;
using JaltaLio.Mobile.Presentation.Core.Extensions;

namespace JaltaLio.Mobile.Device.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WarningPopUp : BasePopUp
    {
        public WarningPopUp()
        {
            // Builds and assigns Content immediately; every binding created here only resolves
            // once a binding context is supplied.
            this.InitializeComponent();
        }

        /// <summary>
        /// Rows 3, 5, 7, 9 and 11 hold the text labels, row 1 the 90-unit icon, and rows 13 and 14
        /// the buttons. The star rows share leftover height in the ratio .3:.2:.2:.2:.2, so if 110
        /// units remain, the first gets 30 and each of the others 20. The cast of OnIdiom to double
        /// picks 0.76 on phones and 0.42 on tablets for the running device.
        /// </summary>
        private void InitializeComponent()
        {
            this.BackgroundInputTransparent = false;
            this.CloseWhenBackgroundIsClicked = false;

            var grid = new Grid
            {
                HorizontalOptions = LayoutOptions.Center,
                RowDefinitions = (RowDefinitionCollection)new RowDefinitionCollectionTypeConverter()
                    .ConvertFromInvariantString("20,90,.3*,Auto,.2*,Auto,.2*,Auto,.2*,Auto,.2*,Auto,20,50,Auto,20"),
                ColumnDefinitions = (ColumnDefinitionCollection)new ColumnDefinitionCollectionTypeConverter()
                    .ConvertFromInvariantString("*,*"),
                ColumnSpacing = 20d,
                RowSpacing = 0d,
                Margin = new Thickness(10d, 0d)
            };
            grid.SetValue(ElementSizeAttachedProperty.WidthPersentOfScreenProperty, (double)new OnIdiom<double> { Phone = .76, Tablet = .42 });

            grid.Children.Add(CreateIconButton());
            grid.Children.Add(CreateTextLabel(3, "SecondaryLabelLargeTitle", "IsPreTitleNotEmpty", "PreTitle"));
            grid.Children.Add(CreateTextLabel(5, "LabelTitle", "IsTitleNotEmpty", "Title"));
            grid.Children.Add(CreateTextLabel(7, "LabelTitle", null, "Message"));
            grid.Children.Add(CreateTextLabel(9, "SecondaryLabelLargeTitle", "IsSubMessageNotEmpty", "SubMessage"));
            grid.Children.Add(CreateTextLabel(11, "LabelTitle", "IsDescriptionNotEmpty", "Description"));
            grid.Children.Add(CreateYesButton());
            grid.Children.Add(CreateNoButton());
            grid.Children.Add(CreateOkButton());

            var stackLayout = new StackLayout();
            stackLayout.Children.Add(grid);

            var frame = new Frame
            {
                Style = (Style)FindResource("PopupFrameBaseStyle"),
                IsClippedToBounds = true,
                HorizontalOptions = LayoutOptions.Center,
                Content = stackLayout
            };

            this.Content = frame;
        }

        /// <summary>
        /// Reads only the current application's dictionary, so Application.Current must exist; a
        /// missing key makes the ResourceDictionary indexer throw KeyNotFoundException, which
        /// aborts popup construction.
        /// </summary>
        private static object FindResource(string key)
        {
            return Xamarin.Forms.Application.Current.Resources[key];
        }

        /// <summary>
        /// Evaluates the SVG markup extension outside XAML by calling ProvideValue directly with a
        /// null service provider; the untyped result is used as a trigger setter value.
        /// </summary>
        private static object GetSvgImage(string image)
        {
            return ((IMarkupExtension)new SvgImageResourcesExtension { Source = image }).ProvideValue(null);
        }

        private static BorderedImageButton CreateIconButton()
        {
            var iconButton = new BorderedImageButton
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            // The icon spans both columns of row 1, whose fixed 90-unit height matches the 90x90
            // image request below.
            Grid.SetRow(iconButton, 1);
            Grid.SetColumn(iconButton, 0);
            Grid.SetColumnSpan(iconButton, 2);
            iconButton.SetValue(BorderedImageButton.ImageHeightRequestProperty, 90d);
            iconButton.SetValue(BorderedImageButton.ImageWidthRequestProperty, 90d);

            // The PopUpType values are distinct, so at most one trigger applies at a time; with no
            // match, no image or colour is set. For example, "Warning" yields WarningColor with
            // the warning image, while "Confirmation" and "Question" pair SuccessColor with that
            // same warning image.
            iconButton.Triggers.Add(CreatePopUpTypeTrigger("Error", "ErrorColor", ImagesConstants.csInfoAlert));
            iconButton.Triggers.Add(CreatePopUpTypeTrigger("ErrorConfirmation", "ErrorColor", ImagesConstants.csInfoAlert));
            iconButton.Triggers.Add(CreatePopUpTypeTrigger("Warning", "WarningColor", ImagesConstants.csWarning));
            iconButton.Triggers.Add(CreatePopUpTypeTrigger("WarningConfirmation", "WarningColor", ImagesConstants.csWarning));
            iconButton.Triggers.Add(CreatePopUpTypeTrigger("Confirmation", "SuccessColor", ImagesConstants.csWarning));
            iconButton.Triggers.Add(CreatePopUpTypeTrigger("Question", "SuccessColor", ImagesConstants.csWarning));

            return iconButton;
        }

        private static DataTrigger CreatePopUpTypeTrigger(string popUpType, string colorKey, string image)
        {
            var trigger = new DataTrigger(typeof(BorderedImageButton))
            {
                Binding = new Binding("PopUpType"),
                Value = popUpType
            };
            // Both setter values are resolved once, when the trigger is built, so later changes to
            // these resources do not reach the icon.
            trigger.Setters.Add(new Setter { Property = BorderedImageButton.ImageColorProperty, Value = FindResource(colorKey) });
            trigger.Setters.Add(new Setter { Property = BorderedImageButton.ImageSourceProperty, Value = GetSvgImage(image) });
            return trigger;
        }

        /// <summary>
        /// A null visibilityPath leaves the label always visible, which is how the Message row is
        /// shown unconditionally; every label spans both columns and is centred.
        /// </summary>
        private static Label CreateTextLabel(int row, string styleKey, string visibilityPath, string textPath)
        {
            var label = new Label
            {
                Style = (Style)FindResource(styleKey),
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(label, row);
            Grid.SetColumn(label, 0);
            Grid.SetColumnSpan(label, 2);
            if (visibilityPath != null)
            {
                label.SetBinding(VisualElement.IsVisibleProperty, new Binding(visibilityPath));
            }
            label.SetBinding(Label.TextProperty, new Binding(textPath));
            return label;
        }

        /// <summary>
        /// In horizontal layout the Yes button sits in column 0 aligned End and the No button in
        /// column 1 aligned Start, so they meet at the centre separated by the 20-unit column
        /// spacing. The inverted binding hides both whenever IsConfirmationPopUpType is true,
        /// leaving row 13 to the OK button.
        /// </summary>
        private static BorderedButton CreateYesButton()
        {
            var yesButton = new BorderedButton
            {
                HorizontalOptions = LayoutOptions.End,
                Style = (Style)FindResource("keyBorderedButtonWithShadow")
            };
            Grid.SetColumn(yesButton, 0);
            Grid.SetRow(yesButton, 13);
            yesButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsConfirmationPopUpType", converter: new InvertedBoolConverter()));
            yesButton.SetValue(ElementSizeAttachedProperty.WidthPersentOfScreenProperty, 0.26);
            yesButton.SetValue(BorderedButton.ContentBackgroundColorProperty, FindResource("PrimaryColor"));
            yesButton.SetBinding(BorderedButton.CommandProperty, new Binding("YesCommand"));

            var verticalTrigger = new DataTrigger(typeof(BorderedButton))
            {
                Binding = new Binding("IsButtonsOrientationHorizontal"),
                Value = "False"
            };
            // When buttons are stacked vertically, Yes spans both columns centred in row 13 and
            // widens to 0.72 of the screen on phones or 0.32 on tablets.
            verticalTrigger.Setters.Add(new Setter { Property = ElementSizeAttachedProperty.WidthPersentOfScreenProperty, Value = (double)new OnIdiom<double> { Phone = .72, Tablet = .32 } });
            verticalTrigger.Setters.Add(new Setter { Property = Grid.ColumnSpanProperty, Value = 2 });
            verticalTrigger.Setters.Add(new Setter { Property = Grid.ColumnProperty, Value = 0 });
            verticalTrigger.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center });
            yesButton.Triggers.Add(verticalTrigger);

            var reversedTrigger = new DataTrigger(typeof(BorderedButton))
            {
                Binding = new Binding("IsButtonsOrientationReversed"),
                Value = "True"
            };
            // Reversed orientation swaps emphasis: Yes turns white with primary-coloured text,
            // while the No button's triggers below make it primary with white text.
            reversedTrigger.Setters.Add(new Setter { Property = BorderedButton.ContentBackgroundColorProperty, Value = new SolidColorBrush(Color.White) });
            yesButton.Triggers.Add(reversedTrigger);

            var yesLabel = new Label
            {
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.Center,
                Style = (Style)FindResource("LabelTitleBold")
            };
            yesLabel.SetBinding(Label.TextProperty, new Binding("OkButtonTitle"));

            var labelReversedTrigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("IsButtonsOrientationReversed"),
                Value = "True"
            };
            labelReversedTrigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = FindResource("PrimaryColor") });
            yesLabel.Triggers.Add(labelReversedTrigger);

            yesButton.SetValue(BorderedButton.ContentProperty, yesLabel);
            return yesButton;
        }

        /// <summary>
        /// Mirrors CreateYesButton with the inverse colouring: a white fill, a primary border and
        /// primary text by default. It invokes NoCommand.
        /// </summary>
        private static BorderedButton CreateNoButton()
        {
            var noButton = new BorderedButton
            {
                HorizontalOptions = LayoutOptions.Start,
                Style = (Style)FindResource("keyBorderedButtonWithShadow")
            };
            Grid.SetColumn(noButton, 1);
            Grid.SetRow(noButton, 13);
            noButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsConfirmationPopUpType", converter: new InvertedBoolConverter()));
            noButton.SetValue(ElementSizeAttachedProperty.WidthPersentOfScreenProperty, 0.26);
            noButton.SetValue(BorderedButton.ContentBackgroundColorProperty, new SolidColorBrush(Color.White));
            noButton.SetValue(BorderedButton.BorderColorProperty, FindResource("PrimaryColor"));
            noButton.SetBinding(BorderedButton.CommandProperty, new Binding("NoCommand"));

            var verticalTrigger = new DataTrigger(typeof(BorderedButton))
            {
                Binding = new Binding("IsButtonsOrientationHorizontal"),
                Value = "False"
            };
            // Vertically the No button drops to row 14, the Auto row under the buttons, and gets a
            // 10-unit top margin so it does not touch the Yes button above.
            verticalTrigger.Setters.Add(new Setter { Property = Grid.RowProperty, Value = 14 });
            verticalTrigger.Setters.Add(new Setter { Property = Grid.ColumnProperty, Value = 0 });
            verticalTrigger.Setters.Add(new Setter { Property = Grid.ColumnSpanProperty, Value = 2 });
            verticalTrigger.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center });
            verticalTrigger.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0d, 10d, 0d, 0d) });
            verticalTrigger.Setters.Add(new Setter { Property = ElementSizeAttachedProperty.WidthPersentOfScreenProperty, Value = (double)new OnIdiom<double> { Phone = .72, Tablet = .32 } });
            noButton.Triggers.Add(verticalTrigger);

            var reversedTrigger = new DataTrigger(typeof(BorderedButton))
            {
                Binding = new Binding("IsButtonsOrientationReversed"),
                Value = "True"
            };
            reversedTrigger.Setters.Add(new Setter { Property = BorderedButton.ContentBackgroundColorProperty, Value = FindResource("PrimaryColor") });
            noButton.Triggers.Add(reversedTrigger);

            var noLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                Style = (Style)FindResource("LabelTitleBold")
            };
            noLabel.SetBinding(Label.TextProperty, new Binding("NoButtonTitle"));
            noLabel.SetValue(Label.TextColorProperty, FindResource("PrimaryColor"));

            var labelReversedTrigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("IsButtonsOrientationReversed"),
                Value = "True"
            };
            labelReversedTrigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.White });
            noLabel.Triggers.Add(labelReversedTrigger);

            noButton.SetValue(BorderedButton.ContentProperty, noLabel);
            return noButton;
        }

        /// <summary>
        /// Occupies the same row 13 cell as the Yes/No pair, but its visibility binding is not
        /// inverted, so exactly one of the two arrangements shows for any boolean
        /// IsConfirmationPopUpType. Tapping it runs YesCommand.
        /// </summary>
        private static BorderedButton CreateOkButton()
        {
            var okButton = new BorderedButton
            {
                HorizontalOptions = LayoutOptions.Center,
                Style = (Style)FindResource("keyBorderedButtonFillBlue")
            };
            Grid.SetColumn(okButton, 0);
            Grid.SetColumnSpan(okButton, 2);
            Grid.SetRow(okButton, 13);
            okButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsConfirmationPopUpType"));
            okButton.SetValue(ElementSizeAttachedProperty.WidthPersentOfScreenProperty, 0.26);
            okButton.SetBinding(BorderedButton.CommandProperty, new Binding("YesCommand"));

            // The translated text is fetched once and stored as a plain string rather than bound,
            // so it keeps the language active when the popup was built.
            var okLabel = new Label
            {
                Text = (string)((IMarkupExtension)new TranslateExtension { Text = TranslationConstants.csOk }).ProvideValue(null),
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.Center,
                Style = (Style)FindResource("LabelTitleBold")
            };

            okButton.SetValue(BorderedButton.ContentProperty, okLabel);
            return okButton;
        }
    }
}
