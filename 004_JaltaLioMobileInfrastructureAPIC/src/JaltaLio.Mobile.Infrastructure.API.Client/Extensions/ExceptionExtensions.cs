/*
 * Walks an exception's InnerException chain and returns true if any link, including the starting
 * exception, is a SocketException or a subclass; null input returns false.
 */
using System;
using System.Net.Sockets;

namespace JaltaLio.Mobile.Infrastructure.API.Client.Extensions
{
    public static class ExceptionExtensions
    {
        public static bool ContainsSocketException(this Exception exception)
        {
            while (exception != null)
            {
                if (exception is SocketException)
                {
                    return true;
                }

                exception = exception.InnerException;
            }

            return false;
        }
    }
}
