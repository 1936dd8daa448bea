/*
 * Wraps one sqlite-net async connection and routes every query, insert, update and delete through
 * a single static async lock, so operations from all repository instances run one at a time.
 * CreateDatabaseAsync must run first: it opens the connection at the path built from the DbParam
 * and creates the tables for that database kind, and every other method uses the connection it
 * stores. Results come back from sqlite-net unchanged, except in Any, which turns a count into a
 * bool, and in the predicate overload of GetAll, which returns null on failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using JaltaLio.Mobile.LocalDb.Core.Domain.Base;
using JaltaLio.Mobile.LocalDb.Models;
using SQLite;

namespace JaltaLio.Mobile.LocalDb.Core;

public class DbRepository
{
    public DbRepository(DbParam param)
    {
        _param = param;
    }

    public async Task CreateDatabaseAsync()
    {
        // The lock is held while the connection is replaced and the tables are created, so other
        // operations wait. Each call opens a fresh connection and overwrites the previous one.
        using var lockAsync = await Mutex.LockAsync().ConfigureAwait(false);
        var dbPath = DbUtils.GetDbPath(_param);
        _db = new SQLiteAsyncConnection(dbPath);

        // The DbType chooses which tables are created. ScanTags creates both ProductEntity and
        // ScannedTagEntity, the tables its counter queries join. An unknown DbType throws after
        // the connection has already been assigned.
        switch (_param.DbType)
        {
            case DbType.ProductByVendor:
                await _db.CreateTableAsync<Domain.ProductEntity>();
                break;
            case DbType.ScanTags:
                await _db.CreateTableAsync<Domain.ProductEntity>();
                await _db.CreateTableAsync<Domain.ScannedTagEntity>();
                break;
            case DbType.Session:
                await _db.CreateTableAsync<Domain.ScannedSessionEntity>();
                break;
            case DbType.SystemMigration:
                await _db.CreateTableAsync<SystemMigration>();
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Counts matching rows inside the database and reports whether that count is above zero,
    /// without loading any rows.
    /// </summary>
    public async Task<bool> Any<T>(Expression<Func<T, bool>> predicate) where T : BaseEntity, new()
    {
        using var lockAsync = await Mutex.LockAsync().ConfigureAwait(false);
        var foundResult = await _db.Table<T>().CountAsync(predicate);
        return foundResult > 0;
    }

    public async Task<int> CountAsync<T>() where T : BaseEntity, new()
    {
        using var lockAsync = await Mutex.LockAsync().ConfigureAwait(false);
        var count = await _db.Table<T>().CountAsync();
        return count;
    }

    public async Task<int> CountAsyncWithPredicate<T>(Expression<Func<T, bool>> predicate) where T : BaseEntity, new()
    {
        using var lockAsync = await Mutex.LockAsync().ConfigureAwait(false);
        var result = await _db.Table<T>().Where(predicate).CountAsync();
        return result;
    }

    public async Task Save<T>(T entity) where T : BaseEntity, new()
    {
        using var lockAsync = await Mutex.LockAsync().ConfigureAwait(false);
        await _db.InsertAsync(entity);
    }

    public async Task Delete(BaseEntity item)
    {
        using var lockAsync = await Mutex.LockAsync().ConfigureAwait(false);
        await _db.DeleteAsync(item);
    }

    public async Task DeleteAll<T>() where T : BaseEntity, new()
    {
        using var lockAsync = await Mutex.LockAsync().ConfigureAwait(false);
        await _db.DeleteAllAsync<T>();
    }

    public async Task<int> DeleteAll<T>(Expression<Func<T, bool>> predicate) where T : BaseEntity, new()
    {
        using var lockAsync = await Mutex.LockAsync().ConfigureAwait(false);
        var res = await _db.Table<T>().DeleteAsync(predicate);
        return res;
    }

    public async Task Update<T>(T entity) where T : BaseEntity, new()
    {
        using var lockAsync = await Mutex.LockAsync().ConfigureAwait(false);
        await _db.UpdateAsync(entity);
    }

    public async Task UpdateAll<T>(List<T> entity) where T : BaseEntity, new()
    {
        using var lockAsync = await Mutex.LockAsync().ConfigureAwait(false);
        await _db.UpdateAllAsync(entity);
    }

    public async Task<int> SaveAll<T>(IEnumerable<T> entity) where T : BaseEntity, new()
    {
        using var lockAsync = await Mutex.LockAsync().ConfigureAwait(false);
        return await _db.InsertAllAsync(entity);
    }

    /// <summary>
    /// Runs the SQL with no parameters and returns the first column of the first row, converted to
    /// T.
    /// </summary>
    public async Task<T> ExecScalarSql<T>(string sql)
    {
        using var lockAsync = await Mutex.LockAsync().ConfigureAwait(false);
        return await _db.ExecuteScalarAsync<T>(sql);
    }
    
    public async Task<T> ExecuteScalarAsync<T>(string query, params object[] args)
    {
        using var lockAsync = await Mutex.LockAsync().ConfigureAwait(false);
        return await _db.ExecuteScalarAsync<T>(query, args);
    }

    public async Task<List<T>> GetAll<T>() where T : BaseEntity, new()
    {
        using var lockAsync = await Mutex.LockAsync().ConfigureAwait(false);
        return await _db.Table<T>().ToListAsync();
    }

    /// <summary>
    /// This is the only method that catches exceptions, including ones from taking the lock or
    /// translating the predicate, and returns null. Callers must check for null, not only for an
    /// empty list.
    /// </summary>
    public async Task<List<T>> GetAll<T>(Expression<Func<T, bool>> predicate) where T : BaseEntity, new()
    {
        try
        {
            using var lockAsync = await Mutex.LockAsync().ConfigureAwait(false);
            return await _db.Table<T>().Where(predicate).ToListAsync();
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// Matches on BaseEntity.Id and yields null when no row has that id.
    /// </summary>
    public async Task<T> GetById<T>(int id) where T : BaseEntity, new()
    {
        using var lockAsync = await Mutex.LockAsync().ConfigureAwait(false);
        return await _db.Table<T>().Where(i => i.Id == id).FirstOrDefaultAsync();
    }

    /// <summary>
    /// Sorts the matches by the given key in descending order and takes the first, so it returns
    /// the match with the largest key. For example, keys 3, 9 and 5 give the row with 9. It returns
    /// null when nothing matches.
    /// </summary>
    public async Task<T> LastOrDefaultAsync<T, U>(Expression<Func<T, bool>> predicate,
        Expression<Func<T, U>> orderDescendingExpression) where T : BaseEntity, new()
    {
        using var lockAsync = await Mutex.LockAsync().ConfigureAwait(false);
        return await _db.Table<T>()
            .Where(predicate)
            .OrderByDescending(orderDescendingExpression)
            .FirstOrDefaultAsync();
    }

    public async Task<T> FirstOrDefault<T>(Expression<Func<T, bool>> predicate) where T : BaseEntity, new()
    {
        using var lockAsync = await Mutex.LockAsync().ConfigureAwait(false);
        return await _db.Table<T>()
            .Where(predicate)
            .FirstOrDefaultAsync();
    }

    public async Task<T> FirstOrDefault<T>() where T : BaseEntity, new()
    {
        using var lockAsync = await Mutex.LockAsync().ConfigureAwait(false);
        return await _db.Table<T>()
            .FirstOrDefaultAsync();
    }

    /// <summary>
    /// The SQL text runs exactly as given, and result columns are mapped to T properties of the
    /// same name.
    /// </summary>
    public async Task<List<T>> SelectAsync<T>(string sql) where T : BaseEntity, new()
    {
        using var lockAsync = await Mutex.LockAsync().ConfigureAwait(false);
        var resultList = await _db.QueryAsync<T>(sql);
        return resultList;
    }

    public async Task<int> ExecuteAsync(string query, params object[] args)
    {
        using var lockAsync = await Mutex.LockAsync().ConfigureAwait(false);
        var resultCount = await _db.ExecuteAsync(query, args);
        return resultCount;
    }

    /// <summary>
    /// Null until CreateDatabaseAsync has run.
    /// </summary>
    private SQLiteAsyncConnection _db;
    private readonly DbParam _param;

    /// <summary>
    /// Static, so one lock is shared by every repository instance, even instances whose DbParam
    /// points at a different database.
    /// </summary>
    private static readonly AsyncLock Mutex = new();
}
