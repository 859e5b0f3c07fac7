/*
 * Download returns no payload, while CurrentConfig exposes a WiFiConfig; Upload is synchronous and
 * returns nothing.
 */
using System.Threading.Tasks;
using UtilsLite;

namespace BrineNex.Mobile.Core.WiFiConfiguration
{
	public interface IWiFiConfigManager
	{
		Task<IResultInfo<Null>> Download(string url);

		void Upload(string url, WiFiConfig config);

		WiFiConfig CurrentConfig { get; }
	}
}
