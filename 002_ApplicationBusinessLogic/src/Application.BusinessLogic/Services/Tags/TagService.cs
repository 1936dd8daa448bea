/*
 * Forwards tag generation and saving to the tags API, using extension mappers to turn business
 * models into requests and generation responses back into models.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JaltaLio.Mobile.Application.BusinessLogic.Extensions.Assets;
using JaltaLio.Mobile.Application.BusinessLogic.Extensions.Tags;
using JaltaLio.Mobile.Application.Contracts.Services.Tags;
using JaltaLio.Mobile.Application.Core.Models.Tags;
using JaltaLio.Mobile.Infrastructure.API.Client.Tags;

namespace JaltaLio.Mobile.Application.BusinessLogic.Services.Tags
{
    internal class TagService : ITagService
    {
        private readonly ITagsApiService _tagsApiService;

        public TagService(ITagsApiService tagsApiService)
        {
            _tagsApiService = tagsApiService;
        }

        public async Task<IReadOnlyList<TagGenResModel>> TagsGenerate(TagGenModel model)
        {
            var response = await _tagsApiService.TagsGenerate(model.ToRequest());
            // Each response item is mapped, and the list is wrapped read-only so callers cannot
            // add or remove entries.
            return response.Select(x => x.ToModel()).ToList().AsReadOnly();
        }

        public Task TagSave(ExtendedTagSaveParamModel model)
        {
            // The API task is returned without being awaited, so any failure surfaces where the
            // caller awaits it.
            return _tagsApiService.TagSave(model.ToSaveProductTagsRequest());
        }

        public Task TagsSave(IList<ExtendedTagSaveParamModel> models)
        {
            return _tagsApiService.TagsSave(models.ToRequest());
        }
    }
}
