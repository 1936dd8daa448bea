/*
 * Up creates the InventoryTagEntity table and two indexes on it, and Down drops the table, which
 * removes those indexes with it. Each row ties a tag's Key and SerialNumber to a modified time,
 * optional absent and archived times and a Hidden flag. All three times are stored as 64-bit
 * integers.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace JaltaLio.Mobile.LocalDb.Migrations
{
    /// <inheritdoc />
    public partial class InitialCreate : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.CreateTable(
                name: "InventoryTagEntity",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Key = table.Column<string>(type: "TEXT", nullable: true),
                    SerialNumber = table.Column<long>(type: "INTEGER", nullable: false),
                    ModifiedDate = table.Column<long>(type: "bigint", nullable: false),
                    AbsentDate = table.Column<long>(type: "bigint", nullable: true),
                    ArchivedDate = table.Column<long>(type: "bigint", nullable: true),
                    Hidden = table.Column<bool>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_InventoryTagEntity", x => x.Id);
                });

            // Spans Key and SerialNumber plus the three state columns, so queries filtering on all
            // of them can be served from this one index.
            migrationBuilder.CreateIndex(
                name: "InventoryTagEntity_Index",
                table: "InventoryTagEntity",
                columns: new[] { "Key", "SerialNumber", "AbsentDate", "ArchivedDate", "Hidden" });

            // Makes the Key and SerialNumber pair unique, so inserting a second row with the same
            // pair fails; SQLite treats NULLs as distinct here, so rows with a null Key are not
            // blocked by each other.
            migrationBuilder.CreateIndex(
                name: "IX_InventoryTagEntity_Key_SerialNumber",
                table: "InventoryTagEntity",
                columns: new[] { "Key", "SerialNumber" },
                unique: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(
                name: "InventoryTagEntity");
        }
    }
}
