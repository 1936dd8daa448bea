/*
 * Wrapper carrying a single print job as a response payload.
 */
namespace JaltaLio.Common.Models.Printing
{
    public class PrintJobResponse
    {
        public PrintJobModel Job { get; set; }
    }
}
