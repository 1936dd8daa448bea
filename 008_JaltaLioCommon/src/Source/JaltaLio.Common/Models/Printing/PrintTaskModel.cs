/*
 * A print task's labels, with two states derived from each label's nullable Success flag.
 */
using System.Collections.Generic;

namespace JaltaLio.Common.Models.Printing
{
    public class PrintTaskModel
    {
        public int TaskId { get; set; }

        public List<PrintLabelModel> Labels { get; set; }
        /// <summary>
        /// False when there are no labels. Otherwise, every label must have Success explicitly
        /// false, and null does not count as failed.
        /// </summary>
        public bool AllFailed => Labels.Count > 0 && Labels.TrueForAll(t => t.Success == false);

        /// <summary>
        /// A label counts as printed once Success is true or false. An empty list gives true.
        /// </summary>
        public bool AllPrinted => Labels.TrueForAll(t => t.Success != null);

        public PrintTaskModel()
        {
            Labels = new List<PrintLabelModel>();
        }
    }
}
