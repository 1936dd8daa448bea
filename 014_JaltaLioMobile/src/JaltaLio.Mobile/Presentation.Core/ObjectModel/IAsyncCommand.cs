/*
 * Gives the community toolkit's async command interfaces a name under System.Windows.Input, adding
 * no members.
 */
namespace System.Windows.Input;

public interface IAsyncCommand : Xamarin.CommunityToolkit.ObjectModel.IAsyncCommand
{
}

public interface IAsyncCommand<T> : Xamarin.CommunityToolkit.ObjectModel.IAsyncCommand<T>
{
}
