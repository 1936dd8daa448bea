/*
 * Declares a single Terminate call that receives an exception.
 */
using System;

namespace JaltaLio.Mobile.Reader.Interfaces
{
    public interface IReaderTerminator
    {
        void Terminate(Exception ex);
    }
}
