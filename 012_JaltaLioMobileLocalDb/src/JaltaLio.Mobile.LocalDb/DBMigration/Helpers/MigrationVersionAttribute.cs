/*
 * Tags a migration class with the version string that orders it and records it as applied.
 */
using System;

namespace JaltaLio.Mobile.LocalDb.DBMigration.Helpers;

class MigrationVersionAttribute : Attribute
{
	public string Version { get; }

	public MigrationVersionAttribute(string version)
	{
		Version = version;
	}
}
