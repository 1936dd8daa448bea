using JaltaLio.Mobile.LocalDb.Models;
using SQLite;

namespace JaltaLio.Mobile.LocalDb.Core.Ds;

[Obsolete]
public class SystemDataService
{
    private SQLiteAsyncConnection _connection;
    public SystemDataService()
    {
        var dbPath = DbUtils.GetDbPath(new DbParam{DbType = DbType.System});
        _connection = new SQLiteAsyncConnection(dbPath);
    }
        
    public Task SetDatabaseToVersion(int version) => _connection.ExecuteAsync($"PRAGMA user_version = {version}");

    public async Task<int> GetDatabaseVersion()
    {
        // Any failure is reported as 0, the same value a new database reports.
        var version = 0;
        try
        {
            version = await _connection.ExecuteScalarAsync<int>($"PRAGMA user_version");
        }
        catch (Exception)
        {
            // ignored
        }

        return version;
    }
}
