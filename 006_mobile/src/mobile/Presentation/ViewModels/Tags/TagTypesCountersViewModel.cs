/*
 * Mirrors the per-category tag counters of the active scan session as bindable properties.
 * StartListeningScan subscribes to the service's TagCountersUpdated event. Each update then copies
 * only the counters that carry a value and leaves the rest unchanged, and StopListeningScan
 * detaches the same handler. IsLoading is never set inside this class.
 */
using Prism.Mvvm;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Core.Models.Scanning;

namespace JaltaLio.Mobile.Presentation.ViewModels.Tags;

public class TagTypesCountersViewModel : BindableBase
{
    private readonly IActiveScanSessionService _activeScanSessionService;

    /// <summary>
    /// The service is injected here rather than resolved from the container.
    /// </summary>
    public TagTypesCountersViewModel(
        IActiveScanSessionService activeScanSessionService)
    {
        _activeScanSessionService = activeScanSessionService;
    }

    private int _totalCount;
    public int TotalCount
    {
        get => _totalCount;
        set => SetProperty(ref _totalCount, value);
        
    }

    private int _new;
    public int New
    {
        get => _new;
        set => SetProperty(ref _new, value);
        
    }

    private int _reverified;
    public int Reverified
    {
        get => _reverified;
        set => SetProperty(ref _reverified, value);
        
    }

    private int _absent;
    public int Absent
    {
        get => _absent;
        set => SetProperty(ref _absent, value);
        
    }

    private int _found;
    public int Found
    {
        get => _found;
        set => SetProperty(ref _found, value);
        
    }

    private int _unknown;
    public int Unknown
    {
        get => _unknown;
        set => SetProperty(ref _unknown, value);
        
    }

    private int _draft;
    public int Draft
    {
        get => _draft;
        set => SetProperty(ref _draft, value);
        
    }

    private int _archived;
    public int Archived
    {
        get => _archived;
        set => SetProperty(ref _archived, value);
        
    }

    private int _inactive;
    public int Inactive
    {
        get => _inactive;
        set => SetProperty(ref _inactive, value);
        
    }

    private bool _isLoading;
    public bool IsLoading
    {
        get => _isLoading;
        set => SetProperty(ref _isLoading, value);
    }

    /// <summary>
    /// Zeroes all nine counters; IsLoading is left untouched.
    /// </summary>
    public void ClearCounters()
    {
        TotalCount = 0;
        Absent = 0;
        Unknown = 0;
        Found = 0;
        Reverified = 0;
        New = 0;
        Archived = 0;
        Draft = 0;
        Inactive = 0;
    }

    /// <summary>
    /// Calling this twice without a stop adds the handler twice, so each update is applied twice;
    /// pair each call with StopListeningScan.
    /// </summary>
    public void StartListeningScan() =>
        _activeScanSessionService.TagCountersUpdated +=
            OnScanSessionTagCountersUpdated;

    /// <summary>
    /// Removes one subscription of this handler; until then the service's event holds a reference
    /// to this object.
    /// </summary>
    public void StopListeningScan() =>
        _activeScanSessionService.TagCountersUpdated -=
            OnScanSessionTagCountersUpdated;

    /// <summary>
    /// A null counter means no update for that category. For example, an update carrying only Found
    /// = 5 changes Found and keeps every other value as it was.
    /// </summary>
    private void OnScanSessionTagCountersUpdated(TagCountersArgs args)
    {
        if (args.Counters.TotalCount is not null)
            TotalCount = args.Counters.TotalCount.Value;

        if (args.Counters.Absent is not null)
            Absent = args.Counters.Absent.Value;

        if (args.Counters.Unknown is not null)
            Unknown = args.Counters.Unknown.Value;

        if (args.Counters.Found is not null)
            Found = args.Counters.Found.Value;

        if (args.Counters.Reverified is not null)
            Reverified = args.Counters.Reverified.Value;

        if (args.Counters.New is not null)
            New = args.Counters.New.Value;

        if (args.Counters.Archived is not null)
            Archived = args.Counters.Archived.Value;

        if (args.Counters.Draft is not null)
            Draft = args.Counters.Draft.Value;

        if (args.Counters.Inactive is not null)
            Inactive = args.Counters.Inactive.Value;
    }
}
