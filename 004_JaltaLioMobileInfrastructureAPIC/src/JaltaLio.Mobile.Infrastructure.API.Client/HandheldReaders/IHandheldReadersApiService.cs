/*
 * Contract for sending a handheld reader's details and getting the server's info response back.
 */
using JaltaLio.API.Models.Inventory;
using JaltaLio.Mobile.Infrastructure.API.Client.Models.HandheldReader;
using System.Threading.Tasks;

namespace JaltaLio.Mobile.Infrastructure.API.Client.HandheldReaders
{
    public interface IHandheldReadersApiService
    {
        Task<HandheldReaderInfoResponse> PostReaderInfoAsync(HandheldReaderRequestModel readerRequestModel);
    }
}
