/*
 * Maps InventoryTagEntity for the SQLite inventory-tag database. ModifiedDate is stored as a
 * bigint holding DateTime.ToBinary and is read back with FromBinary, which keeps the DateTime
 * Kind. The unique (Key, SerialNumber) index is the key that bulk merges match on. The Status
 * index and the named composite index agree with the migration snapshot.
 */
using System;
using Microsoft.EntityFrameworkCore;
using JaltaLio.Mobile.LocalDb.EF.Models;

namespace JaltaLio.Mobile.LocalDb.EF.Context
{
    public class InventoryTagDbContext : DbContext
    {
        public InventoryTagDbContext(DbContextOptions options) : base(options)
        {
        }

        public DbSet<InventoryTagEntity> InventoryTags { get; set; }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<InventoryTagEntity>().Property(e => e.ModifiedDate).HasColumnType("bigint");

            modelBuilder.Entity<InventoryTagEntity>().HasKey(e => e.Id);
            // Duplicate Key and SerialNumber pairs are rejected by the database, which makes these
            // two columns a usable natural key for upserts.
            modelBuilder.Entity<InventoryTagEntity>().HasIndex(e => new {e.Key, e.SerialNumber}).IsUnique();
            modelBuilder.Entity<InventoryTagEntity>().Property(e => e.ModifiedDate).HasConversion(dt => dt.ToBinary(),
                dt => DateTime.FromBinary(dt));
            modelBuilder.Entity<InventoryTagEntity>().HasIndex(e => e.Status);
            modelBuilder.Entity<InventoryTagEntity>().HasIndex(e => new {e.Key, e.SerialNumber, e.Status})
                .HasDatabaseName("InventoryTagEntity_Index");
        }
    }
}
