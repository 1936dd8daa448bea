/*
 * Base for popup view models that take an input model and hand a result back to whoever opened the
 * popup, through a TaskCompletionSource that the caller awaits. CloseCommand hides the popup and
 * then completes that task, so the caller resumes only after the popup is gone.
 */
using Prism.Navigation;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.ObjectModel;

namespace JaltaLio.Mobile.Device.ViewModels.Base
{
    public abstract class PopUpViewModelBase<TModelIn, TModelOut> : PopUpViewModelBase
    {
        private TModelIn _model;
        private TaskCompletionSource<TModelOut> _taskCompletionSource;

        public PopUpViewModelBase(
            TModelIn model,
            TaskCompletionSource<TModelOut> taskCompletionSource)
        {
            CloseCommand = new AsyncCommand<TModelOut>(CloseCommandAsync);

            // Assigning through the property rather than the field means OnModelUpdated runs here,
            // before a derived class's constructor body has run.
            Model = model;
            _taskCompletionSource = taskCompletionSource;
        }

        public IAsyncCommand<TModelOut> CloseCommand { get; }
        public TModelIn Model
        {
            get => _model;
            set
            {
                _model = value;
                OnModelUpdated(value);
            }
        }

        protected virtual void OnModelUpdated(TModelIn model)
        {
        }

        protected void SetResult(TModelOut model)
        {
            // With no TaskCompletionSource this does nothing. Completing it a second time throws,
            // so a popup should report only one result.
            _taskCompletionSource?.SetResult(model);
        }

        private async Task CloseCommandAsync(TModelOut model)
        {
            // Hiding comes before SetResult so the awaiting caller never sees the popup still on
            // screen.
            await _navigationService.HidePopup();
            SetResult(model);
        }
    }

    public class PopUpViewModelBase<TModel> : PopUpViewModelBase<TModel, TModel>
    {
        public PopUpViewModelBase(
            TModel model,
            TaskCompletionSource<TModel> taskCompletionSource = default) : base(model, taskCompletionSource)
        {
        }
    }
}
