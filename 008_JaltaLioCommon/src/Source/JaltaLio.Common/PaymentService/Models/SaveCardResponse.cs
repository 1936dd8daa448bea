/*
 * Result of saving a card: a token with its last four digits, the card details and extra data.
 */
using System.Runtime.Serialization;

namespace JaltaLio.Common.PaymentService.Models
{
    [DataContract]
    public class SaveCardResponse
    {
        [DataMember(Name = "token")]
        public SavedEcheckToken Token { get; set; }

        [DataMember(Name = "card")]
        public SavedCard Card { get; set; }

        [DataMember(Name = "data")]
        public SaveData Data { get; set; }
    }
}
