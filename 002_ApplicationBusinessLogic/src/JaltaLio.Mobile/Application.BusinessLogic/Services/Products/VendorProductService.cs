/*
 * Stores and reads the current vendor's products in the local database through a VendorDataService
 * bound to one vendor Id. The data service is built lazily on first use from the user context's
 * vendor. A commands bus event replaces it when the vendor changes, so later calls go to the new
 * vendor's store. On logout the service stops listening. Product models are mapped to entities
 * here, and an update removes the matching rows before saving the new ones.
 */
using Microsoft.Extensions.Logging;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Contracts.Services.Products;
using JaltaLio.Mobile.Application.BusinessLogic.Extensions.Products;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JaltaLio.Mobile.Application.Core.Models.Portions;
using JaltaLio.Mobile.Application.Core.Models.Products;
using JaltaLio.Mobile.LocalDb.Core.Domain;
using JaltaLio.Mobile.LocalDb.Core.Ds;
using static JaltaLio.Mobile.Application.Core.Enums.enCommand;
using JaltaLio.Mobile.Application.Core.Enums;

namespace JaltaLio.Mobile.Application.BusinessLogic.Services.Products
{
    internal class VendorProductService : IVendorProductService
    {
        private readonly ILogger _logger;
        private readonly IUserContext _userContext;
        private readonly ICommandsBus _commandsBus;

        private VendorDataService _vendorDataService => _vendorDataServiceLazy.Value;
        /// <summary>
        /// Not readonly because OnCommandsExecutedEvent swaps in a new Lazy; reads go through
        /// _vendorDataService, so the next access after a swap builds a fresh data service.
        /// </summary>
        private Lazy<VendorDataService> _vendorDataServiceLazy;


        public VendorProductService(ILogger logger, IUserContext userContext, ICommandsBus commandsBus)
        {
            _logger = logger;
            _userContext = userContext;
            _commandsBus = commandsBus;

            // Subscribing in the constructor ties this instance's lifetime to the bus until a
            // Logout command unsubscribes it.
            _commandsBus.CommandsExecutedEvent += OnCommandsExecutedEvent;

            _vendorDataServiceLazy = new Lazy<VendorDataService>(() =>
            {
                return new VendorDataService(_userContext.Vendor.Id);
            });
        }

        private void OnCommandsExecutedEvent(enCommand command, object param = null)
        {
            if (command == VendorChanged)
            {
                // The vendor Id is read when the new Lazy is first evaluated, not here, so it
                // picks up whichever vendor is current at that moment.
                _vendorDataServiceLazy = new Lazy<VendorDataService>(() => { return new VendorDataService(_userContext.Vendor.Id); });
            }
            else if (command == Logout)
            {
                // After logout, later VendorChanged commands no longer reset the cached data
                // service for this instance.
                _commandsBus.CommandsExecutedEvent -= OnCommandsExecutedEvent;
            }
        }


        public async Task<IList<ProductModel>> GetAllProductsAsync() => (await _vendorDataService.GetAllProductsAsync()).Select(x => x.ToModel()).ToList();

        public Task<int> GetProductsCountAsync() => _vendorDataService.GetProductsCountAsync();

        /// <summary>
        /// Works as replace-by-id: rows for the incoming product Ids are deleted first, then all
        /// products are saved, e.g. Ids 5 and 7 already stored are removed and written again with
        /// the new values.
        /// </summary>
        public async Task UpdateProductsAsync(ICollection<ProductModel> products)
        {
            await DeleteProducts(products);
            await _vendorDataService.SaveAllAsync(products.Select(ToProductDb).ToList());
        }

        public async Task DeleteAllProductsAsync()
        {
            await _vendorDataService.Init();
            await _vendorDataService.DeleteAllAsync();
        }

        public async Task DeleteUnknownProductsAsync()
        {
            await _vendorDataService.Init();
            await _vendorDataService.DeleteUnknownProductsAsync();
        }


        private Task DeleteProducts(ICollection<ProductModel> products)
        {
            var productsIds =  products.Select(i => i.Id).ToList();
            // An empty collection skips the delete call entirely.
            return productsIds.Any() ? _vendorDataService.DeleteAllByIdsAsync(productsIds) : Task.CompletedTask;
        }


        /// <summary>
        /// Maps the model's Id to IdServ and Updated to UpdateDate; the other fields copy across by
        /// name.
        /// </summary>
        private ProductEntity ToProductDb(ProductModel model)
			=> new ProductEntity
			{
				Category = model.Category,
				Key = model.Key,
				IdServ = model.Id,
				Name = model.Name,
				Properties = model.Properties,
				Sku = model.Sku,
				ItemsPerTag = model.ItemsPerTag,
				UpdateDate = model.Updated,
				IsDeleted = model.IsDeleted,
				GTIN = model.Gtin,
				Size = model.Size,
				Weight = model.Weight,
				Color = model.Color,
				Status = model.Status,
			};
    }
}
