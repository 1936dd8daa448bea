/*
 * Declares a version check that takes a major number and an optional minor, which defaults to 0.
 */
namespace JaltaLio.Mobile.Application.Contracts.Services
{
    public interface INativeVersion
    {
        bool Check(int major, int minor = 0);
    }
}
