/*
 * Decides whether a zone needs a heating or cooling request and what temperature it targets,
 * reading plant, zone and time-program records from the injected `Database` and the time from
 * `Clock`. Both must be set before calling. Holiday, plant-off and zone-off checks run first and
 * return false at once. In TimeProg mode, an enabled deroga overrides until it expires; otherwise
 * the current slice of the weekly plan picks the temperature.
 */
using System;
using BrineNex.Common.TimeProg;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Infrastructure;
using BrineNex.Mobile.Entities.Repos;
using UtilsLite;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.Demo
{
	public class HeatRequestManagerDemo
	{
		public readonly Injectable<IDatabase> Database = new Injectable<IDatabase>();
		public readonly Injectable<IClock> Clock = new Injectable<IClock>();

		public bool HeatRequestFor(string gatewayId, int zoneNumber, out double desiredTemp)
		{
			var plantData = Database._.PlantData.Get(gatewayId);
			var plantMode = plantData.PlantMode.Value;
			var zoneData = Database._.ZoneData.Get(gatewayId, zoneNumber);
			var progId = plantMode.ActiveTimeProgForZone(zoneNumber);
			var timeProg = Database._.TimeProgs.Get(gatewayId, progId);
			var plan = timeProg.WeeklyPlan;
			var zoneMode = zoneData.Mode.Value;
			var roomTemp = zoneData.RoomTemp;
			var comfortTemp = zoneData.ComfortTemp.Value;
			var economyTemp = zoneData.EconomyTemp.Value;


			// Comfort is the default result, kept for every mode other than TimeProg and for an
			// expired deroga.
			desiredTemp = comfortTemp;

			// 1- check holiday first
			if (plantData.HolidayEnabled)
				return false;
			// 2- check that plant is OFF
			if (plantMode == ePlantMode.Off || plantMode == ePlantMode.Off)
				return false;
			// 3- check that zone is not OFF
			if (zoneMode == eZoneMode.Off)
				return false;

			if (zoneMode == eZoneMode.TimeProg)
			{
				// 5- check deroga
				var deroga = zoneData.Deroga;
				if (deroga.Enabled)
				{
					// Once the deroga has expired, comfort temperature stays; the plan is not
					// consulted.
					if (Clock._.Now < deroga.ExpiresOn)
						desiredTemp = (double)deroga.Temperature;
				}
				else // Timed Deroga
				{
					// Picks today's plan slice that covers the current time of day.
					var currentDaySlice = plan[Clock._.Now.DayOfWeek].SliceContaining(Clock._.Now.TimeOfDay);
					if (plan.Mode == eTimeProgMode.ComfortOrReduced)
					{
						// Id 0 selects economy; any other id selects comfort.
						desiredTemp = currentDaySlice.TemperatureId == 0? economyTemp: comfortTemp; // valore OnOff non assoluto
					}
					else 
						desiredTemp = (double)plan.Convert.FromId(currentDaySlice.TemperatureId);
				}
			}

			// 6- alla fine verifica se serve davvero una RH
			if (plantMode.IsCooling())
				return roomTemp - desiredTemp > 0.3; // Conditionable
			// A 0.3 degree margin is required: desired 21 with room 20.6 gives 0.4 and returns
			// true, while room 20.8 gives 0.2 and returns false.
			return desiredTemp - roomTemp > 0.3; // heatable
		}
	}
}
