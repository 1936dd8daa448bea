/*
 * Stacks notification views at the top of its area, 56 units down, with 2 units between them. Each
 * call adds one view and returns its show animation. Errors are logged through a log service
 * resolved from the Prism container.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using Prism.Ioc;
using Xamarin.Essentials;
using Xamarin.Forms;
using JaltaLio.Mobile.Application.Contracts.Services.Logging;
using JaltaLio.Mobile.Application.Core.Enums.Notifications;

namespace JaltaLio.Mobile.Presentation.Controls
{
    public class NotifcationsRibbonView : StackLayout
    {
        private readonly ILogService _logService;

        public NotifcationsRibbonView()
        {
            VerticalOptions = LayoutOptions.Start;
            Spacing = 2;
            Margin = new Thickness(0, 56, 0, 0);

            // Resolved at construction, so the container must be ready before this view is
            // created.
            _logService = ContainerLocator.Current.Resolve<ILogService>();
        }

        public Task AddNotificationAsync(string message, string notificationId, NotificationType notificationType, ICommand command = null)
        {
            try {
                var notification = new NotificationItemView(
                    message,
                    notificationId,
                    notificationType,
                    command);

                // Added before its animation starts, so the animation runs on a view that is
                // already in the layout.
                Children.Add(notification);

                return notification.ShowAnimatedAsync();
            }
            catch (Exception ex) {
                // Only catches exceptions thrown synchronously. A fault inside the returned
                // animation task reaches the caller.
                _logService.LogError(ex, ex.Message, nameof(AddNotificationAsync));
            }

            return Task.CompletedTask;
        }
    }
}
