/*
 * Declares one synchronous call that returns a ReaderInfoProperties value.
 */
using JaltaLio.Mobile.Application.Core.Models.Reader;

namespace JaltaLio.Mobile.Application.Contracts.Services
{
    public interface IReaderInfoProvider
    {
        ReaderInfoProperties GetReaderInfoProperties();
    }
}
