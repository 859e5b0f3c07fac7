/*
 * Downloads bytes from a URL within a timeout, returning the HTTP status too, posts a query-string
 * request, and checks internet reachability.
 */
using System.Net;

using System.Threading.Tasks;


using UtilsLite; 

namespace BrineNex.Mobile.WiFiConfiguration{
	public interface IWebClient {

		Task<IResultInfo<byte[], HttpStatusCode>> DownloadData(string url, int timeout);

		void PostDataByQueryString(string url, int timeout);

		bool IsInternetReachable();

	}

}
