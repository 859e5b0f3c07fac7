namespace BrineNex.Mobile.Entities
{
    /// <summary>
    /// Feature flags of a BSB plant.
    /// </summary>
    public interface IBsbPlantFeatures
    {
        bool IsHybridEvo2 { get; }
    }
}
