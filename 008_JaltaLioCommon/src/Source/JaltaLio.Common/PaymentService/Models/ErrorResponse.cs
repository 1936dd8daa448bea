/*
 * Data contract for a payment service error: error code, message, merchant id and the nested
 * gateway response.
 */
using System.Runtime.Serialization;

namespace JaltaLio.Common.PaymentService.Models
{
    [DataContract]
    public class ErrorResponse
    {
        [DataMember(Name = "error")]
        public string Error { get; set; }

        [DataMember(Name = "message")]
        public string Message { get; set; }

        [DataMember(Name = "merchantId")]
        public string MerchantId { get; set; }

        [DataMember(Name = "gatewayResponse")]
        public GatewayResponse GatewayResponse { get; set; }
    }
}
