/*
 * Print station data: host computer, selected printer and its online state, location, vendor,
 * remote-access and Windows login fields, feature flags and the list of available printers.
 */
using System;
using System.Collections.Generic;
using JaltaLio.Constant.Enums;

namespace JaltaLio.Common.Models.Printing
{
    public class PrintStationModel
    {
        public Guid Id { get; set; }

        public string HubId { get; set; }

        public string ComputerName { get; set; }

        public bool ComputerOnline { get; set; }

        public PrinterModel SelectedPrinter { get; set; }

        public bool SelectedPrinterOnline { get; set; }

        /// <summary>
        /// Derived from the selected printer's name via PrinterModel.GetDpi. A null printer or
        /// unrecognised name gives 0.
        /// </summary>
        public int Dpi => PrinterModel.GetDpi(SelectedPrinter?.Name);

        public string LocationName { get; set; }

        public LocationTypes? LocationType { get; set; }

        public int? LocationId { get; set; }

        public string LoginAnyDesk { get; set; }

        public string PasswordAnyDesk { get; set; }

        public string LoginWin { get; set; }

        public string PasswordWin { get; set; }

        public int? VendorId { get; set; }

        public string VendorName { get; set; }

        public string Version { get; set; }

        public bool EpcVerification { get; set; }

        public bool UseSignalsForPause { get; set; }

        public bool DoNotUpdateTaskStatus { get; set; }

        public bool AutoUpdate { get; set; }

        public string Email { get; set; }

        public bool LockEpc { get; set; }

        public List<PrinterModel> Printers { get; set; }

        public PrintStationModel()
        {
            Printers = new List<PrinterModel>();
            // Starts with an empty PrinterModel rather than null, so Dpi reads 0 until a printer
            // name is set.
            SelectedPrinter = new PrinterModel();
        }
    }
}
