/*
 * Reads and writes the two notification flags held in a SmartComfortPreferencesDTO for one
 * gateway.
 */
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models;
using BrineNex.Common.Communications.Models.Remote;

namespace BrineNex.Mobile.Communications.Proxies
{
	public interface ISmartComfortPreferencesProxy
	{
		Task<ProxyResult<SmartComfortPreferencesDTO>> GetNotificationPreferenceStatus(AuthToken authToken, string gatewayId, CancellationToken cancellationToken);
		/// <summary>
		/// Unlike the getter, this returns the ProxyResult directly rather than a Task, yet still
		/// accepts a CancellationToken.
		/// </summary>
		ProxyResult<SmartComfortPreferencesDTO> SetNotificationPreferenceStatus(AuthToken authToken, string gatewayId, bool notifyOnDerogaGeofencing, bool notifyOnPrediction, CancellationToken cancellationToken);
	}
}
