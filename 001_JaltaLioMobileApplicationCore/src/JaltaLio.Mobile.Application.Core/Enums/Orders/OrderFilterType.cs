/*
 * Order filter categories declared as a Flags enum: consignment, sales, purchase and all.
 */
using System;

namespace JaltaLio.Mobile.Application.Core.Enums.Orders
{
    [Flags]
    public enum OrderFilterType
    {
        Consignment = 0,
        Sales = 1,
        Purchase = 2,
        All = 4
    }
}
