/*
 * Wraps an ASCII protocol commander so the app can read, write and run reader commands
 * asynchronously. InitCommander must run first: it creates the commander, attaches responders and
 * connects to a transport, and ReleaseCommander tears it down. Normal execution goes through the
 * commands processor. Forced execution skips the processor and may abort a running command first.
 * Every path ends in InternalExecuteCommand, which sets a timeout, turns reader error codes into
 * log entries and throws on most failures. The IResponder members let other services attach
 * responders to the same commander.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Prism;
using Prism.Ioc;
using JaltaLio.Mobile.Application.Contracts.Services.Logging;
using JaltaLio.Mobile.Application.Core.Constants;
using JaltaLio.Mobile.Reader.Extensions;
using JaltaLio.Mobile.Reader.Interfaces;
using TechnologySolutions.Rfid.AsciiProtocol;
using TechnologySolutions.Rfid.AsciiProtocol.Commands;

namespace JaltaLio.Mobile.Reader.Services
{
	internal class ReaderCommander : IReaderCommander, IResponder
	{
		private readonly IReaderCommandsProcessor _commandsProcessor;

		private readonly ILogService _logger;

		private AsciiCommander _commander;

		public ReaderCommander(IReaderCommandsProcessor commandsProcessor, ILogService logger)
		{
			_commandsProcessor = commandsProcessor;

			_logger = logger;
		}

		public void InitCommander(IAsciiSerialTransport transport)
		{
			_commander = new AsciiCommander();

			var loggerResponder = new LoggerResponder();

			// Every line the protocol logger produces is forwarded to the app log at debug level.
			loggerResponder.LoggerMethod += logline =>
			{
				_logger.LogDebug(logline);
			};

			_commander.AddResponder(loggerResponder);

			_commander.AddSynchronousResponder();

			// The trigger action manager is looked up from the global Prism container and adds its
			// switch responder before Connect runs.
			PrismApplicationBase.Current.Container.Resolve<IReaderTriggerActionManager>().AddSwitchResponderToCommander();

			bool connected = _commander.Connect(transport);

			// Apart from breaking into a debugger, a failed Connect raises nothing, and the
			// unconnected commander stays in the field.
			if (connected == false)
			{
				Debugger.Break();
			}
		}

		/// <summary>
		/// Needs a commander from InitCommander. Responders are cleared before disconnecting and
		/// disposing, and the field is then nulled, so a second call without a new InitCommander
		/// throws a NullReferenceException.
		/// </summary>
		public void ReleaseCommander()
		{
			_commander.ClearResponders();

			_commander.Disconnect();

			_commander.Dispose();

			_commander = null;
		}

		/// <summary>
		/// The flags ask the reader to report its current parameters without resetting them or
		/// performing the action. If the commander reports it is disconnected, the command comes
		/// back unexecuted.
		/// </summary>
		public async Task<TCommand> ReadAsync<TCommand>() where TCommand : ActionCommandBase, new()
		{
			var command = new TCommand()
			{
				ResetParameters = false,

				TakeNoAction = true,

				ReadParameters = true
			};

			await ExecuteAsync(command);

			return (command);
		}

		public async Task<TCommand> ReadOnlyAsync<TCommand>() where TCommand : AsciiCommandBase, new()
		{
			var command = new TCommand();

			await ExecuteAsync(command);

			return (command);
		}

		/// <summary>
		/// Sends the caller's parameter values without reading them back and without running the
		/// action, then returns the same instance.
		/// </summary>
		public async Task<TCommand> WriteAsync<TCommand>(TCommand command) where TCommand : ActionCommandBase, new()
		{
			command.ResetParameters = false;

			command.TakeNoAction = true;

			command.ReadParameters = false;

			await ExecuteAsync(command);

			return (command);
		}

		public async Task ExecuteAsync<TCommand>(TCommand command, bool forceExecute = false) where TCommand : AsciiCommandBase
		{
			// Returns early only when a commander exists and reports it is disconnected, and the
			// call then completes without an exception.
			if (_commander?.IsConnected == false)
			{
				_logger.LogWarning(LoggingMessages.Error.csErrorProcessingCommandOnDisabledReader, nameof(ExecuteAsync));

				return;
			}

			// The default path runs the command inside a delegate given to the commands processor,
			// with the default 5-second wait.
			if (forceExecute == false)
			{
				await _commandsProcessor.ProcessCommand(async () =>
				{
					await InternalExecuteCommand(command);
				});
			}
			else
			{
				// Forced execution bypasses the processor. If the commander is mid-command, an
				// AbortCommand is sent first with the 5-second default, then the command itself
				// with a 3-second wait.
				if (_commander.IsInCommand)
				{
					_logger.LogInformation(LoggingMessages.Information.csReaderBusyExecuteAbortCommand);

					await InternalExecuteCommand(new AbortCommand());
				}

				await InternalExecuteCommand(command, 3);
			}
		}

		private async Task InternalExecuteCommand<TCommand>(TCommand command, int commandTimeout = 5) where TCommand : AsciiCommandBase
		{
			// Indexed and library modes are switched off for every command, and the timeout
			// becomes MaxSynchronousWait, for example 5 seconds by default or 3 for forced calls.
			command.IsIndexedCommand = false;

			command.IsLibraryCommand = false;

			command.MaxSynchronousWait = TimeSpan.FromSeconds(commandTimeout);
			var resultingCommand = await _commander.ExecuteAsync(command);

			if (resultingCommand.Response.IsSuccessful == false)
			{
				var commandTypeName = resultingCommand.GetType();

				// A failed response with no error code is logged as incomplete within the wait and
				// returns quietly, so callers get no exception.
				if (resultingCommand.Response.ErrorCode == null)
				{
					_logger.LogWarning(LoggingMessages.Warning.csCommanIncompleteByMaxSyncWait, commandTypeName);

					return;
				}
				else
				{
					var errorCode = resultingCommand.Response.ErrorCode.ParseParameterAs<ErrorCode>();

					// Success and NoTransponders also return without throwing. Error from a type
					// whose name contains ShowRegionCommand is only downgraded to a warning; like
					// every other code it then dumps the response lines and throws.
					switch (errorCode)
					{
						case ErrorCode.Success:
							{
								_logger.LogWarning(LoggingMessages.Warning.csCommanIncompleteBySuccess, commandTypeName);
							}
							return;

						case ErrorCode.NoTransponders:
							{
								_logger.LogInformation(LoggingMessages.Information.csNoTranspondersFound, commandTypeName);
							}
							return;

						case ErrorCode.Error when commandTypeName.Name.Contains("ShowRegionCommand") is true:
							{
								_logger.LogWarning(LoggingMessages.Error.csCommandIncompleteByError, commandTypeName, errorCode);
							}
							break;

						default:
							{
								_logger.LogError(LoggingMessages.Error.csCommandIncompleteByError, commandTypeName, errorCode);
							}
							break;
					}

					var sb = new StringBuilder();
					resultingCommand.Response.Lines.Select(e => e.FullLine).ToList().ForEach(e => sb.AppendLine(e));
					_logger.LogInformation(LoggingMessages.Warning.csReaderResponse, sb.ToString());
				}

				_logger.LogTrace(LoggingMessages.Trace.csReaderCommandFailed, resultingCommand.ToLogString());

				// Reached for every failure that carries an error code other than Success or
				// NoTransponders, after the full command has been traced.
				throw new Exception(string.Format(LoggingMessages.Error.csErrorDuringReaderCommandExecution, commandTypeName));
			}

			_logger.LogTrace(LoggingMessages.Trace.csReaderCommandSuccessfullyFinished, resultingCommand.ToLogString());
		}

		void IResponder.AddResponder(IAsciiCommandResponder responder)
		{
			_commander?.AddResponder(responder);
		}

		void IResponder.RemoveResponder(IAsciiCommandResponder responder)
		{
			_commander?.RemoveResponder(responder);
		}
	}
}
