/*
 * Response envelope with success flag, raw content, status code and captured exception; the
 * generic subclass adds the deserialized Model, which RetryService fills.
 */
using System;
using System.Net;

namespace JaltaLio.Mobile.Infrastructure.API.Client.Models.Base
{
	public class BaseResponseModel
	{
		public bool IsSuccess { get; set; }

		public string Content { get; set; }

		public HttpStatusCode StatusCode { get; set; }

		public Exception ErrorException { get; set; }
	}

	public class BaseResponseModel<T> : BaseResponseModel
	{
		public T Model { get; set; }
	}
}
