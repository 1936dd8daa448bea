/*
 * Carries paging offset and size; Take defaults to 20 items.
 */
namespace JaltaLio.API.Models.Bases
{
    public class PagedBaseRequest
    {
        public int Offset { get; set; }

        public int Take { get; set; } = 20;
    }
}
