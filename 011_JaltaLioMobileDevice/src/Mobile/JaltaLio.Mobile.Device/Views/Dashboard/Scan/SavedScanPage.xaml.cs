/*
 * Builds, in code, the visual tree for one saved-session card: a framed grid with the session's
 * start date and time, tag count and optional comment, a rename button and an expand button, over
 * a hidden row of continue, upload and delete buttons. The expand button's ImageSource is the
 * shared state. Its Clicked trigger is given the down and up image resources, and data triggers on
 * the frame and on the action row compare that ImageSource with the same resources to change the
 * border colour and to show or hide the actions. Command buttons bind to commands found through an
 * ancestor whose binding context is a SavedScanPageViewModel, and each passes the card's own item
 * as the parameter. Every resource and markup-extension value is resolved through ProvideValue,
 * which depends on parentValues and on the name scope that LoadDataTemplate creates.
 */
using System.Reflection;
using JaltaLio.Mobile.Application.Core;
using JaltaLio.Mobile.Device.Views.Bases;
using JaltaLio.Mobile.Presentation.Controls;
using JaltaLio.Mobile.Presentation.Controls.Triggers;
using JaltaLio.Mobile.Presentation.Core;
using JaltaLio.Mobile.Presentation.Core.Extensions;
using JaltaLio.Mobile.ViewModels.Dashboard.Scan;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Internals;

namespace JaltaLio.Mobile.Views.Dashboard.Scan
{
    public partial class SavedScanPage : BasePage
    {
        private sealed partial class aa
        {
            /// <summary>
            /// Name scope attached to the card so that each card gets its own registered names. It
            /// is null until LoadDataTemplate assigns it, and ProvideValue passes it to every value
            /// lookup.
            /// </summary>
            private NameScope templateScope;
            /// <summary>
            /// Objects appended after each element chain during value lookups, so resources can be
            /// searched beyond the card itself. It must be assigned before LoadDataTemplate runs,
            /// because ProvideValue reads its Length and a null array throws.
            /// </summary>
            internal object[] parentValues;

            /// <summary>
            /// Each call creates a complete new set of controls and returns the root Frame, so no
            /// control is shared between cards.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // These six elements are created up front because name registration and the
                // triggers refer to them before their own children are built.
                Frame card = new Frame();
                Grid cardGrid = new Grid();
                StackLayout infoPanel = new StackLayout();
                BorderedImageButton renameButton = new BorderedImageButton();
                BorderedImageButton expanderControl = new BorderedImageButton();
                Grid sessionActionsPanel = new Grid();

                // A fresh scope is created on every call, so the names registered below belong to
                // this card only.
                templateScope = new NameScope();
                NameScope.SetNameScope(card, templateScope);
                ((INameScope)templateScope).RegisterName("_expanderControl", expanderControl);
                // StyleId takes the registered name only when nothing has already set it, so an
                // existing id is kept.
                if (expanderControl.StyleId == null)
                {
                    expanderControl.StyleId = "_expanderControl";
                }
                ((INameScope)templateScope).RegisterName("_sessionActionsPanel", sessionActionsPanel);
                if (sessionActionsPanel.StyleId == null)
                {
                    sessionActionsPanel.StyleId = "_sessionActionsPanel";
                }

                card.Padding = new Thickness(10d);
                card.Margin = new Thickness(0d, 3d);
                card.HasShadow = false;
                // The style key is resolved with the card as the only element in the chain,
                // followed by parentValues.
                card.Style = (Style)StaticResource("keyFrameWithShadowPrimary", VisualElement.StyleProperty, card);
                // The shadow colour is set as an attached effect property, so it applies
                // independently of the style assigned just above.
                card.SetValue(ShadowEffect.ColorProperty, Color.FromRgb(114, 124, 245));

