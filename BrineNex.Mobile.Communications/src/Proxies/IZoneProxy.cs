/*
 * Declares the per-zone reads and writes for one gateway, where zoneNumber selects the zone. Most
 * setters take both the new and the old value, while RenameZone, SetPilot and
 * EnableOrDisableGeofenceDeroga take only the new one. NameOptions is gateway-wide and depends on
 * the culture it is given. Every call returns a ProxyResult; writes wrap Null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using UtilsLite;
using BrineNex.Common.Communications.Models;
using BrineNex.Common.Communications.Models.Remote;
using BrineNex.Mobile.Entities;

namespace BrineNex.Mobile.Communications.Proxies
{
	public interface IZoneProxy
	{
		/// <summary>
		/// Only a getter is exposed, so callers can reach this SettableOnce&lt;string&gt; holder
		/// but cannot replace it through the interface.
		/// </summary>
		SettableOnce<string> Brand
		{
			get;
		}
		Task<ProxyResult<ZoneDataDTO>> GetData(AuthToken authToken, string gatewayId, int zoneNumber, CancellationToken cancellationToken);
		/// <summary>
		/// The new and old modes are passed together, so an implementation can compare them or send
		/// both.
		/// </summary>
		Task<ProxyResult<Null>> SetMode(AuthToken authToken, string gatewayId, int zoneNumber, eZoneMode newMode, eZoneMode oldMode, CancellationToken cancellationToken);
		Task<ProxyResult<Null>> SetTemperatures(AuthToken authToken, string gatewayId, int zoneNumber, TemperaturesDTO newTemperatures, TemperaturesDTO oldTemperatures, CancellationToken cancellationToken);
		Task<ProxyResult<Null>> SetDeroga(AuthToken authToken, string gatewayId, int zoneNumber, DerogaDTO newDeroga, DerogaDTO oldDeroga, CancellationToken cancellationToken);
		Task<ProxyResult<Null>> RenameZone(AuthToken authToken, string gatewayId, int zoneNumber, string zoneName, CancellationToken cancellationToken);
		/// <summary>
		/// Both values are nullable DateTime, so either the new or the old expiry can be absent.
		/// </summary>
		Task<ProxyResult<Null>> SetFireplace(AuthToken authToken, string gatewayId, int zoneNumber, DateTime? newExpiresOn, DateTime? oldExpiresOn, CancellationToken cancellationToken);
		Task<ProxyResult<Null>> SetPilot(AuthToken authToken, string gatewayId, int zoneNumber, bool on, CancellationToken cancellationToken);
		Task<ProxyResult<Null>> EnableOrDisableGeofenceDeroga(AuthToken authToken, string gatewayId, int zoneNumber, bool enabled, CancellationToken cancellationToken);
		/// <summary>
		/// This takes no zoneNumber, so the options apply across the gateway and are shaped by the
		/// given CultureInfo.
		/// </summary>
		Task<ProxyResult<List<string>>> NameOptions(AuthToken authToken, string gatewayId, CultureInfo culture, CancellationToken cancellationToken);
	}
}
