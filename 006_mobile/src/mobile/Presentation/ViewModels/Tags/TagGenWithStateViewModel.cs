/*
 * Pairs a generated tag's serial number and EPC with a State. Only State notifies through Set, so
 * bindings refresh on state changes alone.
 */
using JaltaLio.Common;
using JaltaLio.Mobile.Application.Core.Enums.Tags;

namespace JaltaLio.Mobile.Presentation.ViewModels.Tags
{
    public class TagGenWithStateViewModel : 
        ObservableObject
    {
        public int SerialNumber { get; set; }

        public string Epc { get; set; } = default!;

        private TagCreatorState _state;
        public TagCreatorState State
        {
            get => _state;
            set => Set(ref _state, value);
        }
    }
}
