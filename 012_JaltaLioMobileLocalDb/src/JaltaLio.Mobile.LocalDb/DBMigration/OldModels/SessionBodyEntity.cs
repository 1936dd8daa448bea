/*
 * Row linking a session and a product to a text field of identifiers.
 */
using JaltaLio.Mobile.LocalDb.Core.Domain.Base;

namespace JaltaLio.Mobile.LocalDb.DBMigration.OldModels
{
    public class SessionBodyEntity : BaseEntity
    {
        public int SessionId { get; set; }

        public int ProductId { get; set; }

        public string Identifiers { get; set; }
    }
}
