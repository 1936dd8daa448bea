/*
 * Adds optional identifier fields to the basic tag save parameters.
 */
namespace JaltaLio.Mobile.Application.Core.Models.Tags
{
    public class ExtendedTagSaveParamModel : TagSaveParamModel
    {
        public TagIdentifierFieldsModel TagIdentifierFields { get; set; }
    }
}
