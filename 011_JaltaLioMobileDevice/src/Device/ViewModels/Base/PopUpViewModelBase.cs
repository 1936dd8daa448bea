/*
 * Gives popup view models a close command and empty popup lifecycle hooks. The parameterless
 * constructor resolves the shared facade from the Prism container. The other constructor wires
 * CloseCommand to hide the current popup through the navigation service inherited from
 * ViewModelBase.
 */
using System.Threading.Tasks;
using Prism.Ioc;
using Xamarin.CommunityToolkit.ObjectModel;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.ViewModels.Base;

namespace JaltaLio.Mobile.Device.ViewModels.Base
{
    /// <summary>
    /// Base class for all popup pages view model.
    /// </summary>
    public abstract class PopUpViewModelBase : ViewModelBase, IPopupViewModel
    {
        #region C'tors
        public PopUpViewModelBase() : this(ContainerLocator.Current.Resolve<IViewModelBaseFacade>())
        {
        }

        public PopUpViewModelBase(IViewModelBaseFacade viewModelBaseFacade) : base(viewModelBaseFacade)
        {
            CloseCommand = new AsyncCommand(CloseCommandAsync);
        }
        #endregion

        #region Commands
        public IAsyncCommand CloseCommand { get; }
        #endregion

        #region Methods
        /// <summary>
        /// These hooks do nothing, so subclasses override only the popup events they need.
        /// </summary>
        public virtual void OnPopupAppearing()
        {
        }

        public virtual void OnPopupDisappearing()
        {
        }

        public virtual void OnBackGroundClicked()
        {
        }

        /// <summary>
        /// This only hides the popup; no hook is called from here.
        /// </summary>
        Task CloseCommandAsync()
        {
            return _navigationService.HidePopup();
        }
        #endregion
    }
}
