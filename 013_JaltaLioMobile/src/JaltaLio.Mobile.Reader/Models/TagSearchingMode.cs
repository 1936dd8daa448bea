namespace JaltaLio.Mobile.Reader.Interfaces
{
    /// <summary>
    /// Tag searching mode.
    /// </summary>
    public enum TagSearchingMode
    {
        /// <summary>
        /// Start searching mode.
        /// </summary>
        Start,

        /// <summary>
        /// Actively searching.
        /// </summary>
        Searching,

        /// <summary>
        /// Stop searching mode.
        /// </summary>
        Stop
    }
}
