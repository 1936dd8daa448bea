/*
 * Declares asynchronous tag calls: generation turns one TagGenModel into a read-only list of
 * TagGenResModel, and saving comes in a single form and a list form that return no result.
 */
using JaltaLio.Mobile.Application.Core.Models.Tags;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JaltaLio.Mobile.Application.Contracts.Services.Tags
{
    public interface ITagService
    {
        Task<IReadOnlyList<TagGenResModel>> TagsGenerate(TagGenModel model);

        Task TagSave(ExtendedTagSaveParamModel model);

        Task TagsSave(IList<ExtendedTagSaveParamModel> models);
    }
}
