using RestSharp;

namespace JaltaLio.Mobile.Infrastructure.API.Client
{
    public static class RestRequestExtensions
    {
        /// <summary>
        /// Adds an optional parameter only when it has a value.
        /// </summary>
        public static RestRequest AddParameter<T>(this RestRequest request, string name, T? value) where T : struct
        {
            return value.HasValue ? request.AddParameter(name, value.Value.ToString()) : request;
        }
    }
}
