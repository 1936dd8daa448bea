namespace JaltaLio.Mobile.Infrastructure.API.Client.Models.Errors
{
    /// <summary>
    /// Server client error result
    /// </summary>
    public class ErrorResponseModel
    {
        /// <summary>
        /// Gets or sets a user-friendly explanation of what caused the error.
        /// </summary>
        public string Message { get; set; }
    }
}
