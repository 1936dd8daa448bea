/*
 * Reader connection states, each given an explicit numeric value, with gaps between some values.
 */
namespace JaltaLio.Mobile.Reader.Enums
{
    public enum ReaderStates
    {
        Disconnected = 0,
        Connecting = 1,
        Connected = 2,
        Disconnecting = 3,
        Lost = 6,
        Interrupted = 9
    }

}
