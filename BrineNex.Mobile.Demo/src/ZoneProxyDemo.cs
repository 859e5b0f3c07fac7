/*
 * Wraps a real zone proxy so the app can run with or without a demo mode, using the same interface
 * either way. Every zone call first reads the global demo flag in AppState. When the flag is off,
 * the call is forwarded unchanged to the wrapped proxy. When it is on, the call waits the base
 * class Delay to mimic network latency and then answers from local data: a plain OK for most
 * writes, the local Database for geofence and zone data, and the injected providers for names and
 * heat requests.
 */
using System;
using StatusCode = System.Net.HttpStatusCode;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models.Remote;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Demo.Infrastructure;
using BrineNex.Mobile.Entities;
using SQLite.Repos;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.Demo
{
	public class ZoneProxyDemo : ProxyDemoBase, IZoneProxy
	{
		/// <summary>
		/// Real proxy that every call forwards to when demo mode is off.
		/// </summary>
		private readonly IZoneProxy m_zoneProxy;
		/// <summary>
		/// Read only on the demo path, and resolved through its _ member when the call runs.
		/// </summary>
		public readonly Injectable<IDemoTextProvider> DemoTextProvider = new Injectable<IDemoTextProvider>();
		public readonly Injectable<HeatRequestManagerDemo> HeatRequestManager = new Injectable<HeatRequestManagerDemo>();

		/// <summary>
		/// Gives this class the shared DemoObjMapper instance rather than one of its own.
		/// </summary>
		internal IDemoObjMapper ObjMapper { get { return DemoObjMapper._; } }

		public ZoneProxyDemo(IZoneProxy zoneProxy)
		{
			// Fails construction on null, so every forwarded call has a target.
			Check.That<PreCondition>().WithId("710201000946").IsNotNull(zoneProxy);
			m_zoneProxy = zoneProxy;
		}

		#region zone_proxy write-commands
		public async Task<ProxyResult<Null>> SetMode(AuthToken authToken, string gatewayId, int zoneNumber, eZoneMode newMode, eZoneMode oldMode
			, CancellationToken cancellationToken)
		{
			if (!AppState._.DemoMode)
				return await m_zoneProxy.SetMode(authToken, gatewayId, zoneNumber, newMode, oldMode, cancellationToken);
			// The cancellation token goes to the wait, so a cancelled token ends the call before
			// it returns success.
			await TaskEx.Delay(Delay, cancellationToken);
			return new ProxyResult<Null>(true, StatusCode.OK, null);
		}

		public async Task<ProxyResult<Null>> SetTemperatures(AuthToken authToken, string gatewayId, int zoneNumber, TemperaturesDTO newTemperatures
			, TemperaturesDTO oldTemperatures, CancellationToken cancellationToken)
		{
			if (!AppState._.DemoMode)
				return await m_zoneProxy.SetTemperatures(authToken, gatewayId, zoneNumber, newTemperatures, oldTemperatures, cancellationToken);
			await TaskEx.Delay(Delay, cancellationToken);
			return new ProxyResult<Null>(true, StatusCode.OK, null);
		}

		public async Task<ProxyResult<Null>> SetDeroga(AuthToken authToken, string gatewayId, int zoneNumber, DerogaDTO newDeroga, DerogaDTO oldDeroga
			, CancellationToken cancellationToken)
		{
			if (!AppState._.DemoMode)
				return await m_zoneProxy.SetDeroga(authToken, gatewayId, zoneNumber, newDeroga, oldDeroga, cancellationToken);
			await TaskEx.Delay(Delay, cancellationToken);
			return new ProxyResult<Null>(true, StatusCode.OK, null);
		}

		public async Task<ProxyResult<Null>> RenameZone(AuthToken authToken, string gatewayId, int zoneNumber, string zoneName
			, CancellationToken cancellationToken)
		{
			if (!AppState._.DemoMode)
				return await m_zoneProxy.RenameZone(authToken, gatewayId, zoneNumber, zoneName, cancellationToken);
			await TaskEx.Delay(Delay, cancellationToken);
			return new ProxyResult<Null>(true, StatusCode.OK, null);
		}

		public async Task<ProxyResult<Null>> SetFireplace(AuthToken authToken, string gatewayId, int zoneNumber, DateTime? newExpiresOn
			, DateTime? oldExpiresOn, CancellationToken cancellationToken)
		{
			if (!AppState._.DemoMode)
				return await m_zoneProxy.SetFireplace(authToken, gatewayId, zoneNumber, newExpiresOn, oldExpiresOn, cancellationToken);
			await TaskEx.Delay(Delay, cancellationToken);
			return new ProxyResult<Null>(true, StatusCode.OK, null);
		}

		public async Task<ProxyResult<Null>> SetPilot(AuthToken authToken, string gatewayId, int zoneNumber, bool on, CancellationToken cancellationToken)
		{
			if (!AppState._.DemoMode)
				return await m_zoneProxy.SetPilot(authToken, gatewayId, zoneNumber, on, cancellationToken);
			await TaskEx.Delay(Delay, cancellationToken);
			return new ProxyResult<Null>(true, StatusCode.OK, null);
		}

		public async Task<ProxyResult<Null>> EnableOrDisableGeofenceDeroga(AuthToken authToken, string gatewayId, int zoneNumber, bool enabled
			, CancellationToken cancellationToken)
		{
			if (!AppState._.DemoMode)
				return await m_zoneProxy.EnableOrDisableGeofenceDeroga(authToken, gatewayId, zoneNumber, enabled, cancellationToken);
			await TaskEx.Delay(Delay, cancellationToken);
			// Unlike the other demo writes, this one saves the flag to the local zone row, so
			// later demo reads show the new setting.
			var zone = Database._.Zones.Get(gatewayId, zoneNumber);
			zone.GeofenceDerogaEnabled = enabled;
			Database._.Zones.AddOrUpdate(zone);
			return new ProxyResult<Null>(true, StatusCode.OK, null);
		}
		#endregion


		#region zone_proxy read-commands
		public async Task<ProxyResult<List<string>>> NameOptions(AuthToken authToken, string gatewayId, CultureInfo culture, CancellationToken cancellationToken)
		{
			if (!AppState._.DemoMode)
				return await m_zoneProxy.NameOptions(authToken, gatewayId, culture, cancellationToken);
			await TaskEx.Delay(Delay, cancellationToken);
			return new ProxyResult<List<string>>(true, StatusCode.OK, DemoTextProvider._.ZoneNames());
		}

		/// <summary>
		/// Explicit interface implementation, so GetData can be called only through an IZoneProxy
		/// reference.
		/// </summary>
		async Task<ProxyResult<ZoneDataDTO>> IZoneProxy.GetData(AuthToken authToken, string gatewayId, int zoneNumber, CancellationToken cancellationToken)
		{
			if (!AppState._.DemoMode)
				return await m_zoneProxy.GetData(authToken, gatewayId, zoneNumber, cancellationToken);
			await TaskEx.Delay(Delay, cancellationToken);
			var zoneData = Database._.ZoneData.Get(gatewayId, zoneNumber);

			// Clears the override once its expiry has been reached, before mapping, so the DTO
			// shows it as off. Example: ExpiresOn 10:00 with Now 10:05 gives Enabled false. Now
			// equal to ExpiresOn also counts as expired because the test is >=.
			if (zoneData.Deroga.Enabled && Clock._.Now >= zoneData.Deroga.ExpiresOn)
				zoneData.Deroga.Enabled = false;

			var dto = ObjMapper.Map(zoneData, new ZoneDataDTO());
			double desiredRoomTemp;
			// The heat request and the desired room temperature come from the demo heat manager,
			// not from the stored zone data. The mapped values for these two fields are
			// overwritten here.
			dto.HeatRequest = HeatRequestManager._.HeatRequestFor(gatewayId, zoneNumber, out desiredRoomTemp);
			// The explicit cast turns the manager's double into the DTO's decimal. For example,
			// 21.5 becomes 21.5m.
			dto.DesiredRoomTemp = (decimal)desiredRoomTemp;
			return new ProxyResult<ZoneDataDTO>(true, StatusCode.OK, dto);
		}
		#endregion



		#region proxy infrastructure
		/// <summary>
		/// Reads the wrapped proxy's brand in both modes, so the brand does not depend on the demo
		/// flag.
		/// </summary>
		public SettableOnce<string> Brand { get { return m_zoneProxy.Brand; } }
		#endregion
	}
}
