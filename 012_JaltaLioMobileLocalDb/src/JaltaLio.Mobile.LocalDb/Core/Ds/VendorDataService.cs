/*
 * Stores the product catalogue of one vendor in its ProductByVendor database. Each method awaits
 * Init before touching Rep. Products can be saved in bulk, queried by key or by update date,
 * counted, and removed by server ids, by status, or all at once.
 */
using JaltaLio.Mobile.LocalDb.Core.Domain;
using JaltaLio.Mobile.LocalDb.Models;

namespace JaltaLio.Mobile.LocalDb.Core.Ds;

public class VendorDataService : BaseDataService
{
    public VendorDataService(int vendorId) : base(new DbParam { Id = vendorId, DbType = DbType.ProductByVendor })
    {
    }

    public async Task SaveAllAsync(IReadOnlyList<ProductEntity> products)
    {
        await Init();
        await Rep.SaveAll(products.ToList());
    }

    public async Task<ProductEntity> FindLastAsync()
    {
        await Init();
        // Passes an always-true filter with UpdateDate as the ordering key, so the choice is made
        // by update date across all products.
        return await Rep.LastOrDefaultAsync<ProductEntity, DateTime>(q => true, q => q.UpdateDate);
    }

    public async Task<IList<ProductEntity>> GetAllProductsAsync()
    {
        await Init();
        // Lists products that are not marked deleted and whose GTIN is null or empty.
        return await Rep.GetAll<ProductEntity>(p => p.IsDeleted == false && string.IsNullOrEmpty(p.GTIN));
    }

    public async Task<int> GetProductsCountAsync()
    {
        await Init();
        return await Rep.CountAsync<ProductEntity>();
    }

    public async Task<ProductEntity> GetProductByKey(string key)
    {
        await Init();
        return await Rep.FirstOrDefault<ProductEntity>(p => p.Key == key);
    }

    public async Task DeleteAllByIdsAsync(IReadOnlyList<int> ids)
    {
        await Init();
        // Ids are joined into the IN list and matched on IdServ; e.g. [3, 5] gives IN (3, 5).
        await Rep.ExecuteAsync($"DELETE FROM ProductEntity WHERE IdServ IN ({string.Join(", ", ids)})");
    }

    //Deletes products with ProductStatus Unknown
    public async Task DeleteUnknownProductsAsync()
    {
        await Init();
        // Compares the raw stored enum value with 0.
        await Rep.DeleteAll<ProductEntity>(p => (int) p.Status == 0);
    }

    public async Task DeleteAllAsync()
    {
        await Init();
        await Rep.DeleteAll<ProductEntity>();
    }
}
