/*
 * Result for one generated tag: its serial number and Epc, which may be null.
 */
#nullable enable

namespace JaltaLio.Mobile.Application.Core.Models.Tags
{
    public class TagGenResModel
    {
        public TagGenResModel()
        {
        }

        public int SerialNumber { get; set; }

        public string? Epc { get; set; }

    }
}
