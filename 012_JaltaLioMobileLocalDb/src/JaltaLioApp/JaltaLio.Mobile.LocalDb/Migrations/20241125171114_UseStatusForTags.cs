/*
 * Reshapes the InventoryTagEntity table. It removes the AbsentDate and ArchivedDate columns and
 * turns the Hidden column into Status, so existing Hidden values carry over unchanged. It also
 * rebuilds the composite index to match. Down restores the old layout, but the re-added date
 * columns come back empty. BuildTargetModel records the model as it stands after Up.
 */
using JaltaLio.Mobile.LocalDb.EF.Configurations;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Metadata;
using JaltaLio.Mobile.LocalDb.EF.Context;

#nullable disable

namespace JaltaLio.Mobile.LocalDb.Migrations
{
    [DbContext(typeof(InventoryTagDbContext))]
    [Migration("20241125171114_UseStatusForTags")]
    public class UseStatusForTags : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The composite index covers columns that the next steps drop or rename, so it goes
            // first and is recreated once the columns settle.
            migrationBuilder.DropIndex(
                name: "InventoryTagEntity_Index",
                table: "InventoryTagEntity");

            migrationBuilder.DropColumn(
                name: "AbsentDate",
                table: "InventoryTagEntity");

            migrationBuilder.DropColumn(
                name: "ArchivedDate",
                table: "InventoryTagEntity");

            // A rename rather than drop-and-add keeps each row's stored value, now read as Status.
            migrationBuilder.RenameColumn(
                name: "Hidden",
                table: "InventoryTagEntity",
                newName: "Status");

            // This is the same name and column set that InventoryTagDbContext declares through
            // HasDatabaseName.
            migrationBuilder.CreateIndex(
                name: "InventoryTagEntity_Index",
                table: "InventoryTagEntity",
                columns: new[] { "Key", "SerialNumber", "Status" });

            migrationBuilder.CreateIndex(
                name: "IX_InventoryTagEntity_Status",
                table: "InventoryTagEntity",
                column: "Status");
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Both indexes from Up must be gone before Status is renamed back to Hidden.
            migrationBuilder.DropIndex(
                name: "InventoryTagEntity_Index",
                table: "InventoryTagEntity");

            migrationBuilder.DropIndex(
                name: "IX_InventoryTagEntity_Status",
                table: "InventoryTagEntity");

            migrationBuilder.RenameColumn(
                name: "Status",
                table: "InventoryTagEntity",
                newName: "Hidden");

            // These columns are nullable with no default, so every existing row gets null and the
            // dates removed by Up are not recovered.
            migrationBuilder.AddColumn<long>(
                name: "AbsentDate",
                table: "InventoryTagEntity",
                type: "bigint",
                nullable: true);

            migrationBuilder.AddColumn<long>(
                name: "ArchivedDate",
                table: "InventoryTagEntity",
                type: "bigint",
                nullable: true);

            // This rebuilds the pre-migration five-column index over the restored columns.
            migrationBuilder.CreateIndex(
                name: "InventoryTagEntity_Index",
                table: "InventoryTagEntity",
                columns: new[] { "Key", "SerialNumber", "AbsentDate", "ArchivedDate", "Hidden" });
        }

        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            
            modelBuilder.HasAnnotation("ProductVersion", "5.0.17");

            modelBuilder.Entity("JaltaLio.Mobile.LocalDb.EF.Models.InventoryTagEntity", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<string>("Key")
                        .HasColumnType("TEXT");

                    // This is a long rather than a DateTime because of the ToBinary conversion in
                    // the context.
                    b.Property<long>("ModifiedDate")
                        .HasColumnType("bigint");

                    b.Property<long>("SerialNumber")
                        .HasColumnType("INTEGER");

                    // Status is stored as the enum's short value in an INTEGER column.
                    b.Property<short>("Status")
                        .HasColumnType("INTEGER");

                    b.HasKey("Id");

                    b.HasIndex("Status");

                    b.HasIndex("Key", "SerialNumber")
                        .IsUnique();

                    b.HasIndex("Key", "SerialNumber", "Status")
                        .HasDatabaseName("InventoryTagEntity_Index");

                    b.ToTable("InventoryTagEntity");
                });
#pragma warning restore 612, 618
        }
    }
}
