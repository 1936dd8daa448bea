/*
 * Items that raise an event when selected, optionally exposing their underlying model, with TModel
 * covariant.
 */
using System;

namespace JaltaLio.Mobile.Presentation.Contracts.Models
{
    public interface ISelectable
    {
        event EventHandler SelectedEvent;
    }

    public interface ISelectable<out TModel> : ISelectable
    {
        TModel Model { get; }
    }
}
