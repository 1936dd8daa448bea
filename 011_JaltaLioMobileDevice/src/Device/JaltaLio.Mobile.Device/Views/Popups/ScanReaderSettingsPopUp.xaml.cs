/*
 * Code-behind for a settings popup that builds, in code, the item template for choosing a session.
 * Each item becomes a square bordered button whose command comes from the enclosing
 * ScanReaderSettingsPopUpViewModel and whose parameter is the session item itself. Triggers on the
 * item's IsSelected and IsEnabled values switch its background and opacity. Colours and styles are
 * looked up by key, first in the popup and then in the application.
 */
namespace JaltaLio.Mobile.Device.Views.Popups;

using System.Collections.Generic;
using Common.Attributes;
using Presentation.Controls;
using Presentation.Core.AttachedProperties;
using ViewModels.Service;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

[XamlFilePath("Views/Popups/ScanReaderSettingsPopUp.xaml")]
public partial class ScanReaderSettingsPopUp : Bases.BasePopUp
{

    public ScanReaderSettingsPopUp()
    {
        this.InitializeComponent();
    }

    /// <summary>
    /// Builds the item template for a selectable session: a square bordered button showing the session title.
    /// </summary>
    private DataTemplate CreateSessionTemplate()
    {
        // The factory runs once per item, so each item gets its own button and triggers; resource
        // lookups also happen then, so a missing key throws when an item is created.
        return new DataTemplate(() =>
        {
            var button = new BorderedButton
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                BorderColor = (Brush)this.FindStaticResource("PrimaryColor"),
            };

            // The item's own BindingContext is the session, so the command is taken from the
            // nearest ancestor whose BindingContext is the popup view model, and the "." binding
            // passes the session in as the parameter.
            button.SetBinding(
                BorderedButton.CommandProperty,
                new Binding(
                    "SelectSessionCommand",
                    source: new RelativeBindingSource(
                        RelativeBindingSourceMode.FindAncestorBindingContext,
                        typeof(ScanReaderSettingsPopUpViewModel))));
            button.SetBinding(BorderedButton.CommandParameterProperty, new Binding("."));
            button.SetValue(BorderedButton.BorderRadiusProperty, 4d);
            button.SetValue(BorderedButton.BorderThicknessProperty, 1.2);
            button.SetValue(BorderedButton.ContentBackgroundColorProperty, new SolidColorBrush(Color.White));
            // The OnIdiom value is chosen by device type: 0.13 on a phone and 0.1 on a tablet.
            button.SetValue(
                ElementSizeAttachedProperty.WidthPersentOfScreenProperty,
                (double)new OnIdiom<double> { Phone = .13, Tablet = .1 });
            // Binding height to the button's own WidthRequest keeps it square; a width request of
            // 50 gives a height of 50.
            button.SetBinding(
                VisualElement.HeightRequestProperty,
                new Binding("WidthRequest", source: RelativeBindingSource.Self));

            var selectedTrigger = new DataTrigger(typeof(BorderedButton))
            {
                Binding = new Binding("IsSelected"),
                Value = "True",
            };
            selectedTrigger.Setters.Add(new Setter
            {
                Property = BorderedButton.ContentBackgroundColorProperty,
                Value = this.FindStaticResource("SelectedPrimaryColor"),
            });
            button.Triggers.Add(selectedTrigger);

            // This restores the white background set above once an item stops being selected.
            var unselectedTrigger = new DataTrigger(typeof(BorderedButton))
            {
                Binding = new Binding("IsSelected"),
                Value = "False",
            };
            unselectedTrigger.Setters.Add(new Setter
            {
                Property = BorderedButton.ContentBackgroundColorProperty,
                Value = new SolidColorBrush(Color.White),
            });
            button.Triggers.Add(unselectedTrigger);

            // IsEnabled is read from the session item, not from the button; a disabled session is
            // drawn at 0.2 opacity.
            var disabledTrigger = new DataTrigger(typeof(BorderedButton))
            {
                Binding = new Binding("IsEnabled"),
                Value = "False",
            };
            disabledTrigger.Setters.Add(new Setter
            {
                Property = VisualElement.OpacityProperty,
                Value = 0.2,
            });
            button.Triggers.Add(disabledTrigger);

            var title = new Label();
            title.SetBinding(Label.TextProperty, new Binding("Title"));
            title.Style = (Style)this.FindStaticResource("SecondaryLabelLargeTitleBold");
            title.HorizontalOptions = LayoutOptions.Center;

            button.SetValue(BorderedButton.ContentProperty, title);

            return button;
        });
    }

    /// <summary>
    /// Keys in the popup's own resources take precedence over application keys; a key found in
    /// neither place raises KeyNotFoundException.
    /// </summary>
    private object FindStaticResource(string key)
    {
        if (this.Resources != null && this.Resources.TryGetValue(key, out var value))
        {
            return value;
        }

        // If there is no current application, this is null and the lookup falls through to the
        // exception.
        var appResources = Xamarin.Forms.Application.Current?.Resources;
        if (appResources != null && appResources.TryGetValue(key, out value))
        {
            return value;
        }

        throw new KeyNotFoundException($"StaticResource not found for key {key}");
    }
}
