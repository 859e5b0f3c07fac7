/*
 * Reports the pilot as active only when the plant mode is not cooling, Off or Summer and the zone
 * runs on its time program; otherwise it returns false, whatever the zone's pilot flag holds.
 */
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Infrastructure;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;

namespace BrineNex.Mobile.Infrastructure
{
    public static class PilotHelper
    {
        public static bool IsPilotActive(PlantData plantData, ZoneData zoneData)
        {
            // Both records must be non-null and share a gateway id, compared without regard to
            // case.
            Check.That<PreCondition>()
                .WithId("181218102640").IsNotNull(plantData)
                .WithId("181218102647").IsNotNull(zoneData)
                .WithId("181218175309").IsTrue(plantData.GatewayId.CaseInsensitiveEquals(zoneData.GatewayId));

            var plantMode = plantData.PlantMode.Value;
            if (PlantModeHelper.IsCooling(plantMode) || plantMode == ePlantMode.Off || plantMode == ePlantMode.Summer)
                return false;

            if (zoneData.Mode.Value != eZoneMode.TimeProg)
                return false;

            return zoneData.PilotOn;
        }
    }
}
