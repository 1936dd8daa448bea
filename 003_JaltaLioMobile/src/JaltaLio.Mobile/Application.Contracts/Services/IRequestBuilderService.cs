/*
 * Declares builders of RestSharp RestRequest objects for GET, POST and PUT, each taking a URL.
 */
using RestSharp;

namespace JaltaLio.Mobile.Application.Contracts.Services
{
    public interface IRequestBuilderService
    {
        RestRequest BuildGetRequest(string url);

        RestRequest BuildPostRequest(string url);

        RestRequest BuildPutRequest(string url);
    }
}
