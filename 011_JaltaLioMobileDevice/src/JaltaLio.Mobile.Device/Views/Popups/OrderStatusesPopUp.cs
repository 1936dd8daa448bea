using JaltaLio.Mobile.Device.Views.Bases;

namespace JaltaLio.Mobile.Device.Views.Popups
{
    // Missing from the first commit: lists the order view model's Statuses; a choice runs its SelectOrderStatusCommand.
    public class OrderStatusesPopUp : BasePopUp
    {
    }
}
