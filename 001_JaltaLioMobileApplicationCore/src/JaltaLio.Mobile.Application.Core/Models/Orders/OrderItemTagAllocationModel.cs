/*
 * One tag allocated to an order item, with its serial number and verification flags. Tag is left
 * out of JSON, and Clone copies shallowly.
 */
using Newtonsoft.Json;
using System;

namespace JaltaLio.Mobile.Application.Core.Models.Orders
{
    public class OrderItemTagAllocationModel : ICloneable
    {
        public long TagSerialNumber { get; set; }

        [JsonIgnore]
        public string Tag { get; set; }

        public bool OriginVerified { get; set; }

        public bool DestinationVerified { get; set; }

        public object Clone()
        {
            return (OrderItemTagAllocationModel)MemberwiseClone();
        }
    }
}
