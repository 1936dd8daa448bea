/*
 * Data-contract request bodies for saving, editing and deleting tokenized cards and bank accounts,
 * and for bank transactions. The DataMember names, not the property names, are the keys a
 * data-contract serializer writes, so renaming a property is safe but changing a Name changes the
 * wire format. PostDataBase supplies the token and a "data" object holding billing details. Its
 * subclasses add a "card" or "bank" object, and the edit variants carry only the base fields.
 * Nothing here validates or defaults values except ProcessingOption and ProcessingOptionEchcek.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
namespace JaltaLio.Common.PaymentService.Models
{
	/// <summary>
	/// A single delete request can name several card tokens, sent as a list under "tokens".
	/// </summary>
	[DataContract]
	public class DeleteCardPostData
	{
		[DataMember(Name = "tokens")]
		public List<Guid> Tokens { get; set; }
	}

	[DataContract]
	public class PostDataBase
	{
		[DataMember(Name = "token")]
		public string Token { get; set; }

		[DataMember(Name = "data")]
		public SaveData Data { get; set; }
	}

	/// <summary>
	/// The full save payload: the inherited token and customer data, the encrypted card number with
	/// its security code, and processing options.
	/// </summary>
	[DataContract]
	public class SaveCardPD : PostDataBase
	{
		[DataMember(Name = "card")]
		public CardPostData Card { get; set; }

		[DataMember(Name = "processingOptions")]
		public ProcessingOption Option { get; set; }
	}

	[DataContract]
	public class SaveEcheckPD : PostDataBase
	{
		[DataMember(Name = "bank")]
		public EcheckPostData Bank { get; set; }
	}

	[DataContract]
	public class OneTimeUseTokenPD
	{
		[DataMember(Name = "processingOptions")]
		public ProcessingOption Option { get; set; }
	}

	/// <summary>
	/// Card is declared as CardPostDataBase, so this type describes only the holder name and expiry
	/// and has no number or security code.
	/// </summary>
	[DataContract]
	public class EditCardPD : PostDataBase
	{
		[DataMember(Name = "card")]
		public CardPostDataBase Card { get; set; }
	}

	[DataContract]
	public class EditEcheckPD : PostDataBase
	{
		[DataMember(Name = "bank")]
		public EcheckPostDataBase Bank { get; set; }
	}

	/// <summary>
	/// Adds the encrypted account number to the holder name and routing number, for saving a new
	/// bank account.
	/// </summary>
	[DataContract]
	public class EcheckPostData : EcheckPostDataBase
	{
		[DataMember(Name = "encryptedBankAccountNumber")]
		public string EncryptedBankAccountNumber { get; set; }
	}

	[DataContract]
	public class EcheckPostDataBase
	{

		[DataMember(Name = "accountHolderName")]
		public string AccountHolderName { get; set; }

		[DataMember(Name = "routingNumber")]
		public string RoutingNumber { get; set; }
	}

	[DataContract]
	public class CardPostDataBase
	{
		[DataMember(Name = "cardHolderName")]
		public string CardHolderName { get; set; }

		[DataMember(Name = "expirationYear")]
		public int ExpirationYear { get; set; }

		[DataMember(Name = "expirationMonth")]
		public int ExpirationMonth { get; set; }
	}

	[DataContract]
	public class CardPostData : CardPostDataBase
	{
		[DataMember(Name = "encryptedNumber")]
		public string EncryptedNumber { get; set; }

		[DataMember(Name = "securityCode")]
		public string CVV { get; set; }
	}

	/// <summary>
	/// VerboseResponse and VerifyCvc default to true and VerifyAvs to 2, so callers that create an
	/// instance without setting them still send these values. CheckFraud stays false unless set.
	/// </summary>
	[DataContract]
	public class ProcessingOption
	{
		[DataMember(Name = "checkFraud")]
		public bool CheckFraud { get; set; }

		[DataMember(Name = "verboseResponse")]
		public bool VerboseResponse { get; set; } = true;

		[DataMember(Name = "verifyAvs")]
		public int VerifyAvs { get; set; } = 2;

		[DataMember(Name = "verifyCvc")]
		public bool VerifyCvc { get; set; } = true;
	}

	[DataContract]
	public class ProcessingOptionEchcek
	{
		[DataMember(Name = "merchantId")]
		public string MerchantId { get; set; }

		[DataMember(Name = "verboseResponse")]
		public bool VerboseResponse { get; set; } = true;
	}

	/// <summary>
	/// The bank transaction body groups four nested objects: the token Guid, the amount and
	/// customer reference, the options, and the bank details.
	/// </summary>
	[DataContract]
	public class TransactionPostData
	{
		[DataMember(Name = "tokenex")]
		public Tokenex Token { get; set; }

		[DataMember(Name = "data")]
		public TransactionData Data { get; set; }

		[DataMember(Name = "processingOptions")]
		public ProcessingOptionEchcek ProcessingOption { get; set; }

		[DataMember(Name = "bank")]
		public BankData Bank { get; set; }
	}

	[DataContract]
	public class Tokenex
	{
		[DataMember(Name = "token")]
		public Guid Token { get; set; }
	}

	[DataContract]
	public class TransactionData
	{
		[DataMember(Name = "amount")]
		public decimal Amount { get; set; }

		[DataMember(Name = "currency")]
		public string Currency { get; set; }

		[DataMember(Name = "settlementCurrency")]
		public string SettlementCurrency { get; set; }

		[DataMember(Name = "customer")]
		public CustomerRef CustomerRef { get; set; }

	}

	/// <summary>
	/// Uses the same two keys as EcheckPostDataBase but does not derive from it and has no account
	/// number.
	/// </summary>
	[DataContract]
	public class BankData
	{
		[DataMember(Name = "accountHolderName")]
		public string AccountHolderName { get; set; }

		[DataMember(Name = "routingNumber")]
		public string RoutingNumber { get; set; }
	}

	/// <summary>
	/// Property names drop the "billTo" prefix, but the serialized keys keep it, for example City
	/// is written as "billToCity".
	/// </summary>
	[DataContract]
	public class Customer
	{
		[DataMember(Name = "billToAddressOne")]
		public string AddressOne { get; set; }

		[DataMember(Name = "billToAddressTwo")]
		public string AddressTwo { get; set; }

		[DataMember(Name = "billToCountry")]
		public string Country { get; set; }

		[DataMember(Name = "billToState")]
		public string State { get; set; }

		[DataMember(Name = "billToCity")]
		public string City { get; set; }

		[DataMember(Name = "billToPostal")]
		public string Postal { get; set; }
	}

	[DataContract]
	public class CustomerRef
	{
		/// <summary>
		/// VendorId is sent as an integer under the key "customerRef".
		/// </summary>
		[DataMember(Name = "customerRef")]
		public int VendorId { get; set; }

		[DataMember(Name = "orderNumber")]
		public string OrderNumber { get; set; }

		[DataMember(Name = "invoice")]
		public string Invoice { get; set; }
	}

	/// <summary>
	/// Wraps Customer so it nests as data.customer inside PostDataBase bodies.
	/// </summary>
	[DataContract]
	public class SaveData
	{
		[DataMember(Name = "customer")]
		public Customer Customer { get; set; }
	}
}
