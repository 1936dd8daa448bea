/*
 * Exception that signals a request failed because the network could not be reached.
 */
using System;

namespace JaltaLio.Mobile.ApiTransport.Exceptions
{
    public class NoInternetException : Exception
    {
        public NoInternetException()
        { }

        public NoInternetException(string message) : base(message)
        { }
    }
}
