/*
 * Takes a delegate rather than a started task, so the implementation can start the RestSharp call
 * itself and start it again. The outcome is wrapped in a BaseResponseModel.
 */
using RestSharp;
using JaltaLio.Mobile.Infrastructure.API.Client.Models.Base;
using System;
using System.Threading.Tasks;

namespace JaltaLio.Mobile.Infrastructure.API.Client.Services
{
    public interface IRetryService
    {
        Task<BaseResponseModel<T>> CallWithRetry<T>(Func<Task<RestResponse<T>>> func);

        Task<BaseResponseModel> CallWithRetry(Func<Task<RestResponse>> func);
    }
}
