/*
 * Declares the lifecycle of scan sessions: creating add or archive sessions, updating, uploading
 * with tag EPCs, resuming, clearing tags, postponing, deleting and listing. Each call takes either
 * a SessionModel or an int id.
 */
using JaltaLio.Mobile.Application.Core.Models.Session;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JaltaLio.Mobile.Application.Contracts.Services
{
    public interface IScanSessionsManagingService
    {
        Task CreateAndInitNewAddSession();

        Task CreateAndInitNewArchiveSession();

        Task UpdateSessionAsync(SessionModel session);

        /// <summary>
        /// Both uploads return a bool and take the EPC strings separately from the session.
        /// </summary>
        Task<bool> UploadAddScanSessionAsync(SessionModel session, IList<string> tagEpcs);

        Task<bool> UploadArchiveScanSessionAsync(SessionModel session, IList<string> tagEpcs);

        Task ResumeSessionById(int sessionId);

        Task ClearSessionTags(int sessionId);

        /// <summary>
        /// continueWithNewSession defaults to false.
        /// </summary>
        Task PostponeAsync(int sessionId, bool continueWithNewSession = false);

        Task DeleteAsync(int sessionId);

        Task<IList<SessionModel>> GetSavedSessionsAsync();

        Task<SessionModel> GetSessionById(int sessionId);

        Task<string> AskSessionCommentAsync(string currentComment);

        /// <summary>
        /// isResumeAllowed takes a DateTime and returns a bool. ShowResumeScanSessionPopup has the
        /// same shape and can be passed as a method group.
        /// </summary>
        Task<bool> ResumeAutoSessionIfExists(Func<DateTime, Task<bool>> isResumeAllowed);
    }
}
