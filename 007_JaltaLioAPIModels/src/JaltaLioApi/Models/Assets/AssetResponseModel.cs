/*
 * Asset responses reuse the product response shape without adding members.
 */
using JaltaLio.API.Models.Products;

namespace JaltaLio.API.Models.Assets
{
    public class AssetsResponseModel : ProductResponseModel
    {
    }
}
