/*
 * Declares the app's stored settings: session and launch ids, credentials and tokens with an
 * expiry time, reader details, feature flags, numeric reader and sync values, last sync dates per
 * vendor and per location, and ignored notification keys.
 */
using JaltaLio.Mobile.Application.Core.Models.Reader;
using System;
using System.Collections.Generic;

namespace JaltaLio.Mobile.Application.Contracts.Services
{
    /// <summary>
    /// App Settings
    /// </summary>
    public interface IApplicationPreferences
    {
        void Exit();

        bool AuthIsExist();

        string SessionId { get; set; }

        string LaunchSessionId { get; set; }

        string Login { get; set; }

        string Pass { get; set; }

        string AccessToken { get; set; }

        string RefreshToken { get; set; }

        string TokenType { get; set; }

        /// <summary>
        /// A DateTime, so it holds a point in time rather than a duration in seconds.
        /// </summary>
        DateTime AccessTokenExpiredIn { get; set; }

        string LastConnectedReaderId { get; set; }

        string ReaderFirmwareVersion { get; set; }

        bool OnlyPrintProduct { get; set; }

        bool StopSync { get; set; }

        bool EnableTelemetry { get; set; }

        bool ShowUnknownPrefixTags { get; set; }

        bool ShowArchiveTagsMenu { get; set; }

        bool AllowCreatingTransferOrders { get; set; }

        bool ShowReceivingStatusesInShip { get; set; }

        bool UseCustomScanSettings { get; set; }

        bool IgnoreFilterValueBits { get; set; }

        bool IsShowProductItemTemplateOptions { get; set; }

        bool IsProductCardTitleOfOneLine { get; set; }

        bool IsBuzzerEnabled { get; set; }

        bool IsVibrateEnabled { get; set; }

        bool IsRememberMeOnDeviceSelected { get; set; }

        int SyncValue { get; set; }

        int SessionMode { get; set; }

        int OutputPower { get; set; }

        /// <summary>
        /// Has a setter, so the whole int-to-int dictionary is replaced at once rather than changed
        /// entry by entry.
        /// </summary>
        Dictionary<int, int> LastSelectedLocationIds { get; set; }

        /// <summary>
        /// Read-only as a property; changes go through UpdateReaderInfoProperties.
        /// </summary>
        IList<ReaderInfoProperties> ReaderInfoProperties { get; }

        void UpdateReaderInfoProperties(ReaderInfoProperties readerInfoProperties);

        /// <summary>
        /// Product sync dates are keyed by vendor alone.
        /// </summary>
        DateTime GetProductsLastSyncDateByVendor(int vendorId);

        void SetProductsLastSyncDateByVendor(int vendorId, DateTime syncStartDate);

        /// <summary>
        /// Inventory sync dates are keyed by vendor and location together, so each pair has its own
        /// date.
        /// </summary>
        DateTime GetInventoryLastSyncDate(int vendorId, int locationId);

        void SetInventoryLastSyncDate(int vendorId, int locationId, DateTime syncStartDate);

        /// <summary>
        /// Has no setter; keys are added one at a time with AddIgnoredNotificationKey.
        /// </summary>
        IList<string> IgnoredNotificationsList { get; }

        void AddIgnoredNotificationKey(string notificationKey);

        bool IsAccessTokenExpired();
    }
}
