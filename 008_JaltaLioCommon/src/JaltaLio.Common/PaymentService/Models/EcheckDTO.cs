/*
 * Bank-account input for PaymentService. SaveEcheck encrypts AccountNumber, while EditEcheck sends
 * only the name and routing number under TokenEx.
 */
using System;

namespace JaltaLio.Common.PaymentService.Models
{
	public class EcheckDTO
	{
		public Guid TokenEx { get; set; }
		public string AccountName { get; set; }

		public string RoutingNumber { get; set; }

		public string AccountNumber { get; set; }

		public AddressDTO Address { get; set; }    
	}
}
