/*
 * Gives each data service a repository built from its DbParam and a one-time Init that creates the
 * database. Init sets its flag even when creation throws, so a failed attempt is not retried.
 */
using System.Threading.Tasks;
using JaltaLio.Mobile.LocalDb.Models;

namespace JaltaLio.Mobile.LocalDb.Core.Ds;

public abstract class BaseDataService
{
    private bool _isInit;
    public DbRepository Rep { get; protected set; }

    protected BaseDataService(DbParam param)
    {
        Rep = new DbRepository(param);
        _isInit = false;
    }

    private Task InitDb()
    {
        return Rep.CreateDatabaseAsync();
    }

    public async Task Init()
    {
        if (_isInit) return;
        try
        {
            await InitDb();
        }
        finally
        {
            _isInit = true;
        }
    }
}
