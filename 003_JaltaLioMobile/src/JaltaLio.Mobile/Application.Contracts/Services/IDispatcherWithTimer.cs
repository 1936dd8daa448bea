/*
 * Declares a disposable tag buffer. Values are enqueued by key, serial and EPC, and TimerAction
 * receives a sequence of (Key, Serial, Epc) tuples, so handlers process queued tags in batches.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JaltaLio.Mobile.Application.Contracts.Services
{
    public interface IDispatcherWithTimer : IDisposable
    {
        int Interval { get; set; }

        void EnqueueValue(string key, long serialNumber, string epc);

        Func<IEnumerable<(string Key, long Serial, string Epc)>, Task> TimerAction { get; set; }
    }
}
