/*
 * Keeps the device awake on behalf of one subscriber object and restores normal sleep when that
 * subscriber lets go. SetNoSleepMode switches to preventSleep and subscribes to the app's Sleep
 * and Resume messages. On Sleep it restores default sleep, and on Resume it prevents sleep again.
 * Only one subscriber is tracked at a time; setting a new one drops the previous one's
 * subscriptions. ResetToCanSleepMode must follow a SetNoSleepMode, since it throws when no
 * subscriber is set.
 */
using System;
using JaltaLio.Mobile.Application.Core.Enums;
using JaltaLio.Mobile.Application.Core.Enums.Messages;
using JaltaLio.Mobile.Application.Contracts.Services.Messages;
using JaltaLio.Mobile.Application.Contracts.Services.Sleep;
using JaltaLio.Mobile.Models.Messages;

namespace JaltaLio.Mobile.Application.BusinessLogic.Services
{
    public class SleepManager : ISleepManager
    {
        private readonly ISleepMode _sleepMode;
        /// <summary>
        /// Lazy, so the messaging service is first resolved when a sleep mode is set, not when
        /// SleepManager is built.
        /// </summary>
        private readonly Lazy<IMessagingService> _messagingService;
        private object _subscriber;

        public SleepManager(
            ISleepMode sleepMode,
            Lazy<IMessagingService> messagingService)
        {
            _sleepMode = sleepMode;
            _messagingService = messagingService;
        }

        public void SetNoSleepMode(object subscriber)
        {
            // Replacing the subscriber removes the old handlers first, so at most one pair of
            // Sleep and Resume handlers stays registered.
            if (_subscriber != null)
            {
                _messagingService.Value.Unsubscribe<SleepSource>(_subscriber, AppMessagesKey.Sleep.ToString());
                _messagingService.Value.Unsubscribe<ResumeSource>(_subscriber, AppMessagesKey.Resume.ToString());
            }

            _subscriber = subscriber;

            // A null subscriber throws here, after the old subscriptions have been removed and
            // before the sleep mode changes.
            VerifySubscriber();

            _sleepMode.SetSleepMode(NativeSleepMode.preventSleep);

            _messagingService.Value.Subscribe<SleepSource>(_subscriber, AppMessagesKey.Sleep.ToString(), sender =>
            {
                _sleepMode.SetSleepMode(NativeSleepMode.defaultMode);
            });

            _messagingService.Value.Subscribe<ResumeSource>(_subscriber, AppMessagesKey.Resume.ToString(), sender =>
            {
                _sleepMode.SetSleepMode(NativeSleepMode.preventSleep);
            });
        }

        public void ResetToCanSleepMode()
        {
            VerifySubscriber();

            _sleepMode.SetSleepMode(NativeSleepMode.defaultMode);

            _messagingService.Value.Unsubscribe<SleepSource>(_subscriber, AppMessagesKey.Sleep.ToString());
            _messagingService.Value.Unsubscribe<ResumeSource>(_subscriber, AppMessagesKey.Resume.ToString());
            // Cleared so that a second ResetToCanSleepMode call throws from VerifySubscriber.
            _subscriber = null;
        }

        private void VerifySubscriber()
        {
            if (_subscriber == null)
            {
                throw new ArgumentException("_subscriber should be set before using SleepManager");
            }
        }
    }
}
