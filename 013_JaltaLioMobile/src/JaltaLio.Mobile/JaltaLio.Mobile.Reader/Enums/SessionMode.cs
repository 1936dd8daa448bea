/*
 * Four session modes, S0 to S3, with implicit values 0 to 3.
 */
namespace JaltaLio.Mobile.Reader.Enums
{
    public enum SessionMode
    {
        S0,
        S1,
        S2,
        S3
    }
}
