/*
 * Plain address record that PaymentService.MapData copies field by field into the billing
 * Customer, with Zip becoming Postal.
 */
namespace JaltaLio.Common.PaymentService.Models
{
	public class AddressDTO
	{
		public string Country { get; set; }

		public string State { get; set; }

		public string City { get; set; }

		public string AddressOne { get; set; }

		public string AddressTwo { get; set; }

		public string Zip { get; set; }     
	}
}
