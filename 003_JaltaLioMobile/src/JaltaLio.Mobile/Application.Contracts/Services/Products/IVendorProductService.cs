/*
 * Declares the vendor product store: read all, count, update a collection, delete all, and delete
 * unknown products.
 */
using JaltaLio.Mobile.Application.Core.Models.Products;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JaltaLio.Mobile.Application.Contracts.Services.Products
{
    public interface IVendorProductService
    {
        Task<IList<ProductModel>> GetAllProductsAsync();

        Task<int> GetProductsCountAsync();

        Task UpdateProductsAsync(ICollection<ProductModel> products);

        Task DeleteAllProductsAsync();

        Task DeleteUnknownProductsAsync();
    }
}