                // When the expand button shows the up image, the border takes
                // DarkBluePrimaryColor. The match relies on the button's ImageSource being equal
                // to the value resolved for UpImageSource.
                DataTrigger expandedBorderTrigger = new DataTrigger(typeof(Frame));
                expandedBorderTrigger.Binding = new Binding("ImageSource", source: expanderControl);
                // The trigger's Value property is the lookup target, and the chain runs from the
                // trigger out to the card.
                expandedBorderTrigger.Value = StaticResource("UpImageSource", typeof(DataTrigger).GetRuntimeProperty("Value"), expandedBorderTrigger, card);
                Setter expandedBorderSetter = new Setter();
                expandedBorderSetter.Property = Frame.BorderColorProperty;
                expandedBorderSetter.Value = StaticResource("DarkBluePrimaryColor", typeof(Setter).GetRuntimeProperty("Value"), expandedBorderSetter, expandedBorderTrigger, card);
                expandedBorderTrigger.Setters.Add(expandedBorderSetter);
                card.Triggers.Add(expandedBorderTrigger);

                // The counterpart rule: with the down image the border becomes transparent, so a
                // collapsed card shows no coloured border.
                DataTrigger collapsedBorderTrigger = new DataTrigger(typeof(Frame));
                collapsedBorderTrigger.Binding = new Binding("ImageSource", source: expanderControl);
                collapsedBorderTrigger.Value = StaticResource("DownImageSource", typeof(DataTrigger).GetRuntimeProperty("Value"), collapsedBorderTrigger, card);
                Setter collapsedBorderSetter = new Setter();
                collapsedBorderSetter.Property = Frame.BorderColorProperty;
                collapsedBorderSetter.Value = Color.Transparent;
                collapsedBorderTrigger.Setters.Add(collapsedBorderSetter);
                card.Triggers.Add(collapsedBorderTrigger);

                // The first column takes whatever width remains after the two auto-sized button
                // columns. The first row holds the info panel and the buttons, and the second row
                // holds the action panel.
                cardGrid.ColumnDefinitions = (ColumnDefinitionCollection)new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("*,Auto,Auto");
                cardGrid.RowDefinitions = (RowDefinitionCollection)new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("Auto,Auto");

                Grid.SetRow(infoPanel, 0);
                Grid.SetColumn(infoPanel, 0);

                Label startTimeLabel = new Label();
                FormattedString startTimeText = new FormattedString();
                Span dateSpan = new Span();
                // The date span uses the short date pattern of the current culture. The time span
                // below starts with a space so that date and time read as one line.
                dateSpan.SetBinding(Span.TextProperty, new Binding("StartTime", stringFormat: "{0:d}"));
                dateSpan.Style = (Style)StaticResource("SecondarySpanBold", Span.StyleProperty, dateSpan, startTimeText, startTimeLabel, infoPanel, cardGrid, card);
                dateSpan.TextColor = (Color)StaticResource("DarkTextColor", Span.TextColorProperty, dateSpan, startTimeText, startTimeLabel, infoPanel, cardGrid, card);
                startTimeText.Spans.Add(dateSpan);
                Span timeSpan = new Span();
                timeSpan.SetBinding(Span.TextProperty, new Binding("StartTime", stringFormat: " {0:t}"));
                timeSpan.Style = (Style)StaticResource("SecondarySpanBold", Span.StyleProperty, timeSpan, startTimeText, startTimeLabel, infoPanel, cardGrid, card);
                timeSpan.TextColor = (Color)StaticResource("SecondaryLightTextColor", Span.TextColorProperty, timeSpan, startTimeText, startTimeLabel, infoPanel, cardGrid, card);
                startTimeText.Spans.Add(timeSpan);
                startTimeLabel.FormattedText = startTimeText;
                infoPanel.Children.Add(startTimeLabel);

