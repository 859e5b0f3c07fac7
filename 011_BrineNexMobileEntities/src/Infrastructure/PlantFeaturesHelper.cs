namespace BrineNex.Mobile.Entities.Infrastructure
{
    /// <summary>
    /// Which energies a plant draws: heat pumps and hybrids use electricity, boilers and hybrids
    /// use gas.
    /// </summary>
    public static class PlantFeaturesHelper
    {
        public static bool UseElectricity(this PlantFeatures features)
        {
            return features.IsHpSystemForConsumptions() || features.IsHybridSystemForConsumptions();
        }

        public static bool UseGas(this PlantFeatures features)
        {
            return !features.IsHpSystemForConsumptions();
        }
    }
}
