/*
 * Works out which room temperature a zone is aiming at now and writes it into the ZoneData passed
 * in. It reads the plant from the database to get the plant's local time. It then picks the source
 * by zone mode: the comfort temperature, an active Deroga, or the time program slice for the
 * current day and time. In automatic mode, when no time program matches the plant's active mode,
 * DesiredRoomTemp is left as it was. It is also left unchanged for any mode other than Comfort,
 * Off or Automatic.
 */
using System;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using UtilsLite;
using UtilsLite.Diagnostics;


namespace BrineNex.Mobile.Core.Operations
{
    public class Predictor : IPredictor
    {
        private readonly IDatabase m_database;
        private readonly IClock m_clock;


        public Predictor(IDatabase database, IClock clock)
        {
            Check.That<PreCondition>()
                .WithId("150903104818").IsNotNull(database)
                .WithId("150903104828").IsNotNull(clock);


            m_database = database;
            m_clock = clock;
        }


        public void Predict(ZoneData zoneData)
        {
            Check.That<PreCondition>().WithId("150903102756").IsNotNull(zoneData);


            // Times are judged in the plant's own local time from the injected clock, not the
            // device's time, so Deroga expiry and program slices line up with the gateway.
            var plant = m_database.Plants.Get(zoneData.GatewayId);
            var plantNow = plant.LocalTime(m_clock);


                // se la zona è in Comfort o in Off: esco subito in quanto in questi casi la previsione di Client e Controller sono identiche.
            if (zoneData.Mode.Value == eZoneMode.Comfort || zoneData.Mode.Value == eZoneMode.Off)
            {
                zoneData.DesiredRoomTemp = zoneData.ComfortTemp.Value;
                return;
            }


            // The Deroga override wins only while it is enabled and its expiry is still after the
            // plant's local time; once expired, control falls through to the time program.
            if (zoneData.Mode.Value == eZoneMode.Automatic)
            {
                    // DEROGA
                if (zoneData.Deroga.Enabled && zoneData.Deroga.ExpiresOn > plantNow)
                {
                    zoneData.DesiredRoomTemp = zoneData.Deroga.Temperature;
                    return;
                }


                    // TIME PROGRAM
                var plantData = m_database.PlantData.Get(zoneData.GatewayId);
                // Which time program applies depends on the plant-wide mode as well as the zone
                // number, so the same zone can follow different programs.
                var timeProgIdForActiveMode = PlantModeHelper.ActiveTimeProgForZone(plantData.PlantMode, zoneData.ZoneNumber);
                var activeTimeProg = m_database.TimeProgs.TryGet(plant.GatewayId, timeProgIdForActiveMode);
                if (activeTimeProg != null)
                {
                    var timeProgSst = activeTimeProg.WeeklyPlan[plantNow.DayOfWeek].SliceContaining(plantNow.TimeOfDay);
                    // A slice whose TemperatureId is 0 maps to the economy temperature, and any
                    // other id maps to comfort.
                    zoneData.DesiredRoomTemp = (timeProgSst.TemperatureId == 0
                                                    ? zoneData.EconomyTemp
                                                    : zoneData.ComfortTemp).Value;
                }
            }
        }
    }
}
