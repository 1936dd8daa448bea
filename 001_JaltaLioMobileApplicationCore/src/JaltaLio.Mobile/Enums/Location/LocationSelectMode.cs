namespace JaltaLio.Mobile.Application.Core.Enums.Location
{
    /// <summary>
    /// Location select mode.
    /// </summary>
    public enum LocationSelectMode
    {
        /// <summary>
        /// Road show mode
        /// </summary>
        RoadShow,

        /// <summary>
        /// Store mode
        /// </summary>
        Store
    }
}
