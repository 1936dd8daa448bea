/*
 * Registers a handheld reader with the backend whenever the app connects one. Initialize
 * subscribes to the commands bus. On each ConnectReader command whose parameter is a ReaderInfo,
 * the handler starts RegisterReaderAsync without awaiting it, passing the reader name as the
 * serial number and the reader type's name as the model. RegisterReaderAsync then posts the vendor
 * id, the location key and the reader details taken from the user context.
 */
using System.Threading.Tasks;
using JaltaLio.Constant.Enums;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.BusinessLogic.Extensions.Locations;
using JaltaLio.Mobile.Infrastructure.API.Client.HandheldReaders;
using JaltaLio.Mobile.Infrastructure.API.Client.Models.HandheldReader;
using JaltaLio.Mobile.Reader.Models;
using JaltaLio.Mobile.Application.Core.Enums;

namespace JaltaLio.Mobile.Application.BusinessLogic.Services.HandheldReaders
{
    public class RegisterReaderService : IRegisterReaderService
    {
        private readonly IHandheldReadersApiService _handheldReadersApiService;
        private readonly IUserContext _userContext;
        private readonly ICommandsBus _commandsBus;

        public RegisterReaderService(
            IHandheldReadersApiService handheldReadersApiService,
            IUserContext userContext,
            ICommandsBus commandsBus
            )
        {
            _handheldReadersApiService = handheldReadersApiService;
            _userContext = userContext;
            _commandsBus = commandsBus;
        }

        /// <summary>
        /// Call once; each extra call adds another subscription and so another registration per
        /// connect.
        /// </summary>
        public void Initialize()
        {
            _commandsBus.CommandsExecutedEvent += OnCommandsExecutedEvent;
        }

        public async Task RegisterReaderAsync(string serialNumber, string readerModel, string firmwareVersion)
        {
            // Without a location there is no location key, so registration is skipped silently;
            // Vendor is still assumed to be set.
            if (_userContext.Location is null)
                return;

            var model = new HandheldReaderRequestModel()
            {
                CustomerId = _userContext.Vendor.Id,
                LocationKey = _userContext.Location.ToLocationKey(),
                SerialNumber = serialNumber,
                ReaderModel = readerModel,
                Firmware = firmwareVersion,
            };

            await _handheldReadersApiService.PostReaderInfoAsync(model);
        }

        /// <summary>
        /// Other commands, and parameters of other types, are ignored.
        /// </summary>
        private void OnCommandsExecutedEvent(enCommand command, object param)
        {
            switch (command)
            {
                case enCommand.ConnectReader:

                    if (param is ReaderInfo readerInfo)
                    {
                        // The call is not awaited, so the bus handler returns before the post
                        // completes.
                        RegisterReaderAsync(readerInfo.Name, readerInfo.ReaderType.ToString(), readerInfo.FirmwareVersion)
                            .SafeFireAndForget();
                    }

                    break;
            }
        }
    }
}
