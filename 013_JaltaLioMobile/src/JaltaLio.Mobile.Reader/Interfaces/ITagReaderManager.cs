/*
 * Tracks available RFID readers and one active reader, exposes connect, disconnect and refresh as
 * tasks, and raises events when either the list or the active reader changes.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using JaltaLio.Mobile.Reader.Models;
using TechnologySolutions.Rfid.AsciiProtocol.Transports;

namespace JaltaLio.Mobile.Reader.Interfaces
{
    public interface ITagReaderManager
    {
        event EventHandler<ReaderInfo> ActiveReaderChanged;

        event EventHandler<IReadOnlyList<ReaderInfo>> ReadersUpdated;

        IReadOnlyList<ReaderInfo> Readers { get; }

        ReaderInfo ActiveReader { get; }

        void InitializeNewConnection();

        Task Connect(ReaderInfo readerInfo, bool internalConnect = false);

        Task DisconnectActiveReader();

        /// <summary>
        /// Takes the lost transport connection itself, not a ReaderInfo.
        /// </summary>
        void ProcessReaderLostConnection(IAsciiConnection connection);

        Task RefreshReaders();
    }
}
