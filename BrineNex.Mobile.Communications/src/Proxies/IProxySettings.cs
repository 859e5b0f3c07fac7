/*
 * Gives the base URL, choosing its secure form when secure is true.
 */
namespace BrineNex.Mobile.Communications.Proxies
{
    public interface IProxySettings
    {
        string BaseUrl(bool secure = false);
    }
}
