/*
 * Event data pairing a library reader with a ReaderStates value. Both are set by the constructor
 * and cannot be changed from outside afterwards.
 */
using JaltaLio.Mobile.Reader.Enums;
using System;
using TechnologySolutions.Rfid;

namespace JaltaLio.Mobile.Reader.Models
{
    public class ReaderEventArgs: EventArgs
    {
        public ReaderEventArgs(IReader reader, ReaderStates state)
        {
            Reader = reader;
            State = state;
        }

        public ReaderStates State { get; private set; }
        public IReader Reader { get; private set; }
    }
}
