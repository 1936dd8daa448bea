/*
 * Id is the auto-incremented primary key shared by every entity.
 */
using SQLite;

namespace JaltaLio.Mobile.LocalDb.Core.Domain.Base;

public class BaseEntity
{
    [PrimaryKey, AutoIncrement]
    public int Id { get; set; }
}
