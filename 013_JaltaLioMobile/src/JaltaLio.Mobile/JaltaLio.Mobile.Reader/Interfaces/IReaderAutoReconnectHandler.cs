/*
 * Exposes a string list named for readers without auto reconnect, and a handler that takes the
 * enabled flag.
 */
using System.Collections.Generic;

namespace JaltaLio.Mobile.Reader.Interfaces
{
    public interface IReaderAutoReconnectHandler
    {
        List<string> ReadersWithoutAutoReconnect { get; }

        void HandleReaderAutoReconnect(bool autoReconnectEnabled);
    }
}
