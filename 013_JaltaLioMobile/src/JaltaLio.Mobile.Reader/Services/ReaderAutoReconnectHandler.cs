/*
 * Keeps an in-memory list of reader ids that should not reconnect automatically, updated from a
 * flag for whichever reader is currently active.
 */
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Prism.Ioc;
using JaltaLio.Mobile.Application.Core.Constants;
using JaltaLio.Mobile.Reader.Interfaces;

namespace JaltaLio.Mobile.Reader.Services
{
	public class ReaderAutoReconnectHandler : IReaderAutoReconnectHandler
	{
		private readonly IContainerProvider _containerProvider;

		public List<string> ReadersWithoutAutoReconnect { get; private set; } = new List<string>();

		public ReaderAutoReconnectHandler(IContainerProvider containerProvider)
		{
			_containerProvider = containerProvider;
		}

		public void HandleReaderAutoReconnect(bool autoReconnectEnabled)
		{
			// The manager is resolved from the container on each call instead of being injected
			// through the constructor.
			var readerManager = _containerProvider.Resolve<ITagReaderManager>();

			// With no active reader the list is left unchanged and only a warning is logged.
			if (readerManager.ActiveReader == null)
			{
				_containerProvider.Resolve<ILogger>().LogWarning(LoggingMessages.Warning.csReaderDisconnectedBeforeAutoreconnectHandling);

				return;
			}

			// Enabling removes the active id and disabling adds it. The Contains checks keep each
			// id in the list at most once, so repeating a call with the same flag changes nothing.
			if (autoReconnectEnabled)
			{
				if (ReadersWithoutAutoReconnect.Contains(readerManager.ActiveReader.Id))
				{
					ReadersWithoutAutoReconnect.Remove(readerManager.ActiveReader.Id);
				}
			}
			else
			{
				if (!ReadersWithoutAutoReconnect.Contains(readerManager.ActiveReader.Id))
				{
					ReadersWithoutAutoReconnect.Add(readerManager.ActiveReader.Id);
				}
			}
		}
	}
}
