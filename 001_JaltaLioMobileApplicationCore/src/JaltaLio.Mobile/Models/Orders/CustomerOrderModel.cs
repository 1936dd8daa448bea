/*
 * A customer order that adds the customer's name, email, phone and address lines, with optional
 * country, state and city ids.
 */
namespace JaltaLio.Mobile.Application.Core.Models.Orders
{
    public class CustomerOrderModel : OrderModel
    {
        public string CustomerName { get; set; }

        public string ZipCode { get; set; }

        public string AddressLine1 { get; set; }

        public string AddressLine2 { get; set; }

        public int? CountryId { get; set; }

        public int? StateId { get; set; }

        public int? CityId { get; set; }

        public string Email { get; set; }

        public string Phone { get; set; }
    }
}
