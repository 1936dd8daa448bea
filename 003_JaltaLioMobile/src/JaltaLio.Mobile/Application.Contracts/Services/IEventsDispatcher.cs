/*
 * Declares a generic dispatcher. TakeEvent accepts items, ProcessEventAction handles one item
 * asynchronously, and StopDispatching stops the dispatch.
 */
using System;
using System.Threading.Tasks;

namespace JaltaLio.Mobile.Application.Contracts.Services
{
    public interface IEventsDispatcher<T>
    {
        void TakeEvent(T eventItem);

        void StopDispatching();

        Func<T, Task> ProcessEventAction { get; set; }
    }
}
