/*
 * Search parameters for products. Offset and Take page the results, and ProductsApiService sends
 * each nullable filter only when it has a value and Keyword only when it is not blank.
 */
using JaltaLio.Constant.Enums.Products;
using JaltaLio.Mobile.Infrastructure.API.Client.Models.Base;
using System;

namespace JaltaLio.Mobile.Infrastructure.API.Client.Models.Products
{
	public class ProductSearchParamRequestModel : BaseVendorRequestModel
	{
		public int Offset { get; set; }

		public int Take { get; set; }

		public DateTime? DateFrom { get; set; }

		public bool? ShowDeleted { get; set; }

		public ProductOrderField? Order { get; set; }

		public ProductStatus? Status { get; set; }
	}
}
