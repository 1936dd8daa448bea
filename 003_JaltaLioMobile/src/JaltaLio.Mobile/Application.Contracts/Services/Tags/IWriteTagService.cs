/*
 * Declares asynchronous tag writing keyed by integer product ids and serial numbers, plus
 * generation of a read-only TagGenResModel list from a ProductModel and a count.
 */
using JaltaLio.Mobile.Application.Core.Models.Products;
using JaltaLio.Mobile.Application.Core.Models.Tags;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JaltaLio.Mobile.Application.Contracts.Services.Tags
{
    public interface IWriteTagService
    {
        /// <summary>
        /// Callers may leave out tagIdentifier, in which case it is passed as null.
        /// </summary>
        Task SaveTag(int serialNumber, int productId, TagIdentifierFieldsModel tagIdentifier = null);
        Task SaveTags(int productId, IList<int> serialNumbers);
        Task<IReadOnlyList<TagGenResModel>> Generate(ProductModel product, int count);
    }
}
