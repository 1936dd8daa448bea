/*
 * Declares two string lookups: from a route to a navigation target, and from a URI path to a
 * route.
 */
namespace JaltaLio.Mobile.Application.Contracts.Services
{
    public interface INavigationRouteMappingProvider
    {
        string GetNavigationTargetByRoute(string route);

        string GetNavigationRouteByUriPath(string uri);
    }
}
