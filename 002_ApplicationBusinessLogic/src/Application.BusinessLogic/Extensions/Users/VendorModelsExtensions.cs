/*
 * Converts a vendor API response into the app's VendorModel, copying fields one to one and
 * flattening the company prefixes to their Value strings.
 */
using System.Linq;
using JaltaLio.API.Models.Users;
using JaltaLio.Mobile.Application.Core.Models.Users;

namespace JaltaLio.Mobile.Application.BusinessLogic.Extensions.Users
{
    public static class VendorModelsExtensions
    {
        #region VendorModel

        public static VendorModel ToModel(this VendorResponseModel model)
        {
            var vendorModel = new VendorModel
            {
                Abbreviation = model.Abbreviation,
                CompanyPrefixes = model.CompanyPrefixes.Select(x => x.Value).ToList(),
                Id = model.Id,
                Name = model.Name,
                RoadshowSupport = model.RoadshowSupport,
            };

            return vendorModel;
        }
        #endregion
    }
}
