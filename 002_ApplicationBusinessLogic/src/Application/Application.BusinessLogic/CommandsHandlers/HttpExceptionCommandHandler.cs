/*
 * Handles an HTTP service failure in two steps. It first logs the exception together with the
 * request and response. It then shows an error popup whose text is a fixed prefix, two line breaks
 * and the exception message. The popup is dispatched to the main thread through the essentials
 * service, and the handler returns the task from that dispatch.
 */
using Microsoft.Extensions.Logging;
using JaltaLio.Mobile.Application.Contracts.Models;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Core.Constants;
using JaltaLio.Mobile.Application.Core.Models.Logging;
using System.Threading.Tasks;

namespace JaltaLio.Mobile.Application.BusinessLogic.CommandsHandlers
{
    public class HttpExceptionCommandHandler : BaseCommandHandler<HttpServiceException>
    {
        private readonly ILogger _logger;
        private readonly IApplicationNavigationService _navigationService;
        private readonly IEssentialsService _essentialsService;

        public HttpExceptionCommandHandler(
            ILogger logger,
            IApplicationNavigationService navigationService,
            IEssentialsService essentialsService)
        {
            _logger = logger;
            _navigationService = navigationService;
            _essentialsService = essentialsService;
        }

        public override Task HandleAsync(HttpServiceException parameter)
        {
            _logger.LogError(parameter.Exception, LoggingMessages.Error.csServerReturnedUnExpectedResponseForRequest,
                parameter.Request, parameter.Response);

            return _essentialsService.ExecuteInMainThreadAsync(() =>
            {
                // ShowErrorPopUpAsync is not awaited inside the action, so the returned task does
                // not wait for the popup call to finish.
                _navigationService.ShowErrorPopUpAsync(LoggingMessages.Error.csErrorOccuredDuringApiCall +
                                                       System.Environment.NewLine + System.Environment.NewLine +
                                                       parameter.Message);
            });
        }
    }
}
