// Stand-in for Plugin.Fingerprint (not served here): a fingerprint sensor that is available and accepts the finger.
using System.Threading;
using System.Threading.Tasks;
using Plugin.Fingerprint.Abstractions;

namespace Plugin.Fingerprint.Abstractions
{
    public enum AuthenticationType { None, TouchId, FaceId }
    public enum FingerprintAuthenticationResultStatus { Succeeded = 1 }

    public class AuthenticationRequestConfiguration
    {
        public AuthenticationRequestConfiguration(string title, string reason) { }
    }

    public class FingerprintAuthenticationResult
    {
        public bool Authenticated => Status == FingerprintAuthenticationResultStatus.Succeeded;
        public FingerprintAuthenticationResultStatus Status { get; set; }
    }

    public interface IFingerprint
    {
        Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication);
        Task<AuthenticationType> GetAuthenticationTypeAsync();
        Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration authRequestConfig, CancellationToken cancellationToken = default);
    }
}

namespace Plugin.Fingerprint
{
    public static class CrossFingerprint
    {
        public static IFingerprint Current { get; } = new AcceptingFingerprint();

        sealed class AcceptingFingerprint : IFingerprint
        {
            public Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication) => Task.FromResult(true);
            /// <summary>
            /// Always TouchId, whatever the device; the plugin reports the device's own kind.
            /// </summary>
            public Task<AuthenticationType> GetAuthenticationTypeAsync() => Task.FromResult(AuthenticationType.TouchId);
            /// <summary>
            /// Shows no prompt and ignores the config and token; the plugin asks the user.
            /// </summary>
            public Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration authRequestConfig, CancellationToken cancellationToken = default)
                => Task.FromResult(new FingerprintAuthenticationResult { Status = FingerprintAuthenticationResultStatus.Succeeded });
        }
    }
}
