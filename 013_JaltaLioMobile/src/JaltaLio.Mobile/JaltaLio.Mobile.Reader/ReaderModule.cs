/*
 * Registers the reader services with the Prism container when the module loads, and OnInitialized
 * does no further work.
 */
using Prism.Ioc;
using Prism.Modularity;
using JaltaLio.Mobile.Reader.Interfaces;
using JaltaLio.Mobile.Reader.Services;
using TechnologySolutions.Rfid.AsciiProtocol.Extensions;
using TechnologySolutions.Rfid.AsciiProtocol.Transports;

namespace JaltaLio.Mobile.Reader
{
	public class ReaderModule : IModule
	{
		/// <summary>
		/// Register gives a new instance on each resolve, here for the tag search service and the
		/// settings manager. The other eleven entries are singletons, so state such as the
		/// commander's connection and the facade's semaphore is shared by all consumers.
		/// </summary>
		public void RegisterTypes(IContainerRegistry containerRegistry)
		{
			containerRegistry.Register<ISearchTagService, SearchTagService>();
			containerRegistry.RegisterSingleton<IActiveReaderFacade, ActiveReaderFacade>();
			containerRegistry.RegisterSingleton<IAsciiTransportsManager, AsciiTransportsManager>();
			containerRegistry.RegisterSingleton<ITagWriter, TagWriter>();
			containerRegistry.Register<IReaderSettingsManager, ReaderSettingsManager>();
			containerRegistry.RegisterSingleton<IReaderSleepService, ReaderSleepService>();
			// The tag reader manager contract is served by ReaderConnectionManager, the instance
			// that the facade and the reconnect handler query for the active reader.
			containerRegistry.RegisterSingleton<ITagReaderManager, ReaderConnectionManager>();
			containerRegistry.RegisterSingleton<Application.Contracts.Services.IReaderInfoProvider, ReaderInfoProvider>();
			containerRegistry.RegisterSingleton<IReaderEpcReadingService, ReaderEpcReadingService>();
			containerRegistry.RegisterSingleton<IReaderCommandsProcessor, ReaderCommandsProcessor>();
			containerRegistry.RegisterSingleton<IReaderCommander, ReaderCommander>();
			containerRegistry.RegisterSingleton<IReaderTriggerActionManager, ReaderTriggerActionManager>();
			containerRegistry.RegisterSingleton<IReaderTriggerSoftwareSinglePressManager, ReaderTriggerSoftwareSinglePressManager>();
		}

		public void OnInitialized(IContainerProvider containerProvider)
		{
		}
	}
}
