/*
 * Interprets VMC state data item values and finds which of the six zones in a VMC synoptic are fed
 * by a VMC energy source.
 */
using System.Collections.Generic;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using BrineNex.Mobile.Entities.Repos;


namespace BrineNex.Mobile.Entities
{
    public static class VmcHelper
    {
        /// <summary>
        /// The item must be a VmcState item. Its raw value maps as 0 to Off, 1..5 to On, 41 to
        /// extra ventilation and 43 to dehumidifier; any other value, e.g. 6 or 42, gives None.
        /// </summary>
        public static Option<eVmcState> VmcState(DataItem dataItem)
        {
            Check.That<PreCondition>()
                 .WithId("200626095908").IsNotNull(dataItem)
                 .WithId("200626095922").IsTrue(dataItem.ItemId == eDataItemId.VmcState);
            var value = (int)dataItem.Value;
            if (value == 0)
            {
                return Option<eVmcState>.Some(eVmcState.Off);
            }
            if ((value >= 1) && (value <= 5))
            {
                return Option<eVmcState>.Some(eVmcState.On);
            }
            if (value == 41)
            {
                return Option<eVmcState>.Some(eVmcState.ExtraVentilation);
            }
            if (value == 43)
            {
                return Option<eVmcState>.Some(eVmcState.Dehumidifier);
            }
            return Option<eVmcState>.None;
        }

        /// <summary>
        /// True only for VmcOnly and VmcAndBoost.
        /// </summary>
        public static bool IsVmcZone(this eZoneEnergySource self) 
        {
            return (self == eZoneEnergySource.VmcOnly) || (self == eZoneEnergySource.VmcAndBoost);
        }

        public static bool IsVmcZone(this eZoneEnergySource? self) 
        {
            // A null source counts as not VMC.
            return self.HasValue ? self.ValueOrDefault().IsVmcZone() : false;
        }

        /// <summary>
        /// Lazily yields zone numbers in ascending order, e.g. VMC sources on zones 2 and 5 give 2
        /// then 5.
        /// </summary>
        public static IEnumerable<int> GetVmcZones(this VmcSynoptic synoptic)
        {
            if (synoptic.Zone1EnergySource.IsVmcZone()) { yield return 1; }
            if (synoptic.Zone2EnergySource.IsVmcZone()) { yield return 2; }
            if (synoptic.Zone3EnergySource.IsVmcZone()) { yield return 3; }
            if (synoptic.Zone4EnergySource.IsVmcZone()) { yield return 4; }
            if (synoptic.Zone5EnergySource.IsVmcZone()) { yield return 5; }
            if (synoptic.Zone6EnergySource.IsVmcZone()) { yield return 6; }
        }
    }
}
