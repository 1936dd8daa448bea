/*
 * Immutable payload holding one flag, IsBioAuthActive, which defaults to true when it isn't
 * passed.
 */
namespace JaltaLio.Mobile.Presentation.Core.Models.Navigation;

public class NavigationToLoginModel
{
    public NavigationToLoginModel(bool isBioAuthActive = true)
    {
        IsBioAuthActive = isBioAuthActive;
    }

    public bool IsBioAuthActive { get; }
}
