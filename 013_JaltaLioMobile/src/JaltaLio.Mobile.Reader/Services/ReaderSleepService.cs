/*
 * Puts the connected reader to sleep by sending a default SleepCommand through the commander,
 * logging before and after the send.
 */
using Microsoft.Extensions.Logging;
using JaltaLio.Mobile.Reader.Interfaces;
using System.Threading.Tasks;
using TechnologySolutions.Rfid.AsciiProtocol.Commands;

namespace JaltaLio.Mobile.Reader.Services;

internal class ReaderSleepService : IReaderSleepService
{
    private readonly IReaderCommander _readerCommander;
    private readonly ILogger _logger;

    public ReaderSleepService(
        IReaderCommander readerCommander,
        ILogger logger)
    {
        _readerCommander = readerCommander;
        _logger = logger;
    }

    public async Task SleepAsync()
    {
        var command = new SleepCommand();
        _logger.LogInformation("Reader sleep command started");
        // The finish message is logged only if this call completes without throwing.
        await _readerCommander.ExecuteAsync(command, true);
        _logger.LogInformation("Reader sleep command finished");
    }
}
