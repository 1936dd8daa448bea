/*
 * Location categories stored as short in steps of one hundred, with All as zero; Warehouse
 * displays as "DC" rather than its member name.
 */
using System.ComponentModel;

namespace JaltaLio.Constant.Enums
{
    public enum LocationTypes : short
    {
        [Description("All")] All = 0,
        [Description("DC")] Warehouse = 100,
        [Description("Store")] Store = 200,
        [Description("Supplier")] Supplier = 300,
        [Description("Customer")] Customer = 500,
        [Description("Business")] Business = 600,
        [Description("Container")] Container = 700,
    }
}
