/*
 * Extends the saved token with its "lastFour" member.
 */
using System.Runtime.Serialization;

namespace JaltaLio.Common.PaymentService.Models
{
    [DataContract]
    public class SavedEcheckToken : SavedCardToken
    {
        [DataMember(Name = "lastFour")]
        public string LastFour { get; set; }
    }
}