                Label tagsCountLabel = new Label();
                // The translated text becomes the StringFormat of the TagsCount binding. By
                // String.Format rules it must contain a {0} placeholder, or the count will not
                // appear.
                string tagsCountFormat = (string)ProvideValue(
                    new TranslateExtension { Text = TranslationConstants.csSessionTagsCount },
                    typeof(BindingExtension).GetRuntimeProperty("StringFormat"),
                    tagsCountLabel, infoPanel, cardGrid, card);
                tagsCountLabel.SetBinding(Label.TextProperty, new Binding("TagsCount", stringFormat: tagsCountFormat));
                tagsCountLabel.Style = (Style)StaticResource("SecondaryLabelBold", VisualElement.StyleProperty, tagsCountLabel, infoPanel, cardGrid, card);
                infoPanel.Children.Add(tagsCountLabel);

                Label commentLabel = new Label();
                // The Comment binding drives the label's visibility through the ContentToVisible
                // converter, while a second binding supplies the text.
                IValueConverter contentToVisible = (IValueConverter)StaticResource("ContentToVisible", typeof(BindingExtension).GetRuntimeProperty("Converter"), commentLabel, infoPanel, cardGrid, card);
                commentLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("Comment", converter: contentToVisible));
                commentLabel.SetBinding(Label.TextProperty, new Binding("Comment"));
                commentLabel.Style = (Style)StaticResource("SecondaryLabel", VisualElement.StyleProperty, commentLabel, infoPanel, cardGrid, card);
                // Long comments are cut to one line and end with an ellipsis.
                commentLabel.LineBreakMode = LineBreakMode.TailTruncation;
                commentLabel.MaxLines = 1;
                infoPanel.Children.Add(commentLabel);
                cardGrid.Children.Add(infoPanel);

                Grid.SetRow(renameButton, 0);
                Grid.SetColumn(renameButton, 1);
                renameButton.ImageSource = (ImageSource)ProvideValue(
                    new SvgImageResourcesExtension { Source = ImagesConstants.csEdit },
                    BorderedImageButton.ImageSourceProperty,
                    renameButton, cardGrid, card);
                renameButton.Style = (Style)StaticResource("keyBorderedImageButtonWithShadowPrimary", VisualElement.StyleProperty, renameButton, cardGrid, card);
                // The command is looked up on the ancestor view model, and the "." binding passes
                // the card's own bound item, so the command knows which session to rename.
                renameButton.SetBinding(BorderedButton.CommandProperty, new Binding("RenameSessionCommand", source: ViewModelSource()));
                renameButton.SetBinding(BorderedButton.CommandParameterProperty, new Binding("."));
                cardGrid.Children.Add(renameButton);

                Grid.SetRow(expanderControl, 0);
                Grid.SetColumn(expanderControl, 2);
                // The card starts with the down image, which matches the hidden action panel and
                // the transparent border.
                expanderControl.ImageSource = (ImageSource)StaticResource("DownImageSource", BorderedImageButton.ImageSourceProperty, expanderControl, cardGrid, card);
                expanderControl.Style = (Style)StaticResource("keyImageButton", VisualElement.StyleProperty, expanderControl, cardGrid, card);
                expanderControl.WidthRequest = 55d;
                // On each Clicked event the action is given the down and up images as its two
                // states. Changing the button's image is what the frame and panel triggers react
                // to.
                EventTrigger clickedTrigger = new EventTrigger();
                clickedTrigger.Event = "Clicked";
                ButtonChangeStateImageTrigger changeImageAction = new ButtonChangeStateImageTrigger();
                changeImageAction.InitialSource = (ImageSource)StaticResource("DownImageSource", typeof(ButtonChangeStateImageTrigger).GetRuntimeProperty("InitialSource"), changeImageAction, clickedTrigger, expanderControl, cardGrid, card);
                changeImageAction.SecondSource = (ImageSource)StaticResource("UpImageSource", typeof(ButtonChangeStateImageTrigger).GetRuntimeProperty("SecondSource"), changeImageAction, clickedTrigger, expanderControl, cardGrid, card);
                clickedTrigger.Actions.Add(changeImageAction);
                expanderControl.Triggers.Add(clickedTrigger);
                cardGrid.Children.Add(expanderControl);

