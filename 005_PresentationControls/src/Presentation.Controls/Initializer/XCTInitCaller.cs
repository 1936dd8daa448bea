using Xamarin.CommunityToolkit.Helpers;

namespace Xamarin.CommunityToolkit.Initializer
{
    /// <summary>
    /// Since this library is just a workaround for dynamically linked
    /// assemblies, a wrapper class is created here to call the Init method
    /// of the XamarinCommunityToolkit
    /// </summary>
    internal sealed class XCTInitCaller
    {
        /// <summary>
        /// Initialize the XamarinCommunityToolkit if
        /// it hasn't been initialized yet
        /// </summary>
        public void CallInit()
        {
            // XCT.Init is called unconditionally; whether a repeated call has any effect is
            // decided inside XCT.Init.
            XCT.Init();
        }
    }
}
