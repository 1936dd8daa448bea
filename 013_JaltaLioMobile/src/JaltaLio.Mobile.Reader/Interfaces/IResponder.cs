/*
 * Lets callers register and unregister ASCII-protocol command responders by instance.
 */
using TechnologySolutions.Rfid.AsciiProtocol;

namespace JaltaLio.Mobile.Reader.Interfaces
{
    public interface IResponder
    {
        void AddResponder(IAsciiCommandResponder responder);

        void RemoveResponder(IAsciiCommandResponder responder);
    }
}
