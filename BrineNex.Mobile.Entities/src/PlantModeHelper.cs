using System;
using System.Collections.Generic;
using UtilsLite;
using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.Entities
{
	/// <summary>
	/// Maps the plant operating mode to heating or cooling time programmes; zones are numbered 1 to
	/// 6.
	/// </summary>
	public static class PlantModeHelper
	{
		/// <summary>
		/// E.g. returns eProgId.CoolZn1 if current option is 'Cooling', or eProgId.ChZn1 otherwise.
		/// </summary>
		/// <param name="self"></param>
		/// <returns></returns>
		public static eProgId ActiveTimeProgForZone(this OptionVariable<ePlantMode> self, int zoneNum)
		{
			Check.That<PreCondition>()
					.WithId("160606073436").IsNotNull(self);

			return ActiveTimeProgForZone(self.Value, zoneNum);
		}

		/// <summary>
		/// E.g. returns eProgId.CoolZn1 if current option is 'Cooling', or eProgId.ChZn1 otherwise.
		/// </summary>
		/// <param name="self"></param>
		/// <returns></returns>
		public static eProgId ActiveTimeProgForZone(this ePlantMode self, int zoneNum)
		{
			Check.That<PreCondition>()
					.WithId("160922100053").IsTrue(EnumHelper<ePlantMode>.Contains(self))
					.WithId("160606073851").IsTrue(zoneNum >= 1 && zoneNum <= 6);

			eProgId firstProgIdForHeating = eProgId.ChZn1;
			eProgId firstProgIdForCooling = eProgId.CoolZn1;
			eProgId firstProgId = IsCooling(self) ? firstProgIdForCooling : firstProgIdForHeating;
			// Relies on the per-zone programmes having consecutive enum values, e.g. zone 3 in
			// cooling mode gives COOLING_ZONE1 + 2.
			eProgId activeProgId = (eProgId)(firstProgId + (zoneNum - 1));
			return activeProgId;
		}

		/// <summary>
		/// E.g. returns [ eProgId.CoolZn1, eProgId.ChZn1 ] if Cooling is supported by the plant hardware, or [ eProgId.ChZn1 ] otherwise.
		/// </summary>
		/// <param name="zoneNum"></param>
		/// <returns></returns>
		public static IList<eProgId> AllowedTimeProgListForZone(this OptionVariable<ePlantMode> self, int zoneNum)
		{
			// Unlike the other overloads, this one does not check self for null here; IsCooling
			// throws on null instead.
			Check.That<PreCondition>()
					.WithId("160920124231").IsTrue(zoneNum >= 1 && zoneNum <= 6);

			// The active programme always comes first; the second entry is only added when it
			// exists for the plant.
			List<eProgId> result = new List<eProgId>(2);
			if (IsCooling(self))
			{
				result.Add((eProgId)((int)eProgId.CoolZn1 + (zoneNum - 1)));
				result.Add((eProgId)((int)eProgId.ChZn1 + (zoneNum - 1)));
			}
			else
			{
				result.Add((eProgId)((int)eProgId.ChZn1 + (zoneNum - 1)));
				// In cooling mode the heating programme is always added, but cooling is only
				// offered outside cooling mode when AllowedOptions contains Cooling.
				if (self.IsCoolingSupported())
				{
					result.Add((eProgId)((int)eProgId.CoolZn1 + (zoneNum - 1)));
				}
			}

			return result;
		}

		public static bool IsCooling(this OptionVariable<ePlantMode> self)
		{
			Check.That<PreCondition>()
					.WithId("160606083800").IsNotNull(self);

			return IsCooling(self.Value);
		}

		public static bool IsCooling(this ePlantMode self)
		{
			return self == ePlantMode.Cooling;
		}

		public static bool IsCoolingSupported(this OptionVariable<ePlantMode> self)
		{
			Check.That<PreCondition>()
					.WithId("160606083841").IsNotNull(self);

			return self.AllowedOptions.Contains(ePlantMode.Cooling);
		}
	}
}
