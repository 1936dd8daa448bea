/*
 * Hosts the project's ReaderModule in a Prism application whose container also holds substitutes,
 * so tests resolve the real reader services by interface. The constructor fills the shared
 * SimulatedReader field with the tags a test asks for. ConnectAsync then connects the single
 * reader found, and Dispose disconnects it. Every command the module sends goes through
 * RecordingCommandsBus, which keeps a list of them for assertions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Contracts.Services.Logging;
using JaltaLio.Mobile.Application.Core.Enums;
using JaltaLio.Mobile.Reader;
using JaltaLio.Mobile.Reader.Interfaces;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using NSubstitute;
using Prism.DryIoc;
using Prism.Ioc;
using Prism.Modularity;
using TechnologySolutions.Rfid.Simulation;
using Xunit;

namespace JaltaLio.Mobile.Tests.Reader
{
    // The simulated reader, Application.Current and the container locator are process-wide, so these tests run on their own.
    [CollectionDefinition(nameof(ReaderCollection), DisableParallelization = true)]
    public class ReaderCollection
    {
    }

    // An app with the project's ReaderModule (fakes for what other parts provide) and the simulated reader's field.
    internal sealed class ReaderRig : PrismApplication, IDisposable
    {
        public const string ProductA1 = "3034257BF7194E4000001A85"; // SGTIN-96 0614141.812345, serial 6789, filter 1
        public const string ProductA2 = "3034257BF7194E4000001A86"; // same product, serial 6790
        public const string ProductA3Filter3 = "3074257BF7194E4000001B58"; // same product, serial 7000, filter value 3
        public const string ProductB = "3034257BF7194E80000003E9"; // 0614141.812346, serial 1001
        public const string NonGs1 = "E20000172211010118905449";

        /// <summary>
        /// SimulatedReader.Tags is static, so the previous test's tags are cleared before the new
        /// field is added.
        /// </summary>
        public ReaderRig(params SimulatedTag[] field)
        {
            SimulatedReader.Tags.Clear();
            SimulatedReader.Tags.AddRange(field);
        }

        /// <summary>
        /// Property initializers run before the base constructor, so this instance exists whenever
        /// RegisterTypes is called.
        /// </summary>
        public RecordingCommandsBus Bus { get; } = new RecordingCommandsBus();

        public IReaderConfiguration Configuration { get; } = Substitute.For<IReaderConfiguration>();

        /// <summary>
        /// An empty TID and an RSSI of -50 are used when a test does not care about them.
        /// </summary>
        public static SimulatedTag Tag(string epc, string tid = "", int rssi = -50) => new SimulatedTag { Epc = epc, Tid = tid, Rssi = rssi };

        public T Get<T>() => Container.Resolve<T>();

        public async Task<ITagReaderManager> ConnectAsync()
        {
            var manager = Get<ITagReaderManager>();
            await manager.RefreshReaders();
            // Single throws unless the refresh found exactly one reader.
            await manager.Connect(manager.Readers.Single());
            return manager;
        }

        /// <summary>
        /// Blocks on the disconnect so the simulated reader is free before the next test builds its
        /// rig.
        /// </summary>
        public void Dispose() => Get<ITagReaderManager>().DisconnectActiveReader().GetAwaiter().GetResult();

        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Set before registration, so the module sees an output power of 29 from its first
            // resolve.
            Configuration.OutputPower = 29;
            containerRegistry.RegisterInstance<ICommandsBus>(Bus);
            containerRegistry.RegisterInstance(Configuration);
            containerRegistry.RegisterInstance<ILogger>(NullLogger.Instance);
            containerRegistry.RegisterInstance(Substitute.For<ILogService>());
            containerRegistry.RegisterInstance(Substitute.For<INotificationsService>());
            containerRegistry.RegisterInstance(Substitute.For<IApplicationPreferences>());
        }

        protected override void ConfigureModuleCatalog(IModuleCatalog moduleCatalog) => moduleCatalog.AddModule<ReaderModule>();

        /// <summary>
        /// Empty: the rig needs only the container, not a start page.
        /// </summary>
        protected override void OnInitialized()
        {
        }
    }

    internal sealed class RecordingCommandsBus : ICommandsBus
    {
        /// <summary>
        /// Written under a lock on the list itself, because commands may be sent from more than one
        /// thread.
        /// </summary>
        public List<enCommand> Sent { get; } = new List<enCommand>();

        public event CommandsExecuteDelegate CommandsExecutedEvent;

        public void SendCommand(enCommand command, object param = null)
        {
            lock (Sent) Sent.Add(command);
            // The command is recorded before subscribers run, so a handler finds it already in
            // Sent.
            CommandsExecutedEvent?.Invoke(command, param);
        }

        public Task SendCommandAsync(enCommand command, object param = null)
        {
            // Runs synchronously and returns a completed task, so awaiting callers resume at once.
            SendCommand(command, param);
            return Task.CompletedTask;
        }
    }
}
