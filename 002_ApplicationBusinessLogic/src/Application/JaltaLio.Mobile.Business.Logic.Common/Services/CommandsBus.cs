/*
 * Routes application-wide commands to listeners and to handlers. Every sent command is first
 * raised to subscribers of CommandsExecutedEvent. If a handler is registered for that enum value,
 * the handler is then resolved lazily from the container and its HandleAsync runs. The handler
 * table is static and filled by the constructor, and a static flag makes any second construction
 * throw, so the bus must be resolved as one shared object. Commands without a handler only reach
 * event subscribers.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Prism.Ioc;
using JaltaLio.Mobile.Application.BusinessLogic.CommandsHandlers;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Core.Enums;
using JaltaLio.Mobile.Application.Core.Extensions;

namespace JaltaLio.Mobile.Application.BusinessLogic.Services
{
    internal class CommandsBus : ICommandsBus
    {
        /// <summary>
        /// Set by the first construction and never reset, so any later constructor call in the same
        /// process throws.
        /// </summary>
        private static bool _isInstanceWasCreated;

        /// <summary>
        /// Static, so the entries belong to the type; a second fill would hit duplicate keys in
        /// Add, which the instance guard prevents.
        /// </summary>
        private static readonly Dictionary<enCommand, Lazy<ICommandHandler>> _commandsHandlers =
            new Dictionary<enCommand, Lazy<ICommandHandler>>();

        private readonly object _objectLock = new object();

        /// <summary>
        /// Backing delegate for the custom event; add and remove take _objectLock so concurrent
        /// subscribers do not overwrite each other.
        /// </summary>
        private CommandsExecuteDelegate _commandExecutedHandler;

        public CommandsBus()
        {
            if (_isInstanceWasCreated == false)
            {
                _isInstanceWasCreated = true;
            }
            else
            {
                throw new OperationCanceledException("More then 1 instance of CommandsBus was requested");
            }

            RegisterCommandsHandlers();
        }

        public event CommandsExecuteDelegate CommandsExecutedEvent
        {
            add
            {
                lock (_objectLock)
                {
                    _commandExecutedHandler += value;
                }
            }
            remove
            {
                lock (_objectLock)
                {
                    if (_commandExecutedHandler != null)
                    {
                        _commandExecutedHandler -= value;
                    }
                }
            }
        }

        /// <summary>
        /// Listeners are notified before the handler starts. The handler task is fire-and-forget
        /// through SafeFireAndForget, so the caller neither waits for it nor sees its exceptions.
        /// </summary>
        public void SendCommand(enCommand command, object param)
        {
            _commandExecutedHandler?.Invoke(command, param);
            if (_commandsHandlers.ContainsKey(command))
            {
                _commandsHandlers[command].Value.HandleAsync(param).SafeFireAndForget();
            }
        }

        /// <summary>
        /// Same order as SendCommand, but the handler task is returned so the caller can await it
        /// and observe failures; a command with no handler gets an already completed task.
        /// </summary>
        public Task SendCommandAsync(enCommand command, object param)
        {
            _commandExecutedHandler?.Invoke(command, param);
            return _commandsHandlers.ContainsKey(command)
                ? _commandsHandlers[command].Value.HandleAsync(param)
                : Task.CompletedTask;
        }

        /// <summary>
        /// Each Lazy resolves its handler through ContainerLocator on first use with
        /// ExecutionAndPublication. Concurrent first sends therefore build a single handler
        /// instance, which is reused for every later send of that command.
        /// </summary>
        private void RegisterCommandsHandlers()
        {
            _commandsHandlers.Add(
                enCommand.Logout,
                new Lazy<ICommandHandler>(
                    () => ContainerLocator.Current.Resolve<LogoutCommandHandler>(),
                    LazyThreadSafetyMode.ExecutionAndPublication));

            _commandsHandlers.Add(
                enCommand.ShowHttpOperationException,
                new Lazy<ICommandHandler>(
                    () => ContainerLocator.Current.Resolve<HttpExceptionCommandHandler>(),
                    LazyThreadSafetyMode.ExecutionAndPublication));

            _commandsHandlers.Add(
                enCommand.OnApplicationResume,
                new Lazy<ICommandHandler>(
                    () => ContainerLocator.Current.Resolve<ApplicationResumeCommandHandler>(),
                    LazyThreadSafetyMode.ExecutionAndPublication));

            _commandsHandlers.Add(
                enCommand.PrepareDatabase,
                new Lazy<ICommandHandler>(
                    () => ContainerLocator.Current.Resolve<PrepareDataBaseCommandHandler>(),
                    LazyThreadSafetyMode.ExecutionAndPublication));
        }
    }
}
