/*
 * Guards reader use in two ways. A synchronous check shows a translated alert when the tag reader
 * manager has no active reader. An async flow reads the Bluetooth state and then starts a reader
 * connection, opens the app settings, or does nothing. That flow runs as a delegate handed to a
 * semaphore extension with a one-permit semaphore held by the instance. The module registers this
 * class as a singleton, so every caller shares that semaphore.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Core;
using JaltaLio.Mobile.Application.Core.Extensions;
using JaltaLio.Mobile.Reader.Interfaces;

namespace JaltaLio.Mobile.Reader.Services
{
	public class ActiveReaderFacade : IActiveReaderFacade
	{
		private readonly IAlertService _alertService;

		private readonly ITranslationService _translationService;

		private readonly ITagReaderManager _tagReaderManager;

		private readonly IBluetoothService _bluetoothService;

		private readonly IEssentialsService _essentialsService;

		private SemaphoreSlim _semaphoreInitializeNewConnection = new SemaphoreSlim(1, 1);

		public ActiveReaderFacade(IAlertService alertService, ITranslationService translationService, ITagReaderManager tagReaderManager, IBluetoothService bluetoothService, IEssentialsService essentialsService)
		{
			_alertService = alertService;
			_translationService = translationService;
			_tagReaderManager = tagReaderManager;
			_bluetoothService = bluetoothService;
			_essentialsService = essentialsService;
		}

		/// <summary>
		/// Returns true when a reader is active; otherwise it shows the alert with no title and
		/// returns false, so callers can stop on the false result.
		/// </summary>
		public bool CheckActiveReaderConnectionAndShowAlertIfNoAny()
		{
			if (_tagReaderManager.ActiveReader == null)
			{
				_alertService.Show(_translationService.Translate(TranslationConstants.csReaderIsNotConnected), null);

				return false;
			}

			return true;
		}

		public async Task InitializeNewConnectionAsync()
		{
			await _semaphoreInitializeNewConnection.ExecuteTaskWithSemaphoreAndIgnoreOthers(async () =>
			{
				var bluetoothState = await _bluetoothService.CheckBluetoothStateAsync();

				var settingsText = _translationService.Translate(TranslationConstants.csSettings);

				var cancelText = _translationService.Translate(TranslationConstants.csCancel);

				var alertText = _translationService.Translate(TranslationConstants.csTurnBluetoothOnToConnectToAccessories);

				// Branches are tested in order, so a request to turn Bluetooth on wins over a
				// missing permission. A state that is granted but not turned on, and not flagged
				// for a turn-on request, matches no branch and nothing happens.
				if (bluetoothState.IsShouldRequestToTurnOn)
				{
					// A connection attempt follows only when ConfirmAsync returns false.
					if (!await _alertService.ConfirmAsync(alertText, null, cancelText, settingsText))
					{
						_tagReaderManager.InitializeNewConnection();
					}
				}
				else if (!bluetoothState.IsGrantedAccess)
				{
					alertText = _translationService.Translate(TranslationConstants.csGrantBluetoothToConnectToAccessories);

					// Here a false result opens the app settings instead of connecting, so the
					// permission can be granted there.
					if (!await _alertService.ConfirmAsync(alertText, null, cancelText, settingsText))
					{
						_essentialsService.OpenAppSettings();
					}
				}
				else if (bluetoothState.IsGrantedAccess && bluetoothState.IsTurnedOn)
				{
					_tagReaderManager.InitializeNewConnection();
				}
			});
		}
	}
}
