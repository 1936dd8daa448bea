/*
 * Turns a road show search parameter model into the base vendor request for the API, copying the
 * keyword, session, launch session and vendor identifiers one to one.
 */
using JaltaLio.Mobile.Infrastructure.API.Client.Models.Base;
using JaltaLio.Mobile.Application.Core.Models.RoadShow;

namespace JaltaLio.Mobile.Application.BusinessLogic.Extensions.RoadShow
{
    public static class RoadShowModelsExtensions
    {
        public static BaseVendorRequestModel ToRequest(this SearchParamModel model)
        {
            return new BaseVendorRequestModel
            {
                Keyword = model.Keyword,
                LaunchSessionId = model.LaunchSessionId,
                SessionId = model.SessionId,
                VendorId = model.VendorId
            };
        }
    }
}
