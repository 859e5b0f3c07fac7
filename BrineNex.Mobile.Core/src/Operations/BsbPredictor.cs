/*
 * Computes the room temperature a BSB zone is expected to target and writes it into the zone's
 * DesiredRoomTemp. The result depends on the cooling flag, the zone mode, active holidays and the
 * time program. Predict picks one of two parallel switches, cooling or heating, and each maps Off,
 * Reduced and Comfort straight to a stored temperature. Auto mode first asks the holiday service,
 * and only when no holiday is active does it read the weekly time program through
 * _IsComfortSwitchActive at the plant's local time. The database, clock and holiday service come
 * from Injectable fields read through their _ member.
 */
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Patterns;
using System;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;

namespace BrineNex.Mobile.Core.Operations
{
    public class BsbPredictor : IBsbPredictor
    {
        /// <summary>
        /// Looks up the gateway's time program whose id is the zone number cast to eProgId, and
        /// takes that week plan's entry for the weekday. It then finds the slice containing the
        /// time of day and reports comfort only when that slice's TemperatureId is 1; any other id
        /// counts as not comfort.
        /// </summary>
        private bool _IsComfortSwitchActive( BsbZoneData zoneData, DateTime localTime )
        {
            var programId = (eProgId)( 1 + zoneData.ZoneNumber - 1 );
            var timeProg = Database._.TimeProgs.GetOrDefault( gatewayId: zoneData.GatewayId, progId: programId );
            return timeProg.WeeklyPlan[ localTime.DayOfWeek ].SliceContaining( localTime.TimeOfDay ).TemperatureId == 1;
        }

        public void Predict( BsbZoneData zoneData )
        {
            // zoneData is modified in place, so a null argument is rejected before any lookup.
            Check.That< PreCondition >().WithId("161128182929").IsNotNull( zoneData );

            var plant = Database._.Plants.Get( zoneData.GatewayId );
            // Local time is derived by the plant from the injected clock, and it is computed
            // before the switch even though only Auto without a holiday reads it.
            DateTime localTime = plant.LocalTime( Clock._ );

            // Only an explicit true selects the cooling table; anything else, including an unset
            // value if the flag is nullable, uses the heating branch.
            if( zoneData.IsCoolingActive == true )
            {
                switch( zoneData.Mode.Value )
                {
                    case eBsbZoneMode.Off:
                        zoneData.DesiredRoomTemp = zoneData.CoolProtectionTemp;
                        break;

                    case eBsbZoneMode.Auto:
                        {
                            // An active holiday overrides the schedule. The zone runs reduced if
                            // UseReducedOperationModeOnHoliday is true and at protection
                            // temperature otherwise.
                            if( HolidayService._.AnyActiveHoliday( zoneData.GatewayId, zoneData.ZoneNumber ) == true )
                            {
                                if( zoneData.UseReducedOperationModeOnHoliday == true )
                                {
                                    zoneData.DesiredRoomTemp = zoneData.CoolReducedOrProtectionTemp();
                                }
                                else
                                {
                                    zoneData.DesiredRoomTemp = zoneData.CoolProtectionTemp;
                                }
                            }
                            else
                            {
                                // Example: at a time inside a slice with TemperatureId 1,
                                // DesiredRoomTemp becomes CoolComfortTemp. Any other slice gives
                                // the reduced-or-protection value.
                                if( _IsComfortSwitchActive( zoneData, localTime ) == true )
                                {
                                    zoneData.DesiredRoomTemp = zoneData.CoolComfortTemp.Value;
                                }
                                else
                                {
                                    zoneData.DesiredRoomTemp = zoneData.CoolReducedOrProtectionTemp();
                                }
                            }
                        }
                        break;

                    case eBsbZoneMode.Reduced:
                        zoneData.DesiredRoomTemp = zoneData.CoolReducedOrProtectionTemp();
                        break;

                    case eBsbZoneMode.Comfort:
                        zoneData.DesiredRoomTemp = zoneData.CoolComfortTemp.Value;
                        break;

                    default:
                        // A mode outside the four handled values throws instead of leaving
                        // DesiredRoomTemp at its previous value.
                        throw new ArgumentOutOfRangeException();
                }
            }
            else
            {
                switch( zoneData.Mode.Value )
                {
                    case eBsbZoneMode.Off:
                        zoneData.DesiredRoomTemp = zoneData.ChProtectionTemp;
                        break;

                    case eBsbZoneMode.Auto:
                        {
                            if( HolidayService._.AnyActiveHoliday( zoneData.GatewayId, zoneData.ZoneNumber ) == true )
                            {
                                if( zoneData.UseReducedOperationModeOnHoliday == true )
                                {
                                    // The heating branch reads ChReducedTemp directly, whereas the
                                    // matching cooling cases go through
                                    // CoolReducedOrProtectionTemp().
                                    zoneData.DesiredRoomTemp = zoneData.ChReducedTemp.Value;
                                }
                                else
                                {
                                    zoneData.DesiredRoomTemp = zoneData.ChProtectionTemp;
                                }
                            }
                            else
                            {
                                if( _IsComfortSwitchActive( zoneData, localTime ) == true )
                                {
                                    zoneData.DesiredRoomTemp = zoneData.ChComfortTemp.Value;
                                }
                                else
                                {
                                    zoneData.DesiredRoomTemp = zoneData.ChReducedTemp.Value;
                                }
                            }
                        }
                        break;

                    case eBsbZoneMode.Reduced:
                        zoneData.DesiredRoomTemp = zoneData.ChReducedTemp.Value;
                        break;

                    case eBsbZoneMode.Comfort:
                        zoneData.DesiredRoomTemp = zoneData.ChComfortTemp.Value;
                        break;

                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }



        public readonly Injectable< IDatabase >             Database                               = new Injectable< IDatabase >();
        public readonly Injectable< IClock >                Clock                                  = new Injectable< IClock   >();
        public readonly Injectable< IBsbHolidayService >    HolidayService                         = new Injectable< IBsbHolidayService >();
    }
}
