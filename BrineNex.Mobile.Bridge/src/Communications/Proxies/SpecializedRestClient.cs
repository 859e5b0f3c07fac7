using RestSharp;

namespace BrineNex.Mobile.Bridge.Communications.Proxies
{
    /// <summary>
    /// The REST client of the app's proxies, on the base url of the cloud API.
    /// </summary>
    public class SpecializedRestClient : RestClient
    {
        public SpecializedRestClient(string baseUrl)
            : base(baseUrl)
        {
        }
    }
}
