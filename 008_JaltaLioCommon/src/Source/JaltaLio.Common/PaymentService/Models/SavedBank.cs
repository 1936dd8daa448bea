/*
 * Data contract for saved bank account details: account holder name and routing number.
 */
using System.Runtime.Serialization;

namespace JaltaLio.Common.PaymentService.Models
{
    [DataContract]
    public class SavedBank
    {
        [DataMember(Name = "accountHolderName")]
        public string AccountHolderName { get; set; }

        [DataMember(Name = "routingNumber")]
        public string RoutingNumber { get; set; }
    }
}
