using System;
using System.IO;
using JaltaLio.Mobile.LocalDb.Models;

namespace JaltaLio.Mobile.LocalDb;

public static class DbUtils
{
    // The app data folder: $JALTALIO_DATA, else LocalApplicationData/JaltaLio (the Essentials preferences live there too).
    public static string DbFolder
    {
        get
        {
            var folder = Environment.GetEnvironmentVariable("JALTALIO_DATA") is { Length: > 0 } dir
                ? dir
                : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "JaltaLio");
            Directory.CreateDirectory(folder);
            return folder;
        }
    }

    // One file per vendor for products, scanned tags, sessions and the EF inventory tags (the counters SQL joins them);
    // one file for the migration log and the old user_version.
    public static string GetDbPath(DbParam param) => Path.Combine(DbFolder, param.DbType switch
    {
        DbType.System or DbType.SystemMigration => "system.db",
        _ => $"vendor{param.Id}.db"
    });
}
