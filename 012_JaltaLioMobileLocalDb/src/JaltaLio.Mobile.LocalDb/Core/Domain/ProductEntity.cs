/*
 * Maps one product row of a vendor's catalogue. Key, Status and IsDeleted together form the
 * composite index ProductIndex, in that order, so lookups that filter by Key first can use it.
 * Most text columns also carry their own single-column index. ItemsPerTag starts at 1 on newly
 * created objects.
 */
using JaltaLio.Constant.Enums.Products;
using JaltaLio.Mobile.LocalDb.Core.Domain.Base;
using SQLite;

namespace JaltaLio.Mobile.LocalDb.Core.Domain;

public class ProductEntity : BaseEntity
{
    [Indexed(Name = "ProductIndex", Order = 0), MaxLength(13)]
    public string Key { get; set; }

    [Indexed(Name = "ProductIndex", Order = 1)]
    public ProductStatus Status { get; set; }

    [Indexed(Name = "ProductIndex", Order = 2)]
    public bool IsDeleted { get; set; }

    /// <summary>
    /// IdServ is the column that VendorDataService.DeleteAllByIdsAsync matches against, not the
    /// local Id.
    /// </summary>
    [Indexed] public int IdServ { get; set; }

    [MaxLength(50)] [Indexed] public string Category { get; set; }

    [MaxLength(250)] [Indexed] public string Name { get; set; }

    [MaxLength(100)] [Indexed] public string Sku { get; set; }

    [MaxLength(50)] [Indexed] public string Color { get; set; }

    [MaxLength(50)] [Indexed] public string Size { get; set; }

    [MaxLength(50)] [Indexed] public string Weight { get; set; }

    public int ItemsPerTag { get; set; } = 1;

    [MaxLength(200)] public string Properties { get; set; }

    [Indexed] public string GTIN { get; set; }

    public DateTime UpdateDate { get; set; }
}
