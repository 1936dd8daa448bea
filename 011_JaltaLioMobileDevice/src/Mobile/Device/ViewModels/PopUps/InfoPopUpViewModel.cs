/*
 * Read-only view model for an information popup. It holds a title, a description, lists of
 * subtitles and sub-descriptions, and an optional screen-height percentage.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace JaltaLio.Mobile.Device.ViewModels.PopUps
{
    public class InfoPopUpViewModel : Base.PopUpViewModelBase
    {
        public InfoPopUpViewModel(string title, IList<string> subTitles, string description, IList<string> subDescriptions, double heightPercentOfScreen = double.NaN)
            : base()
        {
            Title = title;
            // The ObservableCollection constructor copies the given items. A null list throws
            // ArgumentNullException.
            SubTitles = new ObservableCollection<string>(subTitles);
            Description = description;
            SubDescriptions = new ObservableCollection<string>(subDescriptions);
            // NaN is the "not given" default and becomes null; any other value, such as 0.6, is
            // kept unchanged.
            HeightPercentOfScreen = double.IsNaN(heightPercentOfScreen) ? (double?)null : heightPercentOfScreen;
        }

        public ObservableCollection<string> SubTitles { get; }

        public ObservableCollection<string> SubDescriptions { get; }
        
        public string Description { get; }

        public double? HeightPercentOfScreen { get; }
    }
}
