/*
 * Registers a gateway from a request and an app id, yielding an integer result, and reports
 * whether the internet is reachable.
 */
using System.Threading;

using System.Threading.Tasks;

using UtilsLite; 

using BrineNex.Common.Communications.Models;

namespace BrineNex.Mobile.WiFiConfiguration{
	public interface IGwRegistrationProxyAdapter {

		Task<IResultInfo<int>> Register(GwRegistrationRequestDTO request, string appId, CancellationToken cancellationToken);

		bool IsInternetReachable();

	}

}
