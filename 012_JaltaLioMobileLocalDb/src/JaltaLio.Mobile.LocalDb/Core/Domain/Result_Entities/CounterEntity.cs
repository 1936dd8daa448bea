/*
 * Receives rows from queries that select "count(...) as Count".
 */
using JaltaLio.Mobile.LocalDb.Core.Domain.Base;

namespace JaltaLio.Mobile.LocalDb.Core.Domain.ResultEntities;

public class CounterEntity : BaseEntity
{
    public int Count { get; set; }
}
