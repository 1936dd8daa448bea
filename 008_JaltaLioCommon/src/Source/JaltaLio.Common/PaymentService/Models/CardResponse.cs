/*
 * Data contract for card details returned by the payment service, with each property mapped to a
 * camelCase member name.
 */
using System.Runtime.Serialization;

namespace JaltaLio.Common.PaymentService.Models
{
    [DataContract]
    public class CardResponse
    {
        [DataMember(Name = "cardNumber")]
        public string CardNumber { get; set; }

        /// <summary>
        /// Mapped to "cardHolder", unlike SavedCard, which uses "cardHolderName".
        /// </summary>
        [DataMember(Name = "cardHolder")]
        public string CardHolderName { get; set; }

        [DataMember(Name = "expirationYear")]
        public int ExpirationYear { get; set; }

        [DataMember(Name = "expirationMonth")]
        public int ExpirationMonth { get; set; }
    }
}