                // The panel starts hidden. The two data triggers below then set IsVisible from the
                // expand button's image.
                sessionActionsPanel.IsVisible = false;
                Grid.SetRow(sessionActionsPanel, 1);
                // Spanning three columns places the action row across the full card width, under
                // the info panel and both buttons.
                Grid.SetColumnSpan(sessionActionsPanel, 3);
                // Star sizes split the width 10:10:7 after spacing. For example, a 290-unit row
                // loses 20 units to the two 10-unit gaps, which leaves 100, 100 and 70.
                sessionActionsPanel.ColumnDefinitions = (ColumnDefinitionCollection)new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("10*,10*,7*");
                sessionActionsPanel.ColumnSpacing = 10d;

                // The up image makes the action buttons visible.
                DataTrigger showActionsTrigger = new DataTrigger(typeof(Grid));
                showActionsTrigger.Binding = new Binding("ImageSource", source: expanderControl);
                showActionsTrigger.Value = StaticResource("UpImageSource", typeof(DataTrigger).GetRuntimeProperty("Value"), showActionsTrigger, sessionActionsPanel, cardGrid, card);
                Setter showActionsSetter = new Setter();
                showActionsSetter.Property = VisualElement.IsVisibleProperty;
                showActionsSetter.Value = true;
                showActionsTrigger.Setters.Add(showActionsSetter);
                sessionActionsPanel.Triggers.Add(showActionsTrigger);

                // The down image hides them again.
                DataTrigger hideActionsTrigger = new DataTrigger(typeof(Grid));
                hideActionsTrigger.Binding = new Binding("ImageSource", source: expanderControl);
                hideActionsTrigger.Value = StaticResource("DownImageSource", typeof(DataTrigger).GetRuntimeProperty("Value"), hideActionsTrigger, sessionActionsPanel, cardGrid, card);
                Setter hideActionsSetter = new Setter();
                hideActionsSetter.Property = VisualElement.IsVisibleProperty;
                hideActionsSetter.Value = false;
                hideActionsTrigger.Setters.Add(hideActionsSetter);
                sessionActionsPanel.Triggers.Add(hideActionsTrigger);

                // Continue is the first column, and like the other action buttons it sends the
                // bound session item to its view-model command.
                BorderedButton continueButton = new BorderedButton();
                Grid.SetColumn(continueButton, 0);
                continueButton.Style = (Style)StaticResource("keyBorderedButtonWithShadow", VisualElement.StyleProperty, continueButton, sessionActionsPanel, cardGrid, card);
                continueButton.SetBinding(BorderedButton.CommandProperty, new Binding("ContinueSessionCommand", source: ViewModelSource()));
                continueButton.SetBinding(BorderedButton.CommandParameterProperty, new Binding("."));
                Label continueLabel = new Label();
                continueLabel.Text = (string)ProvideValue(
                    new TranslateExtension { Text = TranslationConstants.csContinue },
                    Label.TextProperty,
                    continueLabel, continueButton, sessionActionsPanel, cardGrid, card);
                continueLabel.Style = (Style)StaticResource("ButtonCenteredLabelStyle", VisualElement.StyleProperty, continueLabel, continueButton, sessionActionsPanel, cardGrid, card);
                // Content is set through SetValue with the label, so the label's centred style and
                // its text decide how the button's caption looks.
                continueButton.SetValue(BorderedButton.ContentProperty, continueLabel);
                sessionActionsPanel.Children.Add(continueButton);

