/*
 * Plain data holder for one payment card: a Guid token alongside the raw number, holder, expiry
 * month and year, CVV and billing address.
 */
using System;

namespace JaltaLio.Common.PaymentService.Models
{
	public class CardDTO
	{
		public Guid TokenEx { get; set; }
		public string CardNumber { get; set; }

		public string CardHolder { get; set; }

		public int ExpirationMonth { get; set; }

		public int ExpirationYear { get; set; }

		public string CVV { get; set; }

		public AddressDTO Address { get; set; }    
	}
}
