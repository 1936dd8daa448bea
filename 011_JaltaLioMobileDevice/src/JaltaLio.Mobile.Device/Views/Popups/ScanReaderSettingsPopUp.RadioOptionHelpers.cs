/*
 * Static helpers for the popup's radio options that set an option's title and hand an option on
 * typed as object.
 */
using Xamarin.Forms.Xaml;

using JaltaLio.Mobile.Presentation.ViewModels.Bases;
using JaltaLio.Mobile.Device.Views.Bases;

namespace JaltaLio.Mobile.Device.Views.Popups
{
    [XamlFilePath("Views/Popups/ScanReaderSettingsPopUp.xaml")]
    public partial class ScanReaderSettingsPopUp : BasePopUp
    {
        private sealed partial class RadioOptionHelpers
        {
            /// <summary>
            /// A null option is skipped, so nothing is set and nothing throws.
            /// </summary>
            private static void SetTitle(SelectableViewModel option, string title)
            {
                if (option != null)
                {
                    option.Title = title;
                }
            }

            /// <summary>
            /// Returns the same reference with only its static type widened; null stays null.
            /// </summary>
            private static object AsObject(SelectableViewModel option)
            {
                return option;
            }
        }
    }
}
