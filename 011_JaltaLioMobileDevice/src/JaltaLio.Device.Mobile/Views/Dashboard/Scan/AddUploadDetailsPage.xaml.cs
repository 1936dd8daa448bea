/*
 * Builds the item view for a tag-type list in code, plus small helpers for triggers, resources,
 * SVG images and translated text. CreateTagTypeItemView lays out a three-row grid whose status
 * icon, description and toggle switch change through data triggers and multi-triggers driven by
 * each item's IsSelected and IsEnabled and by ScanPageType. The item bindings use
 * TagTypesSelectViewModel property names, while ScanPageType is read from PageRoot's
 * BindingContext. Resources are looked up on the page first and then on the application. A
 * separate helper runs a behavior's lost-focus method for an entry.
 */
using FFImageLoading.Forms;
using JaltaLio.Mobile.Application.Core;
using JaltaLio.Mobile.Application.Core.Enums.Scanning;
using JaltaLio.Mobile.Device.ViewModels.Dashboard.Scan.Common;
using JaltaLio.Mobile.Device.Views.Bases;
using JaltaLio.Mobile.Presentation.Contracts.Behaviors;
using JaltaLio.Mobile.Presentation.Controls;
using JaltaLio.Mobile.Presentation.Core;
using JaltaLio.Mobile.Presentation.Core.AttachedProperties;
using JaltaLio.Mobile.Presentation.Core.Extensions;
using Xamarin.Forms;

namespace JaltaLio.Mobile.Device.Views.Dashboard.Scan;

public partial class AddUploadDetailsPage : BasePage
{
    #region -- Private helpers --

    /// <summary>
    /// Runs the behavior's registered lost-focus method, passing the entry both as sender and
    /// inside a tuple with the box view. If any check fails, nothing happens.
    /// </summary>
    private void InvokeBoxGuardForInputCompletedEvent(Entry entry, View boxView, Behavior<Entry> behavior)
    {
        // A null entry counts as not focused, because Equals(null, true) is false. The box view
        // must be non-null and the behavior must have the lost-focus key registered.
        if (!Equals(entry?.IsFocused, true) && boxView is { } && behavior?.InvokeableMethods.ContainsKey(Constant.BoxGuardForInputBehavior.LostFocusInvokeType) == true)
        {
            behavior.InvokeableMethods[Constant.BoxGuardForInputBehavior.LostFocusInvokeType]
                .Invoke(entry, new ValueTuple<object, View>(entry, boxView));
            return;
        }
    }

