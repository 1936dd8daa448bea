/*
 * Configurable message popup view model. The caller supplies texts, button titles, optional
 * follow-up commands, a popup type and a button orientation. Empty button titles fall back to the
 * translated "Ok" and "No". The type and orientation are turned once, at construction, into
 * boolean flags that the view binds to. Both buttons close the popup first and then run the
 * caller's command, if one was given.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using JaltaLio.Mobile.Application.Core;
using JaltaLio.Mobile.Application.Core.Enums;
using JaltaLio.Mobile.Device.ViewModels.Base;
using JaltaLio.Mobile.Application.Core.Extensions;


namespace JaltaLio.Mobile.Device.ViewModels.PopUps
{
    public class WarningPopUpViewModel : PopUpViewModelBase
    {
        private readonly ICommand _okCommand;
        private readonly ICommand _cancelCommand;

        public WarningPopUpViewModel(
            string message, 
            string title = "",
            string subMessage = "",
            string description = "",
            string preTitle = "",
            string okButtonTitle = "",
            string noButtonTitle = "",
            ICommand okCommand = null, 
            ICommand noCommand = null,
            WarningPopUpType popUpType = WarningPopUpType.Warning,
            WarningPopUpButtonsOrientation buttonsOrientation = WarningPopUpButtonsOrientation.Horizontal)
        {
            Message = message;
            SubMessage = subMessage;
            Title = title;
            Description = description;
            PreTitle = preTitle;
            // Null and empty are treated alike, so passing "" or null uses the translated default;
            // any other text is shown as given.
            OkButtonTitle = string.IsNullOrEmpty(okButtonTitle) ? _translationService.Translate(TranslationConstants.csOk) : okButtonTitle;
            NoButtonTitle = string.IsNullOrEmpty(noButtonTitle) ? _translationService.Translate(TranslationConstants.csNo) : noButtonTitle;

            _okCommand = okCommand;
            _cancelCommand = noCommand;

            PopUpType = popUpType;
            // Only the Confirmation, WarningConfirmation and ErrorConfirmation types count as
            // confirmation popups; every other type yields false.
            IsConfirmationPopUpType = popUpType == WarningPopUpType.Confirmation || 
                popUpType == WarningPopUpType.WarningConfirmation || 
                popUpType == WarningPopUpType.ErrorConfirmation;

            // Only plain Horizontal sets this flag. HorizontalReversed gives horizontal false and
            // reversed true, VerticalReversed gives false and true, and any other orientation
            // gives false and false.
            IsButtonsOrientationHorizontal = buttonsOrientation == WarningPopUpButtonsOrientation.Horizontal;
            IsButtonsOrientationReversed = buttonsOrientation == WarningPopUpButtonsOrientation.VerticalReversed ||
                buttonsOrientation == WarningPopUpButtonsOrientation.HorizontalReversed;
            YesCommand = new AsyncCommand(execute: YesCommandAsync);
            NoCommand = new AsyncCommand(execute: NoCommandAsync);
        }

        public ICommand YesCommand { get; }

        public ICommand NoCommand { get; }

        public WarningPopUpType PopUpType { get; }

        public string Message { get; }

        public string SubMessage { get; }

        public string Description { get; }

        public string PreTitle { get; }

        public string OkButtonTitle { get; }

        public string NoButtonTitle { get; }

        public bool IsConfirmationPopUpType { get; }

        public bool IsButtonsOrientationHorizontal { get; }

        public bool IsButtonsOrientationReversed { get; }

        /// <summary>
        /// These flags are computed on every read and treat null and empty strings alike.
        /// </summary>
        public bool IsPreTitleNotEmpty => !string.IsNullOrEmpty(PreTitle);

        public bool IsTitleNotEmpty => !string.IsNullOrEmpty(Title);

        public bool IsSubMessageNotEmpty => !string.IsNullOrEmpty(SubMessage);

        public bool IsDescriptionNotEmpty => !string.IsNullOrEmpty(Description);

        /// <summary>
        /// The close is awaited first and the caller's command runs afterwards. When no command was
        /// given, only the close happens.
        /// </summary>
        private async Task NoCommandAsync()
        {
            await CloseCommand.ExecuteAsync();
            _cancelCommand?.Execute();
        }

        /// <summary>
        /// Same order as the No button: the popup closes, then the optional OK command runs.
        /// </summary>
        private async Task YesCommandAsync()
        {
            await CloseCommand.ExecuteAsync();
            _okCommand?.Execute();
        }
    }
}
