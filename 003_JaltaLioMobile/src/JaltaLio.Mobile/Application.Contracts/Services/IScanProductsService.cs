/*
 * Declares starting and stopping the scan, a ProductScanned event that carries a
 * ProductByTagModel, and a settable callback for raw tags.
 */
using JaltaLio.Mobile.Application.Core.Enums.Scanning;
using JaltaLio.Mobile.Application.Core.Models.Tags;
using System;
using System.Threading.Tasks;

namespace JaltaLio.Mobile.Application.Contracts.Services
{
    public interface IScanProductsService
    {
        event EventHandler<ProductByTagModel> ProductScanned;

        /// <summary>
        /// The string, long, string shape matches the key, serial number and EPC parameters of
        /// AddScannedTag and EnqueueValue.
        /// </summary>
        Action<string, long, string> ProcessScannedRawTagAction { get; set; }

        Task StartScanService(InventoryCommandMode commandMode);

        Task StopScanService();
    }
}
