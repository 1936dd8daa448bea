/*
 * Wraps a failed HTTP call's exception, reusing its message and keeping the request and response
 * as plain objects; the exception argument must not be null.
 */
using System;

namespace JaltaLio.Mobile.Application.Core.Models.Logging
{
    public class HttpServiceException : Exception
    {
        public HttpServiceException(Exception exception, object restRequest, object restResponse) : base(exception.Message, exception)
        {
            Exception = exception;
            Request = restRequest;
            Response = restResponse;
        }

        public Exception Exception { get; }
        public object Request { get; }
        public object Response { get; }
    }
}
