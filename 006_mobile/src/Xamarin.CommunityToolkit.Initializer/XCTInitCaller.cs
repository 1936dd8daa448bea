/*
 * Exposes the toolkit's XCT.Init call through an instance method on an internal sealed class.
 */
using Xamarin.CommunityToolkit.Helpers;

namespace Xamarin.CommunityToolkit.Initializer
{
    /// <summary>
    /// Decorated with sealed.
    /// </summary>
    internal sealed class XCTInitCaller
    {
        public void CallInit()
        {
            XCT.Init();
        }
    }
}
