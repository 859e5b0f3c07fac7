/*
 * Works out the room temperature a zone should currently aim for and writes it to DesiredRoomTemp.
 * Plants with virtual zones are handled entirely by the knob-based branch. Otherwise, manual modes
 * take the comfort temperature, and time-program mode takes an active derogation or else the slice
 * of today's weekly plan that covers the plant's local time. In any other mode, or when no time
 * program is stored, DesiredRoomTemp is left as it was.
 */
using BrineNex.Common.TimeProg;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Infrastructure;
using BrineNex.Mobile.Entities.Repos;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.Core.Operations
{
    public class Predictor : IPredictor
    {
        public readonly Injectable<IVirtualZonesHelper> VirtualZonesHelper = new Injectable<IVirtualZonesHelper>();
        public readonly Injectable<IDatabase> Database = new Injectable<IDatabase>();
        public readonly Injectable<IClock> Clock = new Injectable<IClock>();

        public void Predict(ZoneData zoneData)
        {
            Check.That<PreCondition>().WithId("150903102756").IsNotNull(zoneData);

            var plant = Database.@_.Plants.Get(zoneData.GatewayId);
            var plantTime = plant.LocalTime(Clock.@_);

            if (Database.@_.PlantFeatures.Get(zoneData.GatewayId).HasVirtualZones)
            {
                _VirtPredict(zoneData);
                return;
            }

            if (ZoneModeHelper.IsManual(zoneData.Mode.Value))
            {
                zoneData.DesiredRoomTemp = zoneData.ComfortTemp.Value;
                return;
            }

            if (zoneData.Mode.Value == eZoneMode.TimeProg)
            {
                // ExpiresOn is exclusive: once the plant clock reaches it, the derogation no
                // longer applies and the time program is used again.
                if (zoneData.Deroga.Enabled && plantTime < zoneData.Deroga.ExpiresOn)
                {
                    zoneData.DesiredRoomTemp = (double) zoneData.Deroga.Temperature;
                    return;
                }

                // The program is chosen from the plant mode together with the zone number.
                var progId = PlantModeHelper.ActiveTimeProgForZone(Database.@_.PlantData.Get(zoneData.GatewayId).PlantMode, zoneData.ZoneNumber);
                var timeProg = Database.@_.TimeProgs.TryGet(plant.GatewayId, progId);

                if (timeProg != null)
                {
                    var plan = timeProg.WeeklyPlan;
                    var day = plan[plantTime.DayOfWeek];
                    var daySlice = day.SliceContaining(plantTime.TimeOfDay);

                    if (plan.Mode == eTimeProgMode.ComfortOrReduced)
                    {
                        // Only id 0 means reduced: a slice with id 0 gives EconomyTemp, while id 1
                        // or any other value gives ComfortTemp.
                        zoneData.DesiredRoomTemp = daySlice.TemperatureId == 0 ? zoneData.EconomyTemp.Value : zoneData.ComfortTemp.Value;
                    }
                    else
                    {
                        // Other plan modes store a temperature id per slice, which the plan's
                        // converter maps to a temperature.
                        zoneData.DesiredRoomTemp = (double) plan.Convert.FromId(daySlice.TemperatureId);
                    }
                }
            }
        }

        /// <summary>
        /// The zone mode matters only for the right knob; the left knob and any other item ignore
        /// it.
        /// </summary>
        private void _VirtPredict(ZoneData zoneData)
        {
            var isManual = ZoneModeHelper.IsManual(zoneData.Mode.Value);
            var knobDataItem = VirtualZonesHelper.@_.KnobDataItem(zoneData.GatewayId, zoneData.ZoneNumber);
            if (knobDataItem == eDataItemId.VirtualKNX_Zone_Knob_Left)
            {
                zoneData.DesiredRoomTemp = zoneData.ComfortTemp.Value;
            }
            else if (knobDataItem == eDataItemId.VirtualKNX_Zone_Knob_Right)
            {
                zoneData.DesiredRoomTemp = isManual ? zoneData.ComfortTemp.Value : zoneData.EconomyTemp.Value;
            }
            else
            {
                zoneData.DesiredRoomTemp = zoneData.VirtComfortTemp.Value;
            }
        }
    }
}
