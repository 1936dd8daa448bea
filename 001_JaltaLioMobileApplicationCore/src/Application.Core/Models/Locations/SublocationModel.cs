/*
 * A sublocation identified by a numeric id and a name.
 */
namespace JaltaLio.Mobile.Application.Core.Models.Locations
{
    public class SublocationModel
    {
        public int Id { get; set; }

        public string Name { get; set; }
    }
}
