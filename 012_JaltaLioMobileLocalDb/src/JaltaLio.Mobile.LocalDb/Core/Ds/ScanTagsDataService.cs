/*
 * Reads and writes scanned tags in the vendor's ScanTags database. Per-category queries come from
 * ScanTagsSqlRequestBuilder. Each query method first sets the session id and the select list on
 * the builder, then reads the statement for the requested tag type, so those two calls must come
 * before a statement is read. Inserts are sent as one batched SQL statement, and their duration is
 * logged through the injected log service.
 */
using System.Diagnostics;
using JaltaLio.Mobile.Application.Contracts.Services.Logging;
using JaltaLio.Mobile.Application.Core.Enums.Tags;
using JaltaLio.Mobile.LocalDb.Core.Domain;
using JaltaLio.Mobile.LocalDb.Core.Domain.ResultEntities;
using JaltaLio.Mobile.LocalDb.Models;

namespace JaltaLio.Mobile.LocalDb.Core.Ds;

public class ScanTagsDataService : BaseDataService
{
    private readonly ILogService _logService;

    public ScanTagsDataService(int vendorId, ILogService logService) : base(new DbParam
        {DbType = DbType.ScanTags, Id = vendorId}) =>
        _logService = logService;

    public Task<List<ScannedTagEntity>> GetAllTagsForSession(int sessionId) =>
        Rep.GetAll<ScannedTagEntity>(t => t.SessionId == sessionId);

    /// <summary>
    /// Returns full tag rows of one category within a session, using the builder statement with
    /// select list *.
    /// </summary>
    public async Task<List<ScannedTagEntity>> GetTagsForSessionByType(int sessionId, ScannedTagTypes tagType)
    {
        var sql = string.Empty;
        ScanTagsSqlRequestBuilder.InitScanSessionId(sessionId);
        ScanTagsSqlRequestBuilder.SetSelectOperator("*");
        switch (tagType)
        {
            case ScannedTagTypes.New:
                sql = ScanTagsSqlRequestBuilder.NewTagsSqlStatement;
                break;
            case ScannedTagTypes.Reverified:
                sql = ScanTagsSqlRequestBuilder.ReverifiedTagsSqlStatement;
                break;
            case ScannedTagTypes.Found:
                sql = ScanTagsSqlRequestBuilder.FoundTagsSqlStatement;
                break;
            case ScannedTagTypes.Unknown:
                sql = ScanTagsSqlRequestBuilder.UnknownTagsSqlStatement;
                break;
            case ScannedTagTypes.Archived:
                sql = ScanTagsSqlRequestBuilder.ArchivedTagsSqlStatement;
                break;
            case ScannedTagTypes.Inactive:
                sql = ScanTagsSqlRequestBuilder.InactiveTagsSqlStatement;
                break;
            case ScannedTagTypes.Draft:
                sql = ScanTagsSqlRequestBuilder.DraftTagsSqlStatement;
                break;
        }

        return await Rep.SelectAsync<ScannedTagEntity>(sql);
    }

    public async Task<int> TagKeyCountForType(int sessionId, ScannedTagTypes tagType, string tagKey)
    {
        var sql = string.Empty;
        ScanTagsSqlRequestBuilder.InitScanSessionId(sessionId);
        // The inner query selects only ST.Key, which the outer query below refers to as Key.
        ScanTagsSqlRequestBuilder.SetSelectOperator("ST.Key");
        switch (tagType)
        {
            case ScannedTagTypes.New:
                sql = ScanTagsSqlRequestBuilder.NewTagsSqlStatement;
                break;
            case ScannedTagTypes.Reverified:
                sql = ScanTagsSqlRequestBuilder.ReverifiedTagsSqlStatement;
                break;
            case ScannedTagTypes.Found:
                sql = ScanTagsSqlRequestBuilder.FoundTagsSqlStatement;
                break;
            case ScannedTagTypes.Unknown:
                sql = ScanTagsSqlRequestBuilder.UnknownTagsSqlStatement;
                break;
            case ScannedTagTypes.Archived:
                sql = ScanTagsSqlRequestBuilder.ArchivedTagsSqlStatement;
                break;
            case ScannedTagTypes.Inactive:
                sql = ScanTagsSqlRequestBuilder.InactiveTagsSqlStatement;
                break;
            case ScannedTagTypes.Draft:
                sql = ScanTagsSqlRequestBuilder.DraftTagsSqlStatement;
                break;
        }

        // Wraps the category statement as a subquery and counts its rows whose Key equals tagKey.
        // Single quotes are doubled so the key stays inside the SQL literal, e.g. O'Neil becomes
        // 'O''Neil'.
        sql = $"Select count(Key) as Count FROM ({sql}) Where Key ='{tagKey?.Replace("'", "''")}'";
        var result = await Rep.SelectAsync<CounterEntity>(sql);
        // Returns -1 when the query gives null or no row, so callers can tell that case apart from
        // a real count of 0.
        return result?.FirstOrDefault()?.Count ?? -1;
    }

    /// <summary>
    /// Inserts every tuple in one statement. The unique KeySN index on Key, SerialNumber and
    /// SessionId makes OR IGNORE skip rows already saved for this session, so the logged count
    /// covers only rows that were newly added.
    /// </summary>
    public async Task SaveValues(IEnumerable<(string key, long sn, string epc)> values, int sessionId)
    {
        var watch = Stopwatch.StartNew();
        // Each tuple becomes one VALUES group with quotes in key and epc doubled; e.g. (A, 1, E1)
        // with session 7 gives ('A', 1, 'E1', 7), and groups are joined with commas.
        var joinedValues = string.Join(", ", 
            values.Select(tuple => $"('{tuple.key?.Replace("'", "''")}', {tuple.sn}, '{tuple.epc?.Replace("'", "''")}', {sessionId})"));
        var statement = $@"
INSERT OR IGNORE
INTO {nameof(ScannedTagEntity)}
(Key,SerialNumber,EPC, SessionId)
VALUES {joinedValues}";

        var affectedRows = await Rep.ExecuteAsync(statement);
        watch.Stop();
        _logService.Track($"!!!Saved {affectedRows} scanned tags in {watch.ElapsedMilliseconds} ms");
    }

    public Task<int> DeleteTagsForSession(int sessionId) => Rep.DeleteAll<ScannedTagEntity>(t => t.SessionId == sessionId);
}
