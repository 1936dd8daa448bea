using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using JaltaLio.Mobile.LocalDb.EF.Models;

namespace JaltaLio.Mobile.LocalDb.EF.Configurations
{
    // Use this class to set attribute with fluent API instead of 
    // Annotation (Added directlty on model class)
    // Use of IEntityTypeConfiguration in decoupled context (code outside DbContext)


    internal class InventoryTagEntityConfiguration : IEntityTypeConfiguration<InventoryTagEntity>
    {
        /// <summary>
        /// Differs from InventoryTagDbContext.OnModelCreating: this adds a ModifiedDate index and
        /// leaves out the named three-column index.
        /// </summary>
        public void Configure(EntityTypeBuilder<InventoryTagEntity> builder)
        {
            builder.Property(e => e.ModifiedDate).HasColumnType("bigint");

            builder.HasKey(e => e.Id);
            builder.HasIndex(e => new {e.Key, e.SerialNumber}).IsUnique();
            builder.HasIndex(e => e.ModifiedDate);
            builder.HasIndex(e => e.Status);
            // Same ToBinary/FromBinary conversion as the context, so both read the stored bigint
            // alike.
            builder.Property(e => e.ModifiedDate).HasConversion(dt => dt.ToBinary(), dt => DateTime.FromBinary(dt));
        }
    }
}
