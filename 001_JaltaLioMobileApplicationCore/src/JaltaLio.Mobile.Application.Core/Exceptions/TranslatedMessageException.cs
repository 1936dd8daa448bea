using System;

namespace JaltaLio.Mobile.Application.Core.Exceptions
{
    /// <summary>
    /// An error whose message is already translated for the user.
    /// </summary>
    public class TranslatedMessageException : Exception
    {
        public TranslatedMessageException(string message) : base(message)
        {
        }
    }
}
