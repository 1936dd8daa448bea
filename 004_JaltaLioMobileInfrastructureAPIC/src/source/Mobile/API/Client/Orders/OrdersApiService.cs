/*
 * Client for the order endpoints under api/orders. Each method builds a RestSharp request through
 * IRequestBuilderService, runs it through IHttpService and returns only the Model of the result.
 * Most calls stamp the current vendor id from IUserContext onto the query or onto the caller's
 * model, which is changed in place, so IUserContext.Vendor must be set before those calls. Bodies
 * are serialized with Json.NET, and most bodies and responses reuse one JsonSerializerSettings
 * instance built in the constructor.
 */
using Newtonsoft.Json;
using RestSharp;
using JaltaLio.API.Models.Orders;
using JaltaLio.Common.Pagination;
using JaltaLio.Constant.Enums;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Infrastructure.API.Client.Extensions;
using JaltaLio.Mobile.Infrastructure.API.Client.Services;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JaltaLio.Mobile.Infrastructure.API.Client.Orders
{
    internal class OrdersApiService : IOrdersApiService
    {
        private readonly IHttpService _httpService;
        private readonly IRequestBuilderService _requestBuilderService;
        private readonly IUserContext _userContext;
        /// <summary>
        /// Configured once in the constructor by the AddSerializationSettings extension and only
        /// read afterwards, so all calls share the same settings.
        /// </summary>
        private readonly JsonSerializerSettings _jsonSerializerSettings;
        private const string csOrderAPI = "api/orders";

        public OrdersApiService(
            IHttpService httpService,
            IRequestBuilderService requestBuilderService,
            IUserContext userContext)
        {
            _httpService = httpService;
            _requestBuilderService = requestBuilderService;
            _userContext = userContext;

            _jsonSerializerSettings = new JsonSerializerSettings();
            _jsonSerializerSettings.AddSerializationSettings();
        }

        /// <summary>
        /// Sends the order id, the proposed name and the current vendor as query parameters and
        /// reads the answer as a bool; no serializer settings are passed for this call.
        /// </summary>
        public async Task<bool> CheckNameAsync(int orderID, string orderName)
        {
            var request = _requestBuilderService.BuildGetRequest(csOrderAPI + "/checkName")
                .AddParameter("id", orderID, ParameterType.QueryString)
                .AddParameter("orderName", orderName, ParameterType.QueryString)
                .AddParameter("vendorId", _userContext.Vendor.Id, ParameterType.QueryString);

            var result = await _httpService.ExecuteRequestWithErrorHandling<bool>(request);

            return result.Model;
        }

        /// <summary>
        /// Fetches an empty order template for the given order type, which goes out as the type
        /// query parameter.
        /// </summary>
        public async Task<OrderDetailResponseModel> GetBlankOrderAsync(OrderType orderType)
        {
            var request = _requestBuilderService.BuildGetRequest(csOrderAPI + "/blank")
                .AddParameter("type", orderType, ParameterType.QueryString);

            var result = await _httpService.ExecuteRequestWithErrorHandling<OrderDetailResponseModel>(request, _jsonSerializerSettings);

            return result.Model;
        }

        /// <summary>
        /// The vendor is overwritten with the current one, and both dates are moved to UTC before
        /// serialization, while null dates stay null. For example, with a local offset of +02:00, a
        /// local StartDate of 10:00 is sent as 08:00 UTC.
        /// </summary>
        public async Task<OffsetCollection<OrderResponseModel>> GetOrdersAsync(OrderFilterRequestModel requestModel)
        {
            requestModel.VendorId = _userContext.Vendor.Id;
            requestModel.StartDate = requestModel.StartDate?.ToUniversalTime();
            requestModel.EndDate = requestModel.EndDate?.ToUniversalTime();
            var request = _requestBuilderService.BuildPostRequest(csOrderAPI + "/filter")
                .AddJsonBody(JsonConvert.SerializeObject(requestModel, _jsonSerializerSettings));

            // default means no cancellation token; the result is an offset-based page of orders.
            var response = await _httpService.ExecutePaginationRequest<OrderResponseModel>(request, default, _jsonSerializerSettings);

            return response.Model;
        }

        /// <summary>
        /// requestModel.Order must not be null, since its VendorId is set before the POST to
        /// api/orders.
        /// </summary>
        public async Task<OrderDetailResponseModel> CreateOrderAsync(OrderDetailRequestModel requestModel)
        {
            requestModel.Order.VendorId = _userContext.Vendor.Id;

            var request = _requestBuilderService.BuildPostRequest(csOrderAPI)
                .AddJsonBody(JsonConvert.SerializeObject(requestModel, _jsonSerializerSettings));

            var result = await _httpService.ExecuteRequestWithErrorHandling<OrderDetailResponseModel>(request, _jsonSerializerSettings);

            return result.Model;
        }

        /// <summary>
        /// Loads one order by id, placed in the path as api/orders/{id}.
        /// </summary>
        public async Task<OrderDetailResponseModel> GetOrderAsync(int id)
        {
            var request = _requestBuilderService.BuildGetRequest($"{csOrderAPI}/{id}");

            var result = await _httpService.ExecuteRequestWithErrorHandling<OrderDetailResponseModel>(request, _jsonSerializerSettings);

            return result.Model;
        }

        /// <summary>
        /// Order must not be null; its Id chooses the URL, so an Id of 0 targets api/orders/0.
        /// </summary>
        public async Task<OrderDetailResponseModel> UpdateOrderAsync(OrderDetailRequestModel requestModel)
        {
            requestModel.Order.VendorId = _userContext.Vendor.Id;

            var request = _requestBuilderService.BuildPutRequest($"{csOrderAPI}/{requestModel.Order.Id}")
                .AddJsonBody(JsonConvert.SerializeObject(requestModel, _jsonSerializerSettings));

            var result = await _httpService.ExecuteRequestWithErrorHandling<OrderDetailResponseModel>(request, _jsonSerializerSettings);

            return result.Model;
        }

        public async Task<OrderDetailResponseModel> VerifyOnShippingAsync(OrderTagVerifyRequestModel requestModel)
        {
            requestModel.VendorId = _userContext.Vendor.Id;

            // The body is serialized with Json.NET defaults rather than _jsonSerializerSettings,
            // while the response is still read with them; the receiving variant below works the
            // same way.
            var request = _requestBuilderService.BuildPutRequest($"{csOrderAPI}/{requestModel.OrderId}/verify/shipping")
                .AddJsonBody(JsonConvert.SerializeObject(requestModel));

            var result = await _httpService.ExecuteRequestWithErrorHandling<OrderDetailResponseModel>(request, _jsonSerializerSettings);

            return result.Model;
        }

        /// <summary>
        /// Same flow as shipping verification, but on the verify/receiving path.
        /// </summary>
        public async Task<OrderDetailResponseModel> VerifyOnReceivingAsync(OrderTagVerifyRequestModel requestModel)
        {
            requestModel.VendorId = _userContext.Vendor.Id;

            var request = _requestBuilderService.BuildPutRequest($"{csOrderAPI}/{requestModel.OrderId}/verify/receiving")
                .AddJsonBody(JsonConvert.SerializeObject(requestModel));

            var result = await _httpService.ExecuteRequestWithErrorHandling<OrderDetailResponseModel>(request, _jsonSerializerSettings);

            return result.Model;
        }

        /// <summary>
        /// Unlike the other updates, no vendor id is set here; the order id comes from the
        /// parameter, not from the model.
        /// </summary>
        public async Task<bool> ChangeOrderStatusAsync(int orderId, OrderChangeStatusRequest requestModel)
        {
            var request = _requestBuilderService.BuildPutRequest($"{csOrderAPI}/{orderId}/status")
                .AddJsonBody(JsonConvert.SerializeObject(requestModel));

            var result = await _httpService.ExecuteRequestWithErrorHandling<bool>(request, _jsonSerializerSettings);

            return result.Model;
        }

        /// <summary>
        /// The order id from the model goes into the path; the current vendor and the item id go as
        /// query parameters.
        /// </summary>
        public async Task<IList<OrderTagIdentifierResponseModel>> GetOrderItemTagsAsync(OrderProductItemRequestModel model)
        {
            var request = _requestBuilderService.BuildGetRequest($"{csOrderAPI}/{model.OrderId}/tags")
                .AddParameter("vendorId", _userContext.Vendor.Id, ParameterType.QueryString)
                .AddParameter("itemId", model.Id, ParameterType.QueryString);

            var result = await _httpService.ExecuteRequestWithErrorHandling<IList<OrderTagIdentifierResponseModel>>(request);

            return result.Model;
        }
    }
}
