/*
 * Declares the holder of the current scan session. It exposes CurrentSession, takes scanned tags
 * by key, serial number and EPC, reports counts through TagCountersUpdated and restores products
 * for a stored session id.
 */
using JaltaLio.Mobile.Application.Core.Models.Scanning;
using JaltaLio.Mobile.Application.Core.Models.Session;
using JaltaLio.Mobile.Application.Core.Models.Tags;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JaltaLio.Mobile.Application.Contracts.Services
{
    /// <summary>
    /// Active Session/Tags Service
    /// </summary>
    public interface IActiveScanSessionService : IDisposable
    {
        event Action<TagCountersArgs> TagCountersUpdated;
        SessionModel CurrentSession { get; }
        Task SetActiveSession(SessionModel model);
        Task<bool> HasScannedTags();
        /// <summary>
        /// Returns void rather than a Task, so each per-tag call finishes without being awaited.
        /// </summary>
        void AddScannedTag(string key, long serialNumber, string epc);
        Task GetCurrentInvAndAbsentTagsCount();
        Task<IList<ProductByTagModel>> RestoreProductsForSession(int sessionId);
        void CleanSessionData();
    }
}
