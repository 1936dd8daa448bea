/*
 * Maps one scanned tag; Key, SerialNumber and SessionId together must be unique, so a tag can
 * repeat only across sessions.
 */
using JaltaLio.Mobile.LocalDb.Core.Domain.Base;
using SQLite;

namespace JaltaLio.Mobile.LocalDb.Core.Domain;

public class ScannedTagEntity : BaseEntity
{
    [Indexed(Name = "KeySN", Order = 0, Unique = true)]
    public string Key { get; set; }

    [Indexed(Name = "KeySN", Order = 1, Unique = true)]
    public long SerialNumber { get; set; }

    [Indexed(Name = "KeySN", Order = 2, Unique = true)]
    public int SessionId { get; set; }

    [Indexed]
    public string EPC { get; set; }
}
