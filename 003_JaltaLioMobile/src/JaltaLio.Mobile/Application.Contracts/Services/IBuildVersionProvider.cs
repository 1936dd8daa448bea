/*
 * Exposes the running build as a System.Version, which can be compared component by component.
 */
using System;

namespace JaltaLio.Mobile.Application.Contracts.Services
{
    public interface IBuildVersionProvider
    {
        Version CurrentVersion { get; }
    }
}
