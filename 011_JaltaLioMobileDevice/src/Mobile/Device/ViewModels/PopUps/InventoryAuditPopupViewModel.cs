/*
 * Popup view model that runs an inventory audit on command. While the audit runs, AuditMode is set
 * to Execution. After the audit the popup waits a fixed delay, then closes with true through
 * CloseCommand. Any exception switches AuditMode to Error, and the popup stays open. The location
 * shown comes from the current user context.
 */
using Xamarin.CommunityToolkit.ObjectModel;
using Prism.Ioc;

using JaltaLio.Mobile.Device.ViewModels.Base;
using JaltaLio.Mobile.Application.Core.Enums.Inventory;
using JaltaLio.Mobile.Application.Contracts.Services.Inventory;

using System;
using System.Threading.Tasks;
using System.Windows.Input;
using AsyncCommand = System.Windows.Input.AsyncCommand;

namespace JaltaLio.Mobile.Device.ViewModels.PopUps
{
    public class InventoryAuditPopupViewModel : PopUpViewModelBase<bool>
    {
        // Looks like recalculation time totaly depends on application backend,
        // since discrepancy DB has the same view as inventory in application backend.
        private const int ServerInventoryRecalculationDelay = 10;

        private readonly IInventoryAuditService _inventoryAuditService;
        private InventoryAuditMode _auditMode;
        private string _location;

        /// <summary>
        /// The completion source is passed to the base class together with false.
        /// </summary>
        public InventoryAuditPopupViewModel(TaskCompletionSource<bool> tcs)
             : base(false, tcs)
        {
            _inventoryAuditService = ContainerLocator.Current.Resolve<IInventoryAuditService>();
            // Taken once at construction; later changes to the user context do not update this
            // text.
            Location = _userContext.Location.ToString();

            ExecuteAuditCommand = new AsyncCommand(execute: OnExecuteAuditCommand);
        }
        
        public ICommand ExecuteAuditCommand { get; }

        public InventoryAuditMode AuditMode
        {
            get => _auditMode;
            set => SetProperty(ref _auditMode, value);
        }

        public string Location
        {
            get => _location
                ;
            set => SetProperty(ref _location, value);
        }

        private async Task OnExecuteAuditCommand()
        {
            try
            {
                // Executing audit process.
                AuditMode = InventoryAuditMode.Execution;
                await _inventoryAuditService.ExecuteInventoryAudit();

                await Task.Delay(TimeSpan.FromSeconds(ServerInventoryRecalculationDelay));
                // Closing pop-up
                CloseCommand.Execute(true);
            }
            catch
            {
                AuditMode = InventoryAuditMode.Error;
            }
        }
    }
}
