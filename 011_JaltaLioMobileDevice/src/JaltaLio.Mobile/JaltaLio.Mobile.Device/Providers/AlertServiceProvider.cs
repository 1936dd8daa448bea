/*
 * Shows alerts, prompts, toasts and action sheets on the current Prism application's main page,
 * and adds in-page notifications through a ribbon view. The dialog methods all pass their
 * arguments straight to the main page and return its task. ShowNotificationAsync first looks for a
 * ContentPage, either as the main page itself or as the current page of a NavigationPage, and only
 * goes on when that page's content is a Grid. It then switches to the main thread, reuses the
 * ribbon found in the grid or creates one over the whole grid, and adds the notification. The
 * shared semaphore lets these additions run one at a time.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Core.Enums.Notifications;
using JaltaLio.Mobile.Presentation.Controls;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using JaltaLio.Mobile.Application.Core.Enums;
using JaltaLio.Mobile.Application.Core.Extensions;
using JaltaLio.Mobile.Presentation.Core.Extensions;
using Prism;
using System.Windows.Input;
using System.Threading;
using Microsoft.Extensions.Logging;

namespace JaltaLio.Mobile.Device.Providers
{
    public class AlertServiceProvider : IAlertServiceProvider
    {
        #region -- Private properties --

        private readonly IEssentialsService _essentialsService;
        private readonly ILogger _logger;

        /// <summary>
        /// Holds one slot, so at most one notification addition runs at a time on this instance,
        /// even when several calls are queued on the main thread.
        /// </summary>
        private readonly SemaphoreSlim _semaphoreSlimShowNotificationAsync = new(1, 1);
        
        #endregion
        
        #region -- Public methods --
        
        public AlertServiceProvider(IEssentialsService essentialsService, ILogger logger)
        {
            _essentialsService = essentialsService;
            _logger = logger;
        }
        
        /// <summary>
        /// Completes when the user dismisses the alert.
        /// </summary>
        public Task DisplayAlert(string title, string message, string cancel)
        {
            var prismApplication = PrismApplicationBase.Current;
            return prismApplication.MainPage.DisplayAlert(title, message, cancel);
        }

        /// <summary>
        /// Resolves to true when the accept button is pressed and false for cancel.
        /// </summary>
        public Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
        {
            var prismApplication = PrismApplicationBase.Current;
            return prismApplication.MainPage.DisplayAlert(title, message, accept, cancel);
        }

        /// <summary>
        /// The application's keyboard enum is converted to the Xamarin.Forms keyboard before the
        /// call, and a maxLength of -1 is passed through unchanged.
        /// </summary>
        public Task<string> DisplayPromptAsync(
            string title, string message, string accept = "OK", string cancel = "Cancel", 
            string placeholder = null, int maxLength = -1, enKeyboard keyboard = default, string initialValue = "")
        {
            var prismApplication = PrismApplicationBase.Current;
            return prismApplication.MainPage.DisplayPromptAsync(title, message, accept, cancel, placeholder,
                maxLength, keyboard.Convert(), initialValue);
        }

        /// <summary>
        /// Uses the Xamarin Community Toolkit toast on the main page, with the duration given in
        /// milliseconds.
        /// </summary>
        public Task DisplayToastAsync(string message, int durationMilliseconds = 3000)
        {
            var prismApplication = PrismApplicationBase.Current;
            return prismApplication.MainPage.DisplayToastAsync(message, durationMilliseconds);
        }

        /// <summary>
        /// Resolves to the text of the button the user tapped.
        /// </summary>
        public Task<string> DisplayActionSheet(string title, string cancel, string destruction, params string[] buttons)
        {
            var prismApplication = PrismApplicationBase.Current;
            return prismApplication.MainPage.DisplayActionSheet(title, cancel, destruction, buttons);
        }

        public Task ShowNotificationAsync(string message, string notificationId, 
            NotificationType notificationType, ICommand command = null)
        {
            // Handles both a bare ContentPage and one shown inside a NavigationPage; any other
            // page type leaves contentPage null and nothing is shown.
            var contentPage = PrismApplicationBase.Current.MainPage as ContentPage ??
                (PrismApplicationBase.Current.MainPage as NavigationPage)?.CurrentPage as ContentPage;
            
            if (contentPage != null)
            {
                if (contentPage.Content is Grid mainGrid)
                {
                    // The existing ribbon is looked up here, before the work is sent to the main
                    // thread and before the semaphore is taken.
                    var notifcationsRibbonView = mainGrid.Children.OfType<NotifcationsRibbonView>().FirstOrDefault();
                    
                    return _essentialsService.ExecuteInMainThreadAsync(async () =>
                    {
                        // The wait happens inside the main-thread action, so queued notifications
                        // are added one after another.
                        await _semaphoreSlimShowNotificationAsync.WaitAsync();
                        
                        try
                        {
                            if (notifcationsRibbonView is null)
                            {
                                var rowDefinition = mainGrid.RowDefinitions;
                                var columnDefinition = mainGrid.ColumnDefinitions;
                            
                                notifcationsRibbonView = new NotifcationsRibbonView();
                            
                                Grid.SetRow(notifcationsRibbonView, 0);
                                // The ribbon spans every row and column so that it covers the
                                // whole grid. For example, a grid with 3 rows gets a row span of
                                // 3, and a grid with no row definitions gets a span of 1.
                                Grid.SetRowSpan(notifcationsRibbonView, rowDefinition.Count > 0 ? rowDefinition.Count : 1);
                                Grid.SetColumn(notifcationsRibbonView, 0);
                                Grid.SetColumnSpan(notifcationsRibbonView, columnDefinition.Count > 0 ? columnDefinition.Count : 1);
                                        
                                // Because it is added as the last child, the ribbon is drawn above
                                // the grid's other content.
                                mainGrid.Children.Add(notifcationsRibbonView);
                            }
                                    
                            await notifcationsRibbonView.AddNotificationAsync(message, notificationId, notificationType, command);
                        }
                        catch (Exception ex)
                        {
                            // Failures are logged and not rethrown, so the task returned to the
                            // caller still completes normally.
                            _logger.LogError(ex, ex.Message);
                        }
                        finally
                        {
                            // Placed in finally so that this step runs whether the addition
                            // succeeds or throws.
                            _semaphoreSlimShowNotificationAsync.ReleaseSemaphore();
                        }
                    });
                }
            }
            
            // Reached when there is no ContentPage or its content is not a Grid; the notification
            // is then silently dropped.
            return Task.CompletedTask;
        }

        #endregion
    }
}
