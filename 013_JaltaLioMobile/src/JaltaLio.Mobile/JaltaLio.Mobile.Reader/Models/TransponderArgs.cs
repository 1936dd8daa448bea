/*
 * Event data for a read tag. The one-argument constructor sets only EPC and leaves Tid null, and
 * both are get-only after construction.
 */
using System;

namespace JaltaLio.Mobile.Reader.Models
{
    public class TransponderArgs: EventArgs
    {
        public TransponderArgs(string EPCarg)
        {
            EPC = EPCarg;
        }
        public TransponderArgs(string EPCarg, string tid)
        {
            EPC = EPCarg;
            Tid = tid;
        }
        public string EPC { get; }
        public string Tid { get; }
    }
}
