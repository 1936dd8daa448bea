/*
 * Print station fields that can be chosen as a sort key, numbered 0 to 4.
 */
namespace JaltaLio.Constant.Enums.PrinterStations
{
    public enum PrintStationOrderField
    {
        SelectedPrinterOnline,
        VendorName,
        ComputerOnline,
        LocationName,
        LocationType
    }
}
