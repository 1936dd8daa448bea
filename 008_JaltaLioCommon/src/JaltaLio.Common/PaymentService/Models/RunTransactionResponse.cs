/*
 * Data-contract shapes for a payment transaction reply: payment id, merchant, date, authorization
 * code, status, amount, type and currency. The reply also nests a gateway result, the echoed
 * TransactionData and card details. Reading it needs a serializer that honours DataMember names,
 * because the JSON keys differ from the property names; for example, id maps to PaymentId.
 */
using System;
using System.Runtime.Serialization;

namespace JaltaLio.Common.PaymentService.Models
{
	[DataContract]
	public class RunTransactionResponse
	{
		[DataMember(Name = "id")]
		public string PaymentId { get; set; }

		[DataMember(Name = "merchantId")]
		public string MerchantId { get; set; }

		/// <summary>
		/// This is a non-nullable DateTime, so a reply without a date leaves DateTime.MinValue.
		/// </summary>
		[DataMember(Name = "transactionDate")]
		public DateTime TransactionDate { get; set; }

		[DataMember(Name = "authCode")]
		public string AuthCode { get; set; }

		[DataMember(Name = "transactionStatus")]
		public string TransactionStatus { get; set; }

		[DataMember(Name = "amount")]
		public decimal Amount { get; set; }

		[DataMember(Name = "transactionType")]
		public string TransactionType { get; set; }

		[DataMember(Name = "currency")]
		public string Currency { get; set; }

		[DataMember(Name = "gatewayResponse")]
		public GatewayResponse GatewayResponse { get; set; }

		[DataMember(Name = "data")]
		public TransactionData Data { get; set; }

		[DataMember(Name = "card")]
		public CardResponse Card { get; set; }
	}

	/// <summary>
	/// Gateway outcome kept as raw strings; nothing here parses or checks them.
	/// </summary>
	[DataContract]
	public class GatewayResponse
	{
		[DataMember(Name = "result")]
		public string Result { get; set; }

		[DataMember(Name = "batchRef")]
		public string BatchRef { get; set; }

		[DataMember(Name = "refNumber")]
		public string RefNumber { get; set; }        

		[DataMember(Name = "gatewayName")]
		public string GatewayName { get; set; }

		[DataMember(Name = "message")]
		public string Message { get; set; }

		[DataMember(Name = "status")]
		public string Status { get; set; }
	}
}
