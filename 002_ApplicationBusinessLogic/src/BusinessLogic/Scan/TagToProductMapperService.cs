/*
 * Resolves scanned tags to products for the current vendor using a local vendor data store. A tag
 * is first corrected, then validated against the vendor's abbreviation, and only valid tags are
 * looked up by key. A VendorChanged command rebuilds the store for the new vendor, and a Logout
 * command drops the bus subscription.
 */
using System;
using System.Threading.Tasks;
using Serilog.Core;
using JaltaLio.Common;
using JaltaLio.Common.Helpers;
using JaltaLio.Mobile.Application.BusinessLogic.Extensions.Products;
using JaltaLio.Mobile.Application.Core.Enums;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Contracts.Services.Scanning;
using JaltaLio.Mobile.Application.Core.Models.Products;
using JaltaLio.Mobile.Application.Core.Models.Tags;
using JaltaLio.Mobile.LocalDb.Core.Ds;
using JaltaLio.Mobile.Reader.Models;
using ILogger = Microsoft.Extensions.Logging.ILogger;
using Task = System.Threading.Tasks.Task;

namespace JaltaLio.Mobile.Application.BusinessLogic.Services.Scan
{
    public class TagToProductMapperService : ITagToProductMapperService
    {
        #region Fields

        private readonly ITagValidationService _tagValidationService;
        private readonly IUserContext _userContext;
        private readonly ILogger _logger;
        private readonly ICommandsBus _commandsBus;

        /// <summary>
        /// Not readonly because VendorChanged replaces it with a store for the new vendor id.
        /// </summary>
        private VendorDataService _vendorDataService;
        
        #endregion

        #region Constructor

        public TagToProductMapperService(
            ITagValidationService tagValidationService,
            IUserContext userContext,
            ICommandsBus commandsBus,
            ILogger logger)
        {
            _tagValidationService = tagValidationService;
            _userContext = userContext;
            _logger = logger;
            _commandsBus = commandsBus;
            _commandsBus.CommandsExecutedEvent += OnCommandsExecutedEvent;
            _vendorDataService = new VendorDataService(_userContext.Vendor.Id);
            _vendorDataService.Init().SafeFireAndForget();
            
        }

        private void OnCommandsExecutedEvent(enCommand command, object params_ = null)
        {
            switch (command)
            {
                case enCommand.VendorChanged:
                    // The new store's initialisation is not awaited, so lookups go to the new
                    // store right away.
                    _vendorDataService = new VendorDataService(_userContext.Vendor.Id);
                    _vendorDataService.Init().SafeFireAndForget();
                    break;
                case enCommand.Logout:
                    // After Logout, later VendorChanged commands no longer rebuild the store.
                    _commandsBus.CommandsExecutedEvent -= OnCommandsExecutedEvent;
                    break;
            }
        }

        #endregion

        #region Interface implementation

        public async Task<ProductByTagModel> TryGetProductForTag(Tag tag)
        {
            // The corrected tag replaces the input before validation and lookup, and the out text
            // is discarded.
            tag = TagHelper.FixWrongTag(_userContext.Vendor.Id, tag, out string _);

            if (_tagValidationService.IsValid(tag, _userContext.Vendor.Abbreviation))
            {
                var product = await GetProductByTagKey(tag.Key);

                // A valid tag yields a non-empty result even when no product is found; Product is
                // then null, because GetProductByTagKey returns null for a missing entity.
                return new ProductByTagModel(tag)
                {
                    Product = product
                };
            }
            // Callers compare against ProductByTagModel.Empty to skip invalid tags.
            return ProductByTagModel.Empty;
        }

        #endregion

        #region Private methods
        private async Task<ProductModel> GetProductByTagKey(string key)
        {
            var productEntity = await _vendorDataService.GetProductByKey(key);
            return productEntity?.ToModel();
        }
        #endregion
    }
}
