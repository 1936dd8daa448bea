/*
 * Exposes one event, UnSubscribeEvent, with the plain EventHandler signature.
 */
using System;

namespace JaltaLio.Mobile.Presentation.Contracts.Models
{
    public interface IUnSubscriber
    {
        event EventHandler UnSubscribeEvent;
    }
}
