/*
 * Base popup pages that close through the application navigation service and forward appearing,
 * disappearing and background-click events to the bound view model. The generic subclass adds a
 * typed input model and a TaskCompletionSource, so a caller can await the value the popup returns
 * when its close command runs.
 */
using Rg.Plugins.Popup.Pages;
using System.Threading.Tasks;
using System.Windows.Input;
using Prism.Ioc;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Device.ViewModels.Base;
using Xamarin.Forms;

namespace JaltaLio.Mobile.Device.Views.Bases
{
    public class BasePopUp : PopupPage
    {
        protected readonly IApplicationNavigationService _navigationService;

        public BasePopUp()
            : base()
        {
            _navigationService = ContainerLocator.Current.Resolve<IApplicationNavigationService>();

            this.CloseCommand = new AsyncCommand(this.CloseAsync);
        }

        public IAsyncCommand CloseCommand { get; }

        /// <summary>
        /// When background clicks don't close the popup, this returns true and the back press is
        /// swallowed; otherwise the base popup decides.
        /// </summary>
        protected override bool OnBackButtonPressed()
            => !this.CloseWhenBackgroundIsClicked || base.OnBackButtonPressed();

        private Task CloseAsync()
            => _navigationService.HidePopup();

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (BindingContext is IPopupViewModel viewModel)
            {
                viewModel.OnPopupAppearing();
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            if(BindingContext is IPopupViewModel viewModel)
            {
                viewModel.OnPopupDisappearing();
            }
        }

        protected override bool OnBackgroundClicked()
        {
            var handled = base.OnBackgroundClicked();

            // The view model is told about the click only when the base handler reports it
            // handled.
            if(handled)
            {
                if(BindingContext is PopUpViewModelBase viewModel)
                {
                    viewModel.OnBackGroundClicked();
                }
            }

            return handled;
        }
    }

    
    /// <summary>
    /// Popup that takes a TModelIn and returns a TModelOut by completing the source supplied
    /// through SetModel.
    /// </summary>
    public class BasePopUp<TModelIn, TModelOut> : BasePopUp
    {
        private TModelIn _model;
        private TaskCompletionSource<TModelOut> _taskCompletionSource;

        public BasePopUp() : base()
        {
            this.CloseCommand = new AsyncCommand<TModelOut>(this.CloseCommandAsync); 
        }

        #region Properties
        public TModelIn Model
        {
            get => _model;
            private set
            {
                _model = value;
                this.OnModelUpdatedProtected(_model);
            }
        }

 

        public new IAsyncCommand<TModelOut> CloseCommand { get; }

        #endregion

        /// <summary>
        /// Model is set before the completion source is stored, so any SetResult call from
        /// OnModelUpdatedProtected finds no source and does nothing.
        /// </summary>
        internal void SetModel(TModelIn model, TaskCompletionSource<TModelOut> taskCompletionSource)
        {
            this.Model = model;
            _taskCompletionSource = taskCompletionSource;
        }

        protected virtual void OnModelUpdatedProtected(TModelIn model) { }

        /// <summary>
        /// This does nothing until SetModel supplies a source, and a second call throws because the
        /// task is already completed.
        /// </summary>
        protected void SetResult(TModelOut model) => _taskCompletionSource?.SetResult(model);

        protected async Task CloseCommandAsync(TModelOut model)
        {
            // The popup is hidden before the result is set, so the awaiting caller resumes only
            // after it is gone.
            await _navigationService.HidePopup();
            this.SetResult(model);
        }
    }

}
