/*
 * Supplies fixed demo data: three demo plants, a short list of demo user names with one marked as
 * the error user, and lookups over them. `ZoneNumbersFor` filters the plants by gateway and
 * flattens their zone numbers; an unknown gateway gives an empty sequence. `DemoPlants` calls the
 * plant factories again on every enumeration.
 */
#region using

using System;
using System.Collections.Generic;
using System.Linq;
using BrineNex.Common.Communications;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Core;
using UtilsLite;
using UtilsLite.Extensions;

#endregion

namespace BrineNex.Mobile.Demo
{
	public class DemoEnvironment : IDemoEnvironment
	{
		public virtual IEnumerable<IDemoPlant> DemoPlants
		{
			get
			{
				yield return DemoPlant.Evo();
				yield return DemoPlant.HeatingPump();
				yield return DemoPlant.Hybrid();
			}
		}

		public IEnumerable<int> ZoneNumbersFor(string gatewayId)
		{
			// Zone numbers from every plant sharing the gateway id are joined in plant order.
			return DemoPlants.Where(x => x.GatewayId == gatewayId).SelectMany(x => x.ZoneNumbers);
		}

		public const int ProxyDelay = 100;
		private const string k_errorUser = "err@demo.com";

		public IEnumerable<string> DemoUsers
		{
			get
			{
				yield return "demo";
				yield return "xxx@demo.com";
				yield return k_errorUser;
			}
		}

		public bool IsDemoUser(string usr)
		{
			// Null becomes empty and matches no user. Lowercasing lets "Demo" match "demo", so the
			// list entries must stay lowercase.
			usr = (usr ?? string.Empty).ToLower();
			bool contained = DemoUsers.Any(x => x == usr);
			return contained;
		}

		public bool IsErrorUser(string usr)
		{
			usr = (usr ?? string.Empty).ToLower();
			return usr == k_errorUser;
		}

		public enum eSystemDemoType
		{
			Galileo1 = 1,
			Galileo2 = 2,
			Galevo = 3,
			Hp = 4,
			HpNoDhw = 5,
			Hybrid = 6
		}
	}
}
