/*
 * Manages scan sessions kept in local stores opened with the current vendor id, and uploads
 * finished sessions to the inventory API. Add and archive sessions get a UTC start time and the
 * user's vendor and location, are saved, and are then made the active session; archive sessions
 * are flagged as one-time. Saved sessions are listed for the current vendor and location with tag
 * counts from the counters store. They can be resumed, postponed with a user comment, deleted
 * together with their tags, or uploaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JaltaLio.Common.Scan;
using JaltaLio.Constant.Enums;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Contracts.Services.Logging;
using JaltaLio.Mobile.Application.Core;
using JaltaLio.Mobile.Application.Core.Constants;
using JaltaLio.Mobile.Application.Core.Enums;
using JaltaLio.Mobile.Application.Core.Models.Session;
using JaltaLio.Mobile.Infrastructure.API.Client.Inventory;
using JaltaLio.Mobile.LocalDb.Core.Ds;
using JaltaLio.Mobile.LocalDb.Core.Domain;


namespace JaltaLio.Mobile.Application.BusinessLogic.Services.Scan
{
    internal class ScanSessionsManagingService : IScanSessionsManagingService
    {
        #region Fields

        private readonly IActiveScanSessionService _activeScanSessionService;
        private readonly IUserContext _userContext;
        private readonly IInventoryApiService _inventoryApiService;
        private readonly IAlertService _alertService;
        private readonly ITranslationService _translationService;
        private readonly ILogService _logService;

        /// <summary>
        /// These three data services are built with the vendor id read at construction time.
        /// </summary>
        private readonly SessionDataService _sessionDataService;
        private readonly ScanTagsDataService _scanTagsDataService;
        private readonly ScanTagsCountersDataService _scanTagsCountersDataService;

        #endregion

        #region Constructor

        public ScanSessionsManagingService(
            IActiveScanSessionService activeScanSessionService,
            IUserContext userContext,
            IInventoryApiService inventoryApiService,
            IAlertService alertService,
            ITranslationService translationService,
            ILogService logService)
        {
            _activeScanSessionService = activeScanSessionService;
            _userContext = userContext;
            _inventoryApiService = inventoryApiService;
            _alertService = alertService;
            _translationService = translationService;
            _logService = logService;

            _sessionDataService = new SessionDataService(_userContext.Vendor.Id);
            _scanTagsDataService = new ScanTagsDataService(_userContext.Vendor.Id, _logService);
            _scanTagsCountersDataService = new ScanTagsCountersDataService(_userContext.Vendor.Id, _logService);

            // The initialisation tasks are started here but not awaited, so construction does not
            // wait for the local stores.
            _scanTagsCountersDataService.Init().SafeFireAndForget();
            _sessionDataService.Init().SafeFireAndForget();
            _scanTagsDataService.Init().SafeFireAndForget();
        }

        #endregion

        #region Interface implementation

        public async Task<bool> UploadAddScanSessionAsync(SessionModel session, IList<string> tagEpcs)
        {
            // Returns false before any local update or upload when the user has no vendor or
            // location.
            if (_userContext.IsVendorOrLocationEmpty())
            {
                return false;
            }

            // The scan type is sent as the enum name text, for example "Add".
            return await UploadScanSessionPrivateAsync(session, tagEpcs, ScanTypes.Add.ToString());
        }

        public async Task<bool> UploadArchiveScanSessionAsync(SessionModel session, IList<string> tagEpcs)
        {
            if (_userContext.IsVendorOrLocationEmpty())
            {
                return false;
            }

            return await UploadScanSessionPrivateAsync(session, tagEpcs, ScanTypes.Archive.ToString());
        }

        public async Task CreateAndInitNewAddSession()
        {
            if (_userContext.IsVendorOrLocationEmpty())
            {
                return;
            }

            // Only StartTime is stamped, in UTC; PostponeAsync or an update supplies EndTime
            // later.
            var entity = new ScannedSessionEntity
            {
                StartTime = DateTime.UtcNow,
                VendorId = _userContext.Vendor.Id,
                LocationId = _userContext.Location.Id,
                LocationType = _userContext.Location.Type
            };
            await _sessionDataService.CreateAsync(entity);
            await _activeScanSessionService.SetActiveSession(ToModel(entity));
        }

        public async Task CreateAndInitNewArchiveSession()
        {
            if (_userContext.IsVendorOrLocationEmpty())
            {
                return;
            }

            // Same as an add session except that OneTimeSession is true.
            var entity = new ScannedSessionEntity
            {
                StartTime = DateTime.UtcNow,
                VendorId = _userContext.Vendor.Id,
                LocationId = _userContext.Location.Id,
                LocationType = _userContext.Location.Type,
                OneTimeSession = true
            };
            await _sessionDataService.CreateAsync(entity);
            await _activeScanSessionService.SetActiveSession(ToModel(entity));
        }

        public Task UpdateSessionAsync(SessionModel session)
        {
            return _sessionDataService.UpdateAsync(ToEntity(session));
        }

        public async Task<bool> ResumeAutoSessionIfExists(Func<DateTime, Task<bool>> isResumeAllowed)
        {
            // No auto session gives false. An auto session with zero counted tags is deleted and
            // gives false. Otherwise the callback decides from the local start time: allowed
            // resumes it and returns true, refused deletes it with its tags and returns false.
            var autoSessionEntity = await _sessionDataService.GetAutoSessionAsync();
            if (autoSessionEntity == null)
            {
                return false;
            }

            var autoSessionTagsCount = await _scanTagsCountersDataService.GetTotalTagsCountForSession(autoSessionEntity.Id);
            if (autoSessionTagsCount == 0)
            {
                // Uses the data service directly because there are no counted tags to clear,
                // unlike the DeleteAsync call below.
                await _sessionDataService.DeleteAsync(autoSessionEntity.Id);
                return false;
            }

            if (await isResumeAllowed(autoSessionEntity.StartTime.ToLocalTime()))
            {
                await _activeScanSessionService.SetActiveSession(ToModel(autoSessionEntity));
                return true;
            }

            await DeleteAsync(autoSessionEntity.Id);
            return false;
        }

        public async Task PostponeAsync(int sessionId, bool continueWithNewSession = false)
        {
            // Requires an existing sessionId, since the entity is used without a null check.
            var sessionEntity = await _sessionDataService.GetById(sessionId);
            // The prompt's result replaces the stored comment, and the current comment is offered
            // as the starting text.
            String sessionComment = await AskSessionCommentAsync(sessionEntity.Comment);
            sessionEntity.Comment = sessionComment;
            // Postponing stamps EndTime in UTC and saves, leaving the session in the store so it
            // can be resumed later.
            sessionEntity.EndTime = DateTime.UtcNow;
            await _sessionDataService.UpdateAsync(sessionEntity);

            if (continueWithNewSession)
            {
                await CreateAndInitNewAddSession();
            }
        }

        public async Task ClearSessionTags(int sessionId)
        {
            // The number of deleted tag rows is only traced.
            var tagsDeleted = await _scanTagsDataService.DeleteTagsForSession(sessionId);
            _logService.LogTrace(LoggingMessages.Trace.csSessionTagCountHasBeenDeleted, tagsDeleted);
        }

        public async Task DeleteAsync(int sessionId)
        {
            // Tags are cleared only when a session row was actually removed. Zero removed rows
            // logs a warning and leaves the tags untouched, and a negative count does neither.
            var deletedCount = await _sessionDataService.DeleteAsync(sessionId);
            if (deletedCount > 0)
            {
                _logService.LogTrace(LoggingMessages.Trace.csWholeSessionHasBeenDeleted);
                await ClearSessionTags(sessionId);
                return;
            }
            if (deletedCount == 0)
            {
                _logService.LogWarning(String.Format(LoggingMessages.Warning.csErrorDuringAttemptToDeleteSessionWithId, sessionId), nameof(DeleteAsync));
            }
        }

        public async Task ResumeSessionById(int sessionId)
        {
            // Unknown ids are ignored and the active session is left as it was.
            var sessionById = await _sessionDataService.GetById(sessionId);
            if (sessionById != null)
            {
                await _activeScanSessionService.SetActiveSession(ToModel(sessionById));
            }
        }

        public async Task<IList<SessionModel>> GetSavedSessionsAsync()
        {
            if (_userContext.IsVendorOrLocationEmpty())
            {
                return new List<SessionModel>();
            }

            var allSessions = await _sessionDataService.GetAllAsync();
            // Filters in memory by vendor, location id and location type, compared without case,
            // so "Store" matches "store".
            var currentLocationSessions = allSessions.Where(s =>
                s.VendorId == _userContext.Vendor.Id &&
                s.LocationId == _userContext.Location.Id &&
                s.LocationType.ToLower() == _userContext.Location.Type.ToLower());
            // ToModel copies TagsCount from the entity, so each matching entity gets its count
            // from the counters store first, with one query per session.
            foreach (var session in currentLocationSessions)
            {
                var tagsCount = await _scanTagsCountersDataService.GetTotalTagsCountForSession(session.Id);
                session.TagsCount = tagsCount;
            }

            return currentLocationSessions.Select(ToModel).ToList();
        }
        
        public async Task<SessionModel?> GetSessionById(int sessionId)
        {
            var sessionById = await _sessionDataService.GetById(sessionId);
            return sessionById != null ? ToModel(sessionById) : null;
        }
        
        /// <summary>
        /// Shows a text prompt with translated description, title and skip label, prefilled with
        /// currentComment; the remaining arguments are passed as null and 100.
        /// </summary>
        public Task<string> AskSessionCommentAsync(string currentComment)
        {
            return _alertService.PromptAsync(
                _translationService.Translate(TranslationConstants.csSessionCommentDescription),
                enKeyboard.Text,
                _translationService.Translate(TranslationConstants.csSessionCommentTitle),
                currentComment,
                null,
                _translationService.Translate(TranslationConstants.csSkip),
                100);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// The local update runs before and outside the try, so the session is saved even when the
        /// upload fails, and a failing local update propagates instead of returning false.
        /// </summary>
        private async Task<bool> UploadScanSessionPrivateAsync(SessionModel session, IList<string> tagEpcs, string scanType)
        {
            //1. update session (endTime)
            await UpdateSessionAsync(session);
            
            // Every call builds a new random ScanSessionId, so uploading the same session twice
            // sends two different ids.
            try
            {
                //2. do request
                var request = new UploadScanSessionRequest
                {
                    ScanSessionId = Guid.NewGuid(),
                    Type = scanType,
                    VendorId = _userContext.Vendor.Id,
                    LocationId = _userContext.Location.Id,
                    LocationType = _userContext.Location.Type,
                    Comment = session.Comment,
                    StartTimeUtc = session.StartTime.ToUniversalTime(),
                    EndTimeUtc = session.EndTime.ToUniversalTime(),
                    Tags = tagEpcs
                };

                await _inventoryApiService.UploadScanSession(request);
                return true;
            }
            catch (Exception e)
            {
                // Any upload failure is logged and reported as false instead of being thrown.
                _logService.LogError(e, LoggingMessages.Error.csErrorDuringUploadSavedScanSession, nameof(UploadScanSessionPrivateAsync));
                return false;
            }
        }

        /// <summary>
        /// Copies every field between the stored entity and the app model; a field added to one
        /// type must be added to both ToModel and ToEntity.
        /// </summary>
        private SessionModel ToModel(ScannedSessionEntity entity)
        {
            return new SessionModel
            {
                Id = entity.Id,
                Comment = entity.Comment,
                StartTime = entity.StartTime,
                EndTime = entity.EndTime,
                VendorId = entity.VendorId,
                LocationId = entity.LocationId,
                LocationType = entity.LocationType,
                TagsCount = entity.TagsCount,
                OneTimeSession = entity.OneTimeSession
            };
        }

        private ScannedSessionEntity ToEntity(SessionModel sessionModel)
        {
            return new ScannedSessionEntity
            {
                Id = sessionModel.Id,
                Comment = sessionModel.Comment,
                StartTime = sessionModel.StartTime,
                EndTime = sessionModel.EndTime,
                VendorId = sessionModel.VendorId,
                LocationId = sessionModel.LocationId,
                LocationType = sessionModel.LocationType,
                TagsCount = sessionModel.TagsCount,
                OneTimeSession = sessionModel.OneTimeSession
            };
        }

        #endregion
    }
}
