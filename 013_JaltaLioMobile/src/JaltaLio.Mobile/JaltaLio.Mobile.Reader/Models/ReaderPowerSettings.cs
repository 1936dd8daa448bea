/*
 * Reader power limits; both are nullable, so either may be unset.
 */
namespace JaltaLio.Mobile.Reader.Models
{
    public class ReaderPowerSettings
    {
        public int? MaxPower { get; set; }

        public int? MinPower { get; set; }
    }
}
