/*
 * Contract for generating tags from a request model and saving tags through two differently shaped
 * models.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using JaltaLio.API.Models.Tags;
using JaltaLio.Mobile.Infrastructure.API.Client.Models.Tags;

namespace JaltaLio.Mobile.Infrastructure.API.Client.Tags
{
    public interface ITagsApiService
    {
        Task<List<TagGenResponseModel>> TagsGenerate(TagGenRequestModel param);

        Task TagSave(SaveProductTagsModel param);

        Task TagsSave(SaveProductTagsRequestModel param);
    }
}
