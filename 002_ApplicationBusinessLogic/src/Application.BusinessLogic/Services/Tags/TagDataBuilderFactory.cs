/*
 * Picks the tag data builder for a product. A non-blank company prefix selects the GS1 builder,
 * and anything else gets the vendor-abbreviation builder, which needs the user context this
 * factory holds.
 */
using JaltaLio.Common;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Contracts.Services.Tags;
using JaltaLio.Mobile.Application.Core.Models.Products;

namespace JaltaLio.Mobile.Application.BusinessLogic.Services.Tags
{
    internal class TagDataBuilderFactory : ITagDataBuilderFactory
    {
        private readonly IUserContext _userContext;

        public TagDataBuilderFactory(IUserContext userContext)
        {
            _userContext = userContext;
        }

        

        public ITagDataBuilder Get(ProductModel productModel)
        {
            // A prefix that is null, empty or only spaces falls through to the common builder.
            if (!string.IsNullOrWhiteSpace(productModel.CompanyPrefix))
                return new GsOneTagDataBuilder();

            return new CommonTagDataBuilder(_userContext);
        }
    }
}
