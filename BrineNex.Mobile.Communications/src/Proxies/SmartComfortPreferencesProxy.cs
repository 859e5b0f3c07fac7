/*
 * Reads and writes the smart comfort notification preferences of one plant, both at the same
 * plant-scoped path built from gatewayId. The read is an asynchronous GET. The write posts a DTO
 * holding the two notification flags and returns the preferences DTO from the response.
 */
using BrineNex.Common.Communications.Models.Remote;
using BrineNex.Mobile.Communications.Infrastructure;
using System.Threading;
using System.Threading.Tasks;
using UtilsLite.Extensions;

namespace BrineNex.Mobile.Communications.Proxies
{
  public class SmartComfortPreferencesProxy : ProxyBase, ISmartComfortPreferencesProxy
  {
    public Task<ProxyResult<SmartComfortPreferencesDTO>> GetNotificationPreferenceStatus(AuthToken authToken, string gatewayId, CancellationToken cancellationToken)
    {
      // gatewayId fills the {0} slot, so "G1" gives v2/remote/plants/G1/smartComfortPreferences.
      var url = "v2/remote/plants/{0}/smartComfortPreferences".FormatMe(gatewayId);
      var method = Factory.Value.Create<SmartComfortPreferencesDTO>(url);

      return method.ExecuteGetAsync(authToken, cancellationToken);
    }

    public ProxyResult<SmartComfortPreferencesDTO> SetNotificationPreferenceStatus(AuthToken authToken, string gatewayId, bool notifyOnDerogaGeofencing, bool notifyOnPrediction, CancellationToken cancellationToken)
    {
      var url = "v2/remote/plants/{0}/smartComfortPreferences".FormatMe(gatewayId);
      var method = Factory.Value.Create<SmartComfortPreferencesDTO>(url);

      var dataDTO = new SmartComfortPreferencesDTO
      {
        NotifyOnDerogaGeofencing = notifyOnDerogaGeofencing,
        NotifyOnPrediction = notifyOnPrediction
      };

      // Synchronous POST: the method returns the ProxyResult itself, not a Task.
      return method.ExecutePost(authToken, dataDTO);
    }
  }
}
