/*
 * Tag row shape with nullable AbsentDate, ArchivedDate and ModifiedDate and a Hidden flag, the
 * columns that UseStatusForTags drops or renames.
 */
using JaltaLio.Mobile.LocalDb.Core.Domain.Base;
using System;

namespace JaltaLio.Mobile.LocalDb.DBMigration.OldModels
{
    public class TmpInventoryTagEntityModel : BaseEntity
    {
        public string Key { get; set; }

        public long SerialNumber { get; set; }

        public DateTime? AbsentDate { get; set; }

        public DateTime? ArchivedDate { get; set; }

        public DateTime? ModifiedDate { get; set; }
        public bool Hidden { get; set; }
    }
}
