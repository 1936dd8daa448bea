/*
 * Creates RestSharp GET, POST and PUT requests. Each request carries a pre-send hook that lets the
 * header provider modify the outgoing HTTP message, so headers are applied by whichever client
 * later sends it.
 */
using RestSharp;
using JaltaLio.Mobile.Application.Contracts.Services;
using System.Threading.Tasks;

namespace JaltaLio.Mobile.Infrastructure.API.Client.Services
{
    public class RequestBuilderService : IRequestBuilderService
    {
        private readonly IRestHeaderProvider _restHeaderProvider;
        
        public RequestBuilderService(IRestHeaderProvider restHeaderProvider)
        {
            _restHeaderProvider = restHeaderProvider;
        }

        public RestRequest BuildGetRequest(string url)
        {
            return BuildRequest(url, Method.Get);
        }

        public RestRequest BuildPostRequest(string url)
        {
            return BuildRequest(url, Method.Post);
        }

        public RestRequest BuildPutRequest(string url)
        {
            return BuildRequest(url, Method.Put);
        }

        private RestRequest BuildRequest(string url, Method method)
        {
            var request = new RestRequest(url, method);
           
            // The hook receives the HttpRequestMessage just before it is sent. The provider's Task
            // is wrapped in a ValueTask to match RestSharp's delegate type.
            request.OnBeforeRequest = (reqMessage) => new ValueTask(_restHeaderProvider.OnBeforeRequest(reqMessage));
            
            return request;
        }
    }
}