    private View CreateTagTypeItemView()
    {
        // Rows size to their content. The 3* and 20* columns give the icon 3/23 of the width and
        // the text 20/23.
        var grid = new Grid
        {
            RowSpacing = 0,
            RowDefinitions =
            {
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Auto },
            },
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(20, GridUnitType.Star) },
            },
        };

        var statusImage = new SvgImage
        {
            VerticalOptions = LayoutOptions.CenterAndExpand,
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            WidthRequest = 20,
            HeightRequest = 20,
        };
        Grid.SetRow(statusImage, 0);
        Grid.SetColumn(statusImage, 0);
        // The icon spans rows 0 and 1, beside the subtitle and the description.
        Grid.SetRowSpan(statusImage, 2);
        // These values apply until a trigger matches. The IsSelected triggers then swap Source and
        // Margin: the blue check with margin 15 when selected, the warning with margin 10 when
        // not.
        statusImage.TintColor = FindResource<Color>("ErrorColor");
        statusImage.Source = GetSvgImageSource(ImagesConstants.csBlueCheck);
        statusImage.Triggers.Add(CreateDataTrigger(typeof(SvgImage), new Binding(nameof(TagTypesSelectViewModel.IsSelected)), "True",
            new Setter { Property = CachedImage.SourceProperty, Value = GetSvgImageSource(ImagesConstants.csBlueCheck) },
            new Setter { Property = View.MarginProperty, Value = new Thickness(15) }));
        statusImage.Triggers.Add(CreateDataTrigger(typeof(SvgImage), new Binding(nameof(TagTypesSelectViewModel.IsSelected)), "False",
            new Setter { Property = CachedImage.SourceProperty, Value = GetSvgImageSource(ImagesConstants.csWarning) },
            new Setter { Property = View.MarginProperty, Value = new Thickness(10) }));
        grid.Children.Add(statusImage);

        var subTitleLabel = new Label();
        Grid.SetRow(subTitleLabel, 0);
        Grid.SetColumn(subTitleLabel, 1);
        subTitleLabel.SetBinding(Label.TextProperty, nameof(TagTypesSelectViewModel.SubTitle));
        subTitleLabel.Style = FindResource<Style>("SecondaryLabelBold");
        subTitleLabel.TextColor = FindResource<Color>("DarkTextColor");
        grid.Children.Add(subTitleLabel);

        var descriptionLabel = new Label();
        Grid.SetRow(descriptionLabel, 1);
        Grid.SetColumn(descriptionLabel, 1);
        descriptionLabel.Style = FindResource<Style>("SecondaryLabel");
        // When the item is selected, the description depends on the page mode: Restore shows the
        // to-be-restored text and Archive shows the to-be-archived text.
        descriptionLabel.Triggers.Add(CreateMultiTrigger(typeof(Label),
            new[]
            {
                new BindingCondition { Binding = new Binding(nameof(TagTypesSelectViewModel.IsSelected)), Value = "true" },
                new BindingCondition { Binding = CreateScanPageTypeBinding(), Value = ScanPageInventoryMode.Restore },
            },
            new Setter { Property = Label.TextProperty, Value = Translate(TranslationConstants.csTagsToBeRestored) }));
        descriptionLabel.Triggers.Add(CreateMultiTrigger(typeof(Label),
            new[]
            {
                new BindingCondition { Binding = new Binding(nameof(TagTypesSelectViewModel.IsSelected)), Value = "true" },
                new BindingCondition { Binding = CreateScanPageTypeBinding(), Value = ScanPageInventoryMode.Archive },
            },
            new Setter { Property = Label.TextProperty, Value = Translate(TranslationConstants.csTagsToBeArchived) }));
        // When the item is not selected, the scanned-question text is set. The next multi-trigger
        // also matches if the item is disabled, and sets the plain scanned text.
        descriptionLabel.Triggers.Add(CreateDataTrigger(typeof(Label), new Binding(nameof(TagTypesSelectViewModel.IsSelected)), "False",
            new Setter { Property = Label.TextProperty, Value = Translate(TranslationConstants.csTagsHaveBeenScannedQuestion) }));
        descriptionLabel.Triggers.Add(CreateMultiTrigger(typeof(Label),
            new[]
            {
                new BindingCondition { Binding = new Binding(nameof(TagTypesSelectViewModel.IsSelected)), Value = "False" },
                new BindingCondition { Binding = new Binding(nameof(TagTypesSelectViewModel.IsEnabled)), Value = "False" },
            },
            new Setter { Property = Label.TextProperty, Value = Translate(TranslationConstants.csTagsHaveBeenScanned) }));
        grid.Children.Add(descriptionLabel);

        var toggleSwitch = new ToggleSwitchView();
        Grid.SetRow(toggleSwitch, 2);
        Grid.SetColumn(toggleSwitch, 1);
        // The switch is shown only for enabled items. Its toggled state is bound to IsSelected, so
        // the same flag drives the icon and description triggers above.
        toggleSwitch.SetBinding(VisualElement.IsVisibleProperty, nameof(TagTypesSelectViewModel.IsEnabled));
        // Sizes the switch through the attached height property, with the value 0.06.
        toggleSwitch.SetValue(ElementSizeAttachedProperty.HeightPersentOfHeightScreenProperty, 0.06);
        toggleSwitch.HasShadow = false;
        toggleSwitch.BorderColor = FindResource<Color>("BorderGrayColor");
        toggleSwitch.ToggleOffText = Translate(TranslationConstants.csIgnore);
        toggleSwitch.ToggledOffColor = FindResource<Color>("PrimaryColor");
        toggleSwitch.ToggledOnColor = FindResource<Color>("ErrorColor");
        toggleSwitch.DefaultColor = FindResource<Color>("SecondaryLightTextColor");
        toggleSwitch.SetBinding(ToggleSwitchView.IsToggledProperty, nameof(TagTypesSelectViewModel.IsSelected));
        // The off-text is always the ignore label. The on-text comes from the page mode: restore
        // for Restore and the archive title for Archive.
        toggleSwitch.Triggers.Add(CreateDataTrigger(typeof(ToggleSwitchView), CreateScanPageTypeBinding(), ScanPageInventoryMode.Restore,
            new Setter { Property = ToggleSwitchView.ToggleOnTextProperty, Value = Translate(TranslationConstants.csRestore) }));
        toggleSwitch.Triggers.Add(CreateDataTrigger(typeof(ToggleSwitchView), CreateScanPageTypeBinding(), ScanPageInventoryMode.Archive,
            new Setter { Property = ToggleSwitchView.ToggleOnTextProperty, Value = Translate(TranslationConstants.csArchiveButtonTitle) }));
        grid.Children.Add(toggleSwitch);

        return grid;
    }

    private Binding CreateScanPageTypeBinding()
    {
        // Binds through PageRoot's BindingContext, so every item reads the page-level ScanPageType
        // instead of a property on its own item view model.
        return new Binding("BindingContext.ScanPageType", source: PageRoot);
    }

    /// <summary>
    /// Wraps one binding/value pair in a DataTrigger and adds the setters in the order given.
    /// </summary>
    private static DataTrigger CreateDataTrigger(Type targetType, BindingBase binding, object value, params Setter[] setters)
    {
        var trigger = new DataTrigger(targetType)
        {
            Binding = binding,
            Value = value,
        };

        foreach (var setter in setters)
        {
            trigger.Setters.Add(setter);
        }

        return trigger;
    }

    /// <summary>
    /// A MultiTrigger applies its setters only while all of the added conditions hold at once.
    /// </summary>
    private static MultiTrigger CreateMultiTrigger(Type targetType, BindingCondition[] conditions, params Setter[] setters)
    {
        var trigger = new MultiTrigger(targetType);

        foreach (var condition in conditions)
        {
            trigger.Conditions.Add(condition);
        }

        foreach (var setter in setters)
        {
            trigger.Setters.Add(setter);
        }

        return trigger;
    }

    /// <summary>
    /// Checks the page's own dictionary first and falls back to the application dictionary. The
    /// application indexer throws if the key is missing there, and the cast throws if the stored
    /// value is not a T.
    /// </summary>
    private T FindResource<T>(string key)
    {
        if (Resources != null && Resources.TryGetValue(key, out var value))
        {
            return (T)value;
        }

        return (T)Xamarin.Forms.Application.Current.Resources[key];
    }

    private static ImageSource GetSvgImageSource(string resource)
    {
        // Calls the SVG markup extension directly with a null service provider, which lets images
        // be built in code instead of XAML.
        return (ImageSource)new SvgImageResourcesExtension { Source = resource }.ProvideValue(null);
    }

    private static string Translate(string key)
    {
        // Gets the translated string from the translate markup extension, again with a null
        // service provider, and casts the result to string.
        return (string)new TranslateExtension { Text = key }.ProvideValue(null);
    }

    #endregion
}
