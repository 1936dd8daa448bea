/*
 * Declares an async Bluetooth state check returning BluetoothStateInfo, and a call that opens the
 * Bluetooth settings.
 */
using JaltaLio.Mobile.Application.Core.Models.Reader;
using System.Threading.Tasks;

namespace JaltaLio.Mobile.Application.Contracts.Services
{
    public interface IBluetoothService
    {
        Task<BluetoothStateInfo> CheckBluetoothStateAsync();

        void OpenBluetoothSettings();
    }
}
