/*
 * Sends REST requests for one gateway's bsbPlantData: one GET reads the data and three POSTs
 * change the dhwMode and dhwTemp settings. Each method first checks that the auth token is present
 * and authenticated and that gatewayId is not empty. It then builds a relative URL under
 * v2/remote/bsbPlantData/{gatewayId}, asks the factory inherited from ProxyBase for a typed
 * method, and returns that method's task without awaiting it. Each write posts a ChangeValueDTO
 * that carries both the new and the old value.
 */
using System.Threading;
using System.Threading.Tasks;
using UtilsLite;
using UtilsLite.Diagnostics;
using BrineNex.Common.Communications.Models;
using BrineNex.Common.Communications.Models.Remote;
using BrineNex.Mobile.Entities;
using UtilsLite.Extensions;

namespace BrineNex.Mobile.Communications.Proxies
{
	public class BsbPlantDataProxy : ProxyBase, IBsbPlantDataProxy
	{
		#region IBsbPlantDataProxy Members

		public Task<ProxyResult<BsbPlantDataDTO>> GetData(AuthToken authToken, string gatewayId, int? zoneNum, bool isFirstRoundTrip, CancellationToken cancellationToken)
		{
			Check.That<PreCondition>().WithId("161107095924").IsNotNull(authToken).WithId("161107095927").IsTrue(authToken.Authenticated).WithId("161107095930").IsNotNullOrEmpty(gatewayId);

			// fetchFlame and fetchHpOn go out as false on every read. AddOrReplace keeps a single
			// entry for each key, even if the builder already held one.
			var queryString = QueryStringBuilder().IsFirstRoundTrip(isFirstRoundTrip);
			queryString.AddOrReplace("fetchFlame", false);
			queryString.AddOrReplace("fetchHpOn", false);

			string url = "v2/remote/bsbPlantData/{0}".FormatMe(gatewayId);
			// The zone parameter is added only when zoneNum has a value. Null leaves it out of the
			// query string entirely.
			if (zoneNum != null) queryString.ZoneNum(zoneNum.Value);
			// The builder is turned into text by concatenation, so every parameter above must be
			// set before this line.
			url += queryString;

			var method = Factory.Value.Create<BsbPlantDataDTO>(url);
			return method.ExecuteGetAsync(authToken, cancellationToken);
		}

		public Task<ProxyResult<Null>> SetDhwMode(AuthToken authToken, string gatewayId, eBsbDhwMode newMode, eBsbDhwMode oldMode, CancellationToken cancellationToken)
		{
			Check.That<PreCondition>().WithId("161107095913").IsNotNull(authToken).WithId("161107095917").IsTrue(authToken.Authenticated).WithId("161107095920").IsNotNullOrEmpty(gatewayId);

			string url = "v2/remote/bsbPlantData/{0}/dhwMode".FormatMe(gatewayId);
			var method = Factory.Value.Create<Null>(url);
			var value = new ChangeValueDTO<eBsbDhwMode>().WithNewValue(newMode).WithOldValue(oldMode);
			return method.ExecutePostAsync(authToken, value, cancellationToken);
		}

		public Task<ProxyResult<Null>> SetDhwComfortTemp(AuthToken authToken, string gatewayId, decimal newValue, decimal oldValue, CancellationToken cancellationToken)
		{
			Check.That<PreCondition>().WithId("161107100105").IsNotNull(authToken).WithId("161107100108").IsTrue(authToken.Authenticated).WithId("161107100111").IsNotNullOrEmpty(gatewayId);

			string url = "v2/remote/bsbPlantData/{0}/dhwTemp".FormatMe(gatewayId);
			var method = Factory.Value.Create<Null>(url);
			// Only Comfort is set on both TemperaturesDTO objects. Their other members keep their
			// default values.
			var temperatures = new ChangeValueDTO<TemperaturesDTO>().WithNewValue(new TemperaturesDTO() { Comfort = newValue }).WithOldValue(new TemperaturesDTO() { Comfort = oldValue });
			return method.ExecutePostAsync(authToken, temperatures, cancellationToken);
		}

		public Task<ProxyResult<Null>> SetDhwTemperatures(AuthToken authToken, string gatewayId, TemperaturesDTO newTemperatures, TemperaturesDTO oldTemperatures, CancellationToken cancellationToken)
		{
			Check.That<PreCondition>().WithId("161205134932").IsNotNull(authToken).WithId("161205134938").IsTrue(authToken.Authenticated).WithId("161205134942").IsNotNullOrEmpty(gatewayId).WithId("161205134945").IsNotNull(newTemperatures).WithId("161205134949").IsNotNull(oldTemperatures);

			// Uses the same dhwTemp endpoint as SetDhwComfortTemp but posts whole TemperaturesDTO
			// objects, which is why both objects are checked for null above.
			string url = "v2/remote/bsbPlantData/{0}/dhwTemp".FormatMe(gatewayId);
			var method = Factory.Value.Create<Null>(url);
			var value = new ChangeValueDTO<TemperaturesDTO>().WithNewValue(newTemperatures).WithOldValue(oldTemperatures);
			return method.ExecutePostAsync(authToken, value, cancellationToken);
		}

		#endregion
	}
}
