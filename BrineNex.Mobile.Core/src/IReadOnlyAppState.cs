/*
 * Read-only view of the current session: token, selected gateway and zone, system type and
 * options. The change events let callers react without polling. TakeSnapshot returns an
 * AppStateSnapshot for use apart from the live state.
 */
using System;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Entities;

namespace BrineNex.Mobile.Core
{
	public interface IReadOnlyAppState
	{
		AuthToken AuthToken { get; }

		bool WriteAccess { get; }

		string CurrentGatewayId { get; }
		
		int CurrentZoneNumber { get; }

		eGwSystemType CurrentSystemType { get; }

		bool IsGalileo { get; }

		bool DemoMode { get; }

		string CloudRegistrationId { get; }

		IAppOptions AppOptions { get; }

		event EventHandler WriteAccessChanged;

		event EventHandler CurrentZoneChanged;

		event EventHandler CurrentGatewayChanged;

		AppStateSnapshot TakeSnapshot();
	}
}
