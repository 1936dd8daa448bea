/*
 * Adds no members to IWriteTagService, so it differs only as a type.
 */
namespace JaltaLio.Mobile.Application.Contracts.Services.Tags
{
    public interface IWriteAssetsTagService : IWriteTagService
    {
    }
}