                BorderedButton uploadButton = new BorderedButton();
                Grid.SetColumn(uploadButton, 1);
                uploadButton.Style = (Style)StaticResource("keyBorderedButtonFillBlue", VisualElement.StyleProperty, uploadButton, sessionActionsPanel, cardGrid, card);
                uploadButton.SetBinding(BorderedButton.CommandProperty, new Binding("UploadSessionCommand", source: ViewModelSource()));
                uploadButton.SetBinding(BorderedButton.CommandParameterProperty, new Binding("."));
                Label uploadLabel = new Label();
                uploadLabel.Text = (string)ProvideValue(
                    new TranslateExtension { Text = TranslationConstants.csUpload },
                    Label.TextProperty,
                    uploadLabel, uploadButton, sessionActionsPanel, cardGrid, card);
                uploadLabel.Style = (Style)StaticResource("ButtonCenteredLabelStyle", VisualElement.StyleProperty, uploadLabel, uploadButton, sessionActionsPanel, cardGrid, card);
                // The white text is set after the style is applied, so it overrides any text
                // colour from the style for this filled button.
                uploadLabel.TextColor = Color.White;
                uploadButton.SetValue(BorderedButton.ContentProperty, uploadLabel);
                sessionActionsPanel.Children.Add(uploadButton);

                // Delete takes the narrowest column and shows an image rather than a translated
                // label.
                BorderedImageButton deleteButton = new BorderedImageButton();
                Grid.SetColumn(deleteButton, 2);
                deleteButton.ImageSource = (ImageSource)ProvideValue(
                    new SvgImageResourcesExtension { Source = ImagesConstants.csDelete },
                    BorderedImageButton.ImageSourceProperty,
                    deleteButton, sessionActionsPanel, cardGrid, card);
                deleteButton.Style = (Style)StaticResource("keyBorderedImageButtonWithShadowPrimary", VisualElement.StyleProperty, deleteButton, sessionActionsPanel, cardGrid, card);
                deleteButton.SetBinding(BorderedButton.CommandProperty, new Binding("DeleteSessionCommand", source: ViewModelSource()));
                deleteButton.SetBinding(BorderedButton.CommandParameterProperty, new Binding("."));
                sessionActionsPanel.Children.Add(deleteButton);

                // The action panel is added last, so it follows the info panel and both buttons
                // among the grid's children.
                cardGrid.Children.Add(sessionActionsPanel);
                card.Content = cardGrid;
                return card;
            }

            /// <summary>
            /// Each call builds a new binding source that searches up the element tree for an
            /// ancestor whose binding context is a SavedScanPageViewModel. It is called with a null
            /// service provider.
            /// </summary>
            private static RelativeBindingSource ViewModelSource()
            {
                RelativeSourceExtension relativeSource = new RelativeSourceExtension { AncestorType = typeof(SavedScanPageViewModel) };
                return ((IMarkupExtension<RelativeBindingSource>)relativeSource).ProvideValue(null);
            }

            /// <summary>
            /// Wraps the key in a StaticResourceExtension, so every resource lookup goes through
            /// the same path that ProvideValue builds.
            /// </summary>
            private object StaticResource(string key, object targetProperty, params object[] objectAndParents)
            {
                return ProvideValue(new StaticResourceExtension { Key = key }, targetProperty, objectAndParents);
            }

            /// <summary>
            /// objectAndParents lists the target element first and then its containers out to the
            /// card. The lookup needs that innermost-to-outermost order.
            /// </summary>
            private object ProvideValue(IMarkupExtension extension, object targetProperty, params object[] objectAndParents)
            {
                // The element chain comes first and parentValues follow it. For example, 4 chain
                // objects and 2 parent values give a 6-slot array, with the chain in slots 0–3 and
                // the parent values in slots 4–5.
                object[] values = new object[objectAndParents.Length + parentValues.Length];
                objectAndParents.CopyTo(values, 0);
                parentValues.CopyTo(values, objectAndParents.Length);
                XamlServiceProvider serviceProvider = new XamlServiceProvider();
                // The extension reads the target object, the target property and the parents from
                // IProvideValueTarget. Registering it with templateScope is what lets this card's
                // names be resolved during the lookup.
                serviceProvider.Add(typeof(IProvideValueTarget), new SimpleValueTargetProvider(values, targetProperty, templateScope));
                return extension.ProvideValue(serviceProvider);
            }
        }
    }
}
