/*
 * Trigger contract: attach a switch responder to the commander, set up inventory, read or search
 * trigger actions, disable them or restore the default, and raise pressed and released events.
 */
using System;
using System.Threading.Tasks;

namespace JaltaLio.Mobile.Reader.Interfaces
{
    public interface IReaderTriggerActionManager
    {
        void AddSwitchResponderToCommander();

        Task SetupInventoryTriggerAction();

        Task SetupReadTriggerAction();

        Task SetupSearchTriggerAction();

        Task DisableTriggerAction();

        Task RestoreDefaultTriggerAction();

        event EventHandler TriggerPressed;

        event EventHandler TriggerReleased;
    }
}
