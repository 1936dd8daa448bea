/*
 * Represents one scanned tag type as a selectable item holding its tag count and its tags' EPCs.
 * When TagsCount or IsSelected changes, SubTitle is announced too so bindings refresh it. Selected
 * items show the count with a plus sign, for example "+7", while unselected ones show "7".
 */
using System.ComponentModel;
using System.Collections.Generic;
using JaltaLio.Mobile.Application.Core.Enums.Tags;
using JaltaLio.Mobile.Presentation.ViewModels.Bases;

namespace JaltaLio.Mobile.Device.ViewModels.Dashboard.Scan.Common
{
    public class TagTypesSelectViewModel : SelectableViewModel<ScannedTagTypes>
    {
        private int _tagsCount;
        private List<string> _tagEpcList;

        public TagTypesSelectViewModel(ScannedTagTypes tagType) : base(tagType)
        {

        }

        public int TagsCount
        {
            get => _tagsCount;
            set => SetProperty(ref _tagsCount, value);
        }

        public List<string> TagEpcList
        {
            get => _tagEpcList;
            set => SetProperty(ref _tagEpcList, value);
        }

        public virtual string SubTitle => IsSelected ? $"+{TagsCount}" : TagsCount.ToString();

        /// <summary>
        /// The base call runs first, so the original change is published before SubTitle's.
        /// </summary>
        protected override void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            base.OnPropertyChanged(args);

            if (args.PropertyName == nameof(TagsCount) || args.PropertyName == nameof(IsSelected))
            {
                RaisePropertyChanged(nameof(SubTitle));
            }
        }
    }
}
