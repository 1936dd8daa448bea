/*
 * Offers two ways to write tags: one command navigates to the single-tag write page and the other
 * to the bulk write page, each returning the navigation task.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Core;
using JaltaLio.Mobile.ViewModels.Base;
using Xamarin.CommunityToolkit.ObjectModel;
using AsyncCommand = System.Windows.Input.AsyncCommand;

namespace JaltaLio.Mobile.ViewModels.Dashboard.WriteTag
{
    public class WriteTagsSelectionPageViewModel : ViewModelBase
    {
        public WriteTagsSelectionPageViewModel(IViewModelBaseFacade viewModelBaseFacade) : base(viewModelBaseFacade)
        {
            Title = viewModelBaseFacade.TranslationService.Translate(TranslationConstants.csWriteTags);

            NavigateToSingleTagEncoding = new AsyncCommand(NavigateToSingleTagEncodingAsync);
            NavigateToBulkEncoding = new AsyncCommand(NavigateToBulkEncodingAsync);
        }

        public ICommand NavigateToSingleTagEncoding { get; }
        public ICommand NavigateToBulkEncoding { get; }

        private Task NavigateToSingleTagEncodingAsync()
        {
            return _navigationService.ToWriteTags();
        }

        private Task NavigateToBulkEncodingAsync()
        {
            return _navigationService.ToWriteTagsBulk();
        }

    }

}
