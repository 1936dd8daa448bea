/*
 * Two-state flag marking a service as active or inactive.
 */
namespace JaltaLio.Mobile.Reader.Services
{
    internal enum ServiceState
    {
        Active,

        Inactive
    }
}
