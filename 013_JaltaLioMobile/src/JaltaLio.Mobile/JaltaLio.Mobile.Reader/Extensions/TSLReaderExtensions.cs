/*
 * Builds a ReaderInfo from a library transport and reorders dash-separated serial names so that a
 * model number comes first. The reader type is the first ReaderType whose numeric value appears as
 * text in the display name, or R1128 when none does. Enum.GetValues orders members by value, so
 * the lowest matching number wins.
 */
using System;
using System.Linq;
using JaltaLio.Mobile.Reader.Enums;
using JaltaLio.Mobile.Reader.Models;
using TechnologySolutions.Rfid.AsciiProtocol.Extensions;
using TechnologySolutions.Rfid.AsciiProtocol.Transports;
using TechnologySolutions.Rfid.AsciiProtocol.Commands;

namespace JaltaLio.Mobile.Reader.Extensions
{
    internal static class TSLReaderExtensions
    {
        public static ReaderInfo ToReaderInfo(this IAsciiTransport transport)
        {
            return new ReaderInfo
            {
                Id = transport.Id,
                Name = transport.DisplayName.GetOrderedSerialNumber(),
                DisplayId = transport.DisplayInfoLine,
                ReaderType = Enum.GetValues(typeof(ReaderType)).Cast<ReaderType>()
                                .Where(e => transport.DisplayName.Contains(((int)e).ToString())).DefaultIfEmpty(ReaderType.R1128).First()
            };
        }

        /// <summary>
        /// Returns an empty string when CommandLine gives null, so callers that build log text
        /// never get null.
        /// </summary>
        public static string ToLogString(this AsciiCommandBase command)
        {
            return command.CommandLine() ?? "";
        }

        /// <summary>
        /// For example, "34593465-1128" splits into two parts whose first is not a model number, so
        /// the parts are reversed to "1128-34593465". A name with no dash, or one that already
        /// starts with a model number, is returned unchanged.
        /// </summary>
        public static string GetOrderedSerialNumber(this string readerSerialNumber)
        {
            if(!readerSerialNumber.Contains("-"))
            {
                return readerSerialNumber;
            }

            var splittedSerialNumber = readerSerialNumber.Split("-");
            var readers = Enum.GetValues(typeof(ReaderType))
                              .Cast<ReaderType>()
                              .Select(readerType => readerType.ToString().TrimStart('R')).ToList();

            if (!readers.Contains(splittedSerialNumber[0]))
            {
                return string.Join("-", splittedSerialNumber.Reverse());
            }
            return readerSerialNumber;
        }
    }
}
