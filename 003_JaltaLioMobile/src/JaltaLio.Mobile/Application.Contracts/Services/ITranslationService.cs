/*
 * Declares a lookup that translates a string key into a string.
 */
namespace JaltaLio.Mobile.Application.Contracts.Services
{
    public interface ITranslationService
    {
        string Translate(string key);
    }
}
