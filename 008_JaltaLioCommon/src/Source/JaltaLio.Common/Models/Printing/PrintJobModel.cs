/*
 * Print job data: identity, timing, printer, layout and order references, verification state and
 * its list of print tasks. Derived flags summarise the tasks' label outcomes.
 */
using System;
using System.Collections.Generic;
using JaltaLio.Constant.Enums;

namespace JaltaLio.Common.Models.Printing
{
    public class PrintJobModel
    {
        public int Id { get; set; }

        public string UserName { get; set; }

        public DateTime? Started { get; set; }

        public DateTime? Completed { get; set; }

        public string Status { get; set; }

        public string Layout { get; set; }

        public int? LayoutId { get; set; }

        public int TasksCount { get; set; }

        public string PrinterName { get; set; }

        public string ComputerName { get; set; }

        public string PrinterId { get; set; }

        public int? BaseOrderId { get; set; }

        public List<PrintTaskModel> Tasks { get; set; }

        public string Name { get; set; }
        
        public int ProductsCount { get; set; }

        public string Ref { get; set; }

        public string PrinterSerialNumber { get; set; }

        /// <summary>
        /// False for a job with no tasks. Otherwise, every task must report all labels failed.
        /// </summary>
        public bool AllFailed => Tasks.Count > 0 && Tasks.TrueForAll(t => t.AllFailed);

        /// <summary>
        /// True for an empty task list, since TrueForAll holds vacuously; otherwise every task must
        /// have all labels reported.
        /// </summary>
        public bool AllPrinted => Tasks.TrueForAll(t => t.AllPrinted);

        public int VerifiedTagsCount { get; set; }

        public int JobNumber { get; set; }

        public PrintJobVerificationStatuses VerificationStatus { get; set; }

        public bool VerificationOpened => VerificationStatus == PrintJobVerificationStatuses.Open;

        public PrintJobModel()
        {
            Tasks = new List<PrintTaskModel>();
        }
    }
}
