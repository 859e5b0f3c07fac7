/*
 * Answers demo-mode questions. It lists the demo plants and users, checks user names, and gives
 * the zone numbers of a gateway.
 */
using System.Collections.Generic;

namespace BrineNex.Mobile.Core
{
	public interface IDemoEnvironment
	{
		IEnumerable<int> ZoneNumbersFor(string gatewayId);

		IEnumerable<IDemoPlant> DemoPlants { get; }

		IEnumerable<string> DemoUsers { get; }

		bool IsDemoUser(string usr);

		bool IsErrorUser(string usr);
	}
}
