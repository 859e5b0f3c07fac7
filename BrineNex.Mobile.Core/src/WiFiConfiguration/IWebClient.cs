/*
 * Minimal HTTP access. DownloadData returns the bytes together with the HttpStatusCode, while
 * PostDataByQueryString is synchronous and returns nothing.
 */
using System.Net;
using System.Threading.Tasks;
using UtilsLite;

namespace BrineNex.Mobile.Core.WiFiConfiguration
{
	public interface IWebClient
	{
		Task<IResultInfo<byte[], HttpStatusCode>> DownloadData(string url, int timeout);
		void PostDataByQueryString(string url, int timeout);
	}
}
