/*
 * Kinds of local database; DbParam and migrations use these to pick the target database.
 */
namespace JaltaLio.Mobile.LocalDb.Models;

public enum DbType
{
    ProductByVendor,
    ScanTags,
    InventoryTags,
    Session,
    System,
    SystemMigration
}
