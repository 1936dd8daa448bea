/*
 * Result of saving an e-check: a token with last four digits, bank details and extra data.
 */
using System.Runtime.Serialization;

namespace JaltaLio.Common.PaymentService.Models
{
    [DataContract]
    public class SaveEcheckResponse
    {
        [DataMember(Name = "token")]
        public SavedEcheckToken Token { get; set; }

        [DataMember(Name = "bank")]
        public SavedBank Bank { get; set; }

        [DataMember(Name = "data")]
        public SaveData Data { get; set; }
    }
}
