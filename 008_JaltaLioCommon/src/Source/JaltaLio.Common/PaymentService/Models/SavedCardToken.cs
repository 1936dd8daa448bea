/*
 * Data contract holding a single saved payment token string.
 */
using System.Runtime.Serialization;

namespace JaltaLio.Common.PaymentService.Models
{
    [DataContract]
    public class SavedCardToken
    {
        [DataMember(Name = "token")]
        public string Token { get; set; }
    }
}
