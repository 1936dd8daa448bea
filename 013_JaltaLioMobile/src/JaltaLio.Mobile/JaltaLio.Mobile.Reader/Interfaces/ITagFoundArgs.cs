/*
 * Carries a percentage and a TagSearchingMode value for a tag search notification.
 */
namespace JaltaLio.Mobile.Reader.Interfaces
{
    public class TagFoundArgs
    {
        public int Percent { get; set; }

        public TagSearchingMode Mode { get; set; }
    }
}
