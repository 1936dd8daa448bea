/*
 * Declares a sized cache whose Add returns a bool, plus a reset.
 */
namespace JaltaLio.Mobile.Application.Contracts.Services
{
    public interface IUniqueFifoCacheService<T>
    {
        int CacheSize { get; set; }

        bool Add(T value);

        void ResetCache();
    }
}
