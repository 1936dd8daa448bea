/*
 * Declares an awaited hook that receives an HttpRequestMessage before the request, so headers can
 * be set on it.
 */
using System.Net.Http;
using System.Threading.Tasks;

namespace JaltaLio.Mobile.Application.Contracts.Services
{
    public interface IRestHeaderProvider
    {
        Task OnBeforeRequest(HttpRequestMessage requestMessage);
    }
}
