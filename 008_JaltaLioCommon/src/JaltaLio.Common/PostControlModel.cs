namespace JaltaLio.Common
{
    /// <summary>
    /// A wrapper object to represent the web socket action to trigger a reader
    /// </summary>

    public class PostControlModel
    {
        /// <summary>
        /// The ip of the reader
        /// </summary>
        public string ReaderHost { get; set; }
        /// <summary>
        /// The action to fire on the reader (TogglePower, ReaderStart, ReaderStop, InventoryRequest)
        /// </summary>
        public string ReaderAction { get; set; }
        /// <summary>
        /// The id for the data update to listen for the result of the action
        /// </summary>
        public string ConnectionId { get; set; }
    }
}
