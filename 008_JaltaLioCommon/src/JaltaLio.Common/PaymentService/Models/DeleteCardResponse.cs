/*
 * Data-contract shape for a delete-token reply that maps the JSON keys key, message and status
 * onto Token, Mesage and Status.
 */
using System;

using System.Runtime.Serialization;
namespace JaltaLio.Common.PaymentService.Models
{
	[DataContract]
	public class DeleteCardResponse
	{
		[DataMember(Name = "key")]
		public Guid Token { get; set; }

		[DataMember(Name = "message")]
		public string Mesage { get; set; }

		[DataMember(Name = "status")]
		public string Status { get; set; }
	}
}
