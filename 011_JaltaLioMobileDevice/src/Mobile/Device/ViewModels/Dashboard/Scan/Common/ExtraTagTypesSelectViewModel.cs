/*
 * Adds a product count to a tag-type selection item, and the subtitle shows it beside the tag
 * count, for example "5 Archived tag (2 products)".
 */
namespace JaltaLio.Mobile.Device.ViewModels.Dashboard.Scan.Common
{
    using JaltaLio.Mobile.Application.Core.Enums.Tags;

    public class ExtraTagTypesSelectViewModel : TagTypesSelectViewModel
    {
        int _productsCount;

        public ExtraTagTypesSelectViewModel(ScannedTagTypes tagType) : base(tagType)
        {

        }

        public int ProductsCount
        {
            get => _productsCount;
            set => SetProperty(ref _productsCount, value);
        }

        public override string SubTitle =>
        $"{TagsCount} {Model} tag ({ProductsCount} products)";
    }
}
