/*
 * Abstract base for orders. It holds shared header data such as dates, quantity, print status,
 * type, status, verification counts and the origin location.
 */
using JaltaLio.Constant.Enums;
using JaltaLio.Constant.Enums.Orders;
using System;

namespace JaltaLio.Mobile.Application.Core.Models.Orders
{
    public abstract class OrderModel : ICloneable
    {
        public string CreateDateString { get; set; }

        public string CreateTime { get; set; }

        public int Quantity { get; set; }

        public PrintStatus PickSheetGenerated { get; set; }

        public string DestinationIdentifier { get; set; }

        public string OriginIdentifier { get; set; }

        /// <summary>
        /// An Id of zero marks a new order, and IsNewOrder tests exactly that.
        /// </summary>
        public int Id { get; set; }

        public int VendorId { get; set; }

        public DateTime CreateDate { get; set; }

        public DateTime? ModifiedDate { get; set; }

        public OrderStatus Status { get; set; }

        public string Name { get; set; }

        public string CustomerNotes { get; set; }

        public string ShippingMethod { get; set; }

        public OrderType Type { get; set; }

        /// <summary>
        /// These verification counts are plain ints, unlike the nullable per-line counts on
        /// OrderProductItemModel.
        /// </summary>
        public int OriginVerified { get; set; }

        public int DestinationVerified { get; set; }

        public LocationTypes OriginLocationType { get; set; }

        public int OriginLocationId { get; set; }

        /// <summary>
        /// Makes a shallow copy with MemberwiseClone. Every member is a string or a value, and the
        /// copy keeps the caller's runtime subclass, such as TransferOrderModel.
        /// </summary>
        public object Clone()
        {
            return (OrderModel)MemberwiseClone();
        }

        /// <summary>
        /// Verify that the order is new or not.
        /// </summary>
        /// <returns></returns>
        public bool IsNewOrder() => 0 == Id;
    }
}
