/*
 * Reply shape that GetOneTimeToken deserializes so it can read the token string needed by a save
 * request.
 */
using System.Runtime.Serialization;
namespace JaltaLio.Common.PaymentService.Models
{
	[DataContract]
	public class OneTimeToken
	{
		[DataMember(Name = "token")]
		public string token { get; set; }

		[DataMember(Name = "expiration")]
		public string expiration { get; set; }
	}
}
