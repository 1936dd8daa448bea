/*
 * Builds the item template for tag-type checkboxes on the upload-details page in code, binding
 * each checkbox to one item's selection, title and subtitle. Each checkbox gets two data triggers
 * that swap its style when the page's bound ScanPageType equals Add or Archive. Styles and colors
 * come from page resources first, then application resources.
 */
using JaltaLio.Mobile.Application.Core.Enums.Scanning;
using JaltaLio.Mobile.Device.ViewModels.Dashboard.Scan.Common;
using JaltaLio.Mobile.Device.Views.Bases;
using JaltaLio.Mobile.Presentation.Controls;
using JaltaLio.Mobile.Presentation.Core.AttachedProperties;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaltaLio.Mobile.Device.Views.Dashboard.Scan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [XamlFilePath("Views/Dashboard/Scan/AddUploadDetailsPage.xaml")]
    public partial class AddUploadDetailsPage : BasePage
    {
        private DataTemplate CreateTagTypeItemTemplate()
        {
            // The factory runs for each item created, so every checkbox gets its own trigger
            // instances.
            return new DataTemplate(() =>
            {
                var checkbox = new TagTypesCheckbox();
                // Sizes are screen fractions: 0.08 of screen height and 0.85 of screen width.
                checkbox.SetValue(ElementSizeAttachedProperty.HeightPersentOfHeightScreenProperty, 0.08);
                checkbox.SetValue(ElementSizeAttachedProperty.WidthPersentOfScreenProperty, 0.85);
                checkbox.SetBinding(TagTypesCheckbox.IsCheckedProperty, nameof(TagTypesSelectViewModel.IsSelected));
                checkbox.SetBinding(TagTypesCheckbox.TitleProperty, nameof(TagTypesSelectViewModel.Title));
                checkbox.SetBinding(TagTypesCheckbox.SubtitleProperty, nameof(TagTypesSelectViewModel.SubTitle));
                checkbox.SetValue(TagTypesCheckbox.BackgroundColorUncheckedProperty, Color.White);
                // The key must resolve in page or application resources, because the cast to Color
                // needs a value.
                checkbox.BorderColorUnchecked = (Color)FindResource("PrimaryColor");

                checkbox.Triggers.Add(CreateModeTrigger(ScanPageInventoryMode.Add, "keyAddTagTypesCheckbox"));
                checkbox.Triggers.Add(CreateModeTrigger(ScanPageInventoryMode.Archive, "keyArchiveTagTypesCheckbox"));

                return checkbox;
            });
        }

        private DataTrigger CreateModeTrigger(ScanPageInventoryMode mode, string styleKey)
        {
            // The path resolves against PageRoot rather than the item's own context, which is the
            // item view model, so the page view model's mode can be read.
            var trigger = new DataTrigger(typeof(TagTypesCheckbox))
            {
                Binding = new Binding("BindingContext.ScanPageType", source: PageRoot),
                Value = mode
            };
            trigger.Setters.Add(new Setter
            {
                Property = VisualElement.StyleProperty,
                Value = FindResource(styleKey)
            });
            return trigger;
        }

        private object FindResource(string key)
        {
            // Page resources are checked first, so a page key hides an application key of the same
            // name.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            var application = Xamarin.Forms.Application.Current;
            if (application != null && application.Resources.TryGetValue(key, out var applicationValue))
                return applicationValue;

            return null;
        }
    }
}
