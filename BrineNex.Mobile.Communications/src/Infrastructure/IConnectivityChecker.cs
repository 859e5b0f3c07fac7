/*
 * Queries network state; RestMethodDecorator refuses requests when IsInternetReachable is false.
 */
namespace BrineNex.Mobile.Communications.Infrastructure
{
    public interface IConnectivityChecker
    {
        bool IsInternetReachable();
        bool IsWiFiAndNetworkUnavailable();
    }
}
