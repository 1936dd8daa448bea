/*
 * Declares no members of its own beyond those of IWriteTagService.
 */
namespace JaltaLio.Mobile.Application.Contracts.Services.Tags
{
    public interface IWriteProductTagService : IWriteTagService
    {
    }
}
