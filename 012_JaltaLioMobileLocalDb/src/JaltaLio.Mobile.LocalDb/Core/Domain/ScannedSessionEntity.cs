/*
 * Maps one scan-session row; an EndTime left at its default value marks a session that has not
 * been ended.
 */
using JaltaLio.Mobile.LocalDb.Core.Domain.Base;
using SQLite;

namespace JaltaLio.Mobile.LocalDb.Core.Domain;

public class ScannedSessionEntity : BaseEntity
{
    /// <summary>
    /// The property is named Comment, but its table column is named Name.
    /// </summary>
    [Column("Name"), Indexed]
    public string Comment { get; set; }

    public int VendorId { get; set; }

    public string LocationType { get; set; }

    public int LocationId { get; set; }

    public DateTime StartTime { get; set; }

    public DateTime EndTime { get; set; }

    public bool OneTimeSession { get; set; }

    public int TagsCount { get; set; }
}
