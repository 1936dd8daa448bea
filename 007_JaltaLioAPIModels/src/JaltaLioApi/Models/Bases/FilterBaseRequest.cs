/*
 * Adds a generic sort key and sort direction to paged requests.
 */
using JaltaLio.Constant.Enums;

namespace JaltaLio.API.Models.Bases
{
    public class FilterBaseRequest<TOrder> : PagedBaseRequest
    {
        public TOrder OrderBy { get; set; }
        public OrderDirection OrderDirection { get; set; }
    }
}
