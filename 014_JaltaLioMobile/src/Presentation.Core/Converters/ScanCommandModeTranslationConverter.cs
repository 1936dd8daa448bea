/*
 * Gives the translated display name of a scan command mode, resolving the translation service from
 * the Prism container on each lookup. Input may be the enum itself or its integer form. Anything
 * else, and any mode without a case, yields the literal "non translated".
 */
using System;
using System.Globalization;
using Prism.Ioc;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Core;
using JaltaLio.Mobile.Application.Core.Enums.Scanning;
using Xamarin.Forms;

namespace JaltaLio.Mobile.Presentation.Core.Converters
{
    public class ScanCommandModeTranslationConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if ( value is InventoryCommandMode mode )
            {
                return GetTranslationByInventoryMode(mode);
            }

            // Only integer text takes this path. "2" parses to the mode numbered 2, while a mode
            // name given as a string, such as "Standard", fails int.TryParse and is not
            // translated.
            if ( int.TryParse(value?.ToString(), out int intValue) &&
                 Enum.TryParse(intValue.ToString(), out InventoryCommandMode intValueAsCommandMode) )
            {
                return GetTranslationByInventoryMode(intValueAsCommandMode);
            }

            return "non translated";
        }

        private string GetTranslationByInventoryMode(InventoryCommandMode mode)
        {
            ITranslationService resolve = ContainerLocator.Current.Resolve<ITranslationService>();
            switch (mode)
            {
                case InventoryCommandMode.Standard:
                    return resolve.Translate(TranslationConstants.csScanModeStandard);
                case InventoryCommandMode.LotsOfTags:
                    return resolve.Translate(TranslationConstants.csScanModeManyTags);
                case InventoryCommandMode.TagFocus:
                    return resolve.Translate(TranslationConstants.csScanModeTagFocus);
                // InventoryOnly is shown with the tag-refresh translation key.
                case InventoryCommandMode.InventoryOnly:
                    return resolve.Translate(TranslationConstants.csScanModeTagRefresh);
            }
            return "non translated";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
