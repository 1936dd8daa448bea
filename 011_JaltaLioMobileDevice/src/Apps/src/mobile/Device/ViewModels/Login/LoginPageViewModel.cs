/*
 * Drives the login screen: it checks typed credentials, signs in through IUsersService, can store
 * the login and password in application preferences, and routes the user on based on how many
 * vendors the user context holds. On arrival, OnNavigatedTo first tries a silent token refresh and
 * shows the form only when that fails. It may then show a biometric prompt and start it on its
 * own; the prompt replays the stored credentials. The typed path (OnLoginAsync) and the biometric
 * path (OnBioAuth) both end in LoginAsync and then NavigationAfterLogin, which the refresh path
 * also uses. IsBusy is shared by all of them and also acts as a guard, since CheckAbility refuses
 * to go on while it is set.
 */
using System;
using System.Linq;
using System.Net.Mail;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using Prism.Common;
using Prism.Navigation;
using JaltaLio.Mobile.Application.Core;
using JaltaLio.Mobile.Application.Core.Constants;
using JaltaLio.Mobile.Application.Core.Enums;
using JaltaLio.Mobile.Application.Core.Enums.Location;
using JaltaLio.Mobile.Application.Core.Extensions;
using JaltaLio.Mobile.Application.Core.Models.Users;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Contracts.Services.Products;
using JaltaLio.Mobile.Application.Contracts.Services.Users;
using JaltaLio.Mobile.Presentation.Core.Models.Navigation;
using JaltaLio.Mobile.Reader.Interfaces;
using JaltaLio.Mobile.ViewModels.Base;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace JaltaLio.Mobile.Device.ViewModels.Login
{
    internal class LoginPageViewModel : ViewModelBase
    {
        private readonly IReaderInitializer _readerInitializer;
        private readonly IUsersService _usersService;
        private readonly IVendorProductSynchronizer _vendorProductSynchronizer;
        /// <summary>
        /// One-slot semaphore passed to ExecuteTaskWithSemaphoreAndIgnoreOthers in OnLoginAsync.
        /// </summary>
        private readonly SemaphoreSlim _loginSemaphoreSlim = new SemaphoreSlim(1, 1);
        private bool _isHidePassword = true;
        private string _password;
        private string _email;
        private string _errorMessage;
        private bool _isBioAuthVisible;
        private bool _isErrorOccured;
        private bool _isEmailNotValid;
        /// <summary>
        /// Set while a biometric prompt runs so that OnBioAuth ignores repeat triggers; the finally
        /// block in OnBioAuth resets it.
        /// </summary>
        private bool _bioAuthRun;
        private bool _isBioAuthTouchActive;
        private bool _isBioAuthFaceIdActive;
        private bool _isRefreshingToken;
        private bool _isRememberMeOnDeviceSelected;
        private bool _isRememberMeOnDeviceAvailable;

        internal LoginPageViewModel(
            IViewModelBaseFacade viewModelFacade,
            IReaderInitializer readerInitializer,
            IVendorProductSynchronizer vendorProductSynchronizer,
            IUsersService usersService)
            : base(viewModelFacade)
        {
            _readerInitializer = readerInitializer;
            _vendorProductSynchronizer = vendorProductSynchronizer;

            _usersService = usersService;

            // Only this command is built once and stored; the expression-bodied commands below
            // create a new command object on every read of the property.
            SelectRememberMeOnDeviceCommand = new AsyncCommand(SelectRememberMeOnDeviceCommandAsync);
        }

        public ICommand InitializeReaderCommand => new DelegateCommand(OnInitializeReaderCommand);

        public ICommand LocationSelectModeCommand => new DelegateCommand<string>(LocationSelectModeExecute);

        public ICommand LoginCommand => new AsyncCommand(OnLoginAsync);

        public ICommand ForgotPassCommand => new DelegateCommand(OnForggotPass);

        public ICommand DontAccCommand => new AsyncCommand(OnDontAccAsync);

        public ICommand BioAuthCommand => new DelegateCommand(OnBioAuth);

        public ICommand ChangePasswordVisibilityCommand => new DelegateCommand(OnChangePasswordVisibilityCommand);

        public ICommand SelectRememberMeOnDeviceCommand { get; }

        public string Email
        {
            get => _email;
            set
            {
                // Prism's SetProperty runs the callback only when the value actually changes, so
                // editing the email clears both error flags.
                SetProperty(ref _email, value, () =>
                {
                    IsErrorOccured = false;
                    IsEmailNotValid = false;
                });
            }
        }

        public string ErrorMessage { get => _errorMessage; set => SetProperty(ref _errorMessage, value); }

        public string Password
        {
            get => _password;
            set
            {
                SetProperty(ref _password, value, () =>
                {
                    IsErrorOccured = false;

                    // Remember-me becomes available only when both fields are non-empty. It is
                    // recomputed only here, so changing Email alone does not update it.
                    IsRememberMeOnDeviceAvailable = !string.IsNullOrEmpty(value) && !string.IsNullOrEmpty(Email);
                });
            }
        }

        public bool IsHidePassword { get => _isHidePassword; set => SetProperty(ref _isHidePassword, value); }

        public bool IsBioAuthVisible { get => _isBioAuthVisible; set => SetProperty(ref _isBioAuthVisible, value); }

        public bool IsBioAuthTouchActive { get => _isBioAuthTouchActive; set => SetProperty(ref _isBioAuthTouchActive, value); }

        public bool IsBioAuthFaceIdActive { get => _isBioAuthFaceIdActive; set => SetProperty(ref _isBioAuthFaceIdActive, value); }

        public bool IsErrorOccured { get => _isErrorOccured; set => SetProperty(ref _isErrorOccured, value); }

        public bool IsEmailNotValid { get => _isEmailNotValid; set => SetProperty(ref _isEmailNotValid, value); }

        public bool IsRefreshingToken { get => _isRefreshingToken; set => SetProperty(ref _isRefreshingToken, value); }

        public bool IsRememberMeOnDeviceSelected
        {
            get => _isRememberMeOnDeviceSelected;
            set => SetProperty(ref _isRememberMeOnDeviceSelected, value);
        }

        public bool IsRememberMeOnDeviceAvailable
        {
            get => _isRememberMeOnDeviceAvailable;
            private set => SetProperty(ref _isRememberMeOnDeviceAvailable, value);
        }

        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            IsRememberMeOnDeviceSelected = _applicationPreferences.IsRememberMeOnDeviceSelected;

            // Because && binds tighter than ||, a silent refresh is tried either when remember-me
            // is on and an access token is stored, or when remember-me is off and the stored token
            // has not expired.
            if (!string.IsNullOrEmpty(_applicationPreferences.AccessToken) &&
                _applicationPreferences.IsRememberMeOnDeviceSelected ||
                !_applicationPreferences.IsRememberMeOnDeviceSelected &&
                !_applicationPreferences.IsAccessTokenExpired())
            {
                // A successful refresh has already navigated away, so the form setup below is
                // skipped.
                if (await RefreshTokenAndVendorsAsync())
                {
                    return;
                }
            }

            // The biometric option needs a NavigationToLoginModel in the parameters, remember-me
            // switched on and stored auth; only then is Email filled with the stored login.
            if (parameters.TryGetValue(ParamKey.Model.ToString(), out NavigationToLoginModel result)
                && _applicationPreferences.IsRememberMeOnDeviceSelected
                && _applicationPreferences.AuthIsExist())
            {
                Email = _applicationPreferences.Login;

                // Needs both the caller's flag and the fingerprint plugin reporting that
                // authentication is available.
                IsBioAuthVisible = result.IsBioAuthActive && await CrossFingerprint.Current.IsAvailableAsync(true);
            }

            if (IsBioAuthVisible)
            {
                // iOS tells Touch ID apart from Face ID, Android always shows the touch variant,
                // and any other platform sets neither flag.
                switch (Xamarin.Forms.Device.RuntimePlatform)
                {
                    case Xamarin.Forms.Device.iOS:
                        switch (await CrossFingerprint.Current.GetAuthenticationTypeAsync())
                        {
                            case AuthenticationType.None:
                                break;
                            case AuthenticationType.TouchId:
                                IsBioAuthTouchActive = true;

                                break;
                            case AuthenticationType.FaceId:
                                IsBioAuthFaceIdActive = true;

                                break;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }

                        break;
                    case Xamarin.Forms.Device.Android:
                        IsBioAuthTouchActive = true;

                        break;
                }

                await Task.Delay(300);

                // Reading BioAuthCommand builds a new DelegateCommand bound to OnBioAuth, so this
                // starts the biometric prompt without any user input.
                BioAuthCommand.Execute(null);
            }
        }

        private async Task<bool> RefreshTokenAndVendorsAsync()
        {
            // IsRefreshingToken is cleared only on the fall-through path below; after a successful
            // refresh it stays set while navigation goes ahead.
            IsRefreshingToken = true;

            try
            {
                var success = await _usersService.RefreshTokenAndGetVendorsAsync();

                if (success)
                {
                    await NavigationAfterLogin();

                    return true;
                }
            }
            catch (Exception e)
            {
                // Exceptions are logged and treated like a false result, so the caller falls back
                // to the login form.
                _logger.LogError(e,e.Message,nameof(RefreshTokenAndVendorsAsync));
            }

            IsRefreshingToken = false;

            return false;
        }

        private void OnInitializeReaderCommand()
        {
            _readerInitializer.Initialize();
        }

        private Task OnDontAccAsync()
        {
            return Browser.OpenAsync("https://www.company.example/request-a-quote/", BrowserLaunchMode.SystemPreferred);
        }

        private async void OnForggotPass()
        {
            var email = await _alertService.PromptAsync(
                _translationService.Translate(TranslationConstants.csInputYourEmail),
                enKeyboard.Email,
                accept: _translationService.Translate(TranslationConstants.csResetPassword),
                cancel: _translationService.Translate(TranslationConstants.csCancel));

            // A null prompt result is taken as a cancel and shows nothing. A non-null value that
            // fails IsValidEmail shows the email-not-correct alert.
            if (IsValidEmail(email))
            {
                Console.WriteLine(email);
            }
            else if(email != null)
            {
                _alertService.Show(_translationService.Translate(TranslationConstants.csEmailNotCorrect));
            }
        }

        /// <summary>
        /// Parses with MailAddress and accepts the input only when the parsed Address equals it
        /// exactly. Input that carries a display name therefore parses but is rejected, because
        /// Address holds only the bare address part. Null, empty or malformed input throws and
        /// yields false.
        /// </summary>
        private bool IsValidEmail(string mail)
        {
            try
            {
                var addr = new MailAddress(mail);

                return addr.Address == mail;
            }
            catch
            {
                return false;
            }
        }

        private async void OnBioAuth()
        {
            // IsBusy blocks a prompt while a login is running, and _bioAuthRun blocks overlapping
            // prompts. The finally block clears the flag on every exit, including the early return
            // below.
            if (IsBusy || _bioAuthRun)
            {
                return;
            }

            _bioAuthRun = true;

            try
            {
                var reason = new AuthenticationRequestConfiguration(_translationService.Translate(TranslationConstants.csAppName), _translationService.Translate(TranslationConstants.csFingerprintStart));
                var res = await CrossFingerprint.Current.AuthenticateAsync(reason);

                if (res.Authenticated)
                {
                    if (!await CheckAbility())
                    {
                        return;
                    }

                    // Replays the login and password saved by an earlier login made with
                    // remember-me on.
                    await LoginAsync(_applicationPreferences.Login, _applicationPreferences.Pass);
                }
            }
            finally
            {
                _bioAuthRun = false;
            }
        }

        private Task OnLoginAsync()
        {
            // The body runs through ExecuteTaskWithSemaphoreAndIgnoreOthers with
            // _loginSemaphoreSlim. Both error flags are cleared before each attempt so that old
            // messages disappear.
            return _loginSemaphoreSlim.ExecuteTaskWithSemaphoreAndIgnoreOthers(async () =>
                {
                    IsEmailNotValid = false;
                    IsErrorOccured = false;

                    if (!await CheckAbility())
                    {
                        return;
                    }

                    // Email is checked first; if it fails, short-circuiting skips the password
                    // check, so only one error is shown.
                    if (!ValidateEmail(Email, _translationService.Translate(TranslationConstants.csPleaseEnterEmail)) ||
                        !ValidateInputValue(Password, _translationService.Translate(TranslationConstants.csPleaseEnterPassword)))
                    {
                        return;
                    }

                    await LoginAsync(Email, Password);
                }
                , false);
        }

        /// <summary>
        /// Rejects null or anything shorter than length, which defaults to 3: "ab" fails and "abc"
        /// passes. A failure goes through ShowErrorMessage and so sets IsErrorOccured.
        /// </summary>
        private bool ValidateInputValue(string value, string message, int length = 3)
        {
            if (value == null || value.Length < length)
            {
                ShowErrorMessage(message);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Uses the same length rule as ValidateInputValue, then checks the format through
        /// IsValidEmail. Unlike ShowErrorMessage, a failure sets IsEmailNotValid and ErrorMessage
        /// but leaves IsErrorOccured false.
        /// </summary>
        private bool ValidateEmail(string value, string message, int length = 3)
        {
            if (value == null || value.Length < length)
            {
                IsEmailNotValid = true;
                ErrorMessage = message;

                return false;
            }

            if (!IsValidEmail(value))
            {
                IsEmailNotValid = true;
                ErrorMessage = _translationService.Translate(TranslationConstants.csEmailNotCorrect);

                return false;
            }

            return true;
        }

        private async Task LoginAsync(string login, string pass)
        {
            IsBusy = true;

            LoginModel response = null;
            try
            {
                // Assigning Password runs its setter. On the biometric path this puts the stored
                // password into the field and recomputes remember-me availability.
                Password = pass;

                response = await _usersService.LoginAsync(login, pass);
            }
            catch (Exception e)
            {
                // The exception message is passed to the translation service as a key before it is
                // shown; the finally block still clears IsBusy.
                ShowErrorMessage(_translationService.Translate(e.Message));

                return;
            }
            finally
            {
                // IsBusy is cleared before the response is checked, so NavigationAfterLogin starts
                // with IsBusy false unless OpenDashboardAsync sets it again.
                IsBusy = false;
            }

            // A response with no session id, or with no vendors, counts as an authentication
            // failure.
            if (response == null || string.IsNullOrEmpty(response.SessionId) || response.Vendors == null ||
                response.Vendors.Empty())
            {
                ShowErrorMessage(_translationService.Translate(TranslationConstants.csAuthError));

                return;
            }

            _logger.LogInformation(LoggingMessages.Information.csIdentifierSuccessfullyLogin, login);

            // The remember-me choice is saved on every successful login, but credentials are
            // written only when it is on; turning it off leaves any earlier stored values in
            // place.
            _applicationPreferences.IsRememberMeOnDeviceSelected = IsRememberMeOnDeviceSelected;

            if (IsRememberMeOnDeviceSelected)
            {
                _applicationPreferences.Login = login;
                _applicationPreferences.Pass = pass;
            }

            await NavigationAfterLogin();
        }

        /// <summary>
        /// Branches on the number of vendors in the user context. With none, it shows an error and
        /// stays on the page. With exactly one, it sets that vendor and opens the road-mode popup
        /// if the vendor supports roadshows, and otherwise opens the dashboard. With more than one,
        /// it opens vendor selection.
        /// </summary>
        private async Task NavigationAfterLogin()
        {
            if (_userContext.Vendors == null || !_userContext.Vendors.Any())
            {
                ShowErrorMessage(_translationService.Translate(TranslationConstants.csNoAssignedVendors));
            }
            else if (_userContext.Vendors.Count() == 1)
            {
                var firstVendor = _userContext.Vendors.FirstOrDefault();

                if (firstVendor != null && firstVendor.RoadshowSupport)
                {
                    await _userContext.SetVendorAsync(firstVendor);
                    
                    await _navigationService.ShowRoadModeSelectorControlPopup();
                }
                else
                {
                    await OpenDashboardAsync();
                }
            }
            else
            {
                await _navigationService.ToSelectVendor();
            }
        }

        private async void LocationSelectModeExecute(string mode)
        {
            // An empty mode only shows an alert. If Enum.TryParse fails, selectMode holds the
            // enum's default value and the switch decides from that. Vendor products are synced
            // before either navigation, and any mode other than RoadShow or Store throws.
            if (string.IsNullOrEmpty(mode))
            {
                _alertService.Show(_translationService.Translate(TranslationConstants.csSelectValue));

                return;
            }

            Enum.TryParse(mode, out LocationSelectMode selectMode);

            await _vendorProductSynchronizer.SyncAsync(false);

            switch (selectMode)
            {
                case LocationSelectMode.RoadShow:
                    await OpenRoadShowSearch();
                    break;
                case LocationSelectMode.Store:
                    await OpenDashboardAsync();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private Task OpenRoadShowSearch()
        {
            return _navigationService.ToRoadShowSearchPage();
        }

        /// <summary>
        /// Makes the first vendor in the user context the current one before opening the dashboard;
        /// with no vendors it navigates without setting one.
        /// </summary>
        private async Task OpenDashboardAsync()
        {
            IsBusy = true;

            var vendor = _userContext.Vendors.FirstOrDefault();

            if (vendor != null)
            {
                await _userContext.SetVendorAsync(vendor);
            }

            await _navigationService.ToDashboardAsync();
            
            IsBusy = false;
        }

        private void OnChangePasswordVisibilityCommand()
        {
            IsHidePassword = !IsHidePassword;
        }

        private void ShowErrorMessage(string message)
        {
            IsErrorOccured = true;
            ErrorMessage = message;
        }

        /// <summary>
        /// While busy it returns false and shows no message; otherwise the result comes from
        /// CheckNetState, which receives showMess.
        /// </summary>
        private Task<bool> CheckAbility(bool showMess = true)
        {
            return IsBusy 
                ? Task.FromResult(false) 
                : CheckNetState(showMess);
        }

        /// <summary>
        /// Only flips the flag; LoginAsync saves the choice after a successful login.
        /// </summary>
        private Task SelectRememberMeOnDeviceCommandAsync()
        {
            IsRememberMeOnDeviceSelected = !IsRememberMeOnDeviceSelected;
            
            return Task.CompletedTask;
        }
    }
}
