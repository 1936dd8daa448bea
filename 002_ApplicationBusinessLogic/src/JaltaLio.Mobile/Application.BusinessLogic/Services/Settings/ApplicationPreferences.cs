/*
 * Stores the app's settings, sign-in state and sync bookkeeping as key/value preferences through
 * IEssentialsService, and keeps no values of its own. Every getter reads the store and every
 * setter writes to it. Scalar values fall back to a fixed default when unset. Collections are
 * stored as JSON strings and deserialized into a fresh object on each read, so the Set, Add and
 * Update methods load, change and then assign back. The password goes to secure storage, with a
 * fallback to a plain preference. Exit clears the session and token entries, and also clears the
 * credentials unless remember-me is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Core.Models.Reader;

namespace JaltaLio.Mobile.Application.BusinessLogic.Services.Settings
{
    internal class ApplicationPreferences : IApplicationPreferences
    {
        /// <summary>
        /// The only dependency, and the sole route to storage; every property and method reads and
        /// writes through it.
        /// </summary>
        private readonly IEssentialsService _essentialsService;

        public ApplicationPreferences(IEssentialsService essentialsService)
        {
            _essentialsService = essentialsService;
        }

        /// <summary>
        /// Most keys come from nameof, so renaming a property changes its storage key and values
        /// saved under the old name are no longer read.
        /// </summary>
        public string SessionId
        {
            get => _essentialsService.PreferencesGet(nameof(SessionId), string.Empty);
            set => _essentialsService.PreferencesSet(nameof(SessionId), value);
        }

        public string LaunchSessionId
        {
            get => _essentialsService.PreferencesGet(nameof(LaunchSessionId), string.Empty);
            set => _essentialsService.PreferencesSet(nameof(LaunchSessionId), value);
        }

        public string AccessToken
        {
            get => _essentialsService.PreferencesGet(nameof(AccessToken), string.Empty);
            set => _essentialsService.PreferencesSet(nameof(AccessToken), value);
        }

        public string RefreshToken
        {
            get => _essentialsService.PreferencesGet(nameof(RefreshToken), string.Empty);
            set => _essentialsService.PreferencesSet(nameof(RefreshToken), value);
        }

        public string TokenType
        {
            get => _essentialsService.PreferencesGet(nameof(TokenType), string.Empty);
            set => _essentialsService.PreferencesSet(nameof(TokenType), value);
        }

        /// <summary>
        /// Defaults to DateTime.MinValue when unset, which IsAccessTokenExpired treats as expired.
        /// </summary>
        public DateTime AccessTokenExpiredIn
        {
            get => _essentialsService.PreferencesGet(nameof(AccessTokenExpiredIn), DateTime.MinValue);
            set => _essentialsService.PreferencesSet(nameof(AccessTokenExpiredIn), value);
        }

        public string Login
        {
            get => _essentialsService.PreferencesGet(nameof(Login), string.Empty);
            set => _essentialsService.PreferencesSet(nameof(Login), value);
        }

        /// <summary>
        /// Secure storage is read first; the plain preference is used only when secure storage
        /// returns null.
        /// </summary>
        public string Pass
        {
            get => _essentialsService.SecureStorageGet(nameof(Pass)) ?? _essentialsService.PreferencesGet(nameof(Pass), string.Empty);
            set
            {
                // The setter writes the value to secure storage and then writes null over the
                // plain preference entry under the same key.
                _essentialsService.SecureStorageSet(nameof(Pass), value);
                _essentialsService.PreferencesSet(nameof(Pass), null);
            }
        }

        /// <summary>
        /// Unlike most flags here, this one defaults to true when nothing is stored.
        /// </summary>
        public bool OnlyPrintProduct
        {
            get => _essentialsService.PreferencesGet(nameof(OnlyPrintProduct), true);
            set => _essentialsService.PreferencesSet(nameof(OnlyPrintProduct), value);
        }

        public bool StopSync
        {
            get=> _essentialsService.PreferencesGet(nameof(StopSync), false);
            set => _essentialsService.PreferencesSet(nameof(StopSync), value);
        }

        /// <summary>
        /// The getter returns a new empty dictionary when the key is missing or empty. Each read
        /// deserializes a separate copy, so changes made to it are kept only if the dictionary is
        /// assigned back through the setter.
        /// </summary>
        private Dictionary<int, DateTime> ProductsLastSyncDateByVendor
        {
            get
            {
                var strValue = _essentialsService.PreferencesGet("ProductsLastSyncDateByVendor", string.Empty);
                if (string.IsNullOrEmpty(strValue))
                { 
                    return new Dictionary<int, DateTime>();
                }

                return JsonConvert.DeserializeObject<Dictionary<int, DateTime>>(strValue);
            }

            set
            {
                var serializedDictionary = JsonConvert.SerializeObject(value);
                _essentialsService.PreferencesSet("ProductsLastSyncDateByVendor", serializedDictionary);
            }
        }

        /// <summary>
        /// JSON object keys must be strings, so the setter turns each (vendorId, locationId) tuple
        /// into text and the getter parses that text back into the tuple.
        /// </summary>
        private Dictionary<(int vendorId, int locationId), DateTime> InventoryLastSyncDate
        {
            get
            {
                var strValue = _essentialsService.PreferencesGet("InventoryLastSyncDate", string.Empty);
                if (string.IsNullOrEmpty(strValue))
                {
                    return new Dictionary<(int vendorId, int locationId), DateTime>();
                }

                return JsonConvert
                     .DeserializeObject<Dictionary<string, DateTime>>(strValue)
                     .ToDictionary(
                             (kvp) => {
                                 var key = kvp.Key;
                                 // For example, "(12, 3)" is trimmed of its parentheses to "12,
                                 // 3", split on the comma into "12" and " 3", and each part is
                                 // trimmed and parsed, giving (12, 3). A key that is not in this
                                 // form makes int.Parse throw.
                                 var ints = key.Trim(new[] { '(', ')' }).Split(',').Select(i => int.Parse(i.Trim())).ToArray();
                                 return (vendorId: ints[0], locationId: ints[1]);
                             },
                             (kvp) => kvp.Value
                         );
            }

            set
            {

                // The key format here, "(vendorId, locationId)", must stay in step with the
                // parsing in the getter.
                IDictionary<string, DateTime> strDictionary = value.ToDictionary(
                    (kvp) => $"({kvp.Key.vendorId}, {kvp.Key.locationId})",
                    (kvp) => kvp.Value
                    );

                // Indented formatting adds whitespace only; the getter parses the result the same
                // way either way.
                var serializedDictionary = JsonConvert.SerializeObject(strDictionary, Formatting.Indented);
                _essentialsService.PreferencesSet("InventoryLastSyncDate", serializedDictionary);
            }
        }


        public int SyncValue 
        {
            get => _essentialsService.PreferencesGet(nameof(SyncValue), 0);
            set => _essentialsService.PreferencesSet(nameof(SyncValue), value);
        }

        public int SessionMode
        {
            get => _essentialsService.PreferencesGet(nameof(SessionMode), 0);
            set => _essentialsService.PreferencesSet(nameof(SessionMode), value);
        }

        /// <summary>
        /// Defaults to 29 when nothing is stored.
        /// </summary>
        public int OutputPower
        {
            get => _essentialsService.PreferencesGet(nameof(OutputPower), 29);
            set => _essentialsService.PreferencesSet(nameof(OutputPower), value);
        }

        public string ReaderFirmwareVersion
        {
            get => _essentialsService.PreferencesGet(nameof(ReaderFirmwareVersion), string.Empty);
            set => _essentialsService.PreferencesSet(nameof(ReaderFirmwareVersion), value); 
        }

        /// <summary>
        /// Returns DateTime.MinValue for a vendor with no recorded date. Each use of the private
        /// property deserializes the stored JSON again, so a hit reads the store twice.
        /// </summary>
        public DateTime GetProductsLastSyncDateByVendor(int vendorId)
        {
            if (!ProductsLastSyncDateByVendor.ContainsKey(vendorId))
            {
                return DateTime.MinValue;
            }

            return ProductsLastSyncDateByVendor[vendorId];
        }

        public void SetProductsLastSyncDateByVendor(int vendorId, DateTime syncStartDate)
        {
            // One copy is loaded, then modified, then written back in full. An existing entry is
            // overwritten, so the last call for a vendor wins.
            var lastDate = ProductsLastSyncDateByVendor;
            if (!lastDate.ContainsKey(vendorId))
            {
                lastDate.Add(vendorId, syncStartDate);
            }
            else
            {
                lastDate[vendorId] = syncStartDate;
            }

            // This assignment is what persists the change; without it the update stays in a
            // discarded copy.
            ProductsLastSyncDateByVendor = lastDate;
        }

        /// <summary>
        /// The key is the same (vendorId, locationId) tuple the private property parses. A missing
        /// pair yields DateTime.MinValue.
        /// </summary>
        public DateTime GetInventoryLastSyncDate(int vendorId, int locationId)
        {
            var key = (vendorId, locationId);
            if (!InventoryLastSyncDate.ContainsKey(key))
            {
                return DateTime.MinValue;
            }

            return InventoryLastSyncDate[key];
        }

        /// <summary>
        /// This follows the same load-modify-store pattern as SetProductsLastSyncDateByVendor,
        /// keyed by the vendor/location pair, and ends by assigning the whole dictionary back.
        /// </summary>
        public void SetInventoryLastSyncDate(int vendorId, int locationId, DateTime syncStartDate)
        {
            var lastDate = InventoryLastSyncDate;
            var key = (vendorId, locationId);
            if (!lastDate.ContainsKey(key))
            {
                lastDate.Add(key, syncStartDate);
            }
            else
            {
                lastDate[key] = syncStartDate;
            }

            InventoryLastSyncDate = lastDate;
        }

        /// <summary>
        /// Clears SessionId, both tokens and the token expiry. Login and Pass are blanked only when
        /// remember-me is off. Setting Pass to empty writes an empty string to secure storage.
        /// </summary>
        public void Exit()
        {
            SessionId = string.Empty;
            if(!IsRememberMeOnDeviceSelected)
            {
                Pass = string.Empty;
                Login = string.Empty;
            }
            AccessToken = string.Empty;
            RefreshToken = string.Empty;
            AccessTokenExpiredIn = DateTime.MinValue;
            // This stores an empty JSON object rather than nothing, so LastSelectedLocationIds
            // afterwards returns an empty dictionary, not null.
            LastSelectedLocationIds = new Dictionary<int, int>();
        }

        /// <summary>
        /// True only when both Login and Pass are non-empty. Pass is resolved through secure
        /// storage first.
        /// </summary>
        public bool AuthIsExist()
        {
            return !string.IsNullOrEmpty(Login) && !string.IsNullOrEmpty(Pass);
        }

        public bool EnableTelemetry
        {
            get => _essentialsService.PreferencesGet(nameof(EnableTelemetry), false);
            set => _essentialsService.PreferencesSet(nameof(EnableTelemetry), value);
        }

        public bool ShowUnknownPrefixTags
        {
            get => _essentialsService.PreferencesGet(nameof(ShowUnknownPrefixTags), false);
            set => _essentialsService.PreferencesSet(nameof(ShowUnknownPrefixTags), value);
        }

        public bool ShowArchiveTagsMenu
        {
            get => _essentialsService.PreferencesGet(nameof(ShowArchiveTagsMenu), false);
            set => _essentialsService.PreferencesSet(nameof(ShowArchiveTagsMenu), value);
        }


        public bool AllowCreatingTransferOrders
        {
            get => _essentialsService.PreferencesGet(nameof(AllowCreatingTransferOrders), false);
            set => _essentialsService.PreferencesSet(nameof(AllowCreatingTransferOrders), value);
        }

        public bool ShowReceivingStatusesInShip
        {
            get => _essentialsService.PreferencesGet(nameof(ShowReceivingStatusesInShip), false);
            set => _essentialsService.PreferencesSet(nameof(ShowReceivingStatusesInShip), value);
        }

        public bool UseCustomScanSettings
        {
            get => _essentialsService.PreferencesGet(nameof(UseCustomScanSettings), false);
            set => _essentialsService.PreferencesSet(nameof(UseCustomScanSettings), value);
        }

        public bool IgnoreFilterValueBits
        {
            get => _essentialsService.PreferencesGet(nameof(IgnoreFilterValueBits), false);
            set => _essentialsService.PreferencesSet(nameof(IgnoreFilterValueBits), value);
        }

        public bool IsShowProductItemTemplateOptions
        {
            get => _essentialsService.PreferencesGet(nameof(IsShowProductItemTemplateOptions), false);
            set => _essentialsService.PreferencesSet(nameof(IsShowProductItemTemplateOptions), value);
        }

        public bool IsProductCardTitleOfOneLine
        {
            get => _essentialsService.PreferencesGet(nameof(IsProductCardTitleOfOneLine), true);
            set => _essentialsService.PreferencesSet(nameof(IsProductCardTitleOfOneLine), value);
        }

        /// <summary>
        /// The getter returns a new list when nothing is stored. The setter is private, so changes
        /// go through AddIgnoredNotificationKey.
        /// </summary>
        public IList<string> IgnoredNotificationsList
        {
            get
            {
                var strArr = _essentialsService.PreferencesGet(nameof(IgnoredNotificationsList), string.Empty);
                return string.IsNullOrEmpty(strArr) ? new List<string>() : JsonConvert.DeserializeObject<IList<string>>(strArr);
            }
            private set
            {
                var serializedArray = JsonConvert.SerializeObject(value);
                _essentialsService.PreferencesSet(nameof(IgnoredNotificationsList), serializedArray);
            }
        }

        /// <summary>
        /// A key already in the list is ignored, so the stored list keeps no duplicates added here.
        /// ToList makes a copy, the key is appended, and the list is written back.
        /// </summary>
        public void AddIgnoredNotificationKey(string key)
        {
            if (IgnoredNotificationsList.Contains(key))
            {
                return;
            }

            var notifications = IgnoredNotificationsList.ToList();
            notifications.Add(key);

            IgnoredNotificationsList = notifications;
        }

        /// <summary>
        /// Stored as a JSON array; an unset key yields an empty list. The setter is private, so
        /// updates go through UpdateReaderInfoProperties.
        /// </summary>
        public IList<ReaderInfoProperties> ReaderInfoProperties 
        {
            get
            {
                var strArr = _essentialsService.PreferencesGet(nameof(ReaderInfoProperties), string.Empty);
                return string.IsNullOrEmpty(strArr) 
                    ? new List<JaltaLio.Mobile.Application.Core.Models.Reader.ReaderInfoProperties>() 
                    : JsonConvert.DeserializeObject<IList<JaltaLio.Mobile.Application.Core.Models.Reader.ReaderInfoProperties>>(strArr);
            }
            private set
            {
                var serializedArray = JsonConvert.SerializeObject(value);
                _essentialsService.PreferencesSet(nameof(ReaderInfoProperties), serializedArray);
            }
        }

        /// <summary>
        /// Works as a replace-or-append keyed by Id. The first stored entry with a matching Id is
        /// removed, the model passed in is stamped with the current UTC time, and that model is
        /// appended at the end. The caller's object is changed as well.
        /// </summary>
        public void UpdateReaderInfoProperties(ReaderInfoProperties readerInfoPropertiesModel)
        {
            var readerInfoProperties = ReaderInfoProperties;

            var readerToUpdate = readerInfoProperties.FirstOrDefault(x => x.Id == readerInfoPropertiesModel.Id);
            
            if (readerToUpdate!=null)
            {
                readerInfoProperties.Remove(readerToUpdate);
            }
            
            readerInfoPropertiesModel.LastUsedDateTime = DateTime.UtcNow;
            readerInfoProperties.Add(readerInfoPropertiesModel);

            ReaderInfoProperties = readerInfoProperties;
        }

        /// <summary>
        /// Reports expiry one minute early. For example, with an expiry of 10:00:30 and a current
        /// time of 09:59:45, now plus one minute is 10:00:45, which is at or past the expiry, so
        /// the method returns true. An unset expiry (MinValue) always counts as expired.
        /// </summary>
        public bool IsAccessTokenExpired()
        {
            return AccessTokenExpiredIn <= DateTime.UtcNow.AddMinutes(1);
        }

        /// <summary>
        /// Unlike the other collection getters, this one returns null when nothing is stored, so
        /// callers must handle null as well as an empty dictionary.
        /// </summary>
        public Dictionary<int, int> LastSelectedLocationIds
        {
            get
            {
                var lastSelectedLocations = _essentialsService.PreferencesGet(nameof(LastSelectedLocationIds), string.Empty);
                return string.IsNullOrEmpty(lastSelectedLocations)
                    ? null
                    : JsonConvert.DeserializeObject<Dictionary<int, int>>(lastSelectedLocations);
            }

            set
            {
                var serializedArray = JsonConvert.SerializeObject(value);
                _essentialsService.PreferencesSet(nameof(LastSelectedLocationIds), serializedArray);
            }
        }

        /// <summary>
        /// The storage key differs from the property name, so renaming this constant's value would
        /// stop reading previously saved reader ids.
        /// </summary>
        private const string ReaderConnectedId = "ReaderConnectedId";
        public string LastConnectedReaderId
        {
            get => _essentialsService.PreferencesGet(ReaderConnectedId, string.Empty);
            set => _essentialsService.PreferencesSet(ReaderConnectedId, value);
        }

        /// <summary>
        /// The buzzer and vibration flags both default to true when unset.
        /// </summary>
        public bool IsBuzzerEnabled
        {
            get => _essentialsService.PreferencesGet(nameof(IsBuzzerEnabled), true);
            set => _essentialsService.PreferencesSet(nameof(IsBuzzerEnabled), value);
        }

        public bool IsVibrateEnabled
        {
            get => _essentialsService.PreferencesGet(nameof(IsVibrateEnabled), true);
            set => _essentialsService.PreferencesSet(nameof(IsVibrateEnabled), value);
        }

        /// <summary>
        /// Read by Exit to decide whether the stored login and password survive sign-out. Defaults
        /// to false.
        /// </summary>
        public bool IsRememberMeOnDeviceSelected
        {
            get => _essentialsService.PreferencesGet(nameof(IsRememberMeOnDeviceSelected), false);
            set => _essentialsService.PreferencesSet(nameof(IsRememberMeOnDeviceSelected), value);
        }
    }
}
