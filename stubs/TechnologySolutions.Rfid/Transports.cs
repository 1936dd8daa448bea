// Stand-in for the TSL ASCII 2 SDK (not served here): TechnologySolutions.Rfid.AsciiProtocol.Transports and .Extensions,
// the transports manager with its one enumerator, the Bluetooth one, which lists the one simulated reader.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TechnologySolutions.Rfid.AsciiProtocol;
using TechnologySolutions.Rfid.AsciiProtocol.Transports;
using TechnologySolutions.Rfid.Simulation;

namespace TechnologySolutions.Rfid.AsciiProtocol.Transports
{
    /// <summary>
    /// Gives the app one transport enumerator that lists one simulated reader; starting or adding
    /// new marks it Discovered, and the connection is a local object with no radio link, so no
    /// Bluetooth scan, pairing or reader traffic takes place, unlike the TSL SDK.
    /// </summary>
    public enum ConnectionState { Disconnected, Discovered, Connecting, Connected, Disconnecting, Lost, Failed, NotPermitted }

    public enum EnumerationState { Off, Succeeded }

    public interface IAsciiConnection : IDisposable { }

    public class TransportStateChangedEventArgs : EventArgs
    {
        public TransportStateChangedEventArgs(IAsciiTransport transport) => Transport = transport;
        public IAsciiTransport Transport { get; }
    }

    public interface IAsciiTransport
    {
        string Id { get; }
        string DisplayName { get; }
        string DisplayInfoLine { get; }
        ConnectionState State { get; }
        IAsciiConnection Connection { get; }
        event EventHandler<TransportStateChangedEventArgs> StateChanged;
        Task<IAsciiSerialTransport> ConnectAsync();
        void Disconnect();
    }

    public interface IAsciiTransportEnumerator
    {
        bool CanShowAddNew { get; }
        EnumerationState State { get; }
        event EventHandler StateChanged;
        void Start();
        void ShowAddNew();
        Task<IEnumerable<IAsciiTransport>> ListAsciiTransportsAsync();
    }

    public interface IAsciiTransportsManager
    {
        IEnumerable<IAsciiTransportEnumerator> Enumerators { get; }
        event EventHandler<TransportStateChangedEventArgs> TransportChanged;
    }
}

namespace TechnologySolutions.Rfid.AsciiProtocol.Extensions
{
    public class AsciiTransportsManager : IAsciiTransportsManager
    {
        public AsciiTransportsManager()
        {
            var bluetooth = new SimulatedBluetoothEnumerator();
            bluetooth.Transport.StateChanged += (sender, e) => TransportChanged?.Invoke(this, e);
            Enumerators = new IAsciiTransportEnumerator[] { bluetooth };
        }

        public IEnumerable<IAsciiTransportEnumerator> Enumerators { get; }

        public event EventHandler<TransportStateChangedEventArgs> TransportChanged;
    }
}

namespace TechnologySolutions.Rfid.Simulation
{
    /// <summary>The Bluetooth enumerator: the simulated reader is paired, so it is always listed; starting or "adding new"
    /// discovers it (the app then connects to it by itself).</summary>
    internal class SimulatedBluetoothEnumerator : IAsciiTransportEnumerator
    {
        public SimulatedTransport Transport { get; } = new SimulatedTransport();
        public bool CanShowAddNew => true;
        public EnumerationState State { get; private set; }
        public event EventHandler StateChanged;

        public void Start()
        {
            State = EnumerationState.Succeeded;
            StateChanged?.Invoke(this, EventArgs.Empty);
            ShowAddNew();
        }

        public void ShowAddNew() => Transport.Discover();

        public Task<IEnumerable<IAsciiTransport>> ListAsciiTransportsAsync() => Task.FromResult<IEnumerable<IAsciiTransport>>(new[] { Transport });
    }

    internal class SimulatedTransport : IAsciiTransport
    {
        public string Id => SimulatedReader.Name;
        public string DisplayName => SimulatedReader.Name;
        public string DisplayInfoLine => SimulatedReader.BluetoothMacAddress;
        public ConnectionState State { get; private set; } = ConnectionState.Discovered;
        public IAsciiConnection Connection { get; private set; }
        public event EventHandler<TransportStateChangedEventArgs> StateChanged;

        /// <summary>
        /// Connecting never fails or waits in this stub: StateChanged fires for Connecting and then
        /// Connected before the task is returned.
        /// </summary>
        public Task<IAsciiSerialTransport> ConnectAsync()
        {
            SetState(ConnectionState.Connecting);
            var connection = new SimulatedConnection();
            Connection = connection;
            SetState(ConnectionState.Connected);
            return Task.FromResult<IAsciiSerialTransport>(connection);
        }

        public void Disconnect()
        {
            SetState(ConnectionState.Disconnecting);
            Connection?.Dispose();
            Connection = null;
            SetState(ConnectionState.Disconnected);
        }

        internal void Discover()
        {
            if (State != ConnectionState.Connected) SetState(ConnectionState.Discovered);
        }

        private void SetState(ConnectionState state)
        {
            State = state;
            StateChanged?.Invoke(this, new TransportStateChangedEventArgs(this));
        }
    }

    internal class SimulatedConnection : IAsciiSerialTransport
    {
        public bool IsOpen { get; private set; } = true;
        public void Dispose() => IsOpen = false;
    }
}
