/*
 * Bindable base for list items that can be toggled on and off. Running SelectCommand flips
 * IsSelected and then raises SelectedEvent, so handlers already see the new state. The generic
 * subclass also keeps a model and fills Title from it.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Prism.Commands;
using Prism.Mvvm;
using JaltaLio.Mobile.Presentation.Contracts.Models;

namespace JaltaLio.Mobile.Presentation.ViewModels.Bases;

public class SelectableViewModel :
    BindableBase, ISelectable
{
    public SelectableViewModel()
    {
        // The base handler ignores the command parameter, so any value or null may be passed.
        SelectCommand =
            new AsyncCommand<object>(SelectCommandAsync);
    }

    public ICommand SelectCommand { get; set; }

    private bool _isSelected;
    public bool IsSelected
    {
        get => _isSelected;
        set => SetProperty(ref _isSelected, value);
    }

    private bool _isEnabled = true;
    public bool IsEnabled
    {
        get => _isEnabled;
        set => SetProperty(ref _isEnabled, value);
    }

    private string _title;
    public string Title
    {
        get => _title;
        set => SetProperty(ref _title, value);
    }

    public event EventHandler SelectedEvent;

    protected virtual Task SelectCommandAsync(object arg)
    {
        IsSelected = !IsSelected;

        RaiseSelectedEvent();

        return Task.CompletedTask;
    }

    public void RaiseSelectedEvent()
    {
        // The sender is this item and the event args are null, so handlers must not read them.
        SelectedEvent?.Invoke(this, null);
    }
}

public class SelectableViewModel<TModel> :
    SelectableViewModel, ISelectable<TModel>
{
    public SelectableViewModel(TModel model)
    {
        Model = model;
        // A null model throws here, because ToString is called on it directly.
        Title = model.ToString();
    }

    public TModel Model { get; }
}
