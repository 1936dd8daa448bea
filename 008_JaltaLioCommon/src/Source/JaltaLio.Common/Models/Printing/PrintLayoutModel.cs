/*
 * Print layout reference: id, name and an optional DPI value.
 */
namespace JaltaLio.Common.Models.Printing
{
    public class PrintLayoutModel
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public int? Dpi { get; set; }
    }
}
