/*
 * Holds one row of integer counters: total and unknown tags, plus one count each for reverified,
 * found, archived, new, draft and inactive.
 */
using JaltaLio.Mobile.LocalDb.Core.Domain.Base;

namespace JaltaLio.Mobile.LocalDb.Core.Domain;

public class ProductCountersEntity : BaseEntity
{
    public int TotalTags { get; set; }

    public int UnknownTags { get; set; }

    public int Reverified { get; set; }

    public int Found { get; set; }

    public int Archived { get; set; }

    public int New { get; set; }

    public int Draft { get; set; }

    public int Inactive { get; set; }
}
