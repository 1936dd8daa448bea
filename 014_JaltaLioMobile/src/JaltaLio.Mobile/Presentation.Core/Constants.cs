/*
 * Holds shared static values: a fixed color palette, each color parsed once from its hex string
 * when the class is first used, and the string key "Renderer" grouped under BindableProperties.
 * The battery-level converter reads its colors from this palette.
 */
using Xamarin.Forms;

namespace JaltaLio.Mobile.Presentation.Core;

public static class Constants
{
    public static class Colors
    {
        /// <summary>
        /// Static readonly rather than const because Color is a struct built at run time, so these
        /// fields can't be used where a compile-time constant is required.
        /// </summary>
        public static readonly Color csPrimary = Color.FromHex("#558ED5");
        public static readonly Color csWarningColor = Color.FromHex("#FFA800");
        public static readonly Color csWarningLightColor = Color.FromHex("#FFFBEF");
        public static readonly Color csSuccessColor = Color.FromHex("#0ACF97");
        public static readonly Color csSuccessLightColor = Color.FromHex("#EEFFFA");
        public static readonly Color csErrorColor = Color.FromHex("#FA5C7C");
        public static readonly Color csErrorLightColor = Color.FromHex("#FFEAEA");
        public static readonly Color csVioletColor = Color.FromHex("#504CF4");
        public static readonly Color csDarkBlueColor = Color.FromHex("#094590");
        public static readonly Color csSeaBlueColor = Color.FromHex("#39AFD1");
        public static readonly Color csSecondaryColor = Color.FromHex("#6C757D");
    }

    public static class BindableProperties
    {
        public static readonly string csRenderer = "Renderer";
    }
}
