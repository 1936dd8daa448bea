/*
 * Data contract for saved card details. Expiration fields are strings here, unlike the integers in
 * CardResponse.
 */
using System.Runtime.Serialization;

namespace JaltaLio.Common.PaymentService.Models
{
    [DataContract]
    public class SavedCard
    {
        [DataMember(Name = "cardHolderName")]
        public string CardHolderName { get; set; }

        [DataMember(Name = "expirationYear")]
        public string ExpirationYear { get; set; }

        [DataMember(Name = "expirationMonth")]
        public string ExpirationMonth { get; set; }

        /// <summary>
        /// Mapped to the "securityCode" member name.
        /// </summary>
        [DataMember(Name = "securityCode")]
        public string CVV { get; set; }
    }
}
