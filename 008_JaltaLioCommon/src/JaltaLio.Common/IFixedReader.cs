/*
 * Declares a fixed reader's address, station and state, with a hardware type enum that has no
 * members and a two-value work mode enum.
 */
namespace JaltaLio.Common
{
    public interface IFixedReader
    {
        int? Id { get; set; }
        string Ip { get; set; }
        int StationId { get; set; }
        bool ReaderConnected { get; set; }
        FixedReaderHardwareType? Type { get; set; }
        FixedReaderWorkMode WorkMode { get; }
    }

    public enum FixedReaderHardwareType
    {
    }

    public enum FixedReaderWorkMode
    {
        Scheduled,
        Movement
    }
}
