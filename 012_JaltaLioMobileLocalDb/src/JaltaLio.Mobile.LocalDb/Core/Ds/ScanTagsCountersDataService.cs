/*
 * Counts, for one scan session, how many scanned tags fall into each status category and sums
 * them. A single SQL statement does this: each of its columns is a scalar subquery over the
 * product, scanned-tag and inventory-tag tables. The statement text is built per session id,
 * cached, and run through the repository inherited from BaseDataService, so Init must have created
 * the database first. Active sessions use a seven-counter query, and archived sessions use a
 * five-counter one. The query time is logged and the counters are summed into TotalTags.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using JaltaLio.Mobile.Application.Contracts.Services.Logging;
using JaltaLio.Mobile.LocalDb.Core.Domain;
using JaltaLio.Mobile.LocalDb.Models;

namespace JaltaLio.Mobile.LocalDb.Core.Ds;

public class ScanTagsCountersDataService : BaseDataService
{
    private readonly ILogService _logService;
    /// <summary>
    /// Holds generated SQL keyed by session id only. Both query builders read and fill it, and
    /// nothing clears it, so a session's text is built once per service instance.
    /// </summary>
    private Dictionary<int, string> _sqlRequestForSession = new();

    /// <summary>
    /// The vendor id is passed as DbParam.Id with DbType ScanTags, and these choose the tables
    /// created and the path computed for the database.
    /// </summary>
    public ScanTagsCountersDataService(int vendorId, ILogService logService)
        : base(new DbParam
        {
            DbType = DbType.ScanTags, 
            Id = vendorId
        })
    {
        _logService = logService;
    }

    /// <summary>
    /// Returns 0 when the query yields no counter row.
    /// </summary>
    public async Task<int> GetTotalTagsCountForSession(int sessionId, bool isArchivedSession = false)
    {
        var fullCounters = await GetTagTypesCountersForSession(sessionId, isArchivedSession);
        return fullCounters?.TotalTags ?? 0;
    }

    public async Task<ProductCountersEntity> GetTagTypesCountersForSession(int sessionId, bool isArchivedSession)
    {
        string sqlRequest;
        // The archived query has no UnknownTags or Draft column, so those two properties are not
        // filled from its result.
        if (!isArchivedSession)
        {
            sqlRequest = GetSqlRequestForAddScanSessionCounters(sessionId);
        }
        else
        {
            sqlRequest = GetSqlRequestForArchiveScanSessionCounters(sessionId);
        }
        
        var stopwatch = Stopwatch.StartNew();
        var resultList = await Rep.SelectAsync<ProductCountersEntity>(sqlRequest);
        stopwatch.Stop();
        
        _logService.Track($"!!!ExecuteSql counters in {stopwatch.ElapsedMilliseconds} ms");
        
        // The statement produces a single row, and FirstOrDefault covers the case of no rows.
        var result = resultList.FirstOrDefault();
        if (result != null)
        {
            // TotalTags is the sum of the seven counters. For example, Archived 1, Draft 2, Found
            // 3, Inactive 0, New 4, Reverified 5 and UnknownTags 1 give 16.
            result.TotalTags = result.Archived +
                               result.Draft +
                               result.Found +
                               result.Inactive +
                               result.New +
                               result.Reverified +
                               result.UnknownTags;
        }
        return result;
    }

    private string GetSqlRequestForAddScanSessionCounters(int sessionId)
    {
        if (_sqlRequestForSession.TryGetValue(sessionId, out var resultSql))
        {
            return resultSql;
        }

        // Points the static builder at this session as well, although the text below is assembled
        // inline.
        ScanTagsSqlRequestBuilder.InitScanSessionId(sessionId);
        // ValidProducts holds the keys of non-deleted products with Status 2, ScannedTags holds
        // this session's tags (the integer id is inlined), and TaggedInventory holds every
        // inventory tag. UnknownTags counts scanned keys that are absent from ProductEntity.
        // Reverified, Found and Archived count tags of valid products that match an inventory row
        // on both Key and SerialNumber with inventory Status 1, 2 or 3. New counts tags of valid
        // products with no such match. Draft counts tags of non-deleted Status 1 products, and
        // Inactive counts tags of deleted products.
        var sqlRequest = 
            $"\nWITH ValidProducts AS (\n" +
                         "    SELECT P.Key\n" +
                         "    FROM ProductEntity AS P\n" +
                         "    WHERE P.IsDeleted = 0 AND P.Status = 2),\n " +
               $"ScannedTags AS (\n" +
                         "    SELECT ST.Key, ST.SerialNumber\n" +
                        $"    FROM ScannedTagEntity AS ST\n" +
                        $"    WHERE ST.SessionId = {sessionId}),\n" +
               $"TaggedInventory AS (\n" +
                         "    SELECT IT.Key, IT.SerialNumber, IT.Status\n" +
                         "    FROM InventoryTagEntity AS IT)\n" +
               $"\t\n" +
               $"SELECT \n" +
               $"\n" +
               $"(SELECT COUNT(ST.Key)\n" +
                $"    FROM ScannedTags AS ST\n" +
                $"    WHERE ST.Key NOT IN (SELECT Key FROM ProductEntity)) AS UnknownTags,\n" +
               $"\n" +
               $"(SELECT COUNT(ST.Key)\n" +
                $"    FROM ScannedTags AS ST\n" +
                $"    JOIN TaggedInventory AS IT ON ST.Key = IT.Key AND ST.SerialNumber = IT.SerialNumber\n" +
                $"    JOIN ValidProducts AS VP ON ST.Key = VP.Key\n" +
                $"    WHERE IT.Status = 1) AS Reverified,\n" +
               $"\n" +
               $"(SELECT COUNT(ST.Key)\n" +
                $"    FROM ScannedTags AS ST\n" +
                $"    JOIN TaggedInventory AS IT ON ST.Key = IT.Key AND ST.SerialNumber = IT.SerialNumber\n" +
                $"    JOIN ValidProducts AS VP ON ST.Key = VP.Key\n" +
                $"    WHERE IT.Status = 2) AS Found,\n" +
               $"\n" +
               $"(SELECT COUNT(ST.Key)\n" +
                $"    FROM ScannedTags AS ST\n" +
                $"    JOIN TaggedInventory AS IT ON ST.Key = IT.Key AND ST.SerialNumber = IT.SerialNumber\n" +
                $"    JOIN ValidProducts AS VP ON ST.Key = VP.Key\n" +
                $"    WHERE IT.Status = 3) AS Archived,\n" +
               $"\n" +
               $"(SELECT COUNT(ST.Key) \n" +
               $"\tFROM ScannedTags AS ST\n" +
               $"\tJOIN ValidProducts AS VP ON ST.Key = VP.Key\n" +
               $"\tWHERE NOT EXISTS (\n" +
               $"\t\tSELECT 1\n" +
               $"\t\tFROM TaggedInventory AS IT\n" +
               $"\t\tWHERE ST.Key = IT.Key AND ST.SerialNumber = IT.SerialNumber)) as New,\n" +
               $"\n" +
               $"(SELECT COUNT(ST.Key)\n" +
                $"    FROM ScannedTags AS ST\n" +
                $"    JOIN ProductEntity AS P ON ST.Key = P.Key\n" +
                $"    WHERE P.IsDeleted = 0 AND P.Status = 1) AS Draft,\n" +
               $"\n" +
               $"(SELECT COUNT(ST.Key)\n" +
                $"    FROM ScannedTags AS ST\n" +
                $"    JOIN ProductEntity AS P ON ST.Key = P.Key\n" +
                $"    WHERE P.IsDeleted = 1) AS Inactive;\n";
        
        // TryAdd leaves an existing entry for this session unchanged.
        _sqlRequestForSession.TryAdd(sessionId, sqlRequest);
        return sqlRequest;
    }
    
    /// <summary>
    /// Builds the same statement without the UnknownTags and Draft subqueries. It shares the cache
    /// with the active-session builder, so whichever text is stored first for a session id is the
    /// one returned afterwards.
    /// </summary>
    private string GetSqlRequestForArchiveScanSessionCounters(int sessionId)
    {
        if (_sqlRequestForSession.TryGetValue(sessionId, out var resultSql))
        {
            return resultSql;
        }

        ScanTagsSqlRequestBuilder.InitScanSessionId(sessionId);
        var sqlRequest = 
            $"\nWITH ValidProducts AS (\n" +
                         "    SELECT P.Key\n" +
                         "    FROM ProductEntity AS P\n" +
                         "    WHERE P.IsDeleted = 0 AND P.Status = 2),\n " +
               $"ScannedTags AS (\n" +
                         "    SELECT ST.Key, ST.SerialNumber\n" +
                        $"    FROM ScannedTagEntity AS ST\n" +
                        $"    WHERE ST.SessionId = {sessionId}),\n" +
               $"TaggedInventory AS (\n" +
                         "    SELECT IT.Key, IT.SerialNumber, IT.Status\n" +
                         "    FROM InventoryTagEntity AS IT)\n" +
               $"\t\n" +
               $"SELECT \n" +
               $"\n" +
               $"(SELECT COUNT(ST.Key)\n" +
                $"    FROM ScannedTags AS ST\n" +
                $"    JOIN TaggedInventory AS IT ON ST.Key = IT.Key AND ST.SerialNumber = IT.SerialNumber\n" +
                $"    JOIN ValidProducts AS VP ON ST.Key = VP.Key\n" +
                $"    WHERE IT.Status = 1) AS Reverified,\n" +
               $"\n" +
               $"(SELECT COUNT(ST.Key)\n" +
                $"    FROM ScannedTags AS ST\n" +
                $"    JOIN TaggedInventory AS IT ON ST.Key = IT.Key AND ST.SerialNumber = IT.SerialNumber\n" +
                $"    JOIN ValidProducts AS VP ON ST.Key = VP.Key\n" +
                $"    WHERE IT.Status = 2) AS Found,\n" +
               $"\n" +
               $"(SELECT COUNT(ST.Key)\n" +
                $"    FROM ScannedTags AS ST\n" +
                $"    JOIN TaggedInventory AS IT ON ST.Key = IT.Key AND ST.SerialNumber = IT.SerialNumber\n" +
                $"    JOIN ValidProducts AS VP ON ST.Key = VP.Key\n" +
                $"    WHERE IT.Status = 3) AS Archived,\n" +
               $"\n" +
               $"(SELECT COUNT(ST.Key) \n" +
               $"\tFROM ScannedTags AS ST\n" +
               $"\tJOIN ValidProducts AS VP ON ST.Key = VP.Key\n" +
               $"\tWHERE NOT EXISTS (\n" +
               $"\t\tSELECT 1\n" +
               $"\t\tFROM TaggedInventory AS IT\n" +
               $"\t\tWHERE ST.Key = IT.Key AND ST.SerialNumber = IT.SerialNumber)) as New,\n" +
               $"\n" +
               $"(SELECT COUNT(ST.Key)\n" +
                $"    FROM ScannedTags AS ST\n" +
                $"    JOIN ProductEntity AS P ON ST.Key = P.Key\n" +
                $"    WHERE P.IsDeleted = 1) AS Inactive;\n";
        
        _sqlRequestForSession.TryAdd(sessionId, sqlRequest);
        return sqlRequest;
    }
}
