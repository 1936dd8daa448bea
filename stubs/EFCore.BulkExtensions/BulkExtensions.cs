// Stand-in for EFCore.BulkExtensions (not served here): BulkConfig and the DbContext bulk extensions the callers use,
// done as plain SQL statements through EF Core in one transaction (insert; upsert by the given key columns; delete by key).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;

namespace EFCore.BulkExtensions.Sqlite
{
    public class BulkConfig
    {
        /// <summary>
        /// Never read by this stub: generated keys are not copied back to the entities, unlike
        /// EFCore.BulkExtensions, which sets them after the insert when this is true.
        /// </summary>
        public bool SetOutputIdentity { get; set; }
        public List<string> PropertiesToExclude { get; set; }
        public List<string> UpdateByProperties { get; set; }
    }

    public static class DbContextBulkExtensions
    {
        public static Task BulkInsertAsync<T>(this DbContext context, IList<T> entities) where T : class =>
            Run(context, entities, null, (table, columns, keys, e) => Insert(context, table, columns, e));

        // Updates the row whose UpdateByProperties (default: the primary key) match, else inserts it.
        public static Task BulkInsertOrUpdateAsync<T>(this DbContext context, IList<T> entities, BulkConfig bulkConfig) where T : class =>
            Run(context, entities, bulkConfig, async (table, columns, keys, e) =>
            {
                var set = columns.Where(c => !keys.Contains(c)).ToList();
                var values = set.Concat(keys).Select(p => Value(p, e)).ToArray();
                var sql = $"UPDATE \"{table}\" SET {string.Join(", ", set.Select((p, i) => $"\"{p.GetColumnName()}\" = {{{i}}}"))}" +
                          $" WHERE {Where(keys, set.Count)}";
                if (set.Count == 0 || await context.Database.ExecuteSqlRawAsync(sql, values) == 0)
                {
                    await Insert(context, table, columns, e);
                }
            });

        public static Task BulkDeleteAsync<T>(this DbContext context, IList<T> entities) where T : class =>
            Run(context, entities, null, (table, columns, keys, e) =>
                context.Database.ExecuteSqlRawAsync($"DELETE FROM \"{table}\" WHERE {Where(keys, 0)}", keys.Select(p => Value(p, e)).ToArray()));

        private static async Task Run<T>(DbContext context, IList<T> entities, BulkConfig config,
            Func<string, List<IProperty>, List<IProperty>, T, Task> action) where T : class
        {
            if (entities == null || entities.Count == 0)
            {
                return;
            }

            var entityType = context.Model.FindEntityType(typeof(T))
                             ?? throw new InvalidOperationException($"{typeof(T).Name} is not in the model");
            var excluded = config?.PropertiesToExclude ?? new List<string>();
            var columns = entityType.GetProperties().Where(p => !excluded.Contains(p.Name)).ToList();
            var keys = config?.UpdateByProperties is { Count: > 0 } byProperties
                ? byProperties.Select(n => entityType.FindProperty(n)).ToList()
                : entityType.FindPrimaryKey().Properties.ToList();

            var transaction = context.Database.CurrentTransaction == null ? await context.Database.BeginTransactionAsync() : null;
            try
            {
                foreach (var entity in entities)
                {
                    await action(entityType.GetTableName(), columns, keys, entity);
                }

                if (transaction != null) await transaction.CommitAsync();
            }
            finally
            {
                if (transaction != null) await transaction.DisposeAsync();
            }
        }

        private static Task<int> Insert<T>(DbContext context, string table, List<IProperty> columns, T entity)
        {
            // Store-generated keys (identity) are left to the database, as the real library does without KeepIdentity.
            var insert = columns.Where(p => p.ValueGenerated != ValueGenerated.OnAdd).ToList();
            var sql = $"INSERT INTO \"{table}\" ({string.Join(", ", insert.Select(p => $"\"{p.GetColumnName()}\""))})" +
                      $" VALUES ({string.Join(", ", insert.Select((p, i) => $"{{{i}}}"))})";
            return context.Database.ExecuteSqlRawAsync(sql, insert.Select(p => Value(p, entity)).ToArray());
        }

        private static string Where(List<IProperty> keys, int first) =>
            string.Join(" AND ", keys.Select((p, i) => $"\"{p.GetColumnName()}\" = {{{first + i}}}"));

        private static object Value(IProperty property, object entity)
        {
            var value = property.PropertyInfo?.GetValue(entity);
            var converter = property.GetTypeMapping().Converter;
            if (converter != null && value != null)
            {
                value = converter.ConvertToProvider(value);
            }

            return value ?? DBNull.Value;
        }
    }
}
