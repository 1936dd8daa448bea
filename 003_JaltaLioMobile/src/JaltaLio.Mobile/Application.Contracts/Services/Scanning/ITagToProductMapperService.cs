/*
 * Declares one asynchronous lookup that maps a scanned Tag to a ProductByTagModel.
 */
using JaltaLio.Common;
using JaltaLio.Mobile.Application.Core.Models.Tags;
using System.Threading.Tasks;

namespace JaltaLio.Mobile.Application.Contracts.Services.Scanning
{
    public interface ITagToProductMapperService
    {
        Task<ProductByTagModel> TryGetProductForTag(Tag tag);
    }
}
