/*
 * Generic data access over a single EF context. The constructor builds the context for a DbType
 * and the current vendor's Id, and each repository then holds that context for its whole lifetime.
 * Reads use LINQ on Set<T>. Writes use SaveChangesAsync, EFCore.BulkExtensions bulk operations or
 * raw SQL. ApplyMigrations brings the schema up to date before other calls rely on it.
 */
using EFCore.BulkExtensions.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.Extensions.Logging;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Core.Constants;
using JaltaLio.Mobile.LocalDb.EF.Configurations;
using JaltaLio.Mobile.LocalDb.EF.Models;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using JaltaLio.Mobile.LocalDb.Models;

namespace JaltaLio.Mobile.LocalDb.EF.Services
{
    public abstract class BaseRepository<T> where T : Entity
    {
        private readonly DbContext _context;
        private readonly ILogger _logger;
        /// <summary>
        /// The semaphore has a count of one, so MergeList calls on the same repository run one at a
        /// time.
        /// </summary>
        private SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);

        /// <summary>
        /// The vendor Id goes into DbParam, so different vendors resolve to different database
        /// files.
        /// </summary>
        protected BaseRepository(IUserContext userContext, IDbContextCreator dbContextCreator, ILogger logger, DbType dbType)
        {
            var dbParams = new DbParam() {DbType = dbType, Id = userContext.Vendor.Id};
            _context = dbContextCreator.BuildDbContext(dbParams);
            _logger = logger;
        }

        public DbSet<T> Items => _context.Set<T>();

        /// <summary>
        /// When migrations are pending, MigrateAsync applies them. Otherwise EnsureCreatedAsync
        /// creates the database only if it is missing. Both branches log at Warning level.
        /// </summary>
        public async Task ApplyMigrations()
        {
            if (_context.Database.GetPendingMigrations().Any())
            {
                _logger.LogWarning(LoggingMessages.Information.csApplyingLocalDbMigrations);
                await _context.Database.MigrateAsync();
            }
            else
            {
                _logger.LogWarning(LoggingMessages.Information.csLocalDbMigrationsNotNeeded);
                await _context.Database.EnsureCreatedAsync();
            }
        }

        /// <summary>
        /// The entity is marked Added whatever its prior state and saved right away, so the call
        /// returns true only after the insert succeeds. Failures propagate to the caller.
        /// </summary>
        public async Task<bool> Create(T entity)
        {
            try
            {
                _context.Entry(entity).State = EntityState.Added;
                await _context.SaveChangesAsync();
                return true;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public Task<bool> Any() => _context.Set<T>().AnyAsync();

        public Task<List<T>> Get() => _context.Set<T>().ToListAsync();

        public Task<List<T>> Get(Expression<Func<T, bool>> predicate) =>
            _context.Set<T>()
                .Where(predicate)
                .ToListAsync();

        public Task<int> Count() => _context.Set<T>().CountAsync();

        public Task<T> FirstOrDefaultAsync(Expression<Func<T, bool>> predicate) =>
            _context.Set<T>().FirstOrDefaultAsync(predicate);

        public async Task SaveList(List<T> list)
        {
            try
            {
                Stopwatch watch = Stopwatch.StartNew();
                await _context.BulkInsertAsync(list);
                watch.Stop();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// A null or empty list returns at once, without taking the semaphore or touching the
        /// database.
        /// </summary>
        public async Task MergeList(List<T> list, BulkConfig config = null)
        {
            if (list == null || !list.Any())
            {
                return;
            }

            try
            {
                await _semaphore.WaitAsync();

                Stopwatch watch = Stopwatch.StartNew();
                // When config is null, the library's default matching applies.
                await _context.BulkInsertOrUpdateAsync(list, config);
                watch.Stop();
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                _semaphore.Release();
            }
        }

        public Task BulkDelete(IList<T> listToDelete) => _context.BulkDeleteAsync(listToDelete);

        /// <summary>
        /// Parameters are handed to ExecuteSqlRawAsync, which binds them to {0}-style placeholders.
        /// With runInTransaction set, the statement runs inside a transaction that is committed
        /// only after it completes. The result is the affected-row count the provider reports.
        /// </summary>
        public async Task<int> ExecuteSql(string sqlStatement, bool runInTransaction = false,
            params object[] parameters)
        {
            var watch = Stopwatch.StartNew();
            int rowsAffected;
            if (runInTransaction)
            {
                var transaction = await _context.Database.BeginTransactionAsync();
                rowsAffected = await _context.Database.ExecuteSqlRawAsync(sqlStatement, parameters);
                await transaction.CommitAsync();
            }
            else
            {
                rowsAffected = await _context.Database.ExecuteSqlRawAsync(sqlStatement, parameters);
            }

            watch.Stop();

            return rowsAffected;
        }
    }
}
