using Xamarin.CommunityToolkit.Helpers;

namespace Xamarin.CommunityToolkit.Initializer;

/// <summary>
/// Initialization of XCT Helper
/// </summary>
internal sealed class XCTInitCaller
{
    /// <summary>
    /// Initialize the Xamarin CommunityToolkit Helpers
    /// </summary>
    public void CallInit()
    {
        XCT.Init();
    }
}
