/*
 * Client for a remote payment API that stores cards and bank accounts as tokens and charges them.
 * Each public method builds one request object from the PostData models, serializes it with
 * Json.NET, and sends it through GetResponse. GetResponse opens a fresh HttpClient with Basic
 * credentials fixed at construction and returns the response body as a string, whatever the HTTP
 * status. Saving first encrypts the card or account number with the configured public key and then
 * fetches a one-time token, so each save makes two HTTP calls. DevelopmentPaymentService changes
 * only the default processing options.
 */
using JaltaLio.Common.Extensions;
using JaltaLio.Common.PaymentService.Models;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace JaltaLio.Common.PaymentService
{
	public class PaymentService : IPaymentService
	{
		private string UserName;
		private string Password;
		private string PublicKey;
		private string ApiUrl;
		/// <summary>
		/// Sent as the Basic authorization parameter on every request. It is built once in the
		/// constructor from userName:password through ToBase64 and is not recomputed afterwards.
		/// </summary>
		private readonly string BasicAuth;

		public PaymentService(string userName, string password, string publicKey, string apiUrl)
		{
			this.UserName = userName;
			this.Password = password;
			this.PublicKey = publicKey;
			this.ApiUrl = apiUrl;
			this.BasicAuth = (this.UserName + ":" + this.Password).ToBase64();
		}

		/// <summary>
		/// Charges a stored token and returns the raw reply body. OrderNumber and Invoice are new
		/// GUIDs each time, so retrying the same charge sends different order references.
		/// </summary>
		public string RunCreditCardTransaction(decimal amount,Guid token, string currency, int vendorId)
		{
			string url = this.ApiUrl + "/pay/v3/process";
			string postData = JsonConvert.SerializeObject(new TransactionPostData
			{
				Token = new Tokenex {Token = token },
				Data = new TransactionData
				{
					Amount = amount,
					Currency = currency,
					CustomerRef = new CustomerRef {VendorId = vendorId, OrderNumber = Guid.NewGuid().ToString(), Invoice = Guid.NewGuid().ToString()}
				}
			});
			return this.GetResponse(postData, url);
		}

		/// <summary>
		/// Builds the same body as the card charge; only the endpoint differs.
		/// </summary>
		public string RunEcheckTransaction(decimal amount,Guid token, string currency, int vendorId)
		{
			string url = this.ApiUrl + "/pay/v3/processECheck";
			string postData = JsonConvert.SerializeObject(new TransactionPostData
			{
				Token = new Tokenex { Token = token},
				Data = new TransactionData
				{
					Amount = amount,
					Currency = currency,
					CustomerRef = new CustomerRef() {VendorId = vendorId, OrderNumber = Guid.NewGuid().ToString(), Invoice = Guid.NewGuid().ToString()}
				}
			});
			return this.GetResponse(postData, url);
		}

		public string SaveCard(CardDTO model)
		{
			// Decodes the Base64 PublicKey into a key, encrypts the UTF-8 bytes of the card number
			// with it, and Base64-encodes the cipher text for the encryptedNumber field.
			string encryptedPan = Convert.ToBase64String(NexioRsaEncoding.DecodeX509PublicKey(Convert.FromBase64String(this.PublicKey)).Encrypt(Encoding.UTF8.GetBytes(model.CardNumber), false));
			// Passing an empty string makes GetOneTimeToken send its default body with the default
			// processing options.
			string token = this.GetOneTimeToken(string.Empty);
			string url = this.ApiUrl + "/pay/v3/saveCard";
			string postData = JsonConvert.SerializeObject(new SaveCardPD
			{
				Token = token,
				Card = new CardPostData
				{
					EncryptedNumber = encryptedPan,
					ExpirationMonth = model.ExpirationMonth,
					ExpirationYear = model.ExpirationYear,
					CardHolderName = model.CardHolder,
					CVV = model.CVV
				},
				Option = this.BuildDefaultOption(),
				Data = this.MapData(model.Address)
			});

			return this.GetResponse(postData, url);
		}

		public string SaveEcheck(EcheckDTO model)
		{
			string encryptedBankAccountNumberRsa = Convert.ToBase64String(
				NexioRsaEncoding.DecodeX509PublicKey(Convert.FromBase64String(this.PublicKey)).Encrypt(Encoding.UTF8.GetBytes(model.AccountNumber), false));
			string token = this.GetOneTimeToken(string.Empty);
			string url = this.ApiUrl + "/pay/v3/saveECheck";
			string postData = JsonConvert.SerializeObject(new SaveEcheckPD
			{
				Token = token,
				Bank = new EcheckPostData
				{
					EncryptedBankAccountNumber = encryptedBankAccountNumberRsa,
					RoutingNumber = model.RoutingNumber,
					AccountHolderName = model.AccountName
				},
				Data = this.MapData(model.Address)
			});

			return this.GetResponse(postData, url);
		}

		/// <summary>
		/// Sends a PUT to the vault path keyed by TokenEx and updates only the holder and expiry;
		/// the card number and CVV in the model are not sent.
		/// </summary>
		public string EditCard(CardDTO model)
		{
			string url = ApiUrl + "/pay/v3/vault/card/" + model.TokenEx.ToString();
			string postData = JsonConvert.SerializeObject(new EditCardPD
			{
				Token = model.TokenEx.ToString(),
				Card = new CardPostDataBase
				{
					ExpirationMonth = model.ExpirationMonth,
					ExpirationYear = model.ExpirationYear,
					CardHolderName = model.CardHolder
				},
				Data = this.MapData(model.Address)
			});

			return this.GetResponse(postData, url, true);
		}

		public string EditEcheck(EcheckDTO model)
		{
			// Sends a PUT to the same vault/card path as EditCard, keyed by the e-check token.
			string url = ApiUrl + "/pay/v3/vault/card/" + model.TokenEx.ToString();
			string postData = JsonConvert.SerializeObject(new EditEcheckPD
			{
				Token = model.TokenEx.ToString(),
				Bank = new EcheckPostDataBase
				{
					AccountHolderName = model.AccountName,
					RoutingNumber = model.RoutingNumber
				},
				Data = this.MapData(model.Address)
			});

			return this.GetResponse(postData, url, true);
		}

		/// <summary>
		/// Removes a single token by POSTing it in a one-element list.
		/// </summary>
		public string DeleteCard(Guid token)
		{
			var url = this.ApiUrl + "/pay/v3/deleteToken";
			var postData = JsonConvert.SerializeObject(new DeleteCardPostData
			{
				Tokens = new System.Collections.Generic.List<System.Guid>() {token}
			});
			return this.GetResponse(postData, url);
		}

		/// <summary>
		/// Virtual so DevelopmentPaymentService can relax the AVS and CVC checks. It supplies the
		/// options for card saves and for the one-time token request.
		/// </summary>
		protected virtual ProcessingOption BuildDefaultOption() => new ProcessingOption();

		/// <summary>
		/// Creates and disposes an HttpClient per call and blocks on .Result at each async step. An
		/// error status still yields its body string, while a network failure surfaces from .Result
		/// as an AggregateException.
		/// </summary>
		private string GetResponse(string postData, string url, bool isPut = false)
		{
			using (HttpContent content =
				new StringContent(postData, Encoding.UTF8, "application/json"))
			using (HttpClient httpClient = new System.Net.Http.HttpClient())
			{
				httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", BasicAuth);
				httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
				using (var result = isPut
					? httpClient.PutAsync(url, content).Result
					: httpClient.PostAsync(url, content).Result)
				{
					return result.Content.ReadAsStringAsync().Result;
				}
			}
		}

		/// <summary>
		/// A null or empty postData is replaced by a body that carries only the default processing
		/// options. The reply is deserialized as OneTimeToken and its token string is returned.
		/// </summary>
		private string GetOneTimeToken(string postData)
		{
			if (string.IsNullOrEmpty(postData))
			{
				postData = JsonConvert.SerializeObject(new OneTimeUseTokenPD
				{
					Option = this.BuildDefaultOption()
				});
			}
			string url = this.ApiUrl + "/pay/v3/token";
			return DataContractDeserializer.Deserialize<OneTimeToken>(GetResponse(postData, url), null).token;
		}

		/// <summary>
		/// Copies the address into the billing customer and renames Zip to Postal; a null address
		/// throws a NullReferenceException on the first property read.
		/// </summary>
		private SaveData MapData(AddressDTO model)
		{
			return new SaveData
			{
				Customer = new Customer
				{
					AddressOne = model.AddressOne,
					AddressTwo = model.AddressTwo,
					Country = model.Country,
					State = model.State,
					City = model.City,
					Postal = model.Zip
				}
			};
		}
	}

	/// <summary>
	/// Same as PaymentService, except the default options set VerifyAvs to 0 and VerifyCvc to
	/// false; CheckFraud and VerboseResponse keep their defaults.
	/// </summary>
	public class DevelopmentPaymentService : PaymentService
	{
		public DevelopmentPaymentService(string userName, string password, string publicKey, string apiUrl) : base(userName, password, publicKey, apiUrl)
		{
		}

		protected override ProcessingOption BuildDefaultOption() => new ProcessingOption() {VerifyAvs = 0, VerifyCvc = false};
	}
}
