/*
 * One label in a print task: id, outcome flag, ZPL text and EPC.
 */
namespace JaltaLio.Common.Models.Printing
{
    public class PrintLabelModel
    {
        public int LabelId { get; set; }

        public bool? Success { get; set; }

        public string Zpl { get; set; }

        public string Epc { get; set; }
    }
}
