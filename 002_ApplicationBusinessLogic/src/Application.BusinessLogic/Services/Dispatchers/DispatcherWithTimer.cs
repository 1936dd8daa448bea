/*
 * Collects (key, serial number, EPC) tuples from any thread and passes them in batches to
 * TimerAction on each tick of a System.Timers.Timer, 200 ms apart by default. EnqueueValue starts
 * the timer on first use. From then on, each tick drains the concurrent queue into a set, so a
 * tuple queued several times within one tick is delivered once, and empty ticks do nothing.
 * Dispose stops the timer and clears TimerAction.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using JaltaLio.Mobile.Application.Contracts.Services;

namespace JaltaLio.Mobile.Application.BusinessLogic.Services.Dispatchers
{
    public class DispatcherWithTimer : IDispatcherWithTimer, IDisposable
    {
        private ConcurrentQueue<(string, long, string)> _inputQueue = new ConcurrentQueue<(string, long, string)>();

        private Timer _timer = new Timer();
        private int _interval = 200;

        public DispatcherWithTimer()
        {
            _timer.Interval = Interval;
            _timer.Elapsed += TimerElapsed;
        }

        public int Interval
        {
            get => _interval;
            set
            {
                // Only real changes are forwarded to the running timer.
                if (_interval != value)
                {
                    _interval = value;
                    _timer.Interval = value;
                }
            }
        }

        public void EnqueueValue(string key, long serialNumber, string epc)
        {
            if (!_timer.Enabled)
            {
                _timer.Start();
            }

            _inputQueue.Enqueue((key, serialNumber, epc));
        }

        /// <summary>
        /// Ticks run on the thread pool, and an async void handler cannot report errors to a
        /// caller, so exceptions are caught here and written to debug output.
        /// </summary>
        private async void TimerElapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                await DispatchValues();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex);
            }
        }

        public Func<IEnumerable<(string, long, string)>, Task> TimerAction { get; set; }

        private async Task DispatchValues()
        {
            var hashSet = new HashSet<(string, long, string)>();
            while (_inputQueue.TryDequeue(out var res))
            {
                hashSet.Add(res);
            }
            if (hashSet.Any())
            {
                // Reading the property once keeps a Dispose that clears it between the check and
                // the call from causing a null call.
                var action = TimerAction;
                if (action != null)
                {
                    await action(hashSet);
                }
            }
        }

        public void Dispose()
        {
            _timer.Stop();
            TimerAction = null;
        }
    }
}
