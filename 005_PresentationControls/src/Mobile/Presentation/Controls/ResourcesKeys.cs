namespace JaltaLio.Mobile.Presentation.Controls
{
    /// <summary>
    /// Keys of the application resources the controls look up.
    /// </summary>
    internal static class ResourcesKeys
    {
        public const string csSelectedPrimaryColor = "SelectedPrimaryColor";
        public const string csInactiveButtonBackground = "InactiveButtonBackground";
        public const string csSilverColor = "SilverColor";
    }
}
