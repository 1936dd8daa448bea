/*
 * Manages scan-session rows in the vendor's Session database. A session flagged OneTimeSession is
 * removed lazily: before the sessions are listed or the auto session is looked up, a one-time
 * session found by the query is deleted, so it is not returned by those calls.
 */
using JaltaLio.Mobile.LocalDb.Core.Domain;
using JaltaLio.Mobile.LocalDb.Models;

namespace JaltaLio.Mobile.LocalDb.Core.Ds;

public class SessionDataService : BaseDataService
{
    public SessionDataService(int vendorId) : base(new DbParam
        {DbType = DbType.Session, Id = vendorId})
    {
    }

    public async Task<List<ScannedSessionEntity>> GetAllAsync()
    {
        await DeleteOneTimeSessionIfExists();
        return await Rep.GetAll<ScannedSessionEntity>();
    }

    public Task<ScannedSessionEntity> GetById(int sessionId) => Rep.FirstOrDefault<ScannedSessionEntity>(s => s.Id == sessionId);

    /// <summary>
    /// The auto session is the one whose EndTime is still default; GetManualSessionsCountAsync
    /// counts the opposite case, where EndTime is set.
    /// </summary>
    public async Task<ScannedSessionEntity> GetAutoSessionAsync()
    {
        await DeleteOneTimeSessionIfExists();
        return await Rep.FirstOrDefault<ScannedSessionEntity>(s => s.EndTime == default);
    }

    public Task<int> GetManualSessionsCountAsync() => Rep.CountAsyncWithPredicate<ScannedSessionEntity>(s => s.EndTime != default);

    public Task CreateAsync(ScannedSessionEntity entity) => Rep.Save(entity);

    public Task UpdateAsync(ScannedSessionEntity entity) => Rep.Update(entity);

    public Task<int> DeleteAsync(int sessionId) => Rep.ExecuteAsync(
        $"DELETE FROM {nameof(ScannedSessionEntity)} WHERE Id = {sessionId}");

    /// <summary>
    /// Deletes only the first matching one-time session; any others stay in the table.
    /// </summary>
    private async Task DeleteOneTimeSessionIfExists()
    {
        var session = await Rep.FirstOrDefault<ScannedSessionEntity>(s => s.OneTimeSession);
        if (session is not null)
        {
            await Rep.Delete(session);
        }
    }
}
