/*
 * A row recording one applied migration by its version name.
 */
using JaltaLio.Mobile.LocalDb.Core.Domain.Base;

namespace JaltaLio.Mobile.LocalDb.Models;

public class SystemMigration : BaseEntity
{
	public string VersionName { get; set; }
}
